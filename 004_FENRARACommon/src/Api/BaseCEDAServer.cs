/*
 * Wraps a messaging client for topic subscription and request/reply, and turns incoming messages
 * into AtsMsg bodies for listeners. Subscribing registers a handler for the server id and this
 * instance's guid, wires that handler's MQMessage event, and subscribes the topics. Each received
 * message then goes through ProcessMessage, which calls the overridable CEDAToAtsMsg and raises
 * OnCEDAData with the body. RequestMessage builds a request whose parameter text is sent plain,
 * gzipped, or gzipped as a blob depending on its length, waits up to TimeOut for the reply,
 * decodes it the same way and maps the outcome to a header code. Both subscribe methods share the
 * handler list al, so a handler already in it is not wired a second time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.dalreTia.message;
using com.dalreTia.utils;
using FENRARA.Common.Utils;
using Brivalin.MQIII;
using Ats.Foundation.Message;
using Ats.Foundation.Message.Serializer;

namespace FENRARA.Common.Api
{
    /// <summary>
    /// cedaserver基类
    /// </summary>
    public class BaseCEDAServer
    {       
        /// <summary>
        /// Default request wait of 30000 ms, that is 30 seconds; RequestMessage passes the current
        /// value to MQIIIManager.RequestMessage.
        /// </summary>
        private int timeOut = 30000;

        /// <summary>
        /// 窗口连接保持超时时间（毫秒）
        /// </summary>
        public int TimeOut
        {
            get { return timeOut; }
            // Not range-checked; whatever value is set is handed unchanged to each later request.
            set { timeOut = value; }
        }

        /// <summary>
        /// 页面区分ID
        /// </summary>
        private String guid = Guid.NewGuid().ToString();

        /// <summary>
        /// 订阅释放控制
        /// </summary>
        private ArrayList al = ArrayList.Synchronized(new ArrayList());
        
        #region protected方法

        /// <summary>
        ///  CEDA返回消息事件定义
        /// </summary>
        public event Action<object> OnCEDAData;
        
        /// <summary>
        /// 发送返回消息事件
        /// </summary>
        protected void onData(object o)
        {
            // Both checks matter: with no listeners the event is null, and a null body is dropped
            // rather than passed to listeners.
            if (OnCEDAData != null && o != null)
            {
                OnCEDAData(o);
            }
        }
        /// <summary>
        /// 消息处理(使用子类方法解析消息，并发送通知事件)
        /// </summary>
        public void ProcessMessage(com.dalreTia.message.Message msg)
        {
            try
            {
                // The base CEDAToAtsMsg returns null, so no event is raised unless a subclass
                // overrides it; exceptions from conversion or from listeners are logged here and
                // not rethrown to the message handler.
                AtsMsg<object> atsMsg = CEDAToAtsMsg(msg);
                if (atsMsg != null)
                {
                    this.onData(atsMsg.Body);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }
        /// <summary>
        /// CEDA消费UListener订阅
        /// </summary>
        public void SubScribe(string svrId, string[] topics)
        {
            // A null topic array is a no-op: no handler is registered and nothing is logged.
            if (topics == null)
            {
                return;
            }

            LogHelper.Debug(string.Format("Type:{2},RegisterHandler:[svrId:{0},guid:{1}]", svrId, guid, GetType()));

            // 消息事件
            MessageHandler handler = MQIIIManager.Instance.RegisterHandler(svrId, guid);
            
            // The reference-equality scan over al decides whether this handler's event is already
            // wired to this instance; when RegisterHandler returns an object already in al, the
            // event is not wired again, so each message is not delivered twice.
            bool alreadyWired = false; //释放判断
            foreach (object wiredHandler in al)
            {
                if (wiredHandler == handler)
                {
                    alreadyWired = true;
                }
            }
            // The handler is added to the list and has its event wired before the subscribe
            // below. A null handler is neither stored nor wired here.
            if (!alreadyWired && handler != null)
            {
                al.Add(handler);
                handler.MQMessage += new MessageHandler.OnMQMessageDelegate(handler_MQMessage);
            }

            if (handler != null)
            {
                // Topics are subscribed on every call, even when the handler was already wired, so
                // more topics can be added to an existing handler.
                handler.SubscribeTopics(topics);
            }
        }

        /// <summary>
        /// Shared target for every wired handler; appName and topic are ignored and only the
        /// message goes to ProcessMessage.
        /// </summary>
        private void handler_MQMessage(string appName, string topic, com.dalreTia.message.Message msg)
        {
            ProcessMessage(msg);
        }
        /// <summary>
        /// CEDA订阅UListener反订阅
        /// </summary>
        public void UnSubScribe(string svrId, string[] topics)
        {
            // A null topic array returns before any handler is looked up.
            if (topics == null)
            {
                return;
            }

            //消息事件
            MessageHandler handler = MQIIIManager.Instance.RegisterHandler(svrId, guid);
            // RegisterHandler is called with the same svrId and guid used to subscribe; only the
            // topics are unsubscribed, and the handler stays in al with its event wired, so a
            // later subscribe for that server does not wire it again.
            if (handler != null)
            {
                handler.UnsubscribeTopics(topics);

                // Each topic is logged only when a handler was obtained.
                foreach (string s in topics)
                {
                    LogHelper.Info(string.Format("UnSubScribe:{0},{1}", svrId, s));
                }
            }
        }

        /// <summary>
        /// CEDA消费UListener订阅CEDA生产者，带图片
        /// </summary>
        public void SubScribeWithImage(string[] topics ,string svrId,string signalID)
        {
            // Parameters come in a different order from SubScribe, with topics first; a null topic
            // array returns before any handler is registered.
            if (topics == null)
            {
                return;
            }

            LogHelper.Debug(string.Format("Type:{2},RegisterHandler:[svrId:{0},guid:{1}]", svrId, guid, GetType()));

            // 消息事件
            MessageHandler handler = MQIIIManager.Instance.RegisterHandler(svrId, guid);

            // Same once-only wiring check as SubScribe over the shared al, so mixing SubScribe and
            // SubScribeWithImage on one handler still wires its event once.
            bool alreadyWired = false; //释放判断
            foreach (object wiredHandler in al)
            {
                if (wiredHandler == handler)
                {
                    alreadyWired = true;
                }
            }
            if (!alreadyWired && handler != null)
            {
                al.Add(handler);
                handler.MQMessage += new Brivalin.MQIII.MessageHandler.OnMQMessageDelegate(handler_MQMessage);
            }

            if (handler != null)
            {
                // Uses the handler's subscribe overload that also takes the server id and signal
                // id, instead of SubscribeTopics.
                handler.subscribe(topics, svrId, signalID);
                foreach (string s in topics)
                {
                    LogHelper.Info(string.Format("SubScribe:{0},{1}", svrId, s));
                }
            }
        }

        /// <summary>
        ///CEDA消费转业务外部消息
        /// </summary>
        public virtual AtsMsg<Object> CEDAToAtsMsg(com.dalreTia.message.Message msg)
        {
            // Subclasses override this to parse a received message; returning null tells
            // ProcessMessage to raise nothing.
            return null;
        }
        /// <summary>
        /// 测试事件(订阅打印内容)
        /// </summary>
        protected void doMsg(com.dalreTia.message.Message msg)
        {
            // Debug helper that logs the destination, then each field's position and value with a
            // timestamp; any exception while walking the fields is logged and swallowed.
            LogHelper.Debug(msg.Destination);
            MessageBody tb = msg.MessageBody;
            try
            {
                IEnumerator r = tb.Values;
                while (r.MoveNext())
                {
                    MessageRecord.CField cf = r.Current as MessageRecord.CField;
                    LogHelper.Debug(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "rec:[" + cf.nPosition + "]" + cf.oField);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        protected AtsMsg<T> RequestMessage<T>(string svrId, string topic, string paras, string parasType,string sid)
        {
            // An empty fixType makes the full overload skip the FldFixType field.
            return RequestMessage<T>(svrId, topic, paras, parasType, "",sid);
        }

        protected AtsMsg<T> RequestMessage<T>(string svrId, string topic, string paras, string parasType, string fixType,string sid)
        {
            LogHelper.Info(string.Format("Request:{0},{1},{2}", svrId, topic, paras));

            // The response starts as success "0000" with the server id as source. Later branches
            // overwrite the code: 0007 when requests are disabled for svrId, 0005 when no reply
            // arrives, 0008 when the reply carries field 9, 0006 on any exception, or the server's
            // FldStatus on a failed status flag.
            AtsMsg<T> response = AtsMsgHelper.CreateAtsMessage<T>();
            response.Header.Code = "0000";
            response.Header.Source = svrId;
            // Stays empty unless a reply body is decoded, so the final log shows an empty result
            // for failures that happen before decoding.
            string result = "";
            try
            {
                if (MQIIIManager.Instance.RequestEnabled(svrId))
                {
                    com.dalreTia.message.Message rqMsg = new com.dalreTia.message.Message();
                    rqMsg.SignalID = sid;
                    rqMsg.Destination = topic;

                    MessageBody reqBody = rqMsg.MessageBody;
                    reqBody.addString(MessageRecord.FldParaType, parasType);

                    // Parameter text shorter than MAX_GROUP_FIELD_LENGTH goes plain with encode 0.
                    // Longer text is gzipped and sent as bytes in FldParaValue1 with encode 1, or
                    // as a blob in FldParaValue with encode 3 if the compressed bytes still reach
                    // MAX_SEND_LENGTH. A null paras throws here and ends as code 0006.
                    if (paras.Length >= Message.MAX_GROUP_FIELD_LENGTH)
                    {
                        byte[] zipPara = com.dalreTia.utils.Utils.gzipStr(paras);

                        if (zipPara.Length >= Message.MAX_SEND_LENGTH)
                        {
                            reqBody.addInt(MessageRecord.FldEncode, 3);
                            reqBody.setBlobField(MessageRecord.FldParaValue, zipPara);
                        }
                        else
                        {
                            reqBody.addInt(MessageRecord.FldEncode, 1);
                            reqBody.addBytes(MessageRecord.FldParaValue1, zipPara);
                        }
                    }
                    else
                    {
                        reqBody.addInt(MessageRecord.FldEncode, 0);
                        reqBody.addString(MessageRecord.FldParaValue1,paras);
                    }

                    reqBody.addString(MessageRecord.FldSendTime, DateTime.Now.ToString("yyyyMMdd HH:mm:ss"));
                    if (!string.IsNullOrEmpty(fixType))
                    {
                        reqBody.addString(MessageRecord.FldFixType, fixType);
                    }

                    // Blocks for up to TimeOut milliseconds; a null return is reported as 0005.
                    com.dalreTia.message.Message rpMsg = MQIIIManager.Instance.RequestMessage(svrId, rqMsg, TimeOut);

                    if (rpMsg != null)
                    {
                        MessageBody rpBody = rpMsg.MessageBody;

                        //未订阅Topic时(超时与未订阅返回相同值)
                        if (rpBody.haseField(9) != 0)
                        {
                            response.Header.Code = "0008";
                            response.Header.Source = svrId;
                            return response;
                        }

                        int encode = 0;
                        // The reply's FldParaType, when present, overrides the caller's parasType
                        // and decides below whether the result is deserialized.
                        string parasyType = parasType;

                        if (rpBody.haseField(MessageRecord.FldParaType) != 0)
                        {
                            parasyType = rpBody.getString(MessageRecord.FldParaType);
                        }

                        // A reply without FldEncode is read as plain text, the same as encode 0.
                        if (rpBody.haseField(MessageRecord.FldEncode) != 0)
                        {
                            encode = rpBody.getInt(MessageRecord.FldEncode);
                        }

                        if (encode == 1)//GZIP
                        {
                            result = rpBody.getGZIPString(MessageRecord.FldParaValue1);
                        }
                        else if (encode == 3)//BIN-GZIP
                        {
                            // For encode 3 without a FldParaValue field the result stays empty, so
                            // no body is produced.
                            if (rpBody.haseField(MessageRecord.FldParaValue) != 0)
                            {
                                result = com.dalreTia.utils.Utils.ungzipByte(rpBody.getBlobField());

                            }
                        }
                        else
                        {
                            //FldParaValue1
                            result = rpBody.getString(MessageRecord.FldParaValue1);
                        }

                        // A status flag other than 1 marks a server-side failure: the code becomes
                        // FldStatus when present, otherwise it stays 0000, and the decoded result
                        // text is kept as the exception message.
                        if (rpBody.haseField(MessageRecord.FldStatusFlag) != 0)
                        {
                            if (!(rpBody.getInt(MessageRecord.FldStatusFlag).Equals(1)))
                            {
                                if (rpBody.haseField(MessageRecord.FldStatus) != 0)
                                {
                                    response.Header.Code = rpBody.getString(MessageRecord.FldStatus);
                                }
                                response.Header.Exception = result;
                            }
                        }

                        //result比如是一个json;
                        if (!string.IsNullOrEmpty(result))
                        {
                            // Only JSON and JSONLIST results are deserialized into T, even on a
                            // failure status; other types leave Body as CreateAtsMessage made it,
                            // and a deserialization exception is caught below and turns the code
                            // into 0006.
                            if ((parasyType == "JSON") || (parasyType == "JSONLIST"))
                            {
                                response.Body = MsgHelper.Deserialize<T>(result, MsgSerializerType.NewtonsoftJson);

                            }
                        }

                        if (rpBody.haseField(MessageRecord.FldSendTime) != 0)
                        {
                            response.Header.SendTime = rpBody.getString(MessageRecord.FldSendTime);
                        }
                    }
                    else
                    {
                        response.Header.Code = "0005";
                        response.Header.Source = svrId;
                    }
                }
                else
                {
                    response.Header.Code = "0007";
                    response.Header.Source = svrId;
                }
            }
            catch (Exception ex)
            {
                // Overwrites whatever code was set before the exception; Source keeps its earlier
                // value.
                response.Header.Code = "0006";
                LogHelper.Error(ex);
            }
            // Results for garriza.base.search are not logged; every other topic logs the code and the
            // raw result text.
            if (!"garriza.base.search".Equals(topic))
            {
                LogHelper.Info(string.Format("Result:{0},{1},{2},{3}", response.Header.Code, svrId, topic, result));
            }
            return response;
        }
        #endregion
    }
}
