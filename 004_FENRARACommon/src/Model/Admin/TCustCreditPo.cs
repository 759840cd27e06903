/*
 * Carries credit-line query results and an all-accounts query result. Each is a code, a list of
 * rows and a totalSize count that is set separately from the list length. CustCreditPo and
 * CustCreditQueryReq wrap every value in a property over a private backing field and pass values
 * through unchanged. TAllPartyInfo uses CustCreditQueryReq as its row type despite the
 * request-style name, so both replies carry rows of institution names and codes.
 */
using FENRARA.Common.Model.Base;
using System.Collections.Generic;

namespace FENRARA.Common.Model.Admin
{
    /// <summary>
    /// 额度查询结果
    /// </summary>
    public class TCustCreditPos
    {
        /// <summary>
        /// 查询回报的Code
        /// </summary>
        public string Code;

        /// <summary>
        /// 额度查询结果数据集
        /// </summary>
        public List<CustCreditPo> Datas;

        /// <summary>
        /// 总条数
        /// </summary>
        public int totalSize;
    }

    /// <summary>
    /// 额度查询每条数据
    /// </summary>
    public class CustCreditPo
    {
        /// <summary>
        /// Backing fields are named after their properties with an underscore prefix; all start
        /// null.
        /// </summary>
        private string _CreditStatus;
        private string _FULL_NAME_CN;
        private string _MAKER_SHORTNAME_CN;
        private string _MakerPARTYID;
        private string _PARTY_CODE1;
        private string _PARTY_CODE2;
        private string _SHORT_NAME_CN;
        private string _TakerAccountPARTYID;
        private string _TakerPARTYID;
        /// <summary>
        /// Stores the flag property. It is independent of _CreditStatus, though both carry the same
        /// description, so setting one never updates the other.
        /// </summary>
        private string _flag;
        private string _MAKER_FULLNAME_CN;
        /// <summary>
        /// 额度标识
        /// </summary>
        public string CreditStatus
        {
            get
            {
                return _CreditStatus;
            }
            set
            {
                // Setter stores the value as given, including null or empty text.
                _CreditStatus = value;
            }
        }
        /// <summary>
        /// 全称
        /// </summary>
        public string FULL_NAME_CN
        {
            get
            {
                // Institution full name held apart from MAKER_FULLNAME_CN; the two are not kept in
                // sync here.
                return _FULL_NAME_CN;
            }
            set
            {
                _FULL_NAME_CN = value;
            }
        }
        /// <summary>
        /// 简称
        /// </summary>
        public string MAKER_SHORTNAME_CN
        {
            get
            {
                return _MAKER_SHORTNAME_CN;
            }
            set
            {
                _MAKER_SHORTNAME_CN = value;
            }
        }
        /// <summary>
        /// 全称
        /// </summary>
        public string MAKER_FULLNAME_CN
        {
            get
            {
                return _MAKER_FULLNAME_CN;
            }
            set
            {
                _MAKER_FULLNAME_CN = value;
            }
        }
        /// <summary>
        /// 报价方机构代码
        /// </summary>
        public string MakerPARTYID
        {
            get
            {
                // Quoting institution code, kept separately from the two PARTY_CODE values.
                return _MakerPARTYID;
            }
            set
            {
                _MakerPARTYID = value;
            }
        }
        /// <summary>
        /// 报价方机构代码21
        /// </summary>
        public string PARTY_CODE1
        {
            get
            {
                // PARTY_CODE1 and PARTY_CODE2 are separate codes for the same quoting party;
                // neither is derived from the other or from MakerPARTYID.
                return _PARTY_CODE1;
            }
            set
            {
                _PARTY_CODE1 = value;
            }
        }
        /// <summary>
        /// 报价方机构代码6
        /// </summary>
        public string PARTY_CODE2
        {
            get
            {
                return _PARTY_CODE2;
            }
            set
            {
                _PARTY_CODE2 = value;
            }
        }
        /// <summary>
        /// 报价方机构(简称)20字中文，超长部分显示"..."
        /// </summary>
        public string SHORT_NAME_CN
        {
            get
            {
                // Returns the stored text unchanged; no length limit or ellipsis is applied in
                // this class, so a long name comes back in full.
                return _SHORT_NAME_CN;
            }
            set
            {
                _SHORT_NAME_CN = value;
            }
        }
        /// <summary>
        /// 交易方交易账户ID
        /// </summary>
        public string TakerAccountPARTYID
        {
            get
            {
                // Account-level id, distinct from TakerPARTYID at the institution level; both are
                // stored as given.
                return _TakerAccountPARTYID;
            }
            set
            {
                _TakerAccountPARTYID = value;
            }
        }
        /// <summary>
        /// 交易方机构代码
        /// </summary>
        public string TakerPARTYID
        {
            get
            {
                return _TakerPARTYID;
            }
            set
            {
                _TakerPARTYID = value;
            }
        }
        /// <summary>
        /// 额度标识
        /// </summary>
        public string flag
        {
            get
            {
                return _flag;
            }
            set
            {
                _flag = value;
            }
        }
    }

    /// <summary>
    /// 查询全部交易账户数据
    /// </summary>
    public class TAllPartyInfo
    {

        /// <summary>
        /// 查询回报的Code
        /// </summary>
        public string Code;
        /// <summary>
        /// 查询全部交易账户结果集
        /// </summary>
        public List<CustCreditQueryReq> Datas;

        /// <summary>
        /// 总条数
        /// </summary>
        public int totalSize;
    }

    /// <summary>
    /// Serves as the row type of TAllPartyInfo.Datas; its four values default to null and pass
    /// through their properties unchanged.
    /// </summary>
    public class CustCreditQueryReq
    {
        private string _SHORTNAME;
        private string _TAG1;
        private string _SHORTNAME_CN;
        private string _FULLNAME_CN;

        /// <summary>
        /// 机构名称
        /// </summary>
        public string SHORTNAME_CN
        {
            get
            {
                // SHORTNAME_CN and SHORTNAME are separate values, both described as the
                // institution name; neither property falls back to the other when null.
                return _SHORTNAME_CN;
            }
            set
            {
                _SHORTNAME_CN = value;
            }
        }
         
        /// <summary>
        /// 机构全称
        /// </summary>
        public string FULLNAME_CN
        {
            get
            {
                return _FULLNAME_CN;
            }
            set
            {
                _FULLNAME_CN = value;
            }
        }
        /// <summary>
        /// 机构名称
        /// </summary>
        public string SHORTNAME
        {
            get
            {
                return _SHORTNAME;
            }
            set
            {
                _SHORTNAME = value;
            }
        }
        /// <summary>
        /// 账户代码
        /// </summary>
        public string TAG1
        {
            get
            {
                // Account code returned as stored, or null if never set.
                return _TAG1;
            }
            set
            {
                _TAG1 = value;
            }
        }
    }
}
