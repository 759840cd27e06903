/*
 * Serializable holder for an RSA public and private key as strings, with an ID, an IsEncrypt flag
 * and a dictionary of extra string values.
 */
using System;
using System.Collections.Generic;

namespace FENRARA.Common.Model.Login
{
    [Serializable]
    public class RSACertContent
    {
        public String PublicKey { set; get; }
        public String PrivateKey { set; get; }
        public String ID { set; get; }
        public Boolean IsEncrypt { set; get; }
        public Dictionary<string, string> Extra = new Dictionary<string, string>();
    }
}
