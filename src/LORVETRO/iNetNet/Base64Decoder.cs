using System;
using System.Text;

namespace LORVETRO.iNetNet
{
    /// <summary>
    /// Decodes the Base64 text that banks send back (client codes, QS parameters).
    /// </summary>
    public class Base64Decoder
    {
        public string GetDecodedString(string strEncoded)
        {
            return Encoding.ASCII.GetString(Convert.FromBase64String(strEncoded));
        }
    }
}
