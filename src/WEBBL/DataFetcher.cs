using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using LORVETRO.Constant;
using LORVETRO.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using NetNetSL;
using Tags = LORVETRO.iNetNet.Constants;

namespace WEBBL
{
    /// <summary>
    /// The work behind the terminal services. Every member goes the same way (Process): the OC token is checked against
    /// the OC-profile session of its SI template, the request (tag=value pairs split by '|', tags of LORVETRO.iNetNet.Constants)
    /// is read, the job runs the stored procedure that does the work (RunProcedure) and its rows go into the answer
    /// (FillResponse). The members of each group of operations live in DataFetcher.&lt;Group&gt;.cs.
    /// </summary>
    public static partial class DataFetcher
    {
        #region Shared way of working

        public const string C_S_INVALID_SESSION = "Session expired";
        public const string C_S_REQUEST_FAILED = "Request could not be processed";

        /// <summary>The live OC session that a token stands for.</summary>
        public class OCSession
        {
            public string Token { get; set; }
            public string UserId { get; set; }
            public string GroupId { get; set; }
            public SITemplate Template { get; set; }
        }

        /// <summary>The work of one operation: the session (null for operations without a token), the request fields, the answer to fill.</summary>
        public delegate void Job(OCSession oSession, Dictionary<string, string> dicRequest, WebGenericResponse oResponse);

        /// <summary>Checks the token (in the named SI template, or in any when none is named), reads the request and runs the job.</summary>
        public static WebGenericResponse Process(string strMethod, string strRequest, string strOCToken, string strSITemplate, bool bEncOCToken,
            Constants.RequestProduct eProduct, string strOCTransactionId, Job job)
        {
            return ProcessWithoutSession(strMethod, strRequest, eProduct, strOCTransactionId, (oNoSession, dicRequest, oResponse) =>
            {
                OCSession oSession = GetSession(strOCToken, strSITemplate, bEncOCToken);
                if (oSession == null)
                {
                    oResponse.ResponseStatus = false;
                    oResponse.ResponseString = C_S_INVALID_SESSION;
                    return;
                }
                job(oSession, dicRequest, oResponse);
            });
        }

        /// <summary>For the operations that carry no token: reads the request and runs the job with no session.</summary>
        public static WebGenericResponse ProcessWithoutSession(string strMethod, string strRequest, Constants.RequestProduct eProduct, string strOCTransactionId, Job job)
        {
            WebGenericResponse oResponse = new WebGenericResponse();
            try
            {
                oResponse.ResponseStatus = true;
                job(null, ParseRequest(strRequest), oResponse);
            }
            catch (Exception ex)
            {
                oResponse.ResponseStatus = false;
                oResponse.ResponseString = C_S_REQUEST_FAILED;
                ErrorLogInfo.WriteWCFErrorLog("DataFetcher.cs", strMethod + " (" + eProduct + ", " + strOCTransactionId + ")", ex);
            }
            return oResponse;
        }

        /// <summary>The live session of the token, or null. An encrypted token (bEncOCToken) is decrypted first.</summary>
        public static OCSession GetSession(string strOCToken, string strSITemplate, bool bEncOCToken)
        {
            if (string.IsNullOrEmpty(strOCToken)) return null;
            if (bEncOCToken) strOCToken = LORVETRO.GenericBL.GenericMethods.AESEncodeDecode(strOCToken, 'D', Tags.C_S_KEY_FV);
            List<SITemplate> lstTemplates = new List<SITemplate>();
            if (string.IsNullOrEmpty(strSITemplate)) lstTemplates = GenericMethods.GetTemplates();
            else if (GenericMethods.GetSITemplateObject(strSITemplate) != null) lstTemplates.Add(GenericMethods.GetSITemplateObject(strSITemplate));
            foreach (SITemplate objTemplate in lstTemplates)
            {
                if (!NetNetSL.Web.NetNetSLSessionCheck.CheckAndUpdateSession(strOCToken, objTemplate.OCProfileDBConString)) continue;
                DataTable dtUser = RunProcedure(objTemplate.OCProfileDBConString, "stp_GetUserBySessionId", strOCToken.Trim()).Tables[0];
                if (dtUser.Rows.Count == 0) continue;
                return new OCSession
                {
                    Token = strOCToken.Trim(),
                    UserId = Convert.ToString(dtUser.Rows[0]["UserId"]),
                    GroupId = Convert.ToString(dtUser.Rows[0]["GroupId"]),
                    Template = objTemplate
                };
            }
            return null;
        }

        /// <summary>tag=value|tag=value as a dictionary keyed by the tag.</summary>
        public static Dictionary<string, string> ParseRequest(string strRequest)
        {
            Dictionary<string, string> dicRequest = new Dictionary<string, string>();
            foreach (string strPair in (strRequest ?? string.Empty).Split(new[] { Tags.C_S_FIELD_DELIMITER }, StringSplitOptions.RemoveEmptyEntries))
            {
                int iPos = strPair.IndexOf(Tags.C_S_NAMEVALUE_DELIMITER, StringComparison.Ordinal);
                if (iPos > 0) dicRequest[strPair.Substring(0, iPos).Trim()] = strPair.Substring(iPos + 1);
            }
            return dicRequest;
        }

        /// <summary>The value of a tag of the request; empty when it is absent.</summary>
        public static string Field(Dictionary<string, string> dicRequest, int iTag)
        {
            return LORVETRO.GenericBL.GenericMethods.FindDictionaryVal(dicRequest, iTag.ToString());
        }

        public static DataSet RunProcedure(string strConString, string strProcName, params object[] arrValues)
        {
            Database db = DatabaseFactory.CreateDatabase(strConString, true);
            return db.ExecuteDataSet(strProcName, arrValues);
        }

        /// <summary>The rows of the first table into ResponseDictList, each as column name/value.</summary>
        public static void FillResponse(WebGenericResponse oResponse, DataSet dsResult)
        {
            oResponse.ResponseDictList = new List<Dictionary<string, string>>();
            if (dsResult == null || dsResult.Tables.Count == 0) return;
            foreach (DataRow drRow in dsResult.Tables[0].Rows)
            {
                Dictionary<string, string> dicRow = new Dictionary<string, string>();
                foreach (DataColumn dcColumn in dsResult.Tables[0].Columns)
                    dicRow[dcColumn.ColumnName] = drRow[dcColumn] is DateTime ? ((DateTime)drRow[dcColumn]).ToString("yyyy-MM-dd HH:mm:ss") : Convert.ToString(drRow[dcColumn]);
                oResponse.ResponseDictList.Add(dicRow);
            }
        }

        /// <summary>The rows as ResponseDictionary, each one's key column to its value column (the first two columns when none is named).</summary>
        private static void FillPairs(WebGenericResponse oResponse, DataTable dtPairs, string strKeyColumn = null, string strValueColumn = null)
        {
            DataColumn dcKey = strKeyColumn == null ? dtPairs.Columns[0] : dtPairs.Columns[strKeyColumn];
            DataColumn dcValue = strValueColumn == null ? dtPairs.Columns[1] : dtPairs.Columns[strValueColumn];
            oResponse.ResponseDictionary = new Dictionary<string, string>();
            foreach (DataRow drRow in dtPairs.Rows)
                oResponse.ResponseDictionary[Convert.ToString(drRow[dcKey])] = Convert.ToString(drRow[dcValue]);
        }

        /// <summary>For the operations whose caller passes no token: the request carries it under the session id tag.</summary>
        internal static WebGenericResponse ProcessRequestToken(string strMethod, string strRequest, Constants.RequestProduct eProduct, string strOCTransactionId, Job job)
        {
            return Process(strMethod, strRequest, SessionOf(strRequest), null, false, eProduct, strOCTransactionId, job);
        }

        /// <summary>The token that an operation without a token argument carries in its request.</summary>
        private static string SessionOf(string strRequest)
        {
            return Field(ParseRequest(strRequest), Tags.C_V_TAG_SESSIONID);
        }

        /// <summary>The OM database of the session's template; reference data asked without a session is read from the first template's.</summary>
        private static string OMConString(OCSession oSession)
        {
            return oSession != null ? oSession.Template.OMConString : GenericMethods.GetSITemplateObject(null).OMConString;
        }

        /// <summary>An integer field of the request; 0 when it is absent.</summary>
        private static int IntField(Dictionary<string, string> dicRequest, int iTag)
        {
            string strValue = Field(dicRequest, iTag);
            return strValue.Trim().Length == 0 ? 0 : Convert.ToInt32(strValue, CultureInfo.InvariantCulture);
        }

        /// <summary>A decimal field of the request; DBNull when it is absent.</summary>
        private static object DecimalField(Dictionary<string, string> dicRequest, int iTag)
        {
            string strValue = Field(dicRequest, iTag).Trim();
            return strValue.Length == 0 ? (object)DBNull.Value : Convert.ToDecimal(strValue, CultureInfo.InvariantCulture);
        }

        /// <summary>A procedure's answer of one number (an id, a count): the first column of its first row.</summary>
        private static int Scalar(DataSet dsResult)
        {
            return Convert.ToInt32(dsResult.Tables[0].Rows[0][0]);
        }

        /// <summary>After FillResponse: done when there is a row, else refused with strRefusal. True when there is a row.</summary>
        private static bool AnyRows(WebGenericResponse oResponse, string strRefusal)
        {
            oResponse.ResponseStatus = oResponse.ResponseDictList.Count > 0;
            if (!oResponse.ResponseStatus) oResponse.ResponseString = strRefusal;
            return oResponse.ResponseStatus;
        }

        /// <summary>After FillResponse: the first row's column as ResponseString; no row is refused with strRefusal.</summary>
        private static void FirstValue(WebGenericResponse oResponse, string strColumn, string strRefusal)
        {
            if (AnyRows(oResponse, strRefusal)) oResponse.ResponseString = oResponse.ResponseDictList[0][strColumn];
        }

        /// <summary>The first row as ResponseDictionary (and all rows in ResponseDictList); refused when there is none.</summary>
        private static void FillRecord(WebGenericResponse oResponse, DataSet dsResult, string strRefusal)
        {
            FillResponse(oResponse, dsResult);
            if (AnyRows(oResponse, strRefusal)) oResponse.ResponseDictionary = oResponse.ResponseDictList[0];
        }

        #endregion

        #region Session, chart and server time

        public static WebGenericResponse CheckSession(string strOCToken, string strSITemplate, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("CheckSession", string.Empty, strOCToken, strSITemplate, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                oResponse.ResponseString = oSession.UserId;
            });
        }

        /// <summary>Bars (open, high, low, close, volume) of the scrip over the interval, from the OM price history.</summary>
        public static WebGenericResponse GetChartData(ChartDataParameters objParams, string strOCToken, string strSITemplate, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetChartData", string.Empty, strOCToken, strSITemplate, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                if (objParams == null || objParams.Interval <= 0) throw new ArgumentException("Chart parameters without a scrip or an interval");
                FillResponse(oResponse, RunProcedure(oSession.Template.OMConString, "stp_GetChartData", objParams.MarketSegmentId, objParams.Token,
                    objParams.Interval, DateOrNull(objParams.FromDate), DateOrNull(objParams.ToDate)));
            });
        }

        /// <summary>The contract code of the scrip that the request's market segment and token name.</summary>
        public static WebGenericResponse GetScripContractCode(string strRequest, string strOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetScripContractCode", strRequest, strOCToken, null, false, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillResponse(oResponse, RunProcedure(oSession.Template.OMConString, "stp_GetScripContractCode",
                    Convert.ToInt32(Field(dicRequest, Tags.C_V_TAG_MKTSEGID)), Convert.ToInt32(Field(dicRequest, Tags.C_V_TAG_SCRIPTOKEN))));
                FirstValue(oResponse, "sContractCode", "Scrip not found");
            });
        }

        /// <summary>The date and time of the order manager (its OM database).</summary>
        public static WebGenericResponse GetCurrentManagerDateTime(string strRequest, string strOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetCurrentManagerDateTime", strRequest, strOCToken, null, false, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                DataSet dsResult = RunProcedure(oSession.Template.OMConString, "stp_GetCurrentDateTime");
                oResponse.ResponseString = Convert.ToDateTime(dsResult.Tables[0].Rows[0][0]).ToString("dd/MM/yyyy HH:mm:ss");
            });
        }

        private static object DateOrNull(string strDate)
        {
            return string.IsNullOrEmpty(strDate) ? (object)DBNull.Value : Convert.ToDateTime(strDate);
        }

        #endregion
    }
}
