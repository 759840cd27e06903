/*
 * Pairs a string code with a public, initially empty list of GarrizaMdtRoleModules.
 */
using System.Collections.Generic;

namespace FENRARA.Common.Model.Garriza
{
    public class TMdtRoleModulesQuery
    {
        public string Code{get;set;}


        public List<GarrizaMdtRoleModules> Datas = new List<GarrizaMdtRoleModules>();
    }
}
