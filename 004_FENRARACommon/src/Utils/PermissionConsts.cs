/*
 * String identifiers for one module and three of its actions. Each action ID begins with the
 * module ID.
 */
using System;

namespace FENRARA.Common.Utils
{
    public class PermissionConsts
    {
        public static readonly String MODULEID = "1002";
        public static readonly String CHECK_ALL_ACTIONID = "100203";
        public static readonly String CHECK_INNER_ACTIONID = "100201";
        public static readonly String CHECK_INNER_XBOND_ACTIONID = "100202";
    }
}
