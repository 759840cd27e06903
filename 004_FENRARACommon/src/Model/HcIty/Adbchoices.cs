/*
 * Serializable record of an Adbchoices row, holding a decimal id, a name and a decimal
 * Choicesvaluessize. The name starts as an empty string and both decimals start at zero, so an
 * unfilled record never returns a null name.
 */
using System;

namespace FENRARA.Common.Model.HcIty
{
    /**
	 * Adbchoices entity.//组包客户端配置表
	 */
    [Serializable]
    public class Adbchoices
    {
        #region Model

        private decimal _adbchoicesId;

        private string _adbchoicesName = "";

        private decimal _choicesvaluessize;

        public decimal AdbchoicesId
        {
            set { _adbchoicesId = value; }
            get { return _adbchoicesId; }
        }

        public string AdbchoicesName
        {
            set { _adbchoicesName = value; }
            get { return _adbchoicesName; }
        }

        public decimal Choicesvaluessize
        {
            set { _choicesvaluessize = value; }
            get { return _choicesvaluessize; }
        }

        #endregion Model
    }
}
