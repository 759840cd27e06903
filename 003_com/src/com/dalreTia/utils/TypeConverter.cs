/*
 * Converts primitives to and from byte arrays for BufferByte. The integer writers build bytes by
 * shifting, low byte first. Float and double writers and every reader go through BitConverter,
 * which follows the machine's byte order, so both sides agree on a little-endian machine.
 */
using System;

namespace com.dalreTia.utils
{
	/// <summary> TypeConverter
	/// 类型转换器
	/// </summary>
	///
	public sealed class TypeConverter
	{

        #region Converter
        public static byte[] char2byte(char c)
        {
            byte[] btmpValue = new byte[2];
            // Low byte first: 'A' (0x0041) gives {0x41, 0x00}.
            btmpValue[0] = (byte)(c & 0x00ff);
            btmpValue[1] = (byte)((c >> 8) & 0x00ff);
            return btmpValue;
        }

        public static char byte2char(byte[] bt)
        {
            char cc = BitConverter.ToChar(bt, 0);
            return cc;
        }

        public static byte[] short2byte(short sValue)
        {
            byte[] btmpValue = new byte[2];
            // The loop runs i = 1, j = 8 and then i = 0, j = 0, so 0x0102 becomes {0x02, 0x01}.
            for (int i = 1, j = 8; i >= 0; i--, j -= 8)
                btmpValue[i] = (byte)(0xff & (sValue >> (j)));
            return btmpValue;
        }

        public static byte[] ushort2byte(int sValue)
        {
            byte[] btmpValue = new byte[2];
            // Only shifts of 8 and 0 are used, so bits above 16 are dropped: 0x12345 writes {0x45,
            // 0x23}.
            for (int i = 1, j = 8; i >= 0; i--, j -= 8)
                btmpValue[i] = (byte)(0xff & (sValue >> (j)));
            return btmpValue;
        }

        public static short byte2short(byte[] btValue)
        {
            short nvalue = 0;
            // The short, ushort, int and long readers return 0 for a null or wrong-length array
            // instead of throwing, which looks the same as a stored zero.
            if (btValue == null || btValue.Length != 2) return 0;
            nvalue = BitConverter.ToInt16(btValue, 0);

            return nvalue;
        }

        public static int byte2ushort(byte[] btValue)
        {
            int nvalue = 0;
            if (btValue == null || btValue.Length != 2) return 0;
            nvalue = BitConverter.ToUInt16(btValue, 0);

            return nvalue;
        }

        public static byte[] int2byte(int intValue)
        {
            byte[] btmpValue = new byte[4];
            // Fills index 3 from bits 24 to 31 down to index 0 from bits 0 to 7, so 0x01020304
            // gives {0x04, 0x03, 0x02, 0x01}.
            for (int i = 3, j = 24; i >= 0; i--, j -= 8)
                btmpValue[i] = (byte)(0xff & (intValue >> (j)));
            return btmpValue;
        }

        public static byte[] uint2byte(UInt32 uintValue)
        {
            // Unlike int2byte, the byte order here comes from BitConverter and the machine.
            return BitConverter.GetBytes(uintValue);
        }

        public static int byte2int(byte[] btValue)
        {
            int nvalue = 0;
            if (btValue == null || btValue.Length != 4) return 0;

            nvalue = BitConverter.ToInt32(btValue, 0);

            return nvalue;
        }

        public static byte[] long2byte(long lValue)
        {
            byte[] btmpValue = new byte[8];
            for (int i = 7, j = 56; i >= 0; i--, j -= 8)
                btmpValue[i] = (byte)(0xff & (lValue >> (j)));
            return btmpValue;
        }

        public static long byte2long(byte[] btValue)
        {
            long nvalue = 0;
            if (btValue == null || btValue.Length != 8) return 0;
            nvalue = BitConverter.ToInt64(btValue, 0);
            return nvalue;
        }

        public static byte[] float2byte(float fValue)
        {
            byte[] btmpValue = BitConverter.GetBytes(fValue);
            return btmpValue;
        }

        public static float byte2float(byte[] btValue)
        {
            // Nothing checks the length here, so the array must hold four bytes from index 0, and
            // a shorter one makes BitConverter throw.
            float fValue = BitConverter.ToSingle(btValue, 0);
            return fValue;
        }

        public static byte[] double2byte(double dValue)
        {
            byte[] btmpValue = BitConverter.GetBytes(dValue);
            return btmpValue;
        }

        public static double byte2double(byte[] btValue)
        {
            double dValue = BitConverter.ToDouble(btValue, 0);
            return dValue;
        }
        #endregion
	}
}
