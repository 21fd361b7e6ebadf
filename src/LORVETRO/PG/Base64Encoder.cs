using System;
using System.Text;

namespace LORVETRO.PG
{
    /// <summary>
    /// Encodes text as Base64 for bank checksums (the counterpart of LORVETRO.iNetNet.Base64Decoder).
    /// </summary>
    public class Base64Encoder
    {
        public string GetEncodedString(string strPlain)
        {
            return Convert.ToBase64String(Encoding.ASCII.GetBytes(strPlain));
        }
    }
}
