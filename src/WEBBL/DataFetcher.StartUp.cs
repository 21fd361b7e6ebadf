using System;
using System.Data;
using LORVETRO.Constant;
using LORVETRO.GenericBL;
using NetNetSL;
using Fields = LORVETRO.Constant.iMobileCommunication.RequestFields;
using Tags = LORVETRO.iNetNet.Constants;

namespace WEBBL
{
    /// <summary>
    /// What the terminal reads at start-up and around its pages (NetNetWCF): menus, frame links, memberships, market timings
    /// and server time (WEBADMIN), the user's facility template, hotkeys and general preferences, and the client's inbox
    /// (OC profile). Operations without a token argument carry the session in their request (C_V_TAG_SESSIONID).
    /// </summary>
    public static partial class DataFetcher
    {
        #region Menus, links and the stock ticker

        /// <summary>The Silverlight menus of the client's group (the request: the client id, or its C_V_TAG_USERID), parents first.</summary>
        public static WebGenericResponse GetSLMenus(string strRequest, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return ProcessWithoutSession("GetSLMenus", strRequest, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
                FillResponse(oResponse, RunProcedure(GenericConfigManager.WEBADMIN_CONN_STRING, "stp_GetSLMenus",
                    (dicRequest.Count > 0 ? Field(dicRequest, Tags.C_V_TAG_USERID) : strRequest ?? string.Empty).Trim())));
        }

        public static WebGenericResponse GetWinRTMenus()
        {
            return WebAdminRows("GetWinRTMenus", "stp_GetWinRTMenus", false);
        }

        public static WebGenericResponse GetLinksDetail()
        {
            return WebAdminRows("GetLinksDetail", "stp_GetFrameLinks", true);
        }

        /// <summary>The broker's member id on each exchange (ResponseDictionary).</summary>
        public static WebGenericResponse GetMemberShipDetails()
        {
            return WebAdminRows("GetMemberShipDetails", "stp_GetMembershipDetails", true);
        }

        /// <summary>Each segment's market hours as open-close (ResponseDictionary).</summary>
        public static WebGenericResponse GetMktTimings()
        {
            return WebAdminRows("GetMktTimings", "stp_GetMarketTimings", true);
        }

        /// <summary>The web server's date and time for the session's ticker.</summary>
        public static WebGenericResponse GetServerDateTime(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetServerDateTime", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
                oResponse.ResponseString = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
        }

        #endregion

        #region Templates and preferences of the session user

        /// <summary>The facilities the template of the user's group allows or not (ResponseDictionary: facility, Y/N).</summary>
        public static WebGenericResponse GetClientFacilityTemplate(string strRequest, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return ProcessRequestToken("GetClientFacilityTemplate", strRequest, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
                FillPairs(oResponse, RunProcedure(GenericConfigManager.WEBADMIN_CONN_STRING, "stp_GetFacilityTemplate", oSession.GroupId).Tables[0]));
        }

        /// <summary>The terminal's hotkeys (ResponseDictionary: function, key).</summary>
        public static WebGenericResponse HotkeyTemplate(string strRequest, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return ProcessRequestToken("HotkeyTemplate", strRequest, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
                FillPairs(oResponse, RunProcedure(GenericConfigManager.WEBADMIN_CONN_STRING, "stp_GetHotkeyTemplate").Tables[0]));
        }

        /// <summary>Every kind of preferences the user saved (MW, ORDER, GENERAL, ...), as saved (ResponseDictionary: kind, preferences).</summary>
        public static WebGenericResponse GetUserPreferences(string strRequest, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return ProcessRequestToken("GetUserPreferences", strRequest, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
                FillPairs(oResponse, RunProcedure(oSession.Template.OCProfileDBConString, "stp_GetUserSLPreferences", oSession.UserId).Tables[0]));
        }

        public static WebGenericResponse SaveUserGeneralPreferences(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return SavePreferences("SaveUserGeneralPreferences", "GENERAL", strRequest, strOCToken, bEncOCToken, eProduct, strOCTransactionId);
        }

        public static WebGenericResponse RestoreUserGenPreferences(string strRequest, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return RestorePreferences("RestoreUserGenPreferences", "GENERAL", strRequest, SessionOf(strRequest), false, eProduct, strOCTransactionId);
        }

        #endregion

        #region Inbox

        /// <summary>The client's mails from and to the broker, the latest first.</summary>
        public static WebGenericResponse GetClientInboxDetails(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetClientInboxDetails", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
                FillResponse(oResponse, RunProcedure(oSession.Template.OCProfileDBConString, "stp_GetClientInbox", oSession.UserId)));
        }

        public static WebGenericResponse GetSubjectCategory(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetSubjectCategory", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
                FillResponse(oResponse, RunProcedure(oSession.Template.OCProfileDBConString, "stp_GetMailCategories")));
        }

        /// <summary>The client's mail to the broker (category, subject, message); ResponseString its id.</summary>
        public static WebGenericResponse InsertClientMails(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("InsertClientMails", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                string strSubject = Field(dicRequest, (int)Fields.C_MAILSUBJECT).Trim();
                AnswerCount(oResponse, strSubject.Length == 0 ? 0 : Scalar(RunProcedure(oSession.Template.OCProfileDBConString, "stp_InsertClientMail", oSession.UserId,
                    IntField(dicRequest, (int)Fields.C_MAILCATEGORY), strSubject, Field(dicRequest, (int)Fields.C_MAILMESSAGE))), "A mail needs a known category and a subject");
            });
        }

        #endregion

        #region Private helpers

        /// <summary>The rows of a WEBADMIN procedure: as rows, or (bPairs) as first column to second in ResponseDictionary.</summary>
        private static WebGenericResponse WebAdminRows(string strMethod, string strProcName, bool bPairs)
        {
            return ProcessWithoutSession(strMethod, string.Empty, Constants.RequestProduct.SingleLevel, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                DataSet dsResult = RunProcedure(GenericConfigManager.WEBADMIN_CONN_STRING, strProcName);
                if (bPairs) FillPairs(oResponse, dsResult.Tables[0]); else FillResponse(oResponse, dsResult);
            });
        }

        #endregion
    }
}
