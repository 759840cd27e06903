/*
 * Serializable holder for an RSA public and private key as strings, an ID, an encryption flag that
 * starts false, and extra string pairs.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace FENRARA.Common.Tools
{
    [Serializable]
    public class RSACertContent
    {
        public RSACertContent() { IsEncrypt = false; Extra = new Dictionary<string, string>(); }

        public string PublicKey { get; set; }

        public string PrivateKey { get; set; }

        public string ID { get; set; }

        public bool IsEncrypt { get; set; }

        /// <summary>
        /// Initialized inline and again in the constructor, so each new instance starts with an
        /// empty dictionary.
        /// </summary>
        public Dictionary<string, string> Extra = new Dictionary<string, string>();

    }
}
