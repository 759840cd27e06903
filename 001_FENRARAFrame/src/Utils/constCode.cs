/*
 * Exposes one shared ResourceDictionary whose entries, loaded by InitializeComponent, map message
 * codes to text. getMsg looks up a code and falls back to a fixed string.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace FENRARA.Frame.Utils
{
    /// <summary>
    /// ConstCode
    /// </summary>
    public partial class ConstCode : ResourceDictionary
    {
        /// <summary>
        /// 私有构造函数
        /// </summary>
        private ConstCode()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Built when the type loads; the private constructor keeps Instance the only copy.
        /// </summary>
        private static ConstCode constCode = new ConstCode();

        /// <summary>
        /// 对外提供的实例
        /// </summary>
        public static ConstCode Instance
        {
            get { return constCode; }
        }

        /// <summary>
        /// 根据消息码从资源文件中获取消息文本
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public string getMsg(string code)
        {
            if (!string.IsNullOrWhiteSpace(code))
            {
                if (this.Contains(code))
                {
                    // An entry stored as null yields "".
                    return this[code]?.ToString() ?? "";
                }
            }
            // A blank or unknown code gives, for example, "code:E1,Unknown". A null code gives
            // "code:,Unknown".
            return string.Format("code:{0},Unknown", code);
        }
    }
}
