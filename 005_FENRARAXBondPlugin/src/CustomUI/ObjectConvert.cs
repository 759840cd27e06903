/*
 * Converts between the price, message and request models used by the plugin's WPF views.
 * PriceValueToGridData builds a price grid row, and UpdatePriceValue later copies a fresh row into
 * the existing one. SystemMsgToShowMsg and HisSystemMsgToShowMsg turn a server
 * TTbookSystemMessage, whose content field holds serialized JSON-like TMessageContent, into a
 * MsgPo for display; ChangeStyle then applies level-based brushes and layout.
 * MsgPoToSystemMessageReq goes the other way, re-serializing a displayed message into a
 * SystemMessageReq stamped with the current user from LocalEnv.UserInfo. UpdateMsg and CopyMsgPo
 * copy MsgPo fields between instances.
 */
using Ats.Foundation.Message;
using Ats.Foundation.Message.Serializer;
using FENRARA.Common.Model.Admin;
using FENRARA.Common.Utils;
using FENRARA.Frame.Utils;
using FENRARA.XBond.Plugin.CustomeUI;
using FENRARA.XBond.Plugin.Utils;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static FENRARA.XBond.Plugin.CustomeUI.PriceMatchDetail;

namespace FENRARA.XBond.Plugin.CustomUI
{
    public class ObjectConvert
    {
        /// <summary>
        /// Copies a new row's values into an existing row in place, so the instance already held by
        /// the grid keeps its identity. Settle, DealSettle and WholeVisibility are not copied, so
        /// those keep their old values.
        /// </summary>
        public static void UpdatePriceValue(FENRARA.XBond.Plugin.CustomeUI.GridData oldData, FENRARA.XBond.Plugin.CustomeUI.GridData newData)
        {
            oldData.Amount = newData.Amount;
            oldData.FirmType = newData.FirmType;
            oldData.Id = newData.Id;
            oldData.Price = newData.Price;
            oldData.Sort = newData.Sort;
            oldData.Source = newData.Source;
            oldData.PriceBrush = newData.PriceBrush;
        }
        /// <summary>
        /// Builds a display row from a PriceValue, formatting every numeric field as text.
        /// </summary>
        public static FENRARA.XBond.Plugin.CustomeUI.GridData PriceValueToGridData(PriceValue pv)
        {
            FENRARA.XBond.Plugin.CustomeUI.GridData gridData = new FENRARA.XBond.Plugin.CustomeUI.GridData();
            // If Qty carries a fraction, the int cast drops it, so 1500.7 becomes "1500".
            gridData.Amount = ((int)pv.Qty).ToString();
            // Only an IsFirmFlag of exactly true gives "firm"; anything else gives "nonfirm".
            gridData.FirmType = pv.IsFirmFlag == true ? "firm" : "nonfirm";
            gridData.Id = pv.Id;
            // N4 gives four decimals with the current culture's group separator, so 101.5 becomes
            // "101.5000".
            gridData.Price = pv.Value.ToString("N4");
            // This is only the fallback text; a non-empty mapping for the venue from the "venues"
            // lookup replaces it.
            gridData.Source = GenerateSourceByVenues(pv.Venue,pv.CounterPartySubName);
            string sourceStr = Utils.ComboSourceUtil.Instance.FindEnum(pv.Venue, "venues");
            if (!string.IsNullOrEmpty(sourceStr))
                gridData.Source = sourceStr;
            gridData.Sort = pv.SN.ToString();
            // Settle and DealSettle get the same translated value.
            gridData.Settle = ParseSettle(pv.SettlType);
            // Only the exact string "1" shows the whole marker; otherwise WholeVisibility keeps
            // the GridData default.
            if (!string.IsNullOrEmpty(pv.WholeFlag) && pv.WholeFlag.Equals("1"))
            {
                gridData.WholeVisibility = Visibility.Visible;
            }
            gridData.DealSettle = ParseSettle(pv.SettlType);
            return gridData;
        }

        #region 翻译 
        /// <summary>
        /// 结算方式翻译
        /// </summary>
        private static string ParseSettle(string settle)
        {
            // An empty or null input gives string.Empty.
            string retVal = string.Empty;
            if (!string.IsNullOrEmpty(settle))
            {
                // Looks the code up in the "settletype" map. If there is no entry, the raw code is
                // returned, so an unknown code is shown as it is.
                retVal = CommonMapUtil.FindEnum(settle,"settletype");
                if (string.IsNullOrEmpty(retVal))
                   retVal= settle;
            }
            return retVal;
        }
        
        #endregion
        /// <summary>
        /// 根据类型生成 交易员-名称或者销售-名称
        /// </summary>
        /// <param name="venues"></param>
        /// <param name="partSubName"></param>
        /// <returns></returns>
        private static string GenerateSourceByVenues(string venues, string partSubName)
        {
            // Compares the venue case-insensitively through ToUpper, so "idb" and "IDB" both get
            // the "销售-" prefix. INNER, QUANT and MANUAL get the "交易员-" prefix.
            if (!string.IsNullOrEmpty(venues))
            {
                if (venues.ToUpper() == "IDB")
                    return "销售-" + partSubName;
                else if (venues.ToUpper() == "INNER" || venues.ToUpper() == "QUANT" || venues.ToUpper() == "MANUAL")
                    return "交易员-" + partSubName;
            }
            // Any other venue, and a null or empty one, is returned unchanged with no counterparty
            // name.
            return venues;
        }
        /// <summary>
        /// Overwrites an existing message in place with a newer one's values. Venue, MsgType,
        /// username, BtnShowTxt, MessageContent, PopDealVisibility and the detail fields are not
        /// copied and keep the old values.
        /// </summary>
        public static void UpdateMsg(MsgPo oldMsg, MsgPo newPo)
        {
            oldMsg.BorderName = newPo.BorderName;
            oldMsg.CloseBy = newPo.CloseBy;
            oldMsg.CloseByBrush = newPo.CloseByBrush;
            oldMsg.CloseByHeight = newPo.CloseByHeight;
            oldMsg.CloseByVisibility = newPo.CloseByVisibility;
            oldMsg.Content = newPo.Content;
            oldMsg.ContentBrush = newPo.ContentBrush;
            oldMsg.HeaderTitle = newPo.HeaderTitle;
            oldMsg.ContentTypeBrush = newPo.ContentTypeBrush;
            oldMsg.counterpartyid = newPo.counterpartyid;
            oldMsg.counterpartyname = newPo.counterpartyname;
            oldMsg.counterpartysubid = newPo.counterpartysubid;
            oldMsg.counterpartysubname = newPo.counterpartysubname;
            oldMsg.createtime = newPo.createtime;
            oldMsg.DealVisibility = newPo.DealVisibility;
            oldMsg.Id = newPo.Id;
            oldMsg.KnowVisibility = newPo.KnowVisibility;
            oldMsg.Level = newPo.Level;
            oldMsg.readFlag = newPo.readFlag;
            oldMsg.ShowBG = newPo.ShowBG;
            oldMsg.ShowBorderBrush = newPo.ShowBorderBrush;
            oldMsg.ShowBorderThickness = newPo.ShowBorderThickness;
            oldMsg.ShowHeight = newPo.ShowHeight;
            oldMsg.ShowPopBG = newPo.ShowPopBG;
            oldMsg.ShowPopHeight = newPo.ShowPopHeight;
            oldMsg.ShowStatusBG = newPo.ShowStatusBG;
            oldMsg.Status = newPo.Status;
            oldMsg.StatusBrush = newPo.StatusBrush;
            oldMsg.StatusVisibility = newPo.StatusVisibility;
            oldMsg.StatusWidth = newPo.StatusWidth;
            oldMsg.Storyboard = newPo.Storyboard;
            oldMsg.transacttime = newPo.transacttime;
            oldMsg.UpdateTime = newPo.UpdateTime;
            oldMsg.UpdateTimeBrush = newPo.UpdateTimeBrush;
            oldMsg.ValueTime = newPo.ValueTime;
            oldMsg.ValueTimeBrush = newPo.ValueTimeBrush;
            oldMsg.ValueTimeVisibility = newPo.ValueTimeVisibility;
            oldMsg.DelFlag = newPo.DelFlag;
            oldMsg.Detail = newPo.Detail;
            oldMsg.BtnDealShowTxt = newPo.BtnDealShowTxt;
            oldMsg.ContentType = newPo.ContentType;
            oldMsg.TimeOutTxtVisibility = newPo.TimeOutTxtVisibility;
            oldMsg.UpdateTimeVisibility = newPo.UpdateTimeVisibility;
            oldMsg.PopRefuseVisibility = newPo.PopRefuseVisibility;
            oldMsg.DealVisibility = newPo.DealVisibility;
            oldMsg.UnReadVisibility = newPo.UnReadVisibility;
        }

        /// <summary>
        /// Builds the request that reports a displayed message back to the server: it is marked
        /// read ("1"), tagged with msgType, and its content is re-serialized from the MsgPo fields.
        /// msgPo.Level and msgType must be non-null, since Equals is called on them with no guard.
        /// </summary>
        public static SystemMessageReq MsgPoToSystemMessageReq(MsgPo msgPo, string msgType)
        {

            SystemMessageReq messageReq = new SystemMessageReq();
            messageReq.id = msgPo.Id;
            messageReq.type = msgType;
            messageReq.readflag = "1";
            messageReq.username = LocalEnv.UserInfo.UserName;
            TMessageContent messageContent = new TMessageContent();
            // Levels "1" and "2" both map to content type "N", and "3" maps to "A". Any other
            // level leaves messageContent.type unset.
            if (msgPo.Level.Equals("1"))
            {
                messageContent.type = "N";//N代表行情数据
            }
            else if (msgPo.Level.Equals("2"))//字段含义：N:市场数据； A:行情预警;
            {
                messageContent.type = "N";
            }
            else if (msgPo.Level.Equals("3"))
            {
                messageContent.type = "A";
            }
            messageContent.content = msgPo.Content;
            // Strips the brackets that the display conversion adds around the title, so "[Deal]"
            // becomes "Deal". A null or empty title is passed through as is.
            messageContent.title = !string.IsNullOrEmpty(msgPo.HeaderTitle) ? msgPo.HeaderTitle.Replace("[", "").Replace("]", "") : msgPo.HeaderTitle;
            messageContent.validtime = msgPo.ValueTime;
            messageContent.counterpartyid = msgPo.counterpartyid;
            messageContent.counterpartyname = msgPo.counterpartyname;
            messageContent.counterpartysubid = msgPo.counterpartysubid;
            messageContent.counterpartysubname = msgPo.counterpartysubname;
            // Reverses the status text set by HisSystemMsgToShowMsg: "正常" gives "1" and "已过期"
            // gives "2". Other text leaves status unset.
            if (!string.IsNullOrEmpty(msgPo.Status))
            {
                if (msgPo.Status.Equals("正常"))
                {
                    messageContent.status = "1";
                }
                else if (msgPo.Status.Equals("已过期"))
                {
                    messageContent.status = "2";
                }
            }
            // Serialization must come after every messageContent assignment above; a field set
            // later would not reach the request.
            messageReq.content = MsgHelper.Serializer(messageContent);
            messageReq.id = msgPo.Id;
            // closeby records the current user's id, not the counterparty.
            messageReq.closeby = LocalEnv.UserInfo.UserId;
            messageReq.createtime = msgPo.createtime;
            messageReq.test = string.Empty;
            // msgType "2" additionally flags the message for deletion.
            if (msgType.Equals("2"))
            {
                messageReq.delFlag = "1";
            }
            return messageReq;
        }

        /// <summary>
        /// Turns a live server message into a display MsgPo. It returns null when the content does
        /// not deserialize, and when a type-"2" PM message has no usable price detail. Any other
        /// exception is logged, and whatever msgPo holds at that point is returned. uc is not read
        /// here.
        /// </summary>
        public static MsgPo SystemMsgToShowMsg(TTbookSystemMessage sysMsg, FrameworkElement uc)
        {
            MsgPo msgPo = null;
            try
            {
                TMessageContent messageContent = MsgHelper.Deserialize<TMessageContent>(sysMsg.content, default(MsgSerializerType));
                // Content that deserializes to null yields a null result and no display object.
                if (messageContent == null)
                    return msgPo;
                // Only type-"2" messages with a detail payload are checked as price-match details.
                if (!string.IsNullOrEmpty(messageContent.detail) && sysMsg.type.Equals("2"))
                {
                    try
                    {
                        PriceMatchDetail priceDetail = MsgHelper.Deserialize<PriceMatchDetail>(messageContent.detail);
                        // A PM message whose detail has no price list is dropped by returning
                        // null.
                        if ((priceDetail == null || priceDetail.Prices == null) && messageContent.contentType.Equals("PM"))
                            return msgPo;
                        if (priceDetail != null && priceDetail.Prices != null)
                        {
                            //过滤掉目前没有价格条数量为0的情况
                            if (priceDetail.Prices == null || priceDetail.Prices.Count == 0)
                            {
                                if (!string.IsNullOrEmpty(messageContent.contentType) && messageContent.contentType.Equals("PM"))
                                {
                                    sysMsg.delflag = "1";
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A detail that fails to parse is only logged; the message is still built
                        // below.
                        LogHelper.Error(ex);
                    }
                }
                msgPo = new MsgPo();
                msgPo.username = sysMsg.username;
                msgPo.MessageContent = messageContent;
                // A missing type defaults the level to "N".
                msgPo.Level = messageContent.type == null ? "N" : messageContent.type;
                msgPo.Id = sysMsg.id;
                // Wraps a non-empty title in brackets, so "Deal" becomes "[Deal]".
                // MsgPoToSystemMessageReq strips them again.
                msgPo.HeaderTitle = !string.IsNullOrEmpty(messageContent.title) ? String.Format("[{0}]", messageContent.title) : string.Empty;
                msgPo.ContentType = messageContent.contentType;
                msgPo.counterpartyid = messageContent.counterpartyid;
                msgPo.counterpartyname = messageContent.counterpartyname;
                msgPo.counterpartysubid = messageContent.counterpartysubid;
                msgPo.counterpartysubname = messageContent.counterpartysubname;
                msgPo.readFlag = sysMsg.readflag;
                msgPo.Venue = messageContent.venue;
                msgPo.Content = messageContent.content;
                if (!string.IsNullOrEmpty(messageContent.content))
                {
                    // Newlines become spaces so the text stays on one line, and each "国利" is
                    // replaced with a space.
                    var newStringText = messageContent.content.Replace('\n', ' ').Replace("国利"," ");
                    msgPo.Content = newStringText;
                }
                //未读消息显示
                if (string.IsNullOrEmpty(msgPo.readFlag) || (!"1".Equals(msgPo.readFlag) && !msgPo.readFlag.Contains(LocalEnv.UserInfo.UserName)))
                {
                    // Marks the message unread when readFlag is empty, or when it is neither "1"
                    // nor contains the current user name. For example, a readFlag of "userA,userB"
                    // counts as read for userB.
                    msgPo.UnReadVisibility = Visibility.Visible;
                }
                // Starts collapsed so that only the "成交回报" title below shows the deal button.
                msgPo.DealVisibility = Visibility.Collapsed;
                // These four titles show a detail view keyed by the title itself. Other titles
                // hide it, except the deal-report title.
                if ("异动新闻".Equals(messageContent.title) || "市场倒挂".Equals(messageContent.title) || "供求意向".Equals(messageContent.title) || "深度跟踪".Equals(messageContent.title))
                {
                    msgPo.DetaileVisibility = Visibility.Visible;
                    msgPo.DetaileId = messageContent.title;
                }
                else if ("成交回报".Equals(messageContent.title))
                {
                    msgPo.DealVisibility = Visibility.Visible;
                    msgPo.KnowVisibility = Visibility.Collapsed;
                    msgPo.BtnDealShowTxt = "查看";
                }
                else
                {
                    msgPo.DetaileVisibility = Visibility.Hidden;
                }
                msgPo.PopDealVisibility = Visibility.Collapsed;
                msgPo.PopRefuseVisibility = Visibility.Collapsed;
                // Both names give "Name(Sub)", for example "X(Y)"; neither gives empty; exactly
                // one gives that one alone.
                if (!string.IsNullOrEmpty(messageContent.counterpartyname) && !string.IsNullOrEmpty(messageContent.counterpartysubname))
                {
                    msgPo.CloseBy = string.Format("{0}({1})", messageContent.counterpartyname, messageContent.counterpartysubname);
                }
                else if (string.IsNullOrEmpty(messageContent.counterpartyname) && string.IsNullOrEmpty(messageContent.counterpartysubname))
                {
                    msgPo.CloseBy = string.Empty;
                }
                else
                {
                    msgPo.CloseBy = string.IsNullOrEmpty(messageContent.counterpartyname) ? messageContent.counterpartysubname : messageContent.counterpartyname;
                }
                msgPo.ValueTime = messageContent.validtime;
                if (!string.IsNullOrEmpty(sysMsg.createtime))
                {
                    // Takes eight characters from index 11, which for a "yyyy-MM-dd HH:mm:ss"
                    // value is "HH:mm:ss". A shorter string throws, and the outer catch returns
                    // the partly filled msgPo.
                    msgPo.UpdateTime = sysMsg.createtime.Substring(11, 8);
                }
                msgPo.createtime = sysMsg.createtime;
                msgPo.CloseByHeight = 0;
                msgPo.MsgType = sysMsg.type;
                msgPo.Detail = messageContent.detail;
                // Picks up a delflag that may have been set to "1" by the PM check above.
                msgPo.DelFlag = sysMsg.delflag;
            }
            catch (Exception ex)
            {
                // Any failure is logged rather than rethrown, so callers must accept a null or
                // partly filled result.
                LogHelper.Error(ex);
            }
            return msgPo;
        }

        /// <summary>
        /// Builds a MsgPo for the history list. Unlike SystemMsgToShowMsg, it keeps the full
        /// updatetime, maps status codes to text, sets fixed row heights and button texts by
        /// message type, and pulls securityid and strategyOrderId from the detail. Exceptions are
        /// logged and msgPo is returned as it stands.
        /// </summary>
        public static MsgPo HisSystemMsgToShowMsg(TTbookSystemMessage sysMsg)
        {
            MsgPo msgPo = null;
            try
            {
                TMessageContent messageContent = MsgHelper.Deserialize<TMessageContent>(sysMsg.content, default(MsgSerializerType));
                msgPo = new MsgPo();
                msgPo.MessageContent = messageContent;
                msgPo.Level = messageContent.type;
                msgPo.Id = sysMsg.id;
                msgPo.HeaderTitle = !string.IsNullOrEmpty(messageContent.title) ? String.Format("[{0}]", messageContent.title) : string.Empty;
                msgPo.ContentType = messageContent.contentType;
                msgPo.counterpartyid = messageContent.counterpartyid;
                msgPo.counterpartyname = messageContent.counterpartyname;
                msgPo.counterpartysubid = messageContent.counterpartysubid;
                msgPo.counterpartysubname = messageContent.counterpartysubname;
                msgPo.readFlag = sysMsg.readflag;
                msgPo.Venue = messageContent.venue;
                msgPo.Presult = messageContent.presult;
                msgPo.Ptime = messageContent.ptime;
                msgPo.Content = messageContent.content;
                if (!string.IsNullOrEmpty(messageContent.counterpartyname) && !string.IsNullOrEmpty(messageContent.counterpartysubname))
                {
                    msgPo.CloseBy = string.Format("{0}({1})", messageContent.counterpartyname, messageContent.counterpartysubname);
                }
                else if (string.IsNullOrEmpty(messageContent.counterpartyname) && string.IsNullOrEmpty(messageContent.counterpartysubname))
                {
                    msgPo.CloseBy = string.Empty;
                }
                else
                {
                    msgPo.CloseBy = string.IsNullOrEmpty(messageContent.counterpartyname) ? messageContent.counterpartysubname : messageContent.counterpartyname;
                }
                msgPo.ValueTime = messageContent.validtime;
                if (!string.IsNullOrEmpty(sysMsg.updatetime))
                {
                    // History rows show updatetime unchanged, whereas live messages cut createtime
                    // to the time of day.
                    msgPo.UpdateTime = sysMsg.updatetime; ;
                }
                msgPo.createtime = sysMsg.createtime;
                // "1" gives "正常" and "2" gives "已过期". Any other code leaves Status null.
                if ("1".Equals(messageContent.status))
                {
                    msgPo.Status = "正常";
                }
                else if ("2".Equals(messageContent.status))
                {
                    msgPo.Status = "已过期";
                }
                //是过期的消息不显示状态
                if (string.IsNullOrEmpty(msgPo.Status) || (messageContent.status ?? "").Equals("2"))
                {
                    // Only status "1" ends up visible: a missing status and expired status "2" are
                    // both collapsed.
                    msgPo.StatusVisibility = Visibility.Collapsed;
                }
                else
                {
                    msgPo.StatusVisibility = Visibility.Visible;
                }
                if (string.IsNullOrEmpty(msgPo.ValueTime))
                {
                    msgPo.ValueTimeVisibility = Visibility.Collapsed;
                }
                else
                {
                    msgPo.ValueTimeVisibility = Visibility.Visible;
                }

                if (!string.IsNullOrEmpty(sysMsg.readflag) && sysMsg.readflag.Equals("1"))
                {
                    msgPo.KnowVisibility = Visibility.Collapsed;//已读消息不显示
                }
                // A row without a counterparty line is 78 high; one with it is 96, 18 more for
                // that line.
                if (string.IsNullOrEmpty(msgPo.CloseBy))
                {
                    msgPo.CloseByHeight = 0;
                    msgPo.CloseByVisibility = Visibility.Collapsed;
                    msgPo.ShowHeight = 78;
                }
                else
                {
                    msgPo.ShowHeight = 96;
                }
                // Type "1" gets the clear button text, with no deal button.
                if (!string.IsNullOrEmpty(sysMsg.type) && sysMsg.type.Equals("1"))
                {
                    msgPo.DealVisibility = Visibility.Collapsed;
                    msgPo.BtnShowTxt = "清除";
                }
                else if (!string.IsNullOrEmpty(sysMsg.type) && sysMsg.type.Equals("2"))
                {
                    // Type "2" gets the handle and ignore texts, and the deal button starts
                    // collapsed.
                    msgPo.BtnDealShowTxt = "处理";
                    msgPo.BtnShowTxt = "忽略";
                    msgPo.KnowVisibility = Visibility.Visible;
                    msgPo.DealVisibility = Visibility.Collapsed;
                    // ER reports from venue IDB keep the handle text; other venues switch it to
                    // the view text.
                    if (msgPo.ContentType != null && msgPo.ContentType.Equals("ER"))
                    {
                        if (!string.IsNullOrEmpty(messageContent.venue) && messageContent.venue.Equals("IDB"))
                        {
                            msgPo.BtnDealShowTxt = "处理";
                        }
                        else
                        {
                            msgPo.BtnDealShowTxt = "查看";
                        }
                    }
                }
                msgPo.MsgType = sysMsg.type;
                msgPo.Detail = messageContent.detail;
                msgPo.DelFlag = sysMsg.delflag;
                TMessageDetail messageDetail = null;
                // A null detail leaves messageDetail null, so no ids are filled in below.
                if (messageContent.detail != null)
                {
                    messageDetail = MsgHelper.Deserialize<TMessageDetail>(messageContent.detail, default(MsgSerializerType));
                }
                
                msgPo.source = "FENRARA";
                if (msgPo.ContentType != null && !msgPo.ContentType.Equals(""))
                {
                    // ER details carry the ids directly, while PM and IT details carry them on
                    // their order. Any other content type leaves securityid and strategyOrderId
                    // unset.
                    if (msgPo.ContentType.Equals("ER") && messageDetail != null)
                    {
                        msgPo.securityid = messageDetail.securityid;
                        msgPo.strategyOrderId = messageDetail.strategyOrderId;
                    }
                    else if (msgPo.ContentType.Equals("PM") && messageDetail != null && messageDetail.order != null)
                    {
                        msgPo.securityid = messageDetail.order.symbol;
                        msgPo.strategyOrderId = messageDetail.order.orderID;
                    }
                    else if (msgPo.ContentType.Equals("IT") && messageDetail != null && messageDetail.order != null)
                    {
                        msgPo.securityid = messageDetail.order.symbol;
                        msgPo.strategyOrderId = messageDetail.order.orderID;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            return msgPo;
        }

        /// <summary>
        /// Applies colours and popup layout by Level, using brushes looked up on uc, then applies
        /// overrides for missing CloseBy, Status and ValueTime. A Level such as "N" or "A" matches
        /// no branch, so only the trailing checks apply. A null Level throws.
        /// </summary>
        public static void ChangeStyle(MsgPo msgPo, UserControl uc)
        {
            //这些都需要在有消息之后来改变
            if (msgPo.Level.Equals("1"))
            {
                // FindResource throws if uc cannot resolve the key, so these brush keys must exist
                // in uc's resources.
                msgPo.ShowPopBG = (Brush)uc.FindResource("ColorBrush.Transparent");
                msgPo.ValueTimeVisibility = Visibility.Visible;
                msgPo.ShowPopHeight = 88;
                msgPo.ContentTypeBrush = (Brush)uc.FindResource("ColorBrush.While");
                msgPo.ContentBrush = (Brush)uc.FindResource("ColorBrush.While");
                msgPo.CloseByBrush = (Brush)uc.FindResource("ColorBrush.While");
                msgPo.UpdateTimeBrush = (Brush)uc.FindResource("ColorBrush.Gray14");
                msgPo.StatusBrush = (Brush)uc.FindResource("ColorBrush.Gray14");
                msgPo.ValueTimeBrush = (Brush)uc.FindResource("ColorBrush.Gray14");
            }
            else if (msgPo.Level.Equals("3"))
            {
                // Level "3" is 75 high and always hides the counterparty line.
                msgPo.ShowPopBG = (Brush)uc.FindResource("ColorBrush.Transparent");
                msgPo.ShowPopHeight = 75;
                msgPo.CloseByHeight = 0;
                msgPo.CloseByVisibility = Visibility.Collapsed;
                msgPo.ContentTypeBrush = (Brush)uc.FindResource("ColorBrush.While");
                msgPo.ContentBrush = (Brush)uc.FindResource("ColorBrush.While");
                msgPo.CloseByBrush = (Brush)uc.FindResource("ColorBrush.While");
                msgPo.UpdateTimeBrush = (Brush)uc.FindResource("ColorBrush.Gray14");
                msgPo.StatusBrush = (Brush)uc.FindResource("ColorBrush.Gray14");
                msgPo.ValueTimeBrush = (Brush)uc.FindResource("ColorBrush.Gray14");
            }
            else if (msgPo.Level.Equals("2"))
            {
                // Level "2" hides deal, status and validity time regardless of content.
                msgPo.ShowPopBG = (Brush)uc.FindResource("ColorBrush.Transparent");
                msgPo.DealVisibility = Visibility.Collapsed;
                msgPo.StatusVisibility = Visibility.Collapsed;
                msgPo.ValueTimeVisibility = Visibility.Collapsed;
                msgPo.ShowPopHeight = 88;
                msgPo.ContentTypeBrush = (Brush)uc.FindResource("ColorBrush.While");
                msgPo.ContentBrush = (Brush)uc.FindResource("ColorBrush.While");
                msgPo.CloseByBrush = (Brush)uc.FindResource("ColorBrush.While");
                msgPo.UpdateTimeBrush = (Brush)uc.FindResource("ColorBrush.Gray14");
                msgPo.StatusBrush = (Brush)uc.FindResource("ColorBrush.Gray14");
                msgPo.ValueTimeBrush = (Brush)uc.FindResource("ColorBrush.Gray14");
            }
            // These checks run after the level branch and override it: a level-1 message without
            // CloseBy ends at a height of 75, not 88, and an empty ValueTime hides the time even
            // though level 1 showed it.
            if (string.IsNullOrEmpty(msgPo.CloseBy))
            {
                msgPo.CloseByHeight = 0;
                msgPo.CloseByVisibility = Visibility.Collapsed;
                msgPo.ShowPopHeight = 75;
            }
            if (string.IsNullOrEmpty(msgPo.Status))
            {
                msgPo.StatusVisibility = Visibility.Collapsed;
            }
            if (string.IsNullOrEmpty(msgPo.ValueTime))
            {
                msgPo.ValueTimeVisibility = Visibility.Collapsed;
            }
            // The acknowledge control is always shown after styling, whatever the level.
            msgPo.KnowVisibility = Visibility.Visible;

        }

        /// <summary>
        /// 消息的复制
        /// </summary>
        /// <param name="msgPo"></param>
        /// <returns></returns>
        public static MsgPo CopyMsgPo(MsgPo msgPo)
        {
            // Makes a shallow copy: brushes, Storyboard and MessageContent are shared with the
            // source. DetaileVisibility, DetaileId, Presult, Ptime, source, securityid and
            // strategyOrderId are not copied.
            MsgPo nmsgPo = new MsgPo();
            nmsgPo.BorderName = msgPo.BorderName;
            nmsgPo.BtnDealShowTxt = msgPo.BtnDealShowTxt;
            nmsgPo.BtnShowTxt = msgPo.BtnShowTxt;
            nmsgPo.CloseBy = msgPo.CloseBy;
            nmsgPo.CloseByBrush = msgPo.CloseByBrush;
            nmsgPo.CloseByHeight = msgPo.CloseByHeight;
            nmsgPo.CloseByVisibility = msgPo.CloseByVisibility;
            nmsgPo.Content = msgPo.Content;
            nmsgPo.ContentBrush = msgPo.ContentBrush;
            nmsgPo.ContentType = msgPo.ContentType;
            nmsgPo.ContentTypeBrush = msgPo.ContentTypeBrush;
            nmsgPo.counterpartyid = msgPo.counterpartyid;
            nmsgPo.counterpartyname = msgPo.counterpartyname;
            nmsgPo.counterpartysubid = msgPo.counterpartysubid;
            nmsgPo.counterpartysubname = msgPo.counterpartysubname;
            nmsgPo.createtime = msgPo.createtime;
            nmsgPo.DealVisibility = msgPo.DealVisibility;
            nmsgPo.DelFlag = msgPo.DelFlag;
            nmsgPo.Detail = msgPo.Detail;
            nmsgPo.HeaderTitle = msgPo.HeaderTitle;
            nmsgPo.Id = msgPo.Id;
            nmsgPo.KnowVisibility = msgPo.KnowVisibility;
            nmsgPo.Level = msgPo.Level;
            nmsgPo.MessageContent = msgPo.MessageContent;
            nmsgPo.MsgType = msgPo.MsgType;
            nmsgPo.ShowBorderBrush = msgPo.ShowBorderBrush;
            nmsgPo.ShowBG = msgPo.ShowBG;
            nmsgPo.ShowBorderThickness = msgPo.ShowBorderThickness;
            nmsgPo.ShowHeight = msgPo.ShowHeight;
            nmsgPo.ShowPopBG = msgPo.ShowPopBG;
            nmsgPo.ShowPopHeight = msgPo.ShowPopHeight;
            nmsgPo.ShowStatusBG = msgPo.ShowStatusBG;
            nmsgPo.Status = msgPo.Status;
            nmsgPo.StatusBrush = msgPo.StatusBrush;
            nmsgPo.StatusVisibility = msgPo.StatusVisibility;
            nmsgPo.StatusWidth = msgPo.StatusWidth;
            nmsgPo.Storyboard = msgPo.Storyboard;
            nmsgPo.UpdateTime = msgPo.UpdateTime;
            nmsgPo.UpdateTimeBrush = msgPo.UpdateTimeBrush;
            nmsgPo.ValueTime = msgPo.ValueTime;
            nmsgPo.ValueTimeBrush = msgPo.ValueTimeBrush;
            nmsgPo.ValueTimeVisibility = msgPo.ValueTimeVisibility;
            nmsgPo.Venue = msgPo.Venue;
            nmsgPo.PopDealVisibility = msgPo.PopDealVisibility;
            nmsgPo.PopRefuseVisibility = msgPo.PopRefuseVisibility;
            nmsgPo.KnowVisibility = msgPo.KnowVisibility;
            nmsgPo.TimeOutTxtVisibility = msgPo.TimeOutTxtVisibility;
            nmsgPo.UpdateTimeVisibility = msgPo.UpdateTimeVisibility;
            nmsgPo.username = msgPo.username;
            nmsgPo.readFlag = msgPo.readFlag;
            nmsgPo.DealVisibility = msgPo.DealVisibility;
            nmsgPo.UnReadVisibility = msgPo.UnReadVisibility;
            return nmsgPo;
        }
    }
}
