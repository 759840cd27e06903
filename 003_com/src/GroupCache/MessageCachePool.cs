/*
 * Collects the parts of one grouped message and joins them into a single blob field. addSegment
 * stores each part's bytes from field FieldID with its declared length, and keeps the part-0
 * message, minus its field 0, as the message to deliver. assemble checks that the stored parts run
 * 0, 1, 2 in list order with lengths that fit, copies them into one array of TotalSize bytes, sets
 * it as field FieldID on the kept message and passes that message to the session.
 */
using System;
using com.dalreTia.utils;
using com.dalreTia.message;
using com.dalreTia.net.base_Renamed;
using System.Collections.Generic;

namespace GroupCache
{
    class MessageCachePool
    {
        /// <summary>
        /// Set by the caller from the part-0 header before any segment is added.
        /// </summary>
        public short FieldID = 0;
        public short SegmentCount = 0;
        public int TotalSize = 0;

        private List<Segment> m_segments;
        private Message m_message;
        private ClientSession m_session = null;

        public MessageCachePool(ClientSession session)
        {
            m_session = null;
            m_segments = new List<Segment>();
            m_session = session;
        }

        public void addSegment(Int16 seqNo, Int32 length, Message message)
        {
            if (m_segments.Count >= SegmentCount)
            {
                CLog.printError(3002, 2, "MessageCachePool segment count exceeded, seqNo = " + seqNo + ", segmentCount = " + SegmentCount);
                return;
            }

            MessageBody body = message.MessageBody;
            if (seqNo == 0)
            {
                m_message = message;
                body.removeField(0);
            }

            // If reading field FieldID throws, the part is silently left out, so the stored count
            // stays short and assemble will not deliver.
            try
            {
                byte[] data = body.getBytes(FieldID);
                Segment segment = new Segment();
                segment.Data = data;
                segment.SeqNo = seqNo;
                segment.Length = length;
                m_segments.Add(segment);
            }
            catch (Exception)
            {
            }
        }

        public int assemble()
        {
            int result = -1;
            if (m_segments.Count == SegmentCount)
            {
                int offset = 0;
                short nextSeq = 0;
                int validCount = 0;

                foreach (Segment segment in m_segments)
                {
                    if (nextSeq != segment.SeqNo)
                    {
                        CLog.printError(3002, 2, "MessageCachePool seqNo mismatch, seqNo = " + segment.SeqNo + ", nextSeq = " + nextSeq);
                        break;
                    }

                    // A part fails if its declared length is negative, larger than its data, or
                    // larger than the bytes still left of TotalSize; only its first Length bytes
                    // are ever copied.
                    if (segment.Data == null || segment.Length < 0 || segment.Length > segment.Data.Length || segment.Length > TotalSize - offset)
                    {
                        CLog.printError(3002, 2, "MessageCachePool segment length invalid, seqNo = " + segment.SeqNo + ", length = " + segment.Length);
                        break;
                    }

                    offset = offset + segment.Length;
                    nextSeq++;
                    validCount++;
                }

                // Example: TotalSize 10 with lengths 4 and 6 reaches offset 10 and is delivered;
                // lengths 4 and 4 reach 8 and are logged as a size mismatch.
                if (offset == TotalSize && TotalSize >= 0)
                {
                    byte[] buffer = new byte[TotalSize];
                    int position = 0;
                    for (int i = 0; i < validCount; i++)
                    {
                        Segment segment = m_segments[i];
                        Array.Copy(segment.Data, 0, buffer, position, segment.Length);
                        position = position + segment.Length;
                    }

                    m_message.MessageBody.setBlobField(FieldID, buffer);
                    m_session.addInMessage(m_message);
                    result = 0;
                }
                else
                {
                    CLog.printError(3002, 2, "MessageCachePool total size mismatch, meta_total = " + TotalSize + ", acc_total = " + offset);
                }
            }

            // Stored parts are cleared whatever the outcome; the result is 0 only when the message
            // was delivered, else -1.
            m_segments.Clear();
            return result;
        }

        public class Segment
        {
            public short SeqNo = 0;
            public Int32 Length = 0;
            public byte[] Data = null;
        }
    };
}
