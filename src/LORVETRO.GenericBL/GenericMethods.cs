using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace LORVETRO.GenericBL
{
    /// <summary>Shared helpers of the web application: startup state, ciphers, request fields and intimation calls.</summary>
    public static class GenericMethods
    {
        #region Startup state

        /// <summary>1 when the startup (licence or parameters) failed.</summary>
        public static int StartUpFlag = 0;

        /// <summary>1 when the licence was refused.</summary>
        public static int LicenseFlag = 0;

        #endregion

        #region Ciphers

        /// <summary>AES-128-CBC with the key (padded to 16 bytes) as key and IV; 'E' encrypts to Base64, 'D' decrypts.</summary>
        public static string AESEncodeDecode(string strOriginal, char cIdentifier, string strKey)
        {
            byte[] arrKey = new byte[16];
            byte[] arrKeyBytes = Encoding.UTF8.GetBytes(strKey ?? "");
            Array.Copy(arrKeyBytes, arrKey, Math.Min(arrKeyBytes.Length, 16));
            return Transform(strOriginal, cIdentifier == 'E', arrKey, arrKey);
        }

        /// <summary>AES-256-CBC with a key and IV drawn from the SHA-256 of the key; bUrlSafe gives URL-safe Base64.</summary>
        public static string EncryptData(string strPlainText, string strKey, bool bUrlSafe)
        {
            string strCipher = Transform(strPlainText, true, KeyOf(strKey), IVOf(strKey));
            return bUrlSafe ? strCipher.Replace('+', '-').Replace('/', '_') : strCipher;
        }

        public static string DecryptData(string strCipherText, string strKey, bool bUrlSafe)
        {
            if (bUrlSafe) strCipherText = strCipherText.Replace('-', '+').Replace('_', '/');
            return Transform(strCipherText, false, KeyOf(strKey), IVOf(strKey));
        }

        private static byte[] KeyOf(string strKey)
        {
            using (SHA256 sha = SHA256.Create()) return sha.ComputeHash(Encoding.UTF8.GetBytes(strKey ?? ""));
        }

        private static byte[] IVOf(string strKey)
        {
            byte[] arrIV = new byte[16];
            Array.Copy(KeyOf(strKey), 16, arrIV, 0, 16);
            return arrIV;
        }

        private static string Transform(string strText, bool bEncrypt, byte[] arrKey, byte[] arrIV)
        {
            if (string.IsNullOrEmpty(strText)) return string.Empty;
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                aes.Key = arrKey;
                aes.IV = arrIV;
                if (bEncrypt)
                {
                    byte[] arrPlain = Encoding.UTF8.GetBytes(strText);
                    return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(arrPlain, 0, arrPlain.Length));
                }
                byte[] arrCipher = Convert.FromBase64String(strText);
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(arrCipher, 0, arrCipher.Length));
            }
        }

        /// <summary>A Base64 GZip-compressed text, uncompressed.</summary>
        public static string UnCompress(string strCompressed)
        {
            if (string.IsNullOrEmpty(strCompressed)) return string.Empty;
            using (GZipStream gzip = new GZipStream(new MemoryStream(Convert.FromBase64String(strCompressed)), CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(gzip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        #endregion

        #region Request fields and formats

        public static string FindDictionaryVal(Dictionary<string, string> dicRequest, string strKey)
        {
            string strValue;
            return dicRequest != null && dicRequest.TryGetValue(strKey, out strValue) ? strValue : string.Empty;
        }

        /// <summary>A dd{sep}MM{sep}yyyy date as yyyy-MM-dd.</summary>
        public static string ConvertToSqlDate(string strDate, char cSeparator)
        {
            string[] arrParts = strDate.Trim().Split(cSeparator);
            return arrParts[2] + "-" + arrParts[1] + "-" + arrParts[0];
        }

        /// <summary>The title header (1) or the error-message title (2) of the page that the URL names.</summary>
        public static string GetTitleHeaderAndErrorMsgForNetNet(string strRawUrl, int iType)
        {
            string strPage = Path.GetFileNameWithoutExtension((strRawUrl ?? "").Split('?')[0]);
            string strTitle = (ConfigManager.LOGIN_PAGE_TITLE ?? "NetNet") + " - " + strPage;
            return iType == 2 ? strTitle + " : Error" : strTitle;
        }

        #endregion

        #region Intimation calls

        /// <summary>Posts the fund-allocation intimation (JSON) to the trade intimation API.</summary>
        public static string FundAllocationIntimationAPICall(string strUrl, object objData)
        {
            return PostJson(strUrl, JsonConvert.SerializeObject(objData));
        }

        /// <summary>Posts a fund-transfer result to the ODIN fund intimation URL (the setting when none is given).</summary>
        public static string PostFundTransferResponse(Dictionary<string, string> dcResultData, string strUrl)
        {
            if (string.IsNullOrEmpty(strUrl)) strUrl = ConfigManager.GetSetting("PG_ODIN_FUNDINTIMATION_URL");
            if (string.IsNullOrEmpty(strUrl))
            {
                ErrorLog.WriteLog("GenericMethods.cs", "PostFundTransferResponse", "No fund intimation URL is set");
                return string.Empty;
            }
            return PostJson(strUrl, JsonConvert.SerializeObject(dcResultData));
        }

        private static string PostJson(string strUrl, string strJson)
        {
            using (WebClient client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                return client.UploadString(strUrl, "POST", strJson);
            }
        }

        #endregion
    }
}
