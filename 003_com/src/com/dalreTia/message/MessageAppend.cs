/*
 * Carries one blob payload attached to a message record, tagged as a group append and bounded in
 * size.
 */
namespace com.dalreTia.message
{
	public sealed class MessageAppend
	{
		public static byte MSG_GROUP = 1;
		
		private byte __AppendType__;
		private int __DataLength__;
		private short __Position__;
		private byte[] __BlobData__;

		public byte AppendType
		{
			get
			{
				return __AppendType__;
			}
		}
		
		public int DataLength
		{
			get
			{
				return __DataLength__;
            }
		}
		
		public short Position
		{
			get
			{
				return __Position__;
            }
		}
		
		public byte[] BlobData
		{
			get
			{
				return __BlobData__;
            }
		}
		
		public void  setBlobField(short nPosition, byte[] bdata)
		{
			// Oversized payloads are refused before any field changes, so a failed call leaves the
			// earlier blob in place; a null array fails here on Length.
			if (bdata.Length > 1024000)
			{
				throw new MessageBodyException(Lang.Get(330));
			}
			
			// always set it to message group type;
			__AppendType__ = MSG_GROUP;
			
			__Position__ = nPosition;
			// The caller's array is kept by reference, so later writes to it show through
			// BlobData, while DataLength keeps the length from this call.
			__BlobData__ = bdata;
			
			__DataLength__ = bdata.Length;
		}
		
		public MessageAppend()
        {
            __AppendType__ = 0x00;
            __BlobData__ = null;
        }
        
	}
}
