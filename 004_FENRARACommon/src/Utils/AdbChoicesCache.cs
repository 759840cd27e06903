/*
 * Builds a process-wide map from a choice list's name to its value rows, filled once from the
 * HcItyHandler.Instance.SearchAdbc response when GetInstance first creates the single instance.
 * The constructor calls Load, which gathers the value rows of each choice by AdbchoicesId, orders
 * them by Choiceorder and stores them under the choice name; GetAdbchoicesvalues then reads that
 * map. Load runs only from the constructor, so after Clear every lookup returns an empty list for
 * the life of the instance.
 */
using Ats.Foundation.Message;
using FENRARA.Common.Handler.HcIty;
using FENRARA.Common.Model.HcIty;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FENRARA.Common.Utils
{
   public class AdbChoicesCache
    {
        private static readonly object locker = new object();

        /// <summary>
        /// Marked volatile so that threads taking the unlocked fast path in GetInstance see the
        /// instance written inside the lock.
        /// </summary>
        private static volatile AdbChoicesCache instance = null;

        private AdbChoicesCache()
        {
            Load();
        }

        public static AdbChoicesCache GetInstance()
        {
            if (instance == null)
            {
                lock (locker)
                {
                    if (instance == null)
                    {
                        instance = new AdbChoicesCache();
                    }
                }
            }
            return instance;
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this dictionary already exists
        /// when Load fills it.
        /// </summary>
        private Dictionary<string, List<Adbchoicesvalues>> dic = new Dictionary<string, List<Adbchoicesvalues>>();

        private void Load()
        {
            try
            {
                AtsMsg<AdbchoicesRes> atsMsg = HcItyHandler.Instance.SearchAdbc();
                // Only a non-null body whose Code is "0000" is read; any other response leaves the
                // map empty and logs nothing.
                if(atsMsg.Body != null && "0000".Equals(atsMsg.Body.Code))
                {
                    List<Adbchoices> adbchoices = atsMsg.Body.Msg;
                    List<Adbchoicesvalues> adbchoicesvalues = atsMsg.Body.Msg2;
                    foreach(Adbchoices adbchoicese in adbchoices)
                    {
                        List<Adbchoicesvalues> tempAdbChoicesValues = adbchoicesvalues.Where((adbchoicesvalue) =>
                        {
                            if(adbchoicesvalue.AdbchoicesId == adbchoicese.AdbchoicesId)
                            {
                                return true;
                            }
                            return false;
                        }).ToList();
                        tempAdbChoicesValues.Sort((x,y)=>
                        {
                            return x.Choiceorder.CompareTo(y.Choiceorder);
                        });
                        // When two choices share a name, the first list stays and each later one
                        // only logs a warning.
                        if (!dic.ContainsKey(adbchoicese.AdbchoicesName))
                        {
                            dic.Add(adbchoicese.AdbchoicesName, tempAdbChoicesValues);
                        }
                        else
                        {
                            LogHelper.Warn(string.Format("{0} is Exist.", adbchoicese.AdbchoicesName));
                        }
                        
                    }
                }
            }
            catch(Exception e)
            {
                // Any failure, such as a null Msg or Msg2, is logged and swallowed, and the
                // entries added before it remain.
                LogHelper.Error(e);
            }
            
        }

        public List<Adbchoicesvalues> GetAdbchoicesvalues(string key)
        {
            List<Adbchoicesvalues> result = new List<Adbchoicesvalues>();
            // A missing key yields a fresh empty list, while a found key returns the cached list
            // itself, so a caller that changes it changes the cache; a null key throws from
            // ContainsKey.
            if(dic.ContainsKey(key))
            {
               result = dic[key];
            }
            return result;
        }

        public void Clear()
        {
            dic.Clear();
        }
    }
}
