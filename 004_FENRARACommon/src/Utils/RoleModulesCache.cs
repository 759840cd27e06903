/*
 * Lazily created singleton holding the role-module list, fetched once from AdminHandler.
 * Double-checked locking on a volatile field makes the constructor, and so its single Load call,
 * run at most once. The list is never reloaded afterwards.
 */
using System;
using System.Collections.Generic;
using FENRARA.Common.Handler.Admin;
using FENRARA.Common.Model.Garriza;

namespace FENRARA.Common.Utils
{
    public class RoleModulesCache
    {
        private static readonly object locker = new object();
        private static volatile RoleModulesCache instance = null;

        private List<GarrizaMdtRoleModules> listRoleModules = new List<GarrizaMdtRoleModules>();

        private RoleModulesCache()
        {
            Load();
        }

        public static RoleModulesCache GetInstance()
        {
            if (instance == null)
            {
                lock (locker)
                {
                    if (instance == null)
                    {
                        instance = new RoleModulesCache();
                    }
                }
            }
            return instance;
        }

        private void Load()
        {
            try
            {
                TMdtRoleModulesQuery roleModel = AdminHandler.Instance.roleModulesQuery();
                // Only reply code "0000" replaces the list; a failed query or an exception leaves
                // it empty. A null Datas leaves the list null, which isExistRoleModule treats as
                // having no modules.
                if (roleModel != null && "0000".Equals(roleModel.Code))
                {
                    listRoleModules = roleModel.Datas;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
        }

        public bool isExistRoleModule(int key)
        {
            // Compares the key's decimal text with modules_shortname, so 1002 matches only "1002".
            String tmpKey = key.ToString();
            if (listRoleModules != null)
            {
                foreach (GarrizaMdtRoleModules s in listRoleModules)
                {
                    if (tmpKey.Equals(s.modules_shortname))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
