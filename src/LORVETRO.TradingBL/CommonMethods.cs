using System;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Text;
using LORVETRO.GenericBL;

namespace LORVETRO.TradingBL
{
    /// <summary>Common helpers of the trading business layer (also imported as FT.TradingBL).</summary>
    public static class CommonMethods
    {
        private const string C_S_BACKOFFICE_KEY = "<BACKOFFICE_QUERYSTRING_KEY>";

        /// <summary>The value of "key=value" among the pairs (key compared without case); "" when absent.</summary>
        public static string FindValue(string[] arrKeysAndValues, string strKey)
        {
            if (arrKeysAndValues == null) return string.Empty;
            foreach (string strPair in arrKeysAndValues)
            {
                int intPos = strPair.IndexOf('=');
                if (intPos > 0 && string.Equals(strPair.Substring(0, intPos).Trim(), strKey, StringComparison.OrdinalIgnoreCase))
                {
                    return strPair.Substring(intPos + 1);
                }
            }
            return string.Empty;
        }

        /// <summary>The encrypted query string ("enc=...") that opens a back-office menu link for the user.</summary>
        public static string ProcessUserIdForBackOffice(string strUserId, int intMenuLink)
        {
            NameValueCollection colValues = new NameValueCollection();
            colValues.Add("UserId", strUserId);
            colValues.Add("MenuLink", Convert.ToString(intMenuLink));
            return CryptoQueryStringHandler.EncryptQueryStrings(colValues, C_S_BACKOFFICE_KEY);
        }

        /// <summary>Triple DES (ECB, PKCS7, key = MD5 of the pass phrase) of a Base64 text, decrypted to UTF-8.</summary>
        public static string DecryptTDES(string strCipherText, string strKey)
        {
            using (MD5 md5 = MD5.Create())
            using (TripleDES tdes = TripleDES.Create())
            {
                tdes.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(strKey));
                tdes.Mode = CipherMode.ECB;
                tdes.Padding = PaddingMode.PKCS7;
                byte[] arrCipher = Convert.FromBase64String(strCipherText);
                return Encoding.UTF8.GetString(tdes.CreateDecryptor().TransformFinalBlock(arrCipher, 0, arrCipher.Length));
            }
        }

        #region Market watch
        /// <summary>True when the market segment is in the user's comma-separated list of allowed segments.</summary>
        public static bool IsLoginAllowed(string strLoginAllowed, string strMarketSegmentId)
        {
            foreach (string strSegment in (strLoginAllowed ?? string.Empty).Split(','))
            {
                if (strSegment.Trim().Length > 0 && strSegment.Trim() == (strMarketSegmentId ?? string.Empty).Trim())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The segment as a phone shows it: the exchange alone (NSE, BSE, MCX...).</summary>
        public static string ConvertToMappedSegmentMobile(string strMarketSegmentId, string strInstrumentType)
        {
            return LORVETRO.iNetNet.Utility.GetExchangeName(Convert.ToInt32(strMarketSegmentId));
        }

        /// <summary>The segment as a tablet shows it: the exchange and, for other than equities, the instrument.</summary>
        public static string ConvertToMappedSegmentTablet(string strMarketSegmentId, string strInstrumentType)
        {
            string strInstrument = (strInstrumentType ?? string.Empty).Trim().ToUpper();
            string strExchange = ConvertToMappedSegmentMobile(strMarketSegmentId, strInstrumentType);
            return strInstrument.Length == 0 || strInstrument == "EQUITIES" || strInstrument.Contains("NA") ? strExchange : strExchange + " " + strInstrument;
        }

        /// <summary>
        /// The link of a market-watch action on a phone or tablet (strDevice "Mobile"/"Tablet"): Buy and Sell open the
        /// order entry for the scrip (empty when the user may not trade the segment), BestFive its market depth.
        /// </summary>
        public static string GetNavigateUrl(string strPageName, string strScripToken, string strMarketSegmentId, string strQuantity, int intSource, string strPrice, string strLoginAllowed, string strDevice)
        {
            string strScrip = "MktSegId=" + Uri.EscapeDataString(strMarketSegmentId) + "&Token=" + Uri.EscapeDataString(strScripToken);
            if (strPageName == "BestFive")
            {
                return "~/" + strDevice + "/BestFive.aspx?" + strScrip;
            }
            if (!IsLoginAllowed(strLoginAllowed, strMarketSegmentId))
            {
                return string.Empty;
            }
            return "~/" + strDevice + "/OrderEntry.aspx?Side=" + strPageName + "&" + strScrip + "&Qty=" + Uri.EscapeDataString(strQuantity ?? "")
                + "&Src=" + intSource + (string.IsNullOrEmpty(strPrice) ? "" : "&Price=" + Uri.EscapeDataString(strPrice));
        }
        #endregion
    }
}
