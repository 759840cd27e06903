using System;

namespace com.dalreTia.utils
{
	
	/// <summary> <code>Consts</code> Class
	/// Define Constant Variable for ADE API
	/// to ensure the whole API is using the same set of parameters.
	/// </summary>
	///
	public sealed class Consts
	{
		/// <summary> ADE API Version</summary>
        public const System.String VERSION = "DALVEVEX-API-4.8.23 Build: 20200715";
		
		/// <summary> Defines the maximum number of character that a valid
		/// Destination can contain.
		/// </summary>
		public const int MAX_DESTINATION_LENGTH = 255;
		
		/// <summary> Defines the maximum number of characters which app developers
		/// can set in the message body.
		/// </summary>
		public const int MAX_MESSAGE_BODY_LENGTH = 65000;
		
		/// <summary> Defines the maximum number of fields which app developers
		/// can set in the message body.
		/// </summary>
		public const int MAX_RECORD_FIELD = 4095;
		
		/// <summary> Defines the maximum number of Byte to receive .
		/// </summary>
		public const int MAX_RECEIVE_LEN = 65535; // max size of a con packet, range 0-65535
        /// <summary>
        /// 131070 is 2 × 65535 and is the default capacity of BufferByte, room for two maximum-size
        /// packets.
        /// </summary>
        public const int MAX_RECEIVE_2X_LEN = 131070; // twice MAX_RECEIVE_LEN

        /// <summary>
        /// The username, password and client id limits are all 128 characters.
        /// </summary>
        public const int MAX_USERNAME_LEN = 128;
        public const int MAX_PASSWORD_LEN = 128;
        public const int MAX_CLIENT_ID_LEN = 128;
		
		/// <summary> Defines Reserved Character which will be used by ADE System.</summary>
        public const char SYSTEM_RESERVED_CHAR = '$';

        
    }
}
