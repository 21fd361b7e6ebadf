using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using LORVETRO.GenericBL;
using NetNetSL;
using Newtonsoft.Json;

namespace WEBBL
{
    /// <summary>The last step of every terminal operation: the answer made ready for the Silverlight or the HTML5 client.</summary>
    public static class CommonMethods
    {
        #region Public Methods

        public static WebGenericResponse ProcessResponseForSL(WebGenericResponse oResponse)
        {
            return ProcessResponseForSL(oResponse, false);
        }

        /// <summary>
        /// Never hands back nothing or empty collections as null; with bCompress (the large books and reports) and
        /// COMPRESSION_ONOFF_STATUS ON, the rows go as GZip/Base64 JSON in ResponseString (GenericMethods.UnCompress reads it).
        /// </summary>
        public static WebGenericResponse ProcessResponseForSL(WebGenericResponse oResponse, bool bCompress)
        {
            oResponse = Normalise(oResponse);
            try
            {
                if (bCompress && ConfigManager.COMPRESSION_ONOFF_STATUS == "ON" && oResponse.ResponseDictList.Count > 0)
                {
                    oResponse.ResponseString = Compress(JsonConvert.SerializeObject(oResponse.ResponseDictList));
                    oResponse.ResponseDictList = new List<Dictionary<string, string>>();
                }
            }
            catch (Exception ex)
            {
                ErrorLogInfo.WriteWCFErrorLog("CommonMethods.cs", "ProcessResponseForSL", ex);
            }
            return oResponse;
        }

        /// <summary>The HTML5 client reads the JSON as it is: the answer uncompressed, with no null collections.</summary>
        public static WebGenericResponse ProcessResponseForHTML5(WebGenericResponse oResponse)
        {
            return Normalise(oResponse);
        }

        #endregion

        #region Private Methods

        private static WebGenericResponse Normalise(WebGenericResponse oResponse)
        {
            if (oResponse == null) oResponse = new WebGenericResponse();
            if (oResponse.ResponseString == null) oResponse.ResponseString = string.Empty;
            if (oResponse.ResponseDictionary == null) oResponse.ResponseDictionary = new Dictionary<string, string>();
            if (oResponse.ResponseDictList == null) oResponse.ResponseDictList = new List<Dictionary<string, string>>();
            return oResponse;
        }

        private static string Compress(string strText)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(ms, CompressionMode.Compress))
                {
                    byte[] arrBytes = Encoding.UTF8.GetBytes(strText);
                    gzip.Write(arrBytes, 0, arrBytes.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        #endregion
    }
}
