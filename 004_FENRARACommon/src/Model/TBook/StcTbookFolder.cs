/*
 * Serializable folder record (group short name, full name, operator and update time) exposed
 * through properties. Each property reads or writes its private field with no checks.
 */
using System;

namespace FENRARA.Common.Model.TBook
{
    [Serializable]
    public class StcTbookFolder
    {
        #region Model

        /// <summary>
        /// Shortname, Closeby and Updatetime start as empty strings, while Fullname starts null, so
        /// on a fresh instance only Fullname returns null.
        /// </summary>
        private string _shortname = "";
        private string _fullname;
        private string _closeby = "";
        private string _updatetime = "";

        /// <summary>
        /// 分组简称
        /// </summary>
        public string Shortname
        {
            set { _shortname = value; }
            get { return _shortname; }
        }
        /// <summary>
        /// 分组全称
        /// </summary>
        public string Fullname
        {
            set { _fullname = value; }
            get { return _fullname; }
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
            set { _updatetime = value; }
            get { return _updatetime; }
        }
        #endregion Model

    }
}
