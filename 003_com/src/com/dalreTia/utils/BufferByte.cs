/*
 * Keeps a fixed-capacity, append-only byte store with a separate read cursor, so values written
 * with the put methods are read back in the same order. Writes land at writePosition and grow
 * curSize; reads copy from readOffset and advance readPosition, so each read must fit in the bytes
 * written but not yet read. Typed values pass through TypeConverter both ways. Every failed check
 * logs through CLog.printError and returns without throwing. Space comes back only through clear,
 * while rewind replays the data from the start.
 */
using System;

namespace com.dalreTia.utils
{
	/// <summary> <CODE>BufferByte</CODE> Class
	/// General Buffer Class for Byte
	/// </summary>
	///
	public sealed class BufferByte
	{
        /// <summary>
        /// Capacity of vByte, fixed at construction. put refuses any write that would pass it.
        /// </summary>
        private int maxSize;
		
		public char Char
		{
			get
			{
				// Like every typed getter, this reads exactly the value's size. If fewer bytes
				// remain, get_Renamed leaves the new zeroed array untouched, so the getter returns
				// the converted zero and the cursor does not move.
				byte[] btout = new byte[2];
				get_Renamed(btout);
				return TypeConverter.byte2char(btout);
			}
			
		}
		public double Double
		{
			get
			{
				byte[] btout = new byte[8];
				get_Renamed(btout);
				return TypeConverter.byte2double(btout);
			}
			
		}
		public float Float
		{
			get
			{
				byte[] btout = new byte[4];
				get_Renamed(btout);
				return TypeConverter.byte2float(btout);
			}
			
		}
		public int Int
		{
			get
			{
				byte[] btout = new byte[4];
				get_Renamed(btout);
				return TypeConverter.byte2int(btout);
			}
			
		}
		public long Long
		{
			get
			{
				byte[] btout = new byte[8];
				get_Renamed(btout);
				return TypeConverter.byte2long(btout);
			}
			
		}
		public short Short
		{
			get
			{
				byte[] btout = new byte[2];
				get_Renamed(btout);
				return TypeConverter.byte2short(btout);
			}
			
		}
		public int UShort
		{
			get
			{
				// Reads two bytes and places them in the low half of a zeroed four-byte array. On
				// a little-endian machine {0x34, 0x12} becomes 0x1234 = 4660, and the result stays
				// between 0 and 65535.
				byte[] btmpCvt = new byte[4];
				byte[] btout = new byte[2];
				get_Renamed(btout);
				Array.Copy(btout, 0, btmpCvt, 0, 2);
				return TypeConverter.byte2int(btmpCvt);
			}
			
		}

        /// <summary>Size of Current Buffer </summary>
        private int curSize;
		/// <summary>Current Read Offset in the Byte Array</summary>
		private int readOffset; 
		/// <summary>Current Read Position</summary>
        private int readPosition;
		/// <summary>Current Write Position</summary>
        private int writePosition;
		/// <summary>Buffer hold ByteArray </summary>
		private byte[] vByte; 

        /// <summary>
        /// A non-positive size keeps the default of Consts.MAX_RECEIVE_2X_LEN (131070).
        /// </summary>
        public BufferByte(int iIncreaseSize)
        {
            maxSize = Consts.MAX_RECEIVE_2X_LEN;
            curSize = 0;
            readOffset = 0;
            readPosition = 0;
            writePosition = 0;
            vByte = null;
            if (iIncreaseSize > 0)
                maxSize = iIncreaseSize;
            vByte = new byte[maxSize];
        }
		
		/// <summary> Destroy Buffer Memory</summary>
        public void close()
		{
			// Drops the storage array. clear and rewind only reset counters, and nothing in the
			// class allocates a new array.
			vByte = null;
		}

		#region Constructor
		
		public BufferByte() 
            : this(Consts.MAX_RECEIVE_2X_LEN)
        {
		}

		/// <summary>BufferByte Constructor</summary>
		/// <param name="btIn">Input Array
		/// </param>
		public BufferByte(byte[] btIn)
            : this(Consts.MAX_RECEIVE_2X_LEN)
		{
			if (btIn == null || btIn.Length == 0)
			{
				CLog.printError(11, CLog.LOW, "input byte array is empty");
			}
			else
				put(btIn);
		}
		#endregion


        /// <summary> Empty Buffer</summary>
        public void clear()
        {
            // Only the counters are reset. Old bytes stay in vByte and are overwritten by later
            // puts, which start again at index 0.
            curSize = 0;
            readOffset = 0;
            writePosition = 0;
            readPosition = 0;
        }
		
		/// <summary> Rewind Buffer flag to Zero</summary>
		public void  rewind()
		{
			// Keeps curSize and writePosition, so the data already written can be read again from
			// its first byte.
			readOffset = 0;
			readPosition = 0;
		}
		
		/// <summary> Get Current Size</summary>
		/// <returns> buffer Size
		/// </returns>
		public int size()
		{
			return curSize;
		}

        /// <summary> Get Current ReadPosition</summary>
        /// <returns> ReadPosition
        /// </returns>
        public int curReadPosition()
        {
            return readPosition;
        }
		
		/// <summary> Get Buffer Byte Array Directly</summary>
		/// <returns> Byte Array
		/// </returns>
		public byte[] convertBytes()
		{

            // 65000 equals Consts.MAX_MESSAGE_BODY_LENGTH; larger contents throw instead of being
            // copied.
            if (curSize > 65000)
                throw new Exception("SIZE" + curSize );  

            // Copies from index 0 up to curSize, so bytes already consumed by reads are included
            // and the read position does not move.
            byte[] rBuffer = new byte[curSize];
			for (int i = 0; i < curSize; i++)
			{
				rBuffer[i] = getByte(i);
			}
			return rBuffer;
		}



        #region getByte
        /// <summary> Get Byte of Index</summary>
        /// <param name="iIndex">Position Index 0-65535
        /// </param>
        /// <returns> byte 
        /// </returns>
        public byte getByte(int iIndex)
        {
            // Random access that leaves the read cursor alone. An empty buffer or an index past
            // curSize logs and returns 0, which looks the same as a stored zero byte.
            if (curSize == 0 || iIndex > curSize)
            {
                CLog.printError(12, CLog.LOW, "index out of buffer range");
                return 0;
            }
            int tIndex = iIndex % maxSize;

            byte chValue = vByte[tIndex];

            return chValue;
        }

        /// <summary>Get All Byte ArrayT
        ///  Read Byte buffer with length of param dst
        /// </summary>
        /// <param name="dst">Output Byte Array Buffer
        ///</param>
        public void get_Renamed(byte[] dst)
        {
            if (curSize == 0 || dst == null)
            {
                CLog.printError(13, CLog.LOW, "buffer is empty");
                return;
            }
            int iSize = dst.Length;
            if (readPosition == curSize)
            {
                CLog.printError(14, CLog.LOW, "not enough data in buffer");
                return;
            }
            // Example: with 10 bytes written and 8 read, a 4-byte request fails here and neither
            // cursor moves.
            if (curSize - readPosition < iSize)
            {
                CLog.printError(14, CLog.LOW, "not enough data in buffer");
                return;
            }
            if ((maxSize - readOffset) >= iSize)
            {
                System.Array.Copy(vByte, readOffset, dst, 0, iSize);
                readOffset += iSize;
            }
            else
            {
                CLog.printError(14, CLog.LOW, "not enough data in buffer");
                return;
            }
            readPosition += iSize;
            
            if (dst.Length == 1)
            { //ingnore NULL Char
                if (dst[0] == 0) return;
            }
        }

        #endregion

        #region put
        /// <summary> Put Message To Buffer
        /// </summary>
        public void put(byte[] src)
        {
            if (src == null)
            {
                CLog.printError(15, CLog.LOW, "message is null");
                return;
            }
            int isrc = src.Length;
            // Example: with maxSize 131070 and 131068 bytes written, a 4-byte int is rejected
            // whole. Nothing partial is written and the counters stay as they were.
            if (isrc + writePosition > maxSize)
            {
                CLog.printError(14, CLog.LOW, "message is too long");
                return;
            }
            System.Array.Copy(src, 0, vByte, writePosition, isrc);
            writePosition += isrc;
            curSize += isrc;
        }

        /// <summary>
        /// 从以src作为来源的字节数组中，以iStartOffset对应的下标开始复制iCopyLen个字节赋值给我。
        /// 用法注意点：下标计数方法为从iStartOffset由0开始计数。假设src长度减去初始下标位置小于iCopyLen，则只拷贝剩余的字节，否则拷贝iCopyLen个字节。
        /// </summary>
        public void put(byte[] src, int iStartOffset, int iCopyLen)
        {
            if (src == null)
            {
                CLog.printError(16, CLog.LOW, "message is null");
                 return;
            }

            int orignLen = src.Length; //get the original message length

            // Copies iCopyLen bytes, or only what src holds past iStartOffset. With src length 10,
            // offset 6 and length 8, 6 + 8 exceeds 10, so len becomes 4.
            int len = (orignLen >= iStartOffset + iCopyLen) ? iCopyLen : (orignLen - iStartOffset);
                        
            if (len + writePosition > maxSize)
            {
                CLog.printError(14, CLog.LOW, "message is too long");
                return;
            }

            System.Array.Copy(src, iStartOffset , vByte, writePosition, len);//differ from put method
            writePosition += len;
            curSize += len;
        }

        /// <summary> Get Byte</summary>
        /// <returns> return Byte
        /// </returns>
        public byte get_Renamed()
        {
            byte[] btout = new byte[1];
            get_Renamed(btout);
            return btout[0];
        }
        /// <summary>
        /// Each typed put appends the bytes produced by TypeConverter, so the value's size (2, 4 or
        /// 8 bytes) decides how much capacity it uses.
        /// </summary>
        public void putChar(char value_Renamed)
        {
            put(TypeConverter.char2byte(value_Renamed));
        }
        public void putDouble(double value_Renamed)
        {
            put(TypeConverter.double2byte(value_Renamed));
        }
        public void putFloat(float value_Renamed)
        {
            put(TypeConverter.float2byte(value_Renamed));
        }
        public void putInt(int value_Renamed)
        {
            put(TypeConverter.int2byte(value_Renamed));
        }
        public void putLong(long value_Renamed)
        {
            put(TypeConverter.long2byte(value_Renamed));
        }
        public void putShort(short value_Renamed)
        {
            put(TypeConverter.short2byte(value_Renamed));
        }
        /// <summary>
        /// Takes an int, but ushort2byte keeps only its low 16 bits and writes two bytes.
        /// </summary>
        public void putUShort(int nvalue)
        {
            put(TypeConverter.ushort2byte(nvalue));
        }
        public void putByte(byte b)
        {
            byte[] a = new byte[1];
            a[0] = b;
            put(a);
        }

        #endregion

        /// <summary>
        /// get one byte
        /// </summary>
        public byte getByte()
        {
            // Consumes one byte at the read cursor, unlike getByte(int), which never moves it.
            byte[] a = new byte[1];
            get_Renamed(a);
            return a[0];
        }
       
	}
}
