/*
 * Holds the user's system parameters pushed through TBookHandler and answers venue queries from
 * that cache. Init must run first; until the first push arrives, cacheUserSetting is null and the
 * lookups return null or an empty string. The first push stores the whole object, and later pushes
 * only refresh systemVenue. CopyUserSetting hands out an independent copy for editing, and
 * CopyParam writes the user-editable fields back. Most reads and writes take _lock, and the
 * filters build new lists rather than returning cached ones.
 */
using Ats.Foundation.Message;
using FENRARA.Common.Handler.TBook;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.TBook;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FENRARA.Common.Handler.SystemParam
{
    public class SystemParamHandler : ISystemParamHandler
    {
        private static ISystemParamHandler instance = new SystemParamHandler();
        private UserSetting cacheUserSetting;
        private object _lock = new object();
        /// <summary>
        /// Stays true until the first push has been stored.
        /// </summary>
        private bool _isFirlt = true;
        #region 单例模式
        private SystemParamHandler()
        {

        }
        public static ISystemParamHandler Instance
        {
            get { return instance; }
        }
        #endregion
        public void Init()
        {
            TBookHandler.Instance.SubscribeSystemParam(Instance_OnSystemParam);
        }
        private void Instance_OnSystemParam(UserSetting us)
        {
            lock (_lock)
            {
                if (_isFirlt)
                {
                    cacheUserSetting = us;
                    _isFirlt = false;
                }
                else
                {
                    // Later pushes only merge systemVenue, and only when non-null; their other
                    // fields are ignored.
                    if (us.systemVenue != null)
                    {
                        cacheUserSetting.systemVenue = us.systemVenue;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the live cached object without locking, so edits to it change the cache itself.
        /// </summary>
        public UserSetting GetUserSetting()
        {
            return cacheUserSetting;
        }
        public List<UserVenue> GetUserVenue()
        {
            if (cacheUserSetting != null)
            {
                return cacheUserSetting.userVenue;
            }
            return null;
        }
        /// <summary>
        /// Expects the first push to have filled the cache. The three fields are replaced by
        /// reference, and systemVenue stays as pushed.
        /// </summary>
        public void CopyParam(UserSetting newSetting)
        {
            lock (_lock)
            {
                cacheUserSetting.userVenue = newSetting.userVenue;
                cacheUserSetting.userQty = newSetting.userQty;
                cacheUserSetting.userNofirmIOCTimeOut = newSetting.userNofirmIOCTimeOut;
            }
        }
        /// <summary>
        /// A serialize-then-deserialize round trip through MsgHelper yields an object that shares
        /// no references with the cache.
        /// </summary>
        public UserSetting CopyUserSetting()
        {
            UserSetting target = null;
            lock (_lock)
            {
                string json = MsgHelper.Serializer<UserSetting>(cacheUserSetting);
                target = MsgHelper.Deserialize<UserSetting>(json);
            }
            return target;
        }

        /// <summary>
        /// Only the first user venue is consulted; the result is an empty string when there is no
        /// cache or no user venue.
        /// </summary>
        public string GetFirmtonontime()
        {
            string firmtonontime = string.Empty;
            if (cacheUserSetting != null)
            {
                if (cacheUserSetting.userVenue != null
                    && cacheUserSetting.userVenue.Count > 0)
                {
                    firmtonontime = cacheUserSetting.userVenue[0].firmtonontime;
                }
            }
            return firmtonontime;
        }
        /// <summary>
        /// Filters in three stages. For goodsType "B" and level "2", it keeps venues of type "B"
        /// with level above 0, then those whose level prints as "2", then drops those named "内部".
        /// It returns null when goodsType is empty or the cache or systemVenue is missing, and it
        /// may return an empty list.
        /// </summary>
        public List<Venue> GetListVenueByCondition(string goodsType, string level)
        {
            List<Venue> targetuserVenue = null;
            lock (_lock)
            {
                if (cacheUserSetting != null
                    && cacheUserSetting.systemVenue != null)
                {
                    if (!string.IsNullOrEmpty(goodsType))
                    {
                        targetuserVenue = cacheUserSetting.systemVenue.Where((uv) =>
                        {
                            if (!string.IsNullOrEmpty(uv.type) && uv.type.Equals(goodsType)
                            && uv.level > 0)
                            {
                                return true;
                            }
                            return false;
                        }).ToList<Venue>();
                    }
                    if (targetuserVenue != null && targetuserVenue.Count > 0)
                    {
                        // An empty level skips this stage, leaving every positive level of the
                        // type.
                        if (!string.IsNullOrEmpty(level))
                        {
                            targetuserVenue = targetuserVenue.Where((uv) =>
                            {
                                if (uv.level.ToString().Equals(level) && uv.level > 0)
                                {
                                    return true;
                                }
                                return false;
                            }).ToList<Venue>();
                        }
                    }
                    // This stage runs even when the level stage was skipped.
                    if (targetuserVenue != null && targetuserVenue.Count > 0)
                    {
                        targetuserVenue = targetuserVenue.Where((uv) =>
                        {
                            if (uv.name.ToString().Equals("内部"))
                            {
                                return false;
                            }
                            return true;
                        }).ToList<Venue>();
                    }
                }
            }
            return targetuserVenue;
        }
        /// <summary>
        /// 获取单个查询对象
        /// </summary>
        /// <param name="goodsType"></param>
        /// <param name="venue"></param>
        /// <returns></returns>
        public Venue GetVenueByCondition(string goodsType, string venue)
        {
            // Returns the first venue, in list order, whose type and venue match and whose level
            // is above 0, or null when none matches.
            Venue targetuserVenue = null;
            lock (_lock)
            {
                if (cacheUserSetting != null
                    && cacheUserSetting.systemVenue != null)
                {
                    List<Venue> userVenue =
                       cacheUserSetting.systemVenue.Where((uv) =>
                      {
                          if (uv.type.Equals(goodsType) && uv.venue.Equals(venue)
                              && uv.level > 0)
                          {
                              return true;
                          }
                          return false;
                      }).ToList<Venue>();

                    if (userVenue.Count > 0)
                    {
                        targetuserVenue = userVenue[0];
                    }
                }
            }
            return targetuserVenue;
        }

        /// <summary>
        /// An empty goodType returns null. An empty oprationType returns the type match only,
        /// otherwise entries whose venuesselectf equals oprationType are kept.
        /// </summary>
        public List<UserVenue> GetUserVenueByCondition(string goodType, string oprationType)
        {
            List<UserVenue> targetuserVenue = null;
            lock (_lock)
            {
                if (cacheUserSetting != null
                    && cacheUserSetting.userVenue != null)
                {
                    if (!string.IsNullOrEmpty(goodType))
                    {
                        targetuserVenue = cacheUserSetting.userVenue.Where((uv) =>
                        {
                            if (!string.IsNullOrEmpty(uv.type) && uv.type.Equals(goodType))
                            {
                                return true;
                            }
                            return false;
                        }).ToList<UserVenue>();
                    }
                    if (targetuserVenue != null && !string.IsNullOrEmpty(oprationType))
                    {
                        targetuserVenue = targetuserVenue.Where((uv) =>
                        {
                            if (!string.IsNullOrEmpty(uv.venuesselectf) && uv.venuesselectf.Equals(oprationType))
                            {
                                return true;
                            }
                            return false;
                        }).ToList<UserVenue>();
                    }
                }
            }
            return targetuserVenue;
        }

        /// <summary>
        /// Forwards to TBookHandler without touching the cache; the cache only changes through
        /// later pushes or CopyParam.
        /// </summary>
        public PResult UpdatesystemParas(UserSetting request)
        {
            return TBookHandler.Instance.UpdatesystemParas(request);
        }
    }
}
