/*
 * Serves market data and index figures by running stored procedures and handing the rows to the
 * shared wrappers ProcessRows, Process and ProcessWithoutSession. Most session-bound methods read
 * the OM database from the session's template. Index calls go to the OF database, which
 * OFConString looks up again for the session user on every call. Session-less calls pass null to
 * OMConString or resolve an OC-profile database from an SI template name. Index preferences are
 * kept as one comma-joined string per user and preference type, written by
 * stp_SaveUserIndexPreference and read back by IndexPreference.
 */
using System;
using System.Collections.Generic;
using System.Data;
using iNetNetAUTH;
using LORVETRO.Constant;
using NetNetSL;
using Tags = LORVETRO.iNetNet.Constants;

namespace WEBBL
{
    /// <summary>
    /// Market data and analytics. Prices, bhav copy, depth and recommendations are in the OM/ODIN database (a scrip's
    /// current prices: its latest day of price history against the previous bhav copy's close, vw_ScripPrices); index
    /// values in the OF database of the user's manager; the user's index choices in the OC-profile database.
    /// </summary>
    public static partial class DataFetcher
    {
        #region Declarations

        /// <summary>How many scrips the most active, gainers and losers lists hold.</summary>
        private const int C_V_TOP_SCRIPS = 10;
        /// <summary>
        /// Preference type keys stored beside the user. GetIndicesData and InsertIndicesData use 1,
        /// the 'more and global' pair uses 2, so changing a value makes each pair read and write
        /// different saved strings.
        /// </summary>
        private const int C_V_INDEXPREF_INDICES = 1;
        private const int C_V_INDEXPREF_MOREGLOBAL = 2;

        #endregion

        #region Prices and analytics

        /// <summary>The reference rates of the request's date (dd.MM.yyyy; none: the latest day).</summary>
        public static WebGenericResponse GetRefRates(string strRequest, string strOCToken, bool bEncOCToken, string strOCTransactionId)
        {
            // The product is fixed to SL here, while the other session-bound calls pass through
            // the caller's eProduct.
            return ProcessRows("GetRefRates", strRequest, strOCToken, null, bEncOCToken, Constants.RequestProduct.SL, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(oSession.Template.OMConString, "stp_GetReferenceRates", DateField(dicRequest, Tags.C_V_TAG_TIME)));
        }

        public static WebGenericResponse GetBhavCopyData(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // Both the segment and the date come from the request; a missing segment reaches the
            // procedure as whatever IntField yields for an absent field.
            return ProcessRows("GetBhavCopyData", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(oSession.Template.OMConString, "stp_GetBhavCopyData",
                    IntField(dicRequest, Tags.C_V_TAG_MKTSEGID), DateField(dicRequest, Tags.C_V_TAG_TIME)));
        }

        public static WebGenericResponse GetMarketMovement(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return ProcessRows("GetMarketMovement", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(oSession.Template.OMConString, "stp_GetMarketMovement", IntField(dicRequest, Tags.C_V_TAG_MKTSEGID)));
        }

        /// <summary>The scrips of the largest volume (then value); public market data, asked without a session.</summary>
        public static WebGenericResponse GetMostActiveSecurities()
        {
            // No session is opened, so there is no template to take the OM database from.
            // OMConString gets null and the procedure gets the list size C_V_TOP_SCRIPS.
            return ProcessWithoutSession("GetMostActiveSecurities", string.Empty, Constants.RequestProduct.SL, string.Empty, (oSession, dicRequest, oResponse) =>
                FillResponse(oResponse, RunProcedure(OMConString(null), "stp_GetMostActiveSecurities", C_V_TOP_SCRIPS)));
        }

        /// <summary>Gainers (nType 1, largest rise first) then losers (nType 2, largest fall first) on the previous close.</summary>
        public static WebGenericResponse GetTopGainersLosers()
        {
            // Uses the same size limit as the most active list, so each of the two lists is asked
            // for C_V_TOP_SCRIPS scrips.
            return ProcessWithoutSession("GetTopGainersLosers", string.Empty, Constants.RequestProduct.SL, string.Empty, (oSession, dicRequest, oResponse) =>
                FillResponse(oResponse, RunProcedure(OMConString(null), "stp_GetTopGainersLosers", C_V_TOP_SCRIPS)));
        }

        public static WebGenericResponse GetCombinedDepth(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // Depth is asked for one scrip, given by segment and scrip token together.
            return ProcessRows("GetCombinedDepth", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(oSession.Template.OMConString, "stp_GetCombinedDepth",
                    IntField(dicRequest, Tags.C_V_TAG_MKTSEGID), IntField(dicRequest, Tags.C_V_TAG_SCRIPTOKEN)));
        }

        /// <summary>Pivot points (with three supports and resistances) of the scrips of the request's segment (none: all).</summary>
        public static WebGenericResponse GetPivotPointData(string strRequest, string strOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // A scrip token of 0 asks stp_GetPivotPoints for every scrip of the segment. The token
            // is not encrypted here (bEncOCToken false).
            return ProcessRows("GetPivotPointData", strRequest, strOCToken, null, false, eProduct, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(oSession.Template.OMConString, "stp_GetPivotPoints", IntField(dicRequest, Tags.C_V_TAG_MKTSEGID), 0));
        }

        public static WebGenericResponse GetPPDataForSpecifiedScrip(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetPPDataForSpecifiedScrip", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                // GetPivotPointData calls the same procedure, so token 0 would return the whole
                // segment instead of one record.
                int iToken = IntField(dicRequest, Tags.C_V_TAG_SCRIPTOKEN);
                // A missing or zero token is turned away before any query, because it would select
                // the all-scrips case.
                if (iToken == 0) throw new ArgumentException("No scrip");
                // FillRecord receives the result and "Scrip not found" as its message.
                FillRecord(oResponse, RunProcedure(oSession.Template.OMConString, "stp_GetPivotPoints", IntField(dicRequest, Tags.C_V_TAG_MKTSEGID), iToken), "Scrip not found");
            });
        }

        public static WebGenericResponse GetTradeTickerDetails(string strTemplateId, string strOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // The template id is passed in place of a request string, so dicRequest carries no
            // fields and the procedure takes no arguments.
            return ProcessRows("GetTradeTickerDetails", string.Empty, strOCToken, strTemplateId, false, eProduct, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(oSession.Template.OMConString, "stp_GetTradeTicker"));
        }

        public static WebGenericResponse GetRecommendations(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return ProcessRows("GetRecommendations", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(oSession.Template.OMConString, "stp_GetRecommendations", IntField(dicRequest, Tags.C_V_TAG_MKTSEGID)));
        }

        #endregion

        #region Indices

        public static WebGenericResponse GetIndexDetails(string strTemplateId, string strOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // The OF database is resolved through WEBADMIN on every call, not from the session
            // template.
            return ProcessRows("GetIndexDetails", string.Empty, strOCToken, strTemplateId, false, eProduct, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(OFConString(oSession), "stp_GetIndexList"));
        }

        public static WebGenericResponse GetIndexInfoDetails(string strRequest, string strOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // Passing no names and "N" matches the empty-names case of GetIndexTickInforForSL, so
            // the two give the same rows for the same segment.
            return ProcessRows("GetIndexInfoDetails", strRequest, strOCToken, null, false, eProduct, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(OFConString(oSession), "stp_GetIndexInfo", IntField(dicRequest, Tags.C_V_TAG_MKTSEGID), string.Empty, "N"));
        }

        /// <summary>The ticks of the indices the request names (index names split by ','; none: the exchange indices).</summary>
        public static WebGenericResponse GetIndexTickInforForSL(string strRequest, string strOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return ProcessRows("GetIndexTickInforForSL", strRequest, strOCToken, null, false, eProduct, strOCTransactionId, (oSession, dicRequest) =>
            {
                // Names are trimmed only at the ends and reach the procedure unsplit, commas
                // included.
                string strNames = Field(dicRequest, Tags.C_V_TAG_INDEXNAME).Trim();
                // The third argument is "N" only when no names are given. For example, "A,B" goes
                // through with an empty flag, while "" goes through with "N".
                return RunProcedure(OFConString(oSession), "stp_GetIndexInfo", IntField(dicRequest, Tags.C_V_TAG_MKTSEGID), strNames, strNames.Length == 0 ? "N" : string.Empty);
            });
        }

        public static WebGenericResponse GetMoreAndGlobalIndexInfoDetails(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return ProcessRows("GetMoreAndGlobalIndexInfoDetails", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest) =>
            {
                // Reads preference type 2. If nothing was saved, IndexPreference returns an empty
                // string.
                string strNames = IndexPreference(oSession.Template.OCProfileDBConString, oSession.UserId, C_V_INDEXPREF_MOREGLOBAL);
                // With nothing saved, segment 0, no names and "Y" are sent. Otherwise the saved
                // comma-joined names are sent with an empty flag.
                return RunProcedure(OFConString(oSession), "stp_GetIndexInfo", 0, strNames, strNames.Length == 0 ? "Y" : string.Empty);
            });
        }

        /// <summary>Saves the user's 'more and global' indices: the request's index names split by ','.</summary>
        public static WebGenericResponse SaveMoreAndGlobalIndexInfoDetails(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("SaveMoreAndGlobalIndexInfoDetails", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                List<string> lstNames = new List<string>();
                // Splits on C_S_MARKET_DELIMITER, trims each part and drops parts that are blank
                // once trimmed, which RemoveEmptyEntries alone would keep. For example, " A, ,B"
                // with a ',' delimiter gives A and B.
                foreach (string strName in Field(dicRequest, Tags.C_V_TAG_INDEXNAME).Split(new[] { Tags.C_S_MARKET_DELIMITER }, StringSplitOptions.RemoveEmptyEntries))
                    if (strName.Trim().Length > 0) lstNames.Add(strName.Trim());
                // The names are always stored joined by ','. An empty list stores an empty string,
                // which the read side treats the same as nothing saved.
                RunProcedure(oSession.Template.OCProfileDBConString, "stp_SaveUserIndexPreference", oSession.UserId, C_V_INDEXPREF_MOREGLOBAL, string.Join(",", lstNames));
                // The answer carries the number of names stored, not a status text.
                oResponse.ResponseString = lstNames.Count.ToString();
            });
        }

        /// <summary>The indices bar the user saved (InsertIndicesData), from the OC profile of the SI template strOCConnection.</summary>
        public static WebGenericResponse GetIndicesData(string strUserCode, string strOCConnection)
        {
            return ProcessWithoutSession("GetIndicesData", string.Empty, Constants.RequestProduct.SL, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                // The trimmed user code, not a session user id, is the key for the stored
                // preference.
                oResponse.ResponseString = IndexPreference(OCProfileConString(strOCConnection), UserCode(strUserCode), C_V_INDEXPREF_INDICES);
            });
        }

        public static WebGenericResponse InsertIndicesData(string strUserCode, string strOCConnection, string strIndiceData)
        {
            return ProcessWithoutSession("InsertIndicesData", string.Empty, Constants.RequestProduct.SL, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                // Unlike SaveMoreAndGlobalIndexInfoDetails, the data is stored as given: not
                // split, trimmed or re-joined. Only null is replaced by an empty string.
                RunProcedure(OCProfileConString(strOCConnection), "stp_SaveUserIndexPreference", UserCode(strUserCode), C_V_INDEXPREF_INDICES, strIndiceData ?? string.Empty);
            });
        }

        #endregion

        #region Helpers

        /// <summary>The OF database of the manager of the session's user (WEBADMIN).</summary>
        private static string OFConString(OCSession oSession)
        {
            // Fetched from the user's details on each call, with the session's user and group.
            string strConString = new UserInfo().GetUserDetails(oSession.UserId, oSession.GroupId).OFConString;
            // A null or empty connection string stops the request with the user id in the message,
            // so no query reaches an empty connection.
            if (string.IsNullOrEmpty(strConString)) throw new InvalidOperationException("No OF database for user " + oSession.UserId);
            return strConString;
        }

        private static string OCProfileConString(string strSITemplate)
        {
            LORVETRO.GenericBL.SITemplate objTemplate = GenericMethods.GetSITemplateObject(strSITemplate);
            // An unknown template name gives null here; it is turned into an ArgumentException
            // naming the template.
            if (objTemplate == null) throw new ArgumentException("Unknown SI template " + strSITemplate);
            return objTemplate.OCProfileDBConString;
        }

        private static string UserCode(string strUserCode)
        {
            // Null, empty and whitespace-only codes are all refused before a database is touched.
            if (string.IsNullOrEmpty(strUserCode) || strUserCode.Trim().Length == 0) throw new ArgumentException("No user code");
            return strUserCode.Trim();
        }

        private static string IndexPreference(string strOCProfileConString, string strUserId, int iType)
        {
            DataTable dtPreference = RunProcedure(strOCProfileConString, "stp_GetUserIndexPreference", strUserId, iType).Tables[0];
            // Only the first column of the first row is read. No row gives an empty string, which
            // callers take as no saved preference.
            return dtPreference.Rows.Count == 0 ? string.Empty : Convert.ToString(dtPreference.Rows[0][0]);
        }

        #endregion
    }
}
