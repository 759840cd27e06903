/*
 * One module action row with a selection flag that can be compared against its initial state to
 * detect edits.
 */
namespace FENRARA.Common.Model.Admin
{
    /// <summary>
    /// modulesAction查询返回条件
    /// </summary>
    public class ModulesAction
    {
        public string id;
        public string moduleid;
        public string actionname { get; set; }
        public string actionStatus;
        public string closeby;
        public string createtime;
        public string ip;
        public string remark { get; set; }
        public string terminal;
        public string updatetime;
        public bool IsSelected { get; set; }
        public bool initSelect;
        /// <summary>
        /// True only when IsSelected differs from initSelect; e.g. initSelect false and IsSelected
        /// true gives true, while both true gives false.
        /// </summary>
        public bool IsChange
        {
            get
            {
                if (initSelect == IsSelected)
                {
                    return false;
                }
                return true;
            }
        }
    }
}
