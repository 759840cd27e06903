/*
 * Serializable record linking a counterparty to the group responsible for it. It also holds
 * contact details (QQ, phone, email, WeChat), remarks, operator and update time. Each property
 * only reads or writes its private backing field, with no validation, trimming or change
 * notification.
 */
using System;

namespace FENRARA.Common.Model.TBook
{
    [Serializable]
    public class StcTbookSalesrele
    {
        #region Model

        /// <summary>
        /// Only Mainreleuserid, Closeby and Updatetime default to empty strings. Salesid, Qq, Tele,
        /// Email, Commets and Weixin stay null until set, so readers of those six must handle null.
        /// </summary>
        private string _mainreleuserid = "";
        private string _salesid;
        private string _qq;
        private string _tele;
        private string _email;
        private string _commets;
        private string _closeby = "";
        private string _updatetime = "";
        private string _weixin;

        /// <summary>
        /// 负责分组
        /// </summary>
        public string Mainreleuserid
        {
            set { _mainreleuserid = value; }
            get { return _mainreleuserid; }
        }
        /// <summary>
        /// 交易对手
        /// </summary>
        public string Salesid
        {
            set { _salesid = value; }
            get { return _salesid; }
        }
        /// <summary>
        /// QQ号
        /// </summary>
        public string Qq
        {
            set { _qq = value; }
            get { return _qq; }
        }
        /// <summary>
        /// 电话
        /// </summary>
        public string Tele
        {
            set { _tele = value; }
            get { return _tele; }
        }
        /// <summary>
        /// 邮件
        /// </summary>
        public string Email
        {
            set { _email = value; }
            get { return _email; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Commets
        {
            set { _commets = value; }
            get { return _commets; }
        }
        /// <summary>
        /// 操作人
        /// </summary>
        public string Closeby
        {
            set { _closeby = value; }
            get { return _closeby; }
        }
        /// <summary>
        /// 修改时间
        /// </summary>
        public string Updatetime
        {
            // Updatetime is plain text with no parsing or format check, so whatever string is
            // stored is returned unchanged.
            set { _updatetime = value; }
            get { return _updatetime; }
        }
        /// <summary>
        /// 微信
        /// </summary>
        public string Weixin
        {
            set { _weixin = value; }
            get { return _weixin; }
        }
        #endregion Model

    }
}
