/*
 * Gathers the numeric and text codes that mark messages: message-type bytes, with control types at
 * 1 and 17 to 20 and data types from 97 to 101, plus control codes for login, subscription and
 * their results, WebSocket framing bytes and fixed topic names.
 */
using System;

namespace com.dalreTia.utils
{
    public sealed class ConstsMessage
    {
        public const byte MSG_TYPE_CTRL_HB = 1;
        public const byte MSG_TYPE_CTRL_SUB = 17;
        public const byte MSG_TYPE_CTRL_UNSUB = 18;
        public const byte MSG_TYPE_CTRL_LOGIN = 19;
        public const byte MSG_TYPE_CTRL_LOGOUT = 20;
        public const byte MSG_TYPE_DATA_PUB = 97;
        public const byte MSG_TYPE_DATA_REQ = 98;
        public const byte MSG_TYPE_DATA_REPLY = 99;
        public const byte MSG_TYPE_DATA_P2P = 100;
        public const byte MSG_TYPE_DATA_PUB_GROUP = 101;

        /// <summary>
        /// Control codes overlap the message types in value (18 and 19 appear in both groups), so a
        /// value alone does not tell the groups apart.
        /// </summary>
        public const byte CTRL_CODE_LOGIN = 3;
        public const byte CTRL_CODE_LOGIN_RESULT = 4;
        public const byte CTRL_CODE_LOGOUT = 5;
        public const byte CTRL_CODE_SUB = 6;
        public const byte CTRL_CODE_SUB_RESULT = 7;
        public const byte CTRL_CODE_UNSUB = 8;
        public const byte CTRL_CODE_UNSUB_RESULT = 9;
        public const byte CTRL_CODE_SUB_BATCH = 13;
        public const byte CTRL_CODE_UNSUB_BATCH = 14;
        public const byte CTRL_CODE_LOGIN_SID = 18;
        public const byte CTRL_CODE_LOGIN_VS = 19;
        public const byte CTRL_CODE_SUBSCRIBE_WITH_IMAGE = 20;
        // WebSocket support
        public static byte WEBSOCKET_BIN = 0x82;
        public static byte BYTE126 = 0x7E;
        public static byte NEGATIVE_BYTE128 = 0x80; //0x80==128

        public const String TOPIC_SERVERINFO = "SYS.SERVICE.INFO";
        public const String TOPIC_ATS_LOGIN = "SYS.ATS.LOGIN";
        public const String SVR_VALIDATION = "ValidationServer";

        /** 订阅自定义类型的ADS图片的信号主题 */
        public const String TOPIC_API_REQUESTIMAGE = "API.REQUESTIMAGE";
        public const String TOPIC_ACS_REQUESTIMAGE = "ACS.REQUESTIMAGE";
        public const String TOPIC_NO_PERMISSION = "NO.Permission";

        public const String WILDCARD = "*";
        public const String ALL_WILDCARD = "**";
        public const String WEBSOCKET = "WebSocket";
        public const String SIGNAL_SRL = "SRL";
        public const String STR_ONE = "1";
        public const String STR_DOT = ".";
    }
}
