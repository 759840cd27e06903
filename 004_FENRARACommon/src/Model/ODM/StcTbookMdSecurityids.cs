/*
 * Serializable record of a security id row with Securityid, Venuetypegw, Settltype, Symbol,
 * Createby and Createtime strings. Securityid, Venuetypegw and Symbol start as empty strings,
 * while Settltype, Createby and Createtime start null, so readers of those three should expect
 * null. Createtime is held as text with no date parsing.
 */
using System;

namespace FENRARA.Common.Model.ODM
{
    /**
	 * StcTbookMdSecurityids entity.
	 */
    [Serializable]
    public class StcTbookMdSecurityids
    {
        #region Model

        private string _settltype;
        private string _createby;
        private string _createtime;
        private string _securityid = "";
        private string _venuetypegw = "";
        private string _symbol = "";

        public string Securityid
        {
            set { _securityid = value; }
            get { return _securityid; }
        }

        public string Venuetypegw
        {
            set { _venuetypegw = value; }
            get { return _venuetypegw; }
        }

        public string Settltype
        {
            set { _settltype = value; }
            get { return _settltype; }
        }

        public string Createby
        {
            set { _createby = value; }
            get { return _createby; }
        }

        public string Createtime
        {
            set { _createtime = value; }
            get { return _createtime; }
        }

        public string Symbol
        {
            set { _symbol = value; }
            get { return _symbol; }
        }


        #endregion Model
    }
}
