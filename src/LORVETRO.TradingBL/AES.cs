using System.Web;
using LORVETRO.GenericBL;

namespace LORVETRO.TradingBL
{
    /// <summary>
    /// Decrypts the query string that the main site encrypts for a hand-off: Base64 AES-256 (Decrypt) or AES-128
    /// (Decrypt16, the older sites), with the hand-off pass phrase. Anything else throws.
    /// </summary>
    public static class AES
    {
        private const string C_S_HANDOFF_KEY = "<HANDOFF_AES_KEY>";

        public static string Decrypt(string strCipherText)
        {
            return GenericMethods.DecryptData(Normalize(strCipherText), C_S_HANDOFF_KEY, false);
        }

        public static string Decrypt16(string strCipherText)
        {
            return GenericMethods.AESEncodeDecode(Normalize(strCipherText), 'D', C_S_HANDOFF_KEY);
        }

        /// <summary>The query string arrives URL-encoded, with '+' read as a space.</summary>
        private static string Normalize(string strCipherText)
        {
            return HttpUtility.UrlDecode(strCipherText ?? "").Replace(' ', '+');
        }
    }
}
