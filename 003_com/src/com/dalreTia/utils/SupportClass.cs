/*
 * Static helpers for converting between bytes, chars and strings, reading a stream into part of an
 * array, and reading or setting HttpWebRequest headers. ToByteArray and ToString both use UTF-8,
 * so text round-trips through that pair. ToCharArray uses the platform default encoding instead.
 * The nested URLConnectionSupport getters read request headers, or response headers by calling
 * GetResponse, and catch every exception to return a fallback value. No state is kept between
 * calls.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;

namespace com.dalreTia.utils
{
	public class SupportClass
	{
        /// <summary>
		/// Gets the system properties.
		/// </summary>
		/// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NameValueCollection GetProperties()
		{
			// Copies each environment variable into the collection, pairing the i-th key with the
			// i-th value of the two enumerations.
			NameValueCollection properties = new NameValueCollection();
			ArrayList propertyNames = new ArrayList(System.Environment.GetEnvironmentVariables().Keys);
			ArrayList propertyValues = new ArrayList(System.Environment.GetEnvironmentVariables().Values);
			for (int i = 0; i < propertyNames.Count; i++)
				properties.Add(propertyNames[i].ToString(), propertyValues[i].ToString());
			return properties;
		}


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ReadInput11(System.IO.Stream sourceStream, byte[] target, int start, int count)
		{
			// Returns 0 bytes if not enough space in target
			if (target.Length == 0)
				return 0;

			// Scratch buffer as long as target and filled at the same offset, so start + count
			// must fit inside target or Read throws.
			byte[] receiver = new byte[target.Length];
			int bytesRead = sourceStream.Read(receiver, start, count);

			// Returns -1 if EOF
			if (bytesRead == 0)
                return -1;

			// Only positions start to start + bytesRead - 1 are copied; the rest of target keeps
			// its old contents.
			for (int i = start; i < start + bytesRead; i++)
				target[i] = receiver[i];

			return bytesRead;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ReadInput11(System.IO.TextReader sourceTextReader, byte[] target, int start, int count)
		{
			// Returns 0 bytes if not enough space in target
			if (target.Length == 0)
				return 0;

			char[] charArray = new char[target.Length];
			// Reads characters, not bytes, so count is a character count.
			int bytesRead = sourceTextReader.Read(charArray, start, count);

			// Returns -1 if EOF
			if (bytesRead == 0)
                return -1;

			// The cast keeps only the low 8 bits of each char, so 'A' (0x41) stays 0x41 and U+0141
			// also becomes 0x41.
			for (int index = start; index < start + bytesRead; index++)
				target[index] = (byte) charArray[index];

			return bytesRead;
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] ToByteArray(System.String sourceString)
		{
			return System.Text.UTF8Encoding.UTF8.GetBytes(sourceString);
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static char[] ToCharArray(byte[] byteArray)
		{
			// Uses the platform default encoding, unlike the UTF-8 of ToByteArray and ToString.
			return System.Text.Encoding.Default.GetChars(byteArray);
		}
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String ToString(byte[] buffer)
		{
            return System.Text.UTF8Encoding.UTF8.GetString(buffer);
		}

        /// <summary>
		/// Support class used to handle URLConnection instances
		/// </summary>

        public class URLConnectionSupport
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void SetRequestProperty(HttpWebRequest connection, System.String key, System.String keyValue)
            {
                // Keys match case-insensitively. The five named headers go through typed
                // properties because HttpWebRequest rejects them in its Headers collection. Any
                // other key is written to Headers, replacing an earlier value.
                switch (key.ToLowerInvariant())
                {
                    case "content-type": connection.ContentType = keyValue; break;
                    case "user-agent": connection.UserAgent = keyValue; break;
                    case "accept": connection.Accept = keyValue; break;
                    case "referer": connection.Referer = keyValue; break;
                    // A non-numeric value makes long.Parse throw, and nothing here catches it.
                    case "content-length": connection.ContentLength = long.Parse(keyValue); break;
                    default: connection.Headers[key] = keyValue; break;
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static System.String GetRequestProperty(HttpWebRequest connection, System.String key)
            {
                System.String property;
                try
                {
                    // A missing header gives null; only an exception gives the empty string.
                    property = connection.Headers.Get(key);
                }
                catch (System.Exception)
                {
                    property = "";
                }
                return property;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static System.String GetDefaultRequestProperty(System.String key)
            {
                // Returns null for every key.
                return null;
            }

            /// <summary>
            /// Retrieves the property values of the response header.
            /// </summary>
            /// <param name="request">URL request</param>
            /// <returns>Encoding type of web page content</returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static System.String GetContentEncoding(HttpWebRequest request)
            {
                System.String encoding;
                try
                {
	                // GetResponse sends the request if it has not been sent. A missing header
	                // gives null without an exception.
	                encoding = request.GetResponse().Headers.Get("Content-Encoding");
                }
                catch (System.Exception)
                {
                    encoding = null;
                }

                return encoding;
            }


            /// <summary>
            /// Retrieves the property values of the response header.
            /// </summary>
            /// <param name="request">URL request</param>
            /// <returns>sending date of web page</returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static long GetSendingDate(HttpWebRequest request)
            {
                long date;
                try
                {
                    // A missing or unparsable Date header makes Parse throw, so 0 is returned; a
                    // valid value comes back as DateTime ticks.
                    date = System.DateTime.Parse(request.GetResponse().Headers.Get("Date")).Ticks;
                }
                catch (System.Exception)
                {
                    date = 0;
                }

                return date;
            }


            /// <summary>
            /// Retrieves the property values of the response header.
            /// </summary>
            /// <param name="request">URL request</param>
            /// <param name="indexField">index field</param>
            /// <returns> return Content-header at index given</returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static System.String GetHeaderFieldKey(HttpWebRequest request, int indexField)
            {
                System.String fieldValue;
                try
                {
                    // Name of the header at that zero-based position, or null when the index is
                    // out of range or the request fails.
                    fieldValue = request.GetResponse().Headers.Keys.Get(indexField);
                }
                catch (System.Exception)
                {
                    fieldValue = null;
                }

                return fieldValue;
            }


            /// <summary>
            /// Retrieves the property values of the response header.
            /// </summary>
            /// <param name="request">URL request</param>
            /// <returns>Modification date of web page</returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static long GetLastModifiedHeaderField(HttpWebRequest request)
            {
                long date;
                try
                {
                    // Falls back to 0 on any failure, as the Date helper does.
                    date = System.DateTime.Parse(request.GetResponse().Headers.Get("Last-Modified")).Ticks;
                }
                catch (System.Exception)
                {
                    date = 0;
                }

                return date;
            }

            /// <summary>
            /// Retrieves the property values of the response header.
            /// </summary>
            /// <param name="request">URL request</param>
            /// <param name="fieldName">Header field name</param>
            /// <param name="defaultValue">Default date</param>
            /// <returns>date of web page</returns>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public static long GetHeaderFieldDate(HttpWebRequest request, System.String fieldName, long defaultValue)
            {
                long date;
                try
                {
                    // Works like the fixed-name date helpers, except that the caller picks both
                    // the header and the fallback.
                    date = System.DateTime.Parse(request.GetResponse().Headers.Get(fieldName)).Ticks;
                }
                catch (System.Exception)
                {
                    date = defaultValue;
                }

                return date;
            }
        }
	}
}
