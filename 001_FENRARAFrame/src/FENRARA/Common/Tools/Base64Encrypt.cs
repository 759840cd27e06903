/*
 * Provides three pairs of static string transforms: Base64 over the default-encoding bytes, a
 * reversible byte shift plus XOR over UTF-16 bytes with a built-in key, and RSA encryption through
 * a named key container. Each decrypt method reverses only its matching encrypt method, and the
 * three pairs share no state.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace FENRARA.Common.Tools
{
    public class Base64Encrypt
    {
        #region base64
        //加密
        public static string EncryptBase(string characters)
        {
            // Encoding.Default turns the text into bytes before Base64, and DecryptBase decodes
            // with the same encoding, so text round-trips only where both sides share that default
            // encoding.
            var res = System.Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(characters));
            return res;
        }
        //解密
        public static string DecryptBase(string characters)
        {
            // FromBase64String throws FormatException for input that is not valid Base64, and
            // nothing here catches it.
            byte[] arr = System.Convert.FromBase64String(characters);
            var res = System.Text.Encoding.Default.GetString(arr);
            return res;
        }
        #endregion

        #region 加解密字符串
        /// <summary>
        /// 对字符串进行加密处理
        /// </summary>
        /// <param name="characters">字符串</param>
        /// <returns></returns>
        public static string EncryptStr(string characters)
        {
            string inputKey = "YOUR_STRING_KEY";//key值    
            byte[] keyArr;
            // The plaintext becomes UTF-16 little-endian bytes, two per character, so for ASCII
            // text every odd index holds zero.
            byte[] strKey = new UnicodeEncoding().GetBytes(characters);
            for (int i = 0; i < strKey.Length; i++)
            {
                // Adding 255 wraps modulo 256 and lowers each byte by one: 0x41 becomes 0x40 and
                // 0x00 becomes 0xFF.
                strKey[i] = (byte)(strKey[i] + 255);
            }
            keyArr = new UnicodeEncoding().GetBytes(inputKey);
            // Only even indices, the low byte of each UTF-16 code unit, are XORed; odd bytes keep
            // just the shift.
            for (int i = 0; i < strKey.Length; i += 2)
            {
                for (int j = 0; j < keyArr.Length; j += 3)
                {
                    // Every third key byte (indices 0, 3, 6, ...) is XORed in turn, which equals
                    // one XOR with their combined value; two bytes XORed never exceed 255, so
                    // ToByte cannot overflow.
                    strKey[i] = System.Convert.ToByte(strKey[i] ^ keyArr[j]);
                }
            }
            return new UnicodeEncoding().GetString(strKey).TrimEnd('\0');

        }

        /// <summary>
        /// 对字符串进行解密处理
        /// </summary>
        /// <param name="ciphertext">已加密密文</param>
        /// <returns></returns>
        public static string DecryptStr(string ciphertext)
        {
            string inputKey = "YOUR_STRING_KEY";//key值    
            byte[] strKey = new UnicodeEncoding().GetBytes(ciphertext);
            byte[] keyArr = new UnicodeEncoding().GetBytes(inputKey);
            // The steps are undone in reverse order: the same XOR first, because XOR is its own
            // inverse, then the shift.
            for (int i = 0; i < strKey.Length; i += 2)
            {
                for (int j = 0; j < keyArr.Length; j += 3)
                {
                    strKey[i] = System.Convert.ToByte(strKey[i] ^ keyArr[j]);
                }
            }
            for (int i = 0; i < strKey.Length; i++)
            {
                // Subtracting 255 wraps to adding one, restoring what EncryptStr lowered: 0x40
                // returns to 0x41.
                strKey[i] = (byte)(strKey[i] - 255);
            }
            return new UnicodeEncoding().GetString(strKey).TrimEnd('\0');

        }
        #endregion

        #region RSA加解密

        /// <summary>
        /// RSA加密
        /// </summary>
        /// <param name="express">需要加密的内容</param>
        /// <returns>返回加密后值</returns>
        public static string Encryption(string express)
        {

            // Both RSA methods open the same named container, so they share the key pair the
            // provider keeps there; Decrypt succeeds only where that container holds the matching
            // private key.
            CspParameters param = new CspParameters
            {              //指定公匙
                KeyContainerName = "siia" //密匙容器的名称，保持加密解密一致才能解密成功                                   
            };
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(param))
            { //实例化加密类
                byte[] plaindata = Encoding.Default.GetBytes(express);//将要加密的字符串转换为字节数组
                // Passing false selects PKCS#1 v1.5 padding rather than OAEP, and Decrypt passes
                // the same flag; input too long for the key size raises a CryptographicException.
                byte[] encryptdata = rsa.Encrypt(plaindata, false);//将加密后的字节数据转换为新的加密字节数组
                return Convert.ToBase64String(encryptdata);//将加密后的字节数组转换为字符串
            }
        }

        /// <summary>
        /// RSA解密
        /// </summary>
        /// <param name="ciphertext">需要解密内容</param>
        /// <returns></returns>
        public static string Decrypt(string ciphertext)
        {
            CspParameters param = new CspParameters
            { //指定公匙
                KeyContainerName = "siia" //密匙容器的名称，保持加密解密一致才能解密成功      

            };
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(param))
            {
                byte[] encryptdata = Convert.FromBase64String(ciphertext);
                byte[] plaindata = rsa.Decrypt(encryptdata, false);
                return Encoding.Default.GetString(plaindata);
            }

        }
        #endregion
    }
}
