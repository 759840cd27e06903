/*
 * Header component exposing MsgType, stored through the inherited Get and Put under its
 * MessageDictionary key.
 */
namespace FENRARA.Common.Model.Fix.Component
{
    public class StandardHeader : BaseMessage
    {
        #region Header属性
        public string MsgType
        {
            get { return DataTypeConverter.ToString(Get(MessageDictionary.Fields.MsgType)); }
            set { Put(MessageDictionary.Fields.MsgType, value); }
        }
        #endregion

        /// <summary>
        /// The copy carries MsgType only; any other header entry is left behind.
        /// </summary>
        public StandardHeader Clone()
        {
            StandardHeader stdHeader = new StandardHeader()
            {
                MsgType = this.MsgType
            };
            return stdHeader;

        }
    }
}
