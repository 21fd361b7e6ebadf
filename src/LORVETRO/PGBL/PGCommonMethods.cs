using System.Security.Cryptography;
using System.Text;

namespace LORVETRO.PGBL
{
    public static class PGCommonMethods
    {
        /// <summary>
        /// SHA-512 of the text as lower-case hex (the PayU request hash).
        /// </summary>
        public static string GenerateSHA512Hash(string strText)
        {
            StringBuilder sbHash = new StringBuilder();
            using (SHA512 sha = SHA512.Create())
            {
                foreach (byte b in sha.ComputeHash(Encoding.UTF8.GetBytes(strText)))
                {
                    sbHash.Append(b.ToString("x2"));
                }
            }
            return sbHash.ToString();
        }
    }
}
