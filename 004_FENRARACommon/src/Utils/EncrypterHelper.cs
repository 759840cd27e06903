using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Ats.Foundation.Message;
using FENRARA.Common.Model.Login;

namespace FENRARA.Common.Utils
{
    /// <summary>
    /// Password encryption: for the sign-in (RSA with the certificate in RSACert.json beside the
    /// program, when it is there and asks for it) and for the password kept on this machine (AES
    /// keyed by the user name).
    /// </summary>
    public class EncrypterHelper
    {
        private const string CertFile = "RSACert.json";

        /// <summary>
        /// Gives the two sign-in entries "password" (RSA-encrypted, Base64) and "certId", or null
        /// when no certificate asks for encryption; the caller then sends the password as it is.
        /// </summary>
        public static Dictionary<string, object> getEncryptDic(string password)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, CertFile);
            if (string.IsNullOrEmpty(password) || !File.Exists(path))
            {
                return null;
            }
            RSACertContent cert = MsgHelper.Deserialize<RSACertContent>(File.ReadAllText(path));
            if (cert == null || !cert.IsEncrypt || string.IsNullOrEmpty(cert.PublicKey))
            {
                return null;
            }
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(cert.PublicKey);
                byte[] data = rsa.Encrypt(Encoding.UTF8.GetBytes(password), false);
                return new Dictionary<string, object>
                {
                    { "password", Convert.ToBase64String(data) },
                    { "certId", cert.ID }
                };
            }
        }

        /// <summary>
        /// AES-encrypts text with a key made from key (for example the user name); Base64 result.
        /// </summary>
        public static string Encrypt(string text, string key)
        {
            using (Aes aes = CreateAes(key))
            using (ICryptoTransform t = aes.CreateEncryptor())
            {
                byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
                return Convert.ToBase64String(t.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// Reverses Encrypt with the same key; text that does not decrypt gives an empty string.
        /// </summary>
        public static string Decrypt(string text, string key)
        {
            try
            {
                using (Aes aes = CreateAes(key))
                using (ICryptoTransform t = aes.CreateDecryptor())
                {
                    byte[] data = Convert.FromBase64String(text);
                    return Encoding.UTF8.GetString(t.TransformFinalBlock(data, 0, data.Length));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return string.Empty;
            }
        }

        private static Aes CreateAes(string key)
        {
            byte[] k = Encoding.UTF8.GetBytes(key ?? string.Empty);
            Aes aes = Aes.Create();
            using (SHA256 sha = SHA256.Create())
            {
                aes.Key = sha.ComputeHash(k);
            }
            using (MD5 md5 = MD5.Create())
            {
                aes.IV = md5.ComputeHash(k);
            }
            return aes;
        }
    }
}
