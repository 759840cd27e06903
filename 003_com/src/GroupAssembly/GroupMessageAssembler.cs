/*
 * Rebuilds a message that arrives in numbered parts, keeping one pending pool per group name. Each
 * part's group data is read from a shared buffer: a short sequence number, then a header for part
 * 0 only, then the part's length. Part 0 opens a pool, later parts join the pool found by name,
 * and the part numbered count minus one makes the pool assemble and leave the map.
 */
using System;
using com.dalreTia.utils;
using com.dalreTia.message;
using com.dalreTia.net.base_Renamed;
using System.Collections.Generic;

namespace GroupAssembly
{
    class GroupMessageAssembler
    {
        /// <summary>
        /// Pending pools keyed by group name; an entry lives from a valid part 0 until its last
        /// part arrives.
        /// </summary>
        private Dictionary<String, GroupCache.MessageCachePool> m_pools;
        private ClientSession m_session = null;
        /// <summary>
        /// Reused for every call and cleared at the start of each, so calls must not overlap.
        /// </summary>
        private BufferByte m_buffer;

        public GroupMessageAssembler(ClientSession session)
        {
            m_session = null;
            m_session = session;
            m_pools = new Dictionary<String, GroupCache.MessageCachePool>();
            m_buffer = new BufferByte();
        }

        /// <summary>
        /// After close both the map and the buffer are null, so any later processGroupMessage call
        /// throws.
        /// </summary>
        public void close()
        {
            m_pools.Clear();
            m_pools = null;
            m_buffer.close();
            m_buffer = null;
        }

        public void processGroupMessage(byte[] groupData, Message message)
        {
            m_buffer.clear();
            m_buffer.put(groupData);
            m_buffer.get_Renamed();
            short seqNo = m_buffer.Short;
            GroupCache.MessageCachePool pool = null;
            string groupName = message.Destination.ToString();
            // Group-publish messages are keyed by their reply-to name instead of the destination,
            // so all parts of one group must carry the same one.
            if (message.MessageType == ConstsMessage.MSG_TYPE_DATA_PUB_GROUP)
            {
                groupName = message.ReplyTo.ToString();
            }

            if (seqNo == 0)
            {
                short segmentCount = m_buffer.Short;
                int totalSize = m_buffer.Int;
                short fieldID = m_buffer.Short;

                // A part 0 with a zero or negative count, or a negative size, opens no pool and is
                // also logged below as missing.
                if (segmentCount > 0 && totalSize >= 0)
                {
                    pool = new GroupCache.MessageCachePool(m_session);
                    pool.SegmentCount = segmentCount;
                    pool.TotalSize = totalSize;
                    pool.FieldID = fieldID;
                    // A new part 0 replaces any unfinished pool still pending for this name.
                    m_pools[groupName] = pool;
                }
                else
                {
                    CLog.printError(3002, 2, "receive wrong GROUP message header, segmentCount = " + segmentCount + ", totalSize = " + totalSize);
                }
            }
            else
            {
                // A later part with no pending pool for its name, such as one arriving before any
                // part 0, leaves pool null.
                m_pools.TryGetValue(groupName, out pool);
            }

            if (pool == null)
            {
                CLog.printError(3002, 2, "receive wrong GROUP message, groupName = " + groupName + ", rstTR isn't existed");
            }
            else
            {
                int length = m_buffer.Int;
                pool.addSegment(seqNo, length, message);

                // Completion is judged by sequence number, not by how many parts arrived; with a
                // count of 3 part 2 triggers assembly, and with a count of 1 part 0 does at once.
                if (seqNo == pool.SegmentCount - 1)
                {
                    pool.assemble();
                    m_pools.Remove(groupName);
                    pool = null;
                }
            }
        }
    };
}
