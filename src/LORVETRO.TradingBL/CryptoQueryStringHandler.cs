using System;
using System.Collections.Specialized;
using System.Text;
using System.Web;
using LORVETRO.GenericBL;

namespace LORVETRO.TradingBL
{
    /// <summary>
    /// Encrypted query strings: the pairs are joined as "k=v&amp;k=v" (values as the caller gives them), encrypted
    /// with the pass phrase (GenericMethods.EncryptData, URL-safe) and sent as "enc=..."; CryptoQueryStringUrlRemapper
    /// turns "enc" back into the plain query string.
    /// </summary>
    public static class CryptoQueryStringHandler
    {
        public static string EncryptQueryStrings(NameValueCollection colQueryStrings, string strPassPhrase)
        {
            StringBuilder sbQuery = new StringBuilder();
            foreach (string strKey in colQueryStrings.AllKeys)
            {
                if (sbQuery.Length > 0) sbQuery.Append('&');
                sbQuery.Append(strKey).Append('=').Append(colQueryStrings[strKey]);
            }
            return "enc=" + HttpUtility.UrlEncode(GenericMethods.EncryptData(sbQuery.ToString(), strPassPhrase, true));
        }

        /// <summary>The plain query string of an "enc" value.</summary>
        public static string DecryptQueryStrings(string strEncrypted, string strPassPhrase)
        {
            return GenericMethods.DecryptData(strEncrypted, strPassPhrase, true);
        }
    }
}
