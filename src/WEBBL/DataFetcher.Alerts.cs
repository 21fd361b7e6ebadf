/*
 * Answers the alert, event scanner and filter watch requests, each with one stored procedure on
 * the OM connection of the session that Process finds from the request and token. Reads go through
 * ProcessRows, which passes the procedure's DataSet to FillResponse as the response rows. Changes
 * go through Process with a job that passes the procedure's single number to AnswerCount, so a
 * number above 0 is success and anything else is refused with a fixed text. The scanner pair needs
 * the stamps from GetQueryStampIds to be sent back on each run, so that conditions saved since
 * then can be told apart.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using LORVETRO.Constant;
using NetNetSL;
using Tags = LORVETRO.iNetNet.Constants;

namespace WEBBL
{
    /// <summary>
    /// Alerts, event scanner and filter watch (OM/ODIN database). An alert or a saved condition compares a property of a
    /// scrip's current prices (LTP, open, high, ... of tbl_PropertyMaster) by a sign with a value or, for conditions, with
    /// another property of its group. Alerts are triggered and logged when they are read (stp_TriggerAlerts).
    /// </summary>
    public static partial class DataFetcher
    {
        #region Request tags of the alert, condition, notice and message requests

        /// <summary>The alert, condition or notice id; in message requests the id of the last message the client holds.</summary>
        private const int C_V_TAG_ITEMID = Tags.C_V_TAG_SEQUENCENUMBER;
        /// <summary>
        /// The property an alert or condition compares, carried in the operation-type tag;
        /// GetTargetPropertiesDetails also reads it to choose which target list to return.
        /// </summary>
        private const int C_V_TAG_PROPERTY = Tags.C_V_TAG_OPERATIONTYPE;
        /// <summary>
        /// The property a condition is compared against, carried in the message-type tag;
        /// SaveCondition sends it only when it reads above 0, otherwise DBNull.
        /// </summary>
        private const int C_V_TAG_TARGETPROPERTY = Tags.C_V_TAG_MSGTYPE;
        /// <summary>The sign (&gt;, &gt;=, &lt;, &lt;=, =); in notice requests Y (accepted) or N.</summary>
        private const int C_V_TAG_SIGN = Tags.C_V_TAG_FLAG;

        #endregion

        #region Alerts

        /// <summary>
        /// Lists the rows of stp_GetAlertSigns; only the session is used, and no request tag is
        /// read.
        /// </summary>
        public static WebGenericResponse GetAlertSign(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return ProcessRows("GetAlertSign", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(oSession.Template.OMConString, "stp_GetAlertSigns"));
        }

        /// <summary>
        /// Calls the same procedure as GetAllPropertiesDetails, with the flag "Y" where that method
        /// passes "N".
        /// </summary>
        public static WebGenericResponse GetAlertConditions(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return ProcessRows("GetAlertConditions", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(oSession.Template.OMConString, "stp_GetProperties", "Y"));
        }

        /// <summary>Request: segment, token, property, sign, value, remarks. Answer: the new alert's id.</summary>
        public static WebGenericResponse AddAlert(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // bNew makes SaveAlert send alert id 0 without reading the request's id tag.
            return SaveAlert("AddAlert", true, strRequest, strOCToken, bEncOCToken, eProduct, strOCTransactionId);
        }

        /// <summary>As AddAlert with the alert's id; the changed alert is armed again.</summary>
        public static WebGenericResponse UpdateAlert(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // With bNew false, SaveAlert reads the id and throws ArgumentException before any
            // database call when the id is 0 or less.
            return SaveAlert("UpdateAlert", false, strRequest, strOCToken, bEncOCToken, eProduct, strOCTransactionId);
        }

        /// <summary>
        /// Passes 0 for segment and token where GetAlertDataForSpecificScrip passes the request's
        /// values; the user id always comes from the session, never from the request.
        /// </summary>
        public static WebGenericResponse GetAlertData(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return ProcessRows("GetAlertData", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(oSession.Template.OMConString, "stp_GetAlertData", oSession.UserId, 0, 0));
        }

        public static WebGenericResponse GetAlertDataForSpecificScrip(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return ProcessRows("GetAlertDataForSpecificScrip", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(oSession.Template.OMConString, "stp_GetAlertData", oSession.UserId,
                    IntField(dicRequest, Tags.C_V_TAG_MKTSEGID), IntField(dicRequest, Tags.C_V_TAG_SCRIPTOKEN)));
        }

        public static WebGenericResponse DeleteAlert(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("DeleteAlert", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                // The single id is sent as text in the parameter that DeleteAlerts fills with a
                // comma-joined list, with 0 for segment and token; a returned number of 0 or less
                // answers "Alert not found" with status false.
                AnswerCount(oResponse, Scalar(RunProcedure(oSession.Template.OMConString, "stp_DeleteAlerts", oSession.UserId,
                    IntField(dicRequest, C_V_TAG_ITEMID).ToString(), 0, 0)), "Alert not found");
            });
        }

        /// <summary>Deletes the alerts whose ids strParams lists (split by '#'), or when it lists none the user's alerts of the request's scrip.</summary>
        public static WebGenericResponse DeleteAlerts(string strRequest, string strOCToken, string strParams, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("DeleteAlerts", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                List<string> lstIds = new List<string>();
                // Each piece is parsed and written back, so "12#07##3" gives 12, 7 and 3 (empty
                // pieces are dropped); a non-numeric piece throws FormatException before anything
                // is deleted, and a null strParams gives an empty list.
                foreach (string strId in (strParams ?? string.Empty).Split(new[] { Tags.C_S_ALERT_DELIMITER }, StringSplitOptions.RemoveEmptyEntries))
                    lstIds.Add(Convert.ToInt32(strId).ToString());
                // The ids are joined with ',' as "12,7,3"; with none, an empty string is sent
                // together with the request's segment and token.
                AnswerCount(oResponse, Scalar(RunProcedure(oSession.Template.OMConString, "stp_DeleteAlerts", oSession.UserId, string.Join(",", lstIds),
                    IntField(dicRequest, Tags.C_V_TAG_MKTSEGID), IntField(dicRequest, Tags.C_V_TAG_SCRIPTOKEN))), "No alerts deleted");
            });
        }

        public static WebGenericResponse GetAlertsLog(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // Returns the session user's alert log; no request tag is read.
            return ProcessRows("GetAlertsLog", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(oSession.Template.OMConString, "stp_GetAlertsLog", oSession.UserId));
        }

        /// <summary>
        /// Shared body of AddAlert and UpdateAlert. strMethod only names the call for Process, and
        /// bNew chooses between a new alert (id 0) and the id in the request.
        /// </summary>
        private static WebGenericResponse SaveAlert(string strMethod, bool bNew, string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process(strMethod, strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                int iAlertId = bNew ? 0 : IntField(dicRequest, C_V_TAG_ITEMID);
                if (!bNew && iAlertId <= 0) throw new ArgumentException("No alert to update");
                // Argument order is user, alert id, segment, token, property, sign, value,
                // remarks; the sign is sent as the request's raw text.
                AnswerCount(oResponse, Scalar(RunProcedure(oSession.Template.OMConString, "stp_SaveAlert", oSession.UserId, iAlertId,
                    IntField(dicRequest, Tags.C_V_TAG_MKTSEGID), IntField(dicRequest, Tags.C_V_TAG_SCRIPTOKEN), IntField(dicRequest, C_V_TAG_PROPERTY),
                    Field(dicRequest, C_V_TAG_SIGN), DecimalField(dicRequest, Tags.C_V_TAG_VALUE), Field(dicRequest, Tags.C_V_TAG_USERMARKS))), "Invalid alert");
            });
        }

        #endregion

        #region Event scanner and filter watch

        public static WebGenericResponse GetAllPropertiesDetails(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // Sends the flag "N" to stp_GetProperties, where GetAlertConditions sends "Y".
            return ProcessRows("GetAllPropertiesDetails", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(oSession.Template.OMConString, "stp_GetProperties", "N"));
        }

        public static WebGenericResponse GetTargetPropertiesDetails(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // The returned list depends only on the property in the request's operation-type tag.
            return ProcessRows("GetTargetPropertiesDetails", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(oSession.Template.OMConString, "stp_GetTargetProperties", IntField(dicRequest, C_V_TAG_PROPERTY)));
        }

        /// <summary>Request: id (none: a new condition), name, property, sign, and a value or a target property. Answer: the condition's id.</summary>
        public static WebGenericResponse SaveCondition(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("SaveCondition", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                // A target of 0 or less sends DBNull, so the procedure gets no target property;
                // the value is sent in both cases.
                int iTarget = IntField(dicRequest, C_V_TAG_TARGETPROPERTY);
                // The name is trimmed before it is sent, so "  Breakout " and "Breakout" reach the
                // procedure as the same text.
                AnswerCount(oResponse, Scalar(RunProcedure(oSession.Template.OMConString, "stp_SaveCondition", oSession.UserId, IntField(dicRequest, C_V_TAG_ITEMID),
                    Field(dicRequest, Tags.C_V_TAG_PROFILENAME).Trim(), IntField(dicRequest, C_V_TAG_PROPERTY), Field(dicRequest, C_V_TAG_SIGN),
                    DecimalField(dicRequest, Tags.C_V_TAG_VALUE), iTarget > 0 ? (object)iTarget : DBNull.Value)), "Invalid condition");
            });
        }

        public static WebGenericResponse GetConditionsList(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // GetQueryStampIds calls the same procedure, so this list and the stamps come from one
            // source.
            return ProcessRows("GetConditionsList", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(oSession.Template.OMConString, "stp_GetConditionsList", oSession.UserId));
        }

        public static WebGenericResponse DeleteFilterWatchCondition(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("DeleteFilterWatchCondition", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                // A number of 0 or less from stp_DeleteCondition answers "Condition not found".
                AnswerCount(oResponse, Scalar(RunProcedure(oSession.Template.OMConString, "stp_DeleteCondition", oSession.UserId,
                    IntField(dicRequest, C_V_TAG_ITEMID))), "Condition not found");
            });
        }

        /// <summary>The query stamp of each of the user's conditions (ResponseDictionary: condition id, stamp); a stamp changes with every save.</summary>
        public static WebGenericResponse GetQueryStampIds(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetQueryStampIds", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                // Only table 0 is read. Each row's nConditionId becomes a key with its nStamp as
                // the value, so rows 5/3 and 9/1 give {"5":"3","9":"1"}.
                FillPairs(oResponse, RunProcedure(oSession.Template.OMConString, "stp_GetConditionsList", oSession.UserId).Tables[0], "nConditionId", "nStamp");
            });
        }

        public static WebGenericResponse StartEventScanner(string strRequest, string strOCToken, string strConditions, string strTokens, Dictionary<string, string> queryStampIds,
            bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // The only difference from StartFilterWatch is bAll false, which reaches
            // stp_RunScanner as 0.
            return RunScanner("StartEventScanner", false, strRequest, strOCToken, strConditions, strTokens, queryStampIds, bEncOCToken, eProduct, strOCTransactionId);
        }

        public static WebGenericResponse StartFilterWatch(string strRequest, string strOCToken, string strConditions, string strTokens, Dictionary<string, string> queryStampIds,
            bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // bAll true reaches stp_RunScanner as 1; nothing else differs from StartEventScanner.
            return RunScanner("StartFilterWatch", true, strRequest, strOCToken, strConditions, strTokens, queryStampIds, bEncOCToken, eProduct, strOCTransactionId);
        }

        /// <summary>
        /// Evaluates the conditions that strConditions names (ids split by ',') against the current prices of the scrips of
        /// strTokens (records split by '$', each segment,token; none: every scrip). A condition runs only with the stamp that
        /// GetQueryStampIds gave (queryStampIds: id, stamp); the ones changed since, or not stamped, come back in
        /// ResponseDictionary with their current stamp.
        /// </summary>
        private static WebGenericResponse RunScanner(string strMethod, bool bAll, string strRequest, string strOCToken, string strConditions, string strTokens,
            Dictionary<string, string> queryStampIds, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process(strMethod, strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                List<string> lstConditions = new List<string>(), lstTokens = new List<string>();
                foreach (string strId in (strConditions ?? string.Empty).Split(new[] { Tags.C_S_MARKET_DELIMITER }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string strStamp;
                    // The lookup key is trimmed so it matches the parsed id, and a null dictionary
                    // or a missing id gives stamp 0; a stamp that is not numeric throws
                    // FormatException. For example, "5, 9" with stamps {"5":"3"} builds "5:3" and
                    // "9:0".
                    int iStamp = queryStampIds != null && queryStampIds.TryGetValue(strId.Trim(), out strStamp) ? Convert.ToInt32(strStamp) : 0;
                    // Convert.ToInt32 accepts surrounding spaces, so " 9" is sent as 9.
                    lstConditions.Add(Convert.ToInt32(strId) + ":" + iStamp);
                }
                foreach (string strScrip in (strTokens ?? string.Empty).Split(new[] { Tags.C_S_RECORD_DELIMITER }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Each record is split on the same ',' into segment and token. A record with
                    // no ',' throws IndexOutOfRangeException, and pieces after the second are
                    // ignored.
                    string[] arrScrip = strScrip.Split(new[] { Tags.C_S_MARKET_DELIMITER }, StringSplitOptions.None);
                    // The records "1,22$2,500" give "1:22" and "2:500".
                    lstTokens.Add(Convert.ToInt32(arrScrip[0]) + ":" + Convert.ToInt32(arrScrip[1]));
                }
                // Each list goes as one comma-joined string, such as "5:3,9:0" and "1:22,2:500";
                // when no scrips are given, an empty string is sent.
                DataSet dsResult = RunProcedure(oSession.Template.OMConString, "stp_RunScanner", oSession.UserId, string.Join(",", lstConditions),
                    string.Join(",", lstTokens), bAll ? 1 : 0);
                // FillResponse receives the whole DataSet, and the next line reads table 1 for the
                // condition id and stamp pairs, so the procedure must return at least two tables
                // or Tables[1] throws.
                FillResponse(oResponse, dsResult);
                FillPairs(oResponse, dsResult.Tables[1], "nConditionId", "nStamp");
            });
        }

        #endregion

        #region Helpers of the alert, market data and message groups

        private static WebGenericResponse ProcessRows(string strMethod, string strRequest, string strOCToken, string strSITemplate, bool bEncOCToken,
            Constants.RequestProduct eProduct, string strOCTransactionId, Func<OCSession, Dictionary<string, string>, DataSet> fnRun)
        {
            // Turns a function that returns a DataSet into a job, so each read method only names
            // its procedure and arguments.
            return Process(strMethod, strRequest, strOCToken, strSITemplate, bEncOCToken, eProduct, strOCTransactionId,
                (oSession, dicRequest, oResponse) => FillResponse(oResponse, fnRun(oSession, dicRequest)));
        }

        /// <summary>A procedure's answer of one number (an id, a count): done when above 0, else refused with strRefusal.</summary>
        private static void AnswerCount(WebGenericResponse oResponse, int iResult, string strRefusal)
        {
            // Both fields come from the one number: 42 gives status true and "42", while 0 or -1
            // gives false and strRefusal.
            oResponse.ResponseStatus = iResult > 0;
            oResponse.ResponseString = iResult > 0 ? iResult.ToString() : strRefusal;
        }

        /// <summary>A date of the request as dd.MM.yyyy (the terminal's '@' made '.'), dd/MM/yyyy or yyyy-MM-dd; none: DBNull.</summary>
        private static object DateField(Dictionary<string, string> dicRequest, int iTag)
        {
            // Blank text or spaces return DBNull. Any other text outside the three forms throws
            // FormatException, and the invariant culture keeps parsing independent of the server's
            // locale.
            string strValue = Field(dicRequest, iTag).Trim();
            return strValue.Length == 0 ? (object)DBNull.Value
                : DateTime.ParseExact(strValue, new[] { "dd.MM.yyyy", "dd/MM/yyyy", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        #endregion
    }
}
