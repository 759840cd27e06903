/*
 * Models a FIX message as a BaseMessage whose header and trailer components live as ordinary
 * dictionary entries under keys from MessageDictionary.Fields, so they count among its entries.
 */
using FENRARA.Common.Model.Fix.Component;

namespace FENRARA.Common.Model.Fix
{
    /// <summary>
    /// fix消息实体
    /// </summary>
    public class FixMessage : BaseMessage
    {
        public FixMessage()
        {
            // Both are stored on construction, so the properties are non-null until an entry is
            // removed or overwritten with another type, after which the getter's as-cast returns
            // null.
            StandardHeader = new StandardHeader();
            StandardTrailer = new StandardTrailer();
        }

        /// <summary>
        /// 标准头部
        /// </summary>
        public StandardHeader StandardHeader
        {
            get
            {
                return Get(MessageDictionary.Fields.StandardHeader) as StandardHeader;
            }
            set
            {
                Put(MessageDictionary.Fields.StandardHeader, value);
            }
        }

        /// <summary>
        /// 标准尾部
        /// </summary>
        public StandardTrailer StandardTrailer
        {
            get
            {
                return Get(MessageDictionary.Fields.StandardTrailer) as StandardTrailer;
            }
            set
            {
                Put(MessageDictionary.Fields.StandardTrailer, value);
            }
        }
    }
}
