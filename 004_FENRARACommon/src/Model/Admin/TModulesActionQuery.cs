/*
 * Reply pairing a code with ModulesAction rows; Msg starts as an empty list.
 */
using FENRARA.Common.Model.Base;
using System.Collections.Generic;


namespace FENRARA.Common.Model.Admin
{ 
    /// <summary> 
    /// 交易网关模块功能和角色之间的关系Resq  
    /// </summary>
    public class TModulesActionQuery
    {
        public string Code;
        public List<ModulesAction> Msg = new List<ModulesAction>();

    } 
}
