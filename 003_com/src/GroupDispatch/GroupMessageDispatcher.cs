/*
 * Routes each incoming message either straight to the session or into group reassembly. Types
 * above MSG_TYPE_DATA_PUB whose body has field 0 count as grouped: field 0 must start with the
 * MSG_GROUP flag byte and goes, with the message, to the one assembler this dispatcher creates and
 * keeps.
 */
using System;
using com.dalreTia.utils;
using com.dalreTia.message;
using com.dalreTia.net.base_Renamed;

namespace GroupDispatch
{
    class GroupMessageDispatcher
    {
        private ClientSession m_session = null;
        private GroupAssembly.GroupMessageAssembler m_assembler;

        public GroupMessageDispatcher(ClientSession session)
        {
            m_session = null;
            m_assembler = null;
            m_session = session;
            m_assembler = new GroupAssembly.GroupMessageAssembler(m_session);
        }

        public void dispatch(Message message)
        {
            byte msgType = message.MessageType;
            if (msgType > ConstsMessage.MSG_TYPE_DATA_PUB)
            {
                MessageBody body = message.MessageBody;
                // haseField returning 0 is taken as field 0 being absent, so the message needs no
                // reassembly.
                if (body.haseField(0) == 0)
                {
                    m_session.addInMessage(message);
                }
                else
                {
                    // Any exception from reading field 0 or from reassembly, including indexing an
                    // empty field 0, is caught and logged, and the message is dropped.
                    try
                    {
                        byte[] groupData = body.getBytes(0);
                        if (groupData[0] == MessageAppend.MSG_GROUP)
                        {
                            m_assembler.processGroupMessage(groupData, message);
                        }
                        else
                        {
                            CLog.printError(3001, 2, "receive wrong GROUP message, flag = " + groupData[0]);
                        }
                    }
                    catch (Exception ex)
                    {
                        CLog.printError(3001, 2, "unzip group message failed, reason : " + ex);
                    }
                }
            }
            else
            {
                m_session.addInMessage(message);
            }
        }
    };
}
