/*
 * Static helpers for hex dumps, little-endian conversion between int and up to four bytes, and
 * lenient string-to-number parsing. Others handle gzip of UTF-8 text, wildcard destination
 * matching, and pulling text out of a MessageBody according to a mode field. getContent relies on
 * ungzipByte and SupportClass.ToString, and matchDestination relies on isWildcard. A static list
 * of 4096-byte ArrayByte buffers is guarded by arrayPoolLock, which the static constructor
 * creates.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.CompilerServices;

namespace com.dalreTia.utils
{
    public class Utils
    {
        public class ArrayByte
        {
            /// <summary>
            /// Set by GetArrayByte when it hands the buffer out; GetArrayByte hands out only
            /// entries where this is false.
            /// </summary>
            public bool bUsed = false;
            public byte[] buf;
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            public ArrayByte()
            {
                
                buf = new byte[4096];
            }
        }
        private static System.Object arrayPoolLock;

		/// <summary>
		/// Holds every ArrayByte created by GetArrayByte and is changed only under arrayPoolLock.
		/// </summary>
		private static List<ArrayByte> arrbyte = new List<ArrayByte>();
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string displayBuffer(BufferByte bb)
		{
			StringBuilder sb = new StringBuilder();
			int pos = 0;
			bb.rewind();
			for (int i = 0; i < bb.size(); i++)
			{
				int b = bb.getByte(i) & 0xff;
				// Each byte becomes two uppercase hex digits and a space, with a leading zero
				// below 0x10: 10 gives "0A " and 255 gives "FF ", with a CRLF after every 16
				// bytes.
				sb.Append((b <= 0xF?"0":"") + (System.Convert.ToString(b, 16).ToUpper()) +" ");
				pos++;
				if (pos % 16 == 0)
				{
					sb.Append("\r\n");
				}
			}
			return sb.ToString();
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int byteToInt(byte[] data, int length)
		{
			int num = 0;
			// Reads from data[length - 1] down to data[0], so data[0] lands in the lowest byte:
			// {0x34, 0x12} with length 2 gives 0x1234. At most four bytes are read, and the result
			// is 0 when length - 1 lies outside data.
			for (int i = (length - 1), j = 0; i < data.Length && i >= 0 && j < length && j < 4; i--, j++)
			{
				num <<= 8;
				num |= (data[i] & 0xff);
			}
			return num;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] intToByte(int num, int size)
		{
			// Little-endian and capped at four bytes: 0x1234 with size 2 gives {0x34, 0x12}, which
			// byteToInt turns back into 0x1234; higher bytes are dropped.
			byte[] data = new byte[System.Math.Min(size, 4)];
			for (int i = 0; i < data.Length; i++)
			{
				data[i] = (byte) (num & 0xff);
				num >>= 8;
			}
			return data;
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string displayBuffer(byte[] b)
		{
			BufferByte bb = new BufferByte(b);
			return displayBuffer(bb);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int str2int(string strNumber)
		{
			// Null or empty gives 0; any other text goes to Int32.Parse, which throws on bad
			// input.
			if (strNumber == null || strNumber.Equals(""))
				return 0;
			else return Int32.Parse(strNumber);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float str2float(string strNumber)
		{
			if (strNumber == null || strNumber.Equals(""))
				return 0.0f;
			else return System.Single.Parse(strNumber);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double str2double(string strNumber)
		{
			if (strNumber == null || strNumber.Equals(""))
				return 0.0;
			else return System.Double.Parse(strNumber);
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getString(string strIn)
		{
			if (strIn == null)
				return "";
			else return strIn;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] gzipStr(string svalue)
		{
			byte[] buf = null;
			try
			{
				byte[] strb = System.Text.Encoding.UTF8.GetBytes(svalue);

				System.IO.MemoryStream bout = new System.IO.MemoryStream();
				// leaveOpen is true so bout can still be read after gzip.Close, which must run
				// first to flush the final gzip block into bout.
				System.IO.Compression.GZipStream gzip = new System.IO.Compression.GZipStream(bout, System.IO.Compression.CompressionMode.Compress, true);
				gzip.Write(strb, 0, strb.Length);
				gzip.Close();
				buf = bout.ToArray();

				gzip = null;
				bout.Close();
				strb = null;
			}
			catch (System.Exception e)
			{
				// Any failure, a null svalue included, is printed and null is returned.
				System.Console.WriteLine(e);
			}

			return buf;
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ArrayByte GetArrayByte()
		{
			ArrayByte array = null;
			
			// Scans for the first free buffer and marks it used. When the pool is empty or none is
			// free, a new buffer is created, marked used and added.
			lock (arrayPoolLock)
			{
				if (arrbyte.Count == 0)
				{
					array = new ArrayByte();
					array.bUsed = true;
					arrbyte.Add(array);
				}
				else
				{
					foreach (ArrayByte a in arrbyte)
					{
						if (a.bUsed == false)
						{
							a.bUsed = true;

							array = a; 
							break;
						}
					}
					if (array == null)
					{
						array = new ArrayByte();
						array.bUsed = true;
						arrbyte.Add(array);
					}
				}
			}
			return array;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ungzipByte(byte[] inByte)
		{
			string uncompressString = null;
			
			try
			{
				System.IO.MemoryStream msin = new System.IO.MemoryStream(inByte);
				System.IO.Compression.GZipStream zipIn = new System.IO.Compression.GZipStream(msin, System.IO.Compression.CompressionMode.Decompress);

				
                byte[] bi = new byte[4096];
				System.IO.MemoryStream msout = new System.IO.MemoryStream();

				
                int inLength = 0;
				// Decompresses in 4096-byte chunks until Read returns 0, then decodes the whole
				// output as UTF-8, reversing gzipStr.
				while ((inLength = zipIn.Read(bi, 0, bi.Length)) > 0)
				{
					msout.Write(bi,0, inLength);
				}
				zipIn.Close();

				uncompressString = System.Text.Encoding.UTF8.GetString(msout.ToArray());

			    msout.Close();
				zipIn = null;
				msin.Close();
				msin = null;
				msout = null;
			}
			catch (System.Exception e)
			{
				// Bad gzip data or a null input is printed and yields null.
				System.Console.WriteLine(e);
			}
			return uncompressString;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool isWildcard(string topic)
		{
			// Both '*' and '>' count as wildcards, so either sends the pattern through the loop below.
			if (topic.IndexOf("*") == - 1 && topic.IndexOf(">") == - 1)
			{
				return false;
			}
			return true;
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool matchDestination(string szWildDest, string szDest)
		{
			if (szWildDest.Equals(szDest))
			{
				return true;
			}
			else if (!isWildcard(szWildDest))
			{
				return false;
			}
		    else
			{
				bool bmatch = false;

				// full match
				if (szWildDest.Equals(">"))
				{
					return true;
				}

				StringTokenizer szwtokenizer = new StringTokenizer(szWildDest, '.');
				StringTokenizer sztokenizer = new StringTokenizer(szDest, '.');

				// Token counts may differ by at most one, with the topic one token shorter, unless
				// the pattern holds '>' or '**'. For example "a.*" against "a" passes, but "a.*"
				// against "a.b.c" fails.
				int wtokencount = sztokenizer.countTokens() - szwtokenizer.countTokens();
				// "a.>" against "a.b.c" differs by one token but passes here because it holds '>';
				// the loop then matches a, reaches '>' and returns true.
				if (wtokencount != 0 && wtokencount != -1 && szWildDest.IndexOf(">") < 0 && szWildDest.IndexOf(ConstsMessage.ALL_WILDCARD) < 0)
				{
					return false;
				}


				// '*' stands for any single token, and '>' or '**' accepts the rest of the topic. If
				// the topic runs out first, the result is whatever the last compared token gave.
				while (szwtokenizer.hasMoreElements() && sztokenizer.hasMoreElements())
				{
					string st = szwtokenizer.nextElement();
					string dt = sztokenizer.nextElement();
					if (st.Equals("*"))
					{
						bmatch = true;
						continue;
					}

					if (st.Equals(">") || st.Equals(ConstsMessage.ALL_WILDCARD))
					{
						bmatch = true;
						break;
					}

					if (st.Equals(dt))
					{
						bmatch = true;
					}
					else
					{
						// "a.*.c" against "a.b.d" matches a and the '*', then c differs from d, so
						// the result is false.
						bmatch = false;
						break;
					}
				}

				szwtokenizer = null;
				sztokenizer = null;

				return bmatch;
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string getContent(com.dalreTia.message.MessageBody body)
		{
			string content = null;
			
			// When field 5 is present, its value selects the decoding; a mode not listed leaves
			// content null.
			if (body.haseField(5) != 0)
			{
				int setType = body.getInt(5);
				byte[] temp = null;

				switch (setType)
				{
					case 1: 
						//only unzip scontent
						if (body.haseField(3) != 0)
						{
							temp = body.getBytes(3);
							content = ungzipByte(temp);
						}
						break;
					
					case 2: 
						//only blob content
						temp = body.getBlobField();
						content = SupportClass.ToString(temp);
						break;
					
					case 3: 
						// unzip blob
						temp = body.getBlobField();
						content = ungzipByte(temp);
						break;
					
					case 0: 
						//don't need convert
						if (body.haseField(3) != 0)
						{
							content = body.getString(3);
						}
						break;
				}
			}
			else
			{
				// Without a mode, field 3 is read as a plain string, and content stays null if
				// that field is absent too.
				if (body.haseField(3) != 0)
				{
					content = body.getString(3);
				}
			}
			return content;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]static Utils()
        {
            // Runs before any static member of Utils is used, so the lock exists before
            // GetArrayByte locks on it.
            arrayPoolLock = new System.Object();
        }
    }
}
