using FENRARA.Common.Model;
using FENRARA.Common.Model.Fix.Message;
using FENRARA.Common.Model.TBook;
using System.Collections.Generic;

namespace FENRARA.Common.Handler.SystemParam
{
    /// <summary>
    /// TBook限额控制等
    /// </summary>
    public interface ISystemParamHandler
    {
        /// <summary>
        /// Loads the system parameters that the getters below return.
        /// </summary>
        void Init();
        /// <summary>
        /// 获取限额控制
        /// </summary>
        UserSetting GetUserSetting();

        /// <summary>
        /// 获取场所名称
        /// </summary>
        List<UserVenue> GetUserVenue();

        /// <summary>
        /// 获取依据条件过滤的场所名称
        /// </summary>
        List<UserVenue> GetUserVenueByCondition(string goodType, string oprationType);

        /// <summary>
        /// 按条件返回Venue
        /// </summary>
        Venue GetVenueByCondition(string goodsType, string venue);
        /// <summary>
        /// Returns every venue for a goods type and level, while GetVenueByCondition returns a
        /// single venue.
        /// </summary>
        List<Venue> GetListVenueByCondition(string goodsType, string level);


        /// <summary>
        /// 限额控制更新
        /// </summary>
        PResult UpdatesystemParas(UserSetting request);

        /// <summary>
        /// 拷贝当前页面参数
        /// WARNING：App层尽量不要使用这个方法，这个方法返回的是多个对象
        /// </summary>
        UserSetting CopyUserSetting();

        /// <summary>
        /// 把当前页面拷贝到各个对象
        /// </summary>
        void CopyParam(UserSetting newSetting);

        /// <summary>
        /// Returns a time setting as a string.
        /// </summary>
        string GetFirmtonontime();
    }
}
