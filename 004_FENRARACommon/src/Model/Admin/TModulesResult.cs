/*
 * Pairs a reply code with module rows; Msg starts as an empty list, and each Modules item is a
 * flat set of string properties.
 */
using FENRARA.Common.Model.Base;
using System.Collections.Generic;

namespace FENRARA.Common.Model.Admin
{
    public class TModulesQuery
    {
        public string Code;
        public List<Modules> Msg = new List<Modules>();
    }

    public class Modules
    {
        public string closeby { get; set; }

        public string createtime { get; set; }

        public string id { get; set; }

        public string ip { get; set; }

        public string modulename { get; set; }

        /// <summary>
        /// Plain string; nothing here resolves it against other rows' id.
        /// </summary>
        public string parentid { get; set; }

        public string terminal { get; set; }

        public string remark { get; set; }

        public string updatetime { get; set; }
    }
}
