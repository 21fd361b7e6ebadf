/*
 * Answers the message, notice, broker, connection and two-step login look-ups by handing each one
 * a lambda to Process, ProcessRows or ProcessWithoutSession, which pass in the session and the
 * parsed request dictionary. ProcessWithoutSession is used only for the login steps. The lambdas
 * run stored procedures on one of three databases. Messages and broker information come from the
 * session template's OM database. Notices, session details and link menus come from its OC-profile
 * database. The login steps use the WEBADMIN connection string. Both login steps read
 * stp_GetLoginUser and count only status 1 as active: the first answers the user id, the second
 * the first active group.
 */
using System;
using System.Data;
using iNetNetAUTH;
using LORVETRO.Constant;
using LORVETRO.GenericBL;
using NetNetSL;
using Tags = LORVETRO.iNetNet.Constants;

namespace WEBBL
{
    /// <summary>
    /// Messages (broker, exchange and order messages of the OM/ODIN database), the notices the user accepts (OC profile),
    /// broker and connection information, and the two-step login's user and group checks (WEBADMIN), which TradingWCF
    /// and NetNetWCF both ask.
    /// </summary>
    public static partial class DataFetcher
    {
        #region Messages and notices

        public static WebGenericResponse GetBrokerMessages(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // The session's user and group go with the request's C_V_TAG_ITEMID to the OM
            // procedure, and the lambda's DataSet is what ProcessRows receives.
            return ProcessRows("GetBrokerMessages", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(oSession.Template.OMConString, "stp_GetBrokerMessages", oSession.UserId, oSession.GroupId,
                    IntField(dicRequest, C_V_TAG_ITEMID)));
        }

        public static WebGenericResponse GetExchangeMessages(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // Exchange messages are chosen by market segment and item id alone; no user or group
            // of the session reaches this procedure.
            return ProcessRows("GetExchangeMessages", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(oSession.Template.OMConString, "stp_GetExchangeMessages", IntField(dicRequest, Tags.C_V_TAG_MKTSEGID),
                    IntField(dicRequest, C_V_TAG_ITEMID)));
        }

        public static WebGenericResponse GetOrderMessages(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // Order messages are limited to the session's user and narrowed by the request's item
            // id.
            return ProcessRows("GetOrderMessages", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(oSession.Template.OMConString, "stp_GetOrderMessages", oSession.UserId, IntField(dicRequest, C_V_TAG_ITEMID)));
        }

        public static WebGenericResponse GetAccepetdNoticeStatus(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // Only the session's user id is passed; no request field is read.
            return ProcessRows("GetAccepetdNoticeStatus", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(oSession.Template.OCProfileDBConString, "stp_GetNoticeStatus", oSession.UserId));
        }

        /// <summary>Records the user's answer (Y accepted, N not) to the request's notice, when it is in force.</summary>
        public static WebGenericResponse SaveNoticeStatusDetails(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("SaveNoticeStatusDetails", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                // The sign is trimmed and upper-cased before it is stored, so " y" is saved as
                // "Y". The single value the procedure returns goes to AnswerCount, with "Invalid
                // notice" as its message.
                AnswerCount(oResponse, Scalar(RunProcedure(oSession.Template.OCProfileDBConString, "stp_SaveNoticeStatus", oSession.UserId,
                    IntField(dicRequest, C_V_TAG_ITEMID), Field(dicRequest, C_V_TAG_SIGN).Trim().ToUpperInvariant())), "Invalid notice");
            });
        }

        #endregion

        #region Broker and connection information

        public static WebGenericResponse GetBrokerInfo(string strOCToken, string strSITemplate, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // Takes no request (an empty string, token not encrypted) and names the template
            // through strSITemplate; the one broker record goes to FillRecord.
            return Process("GetBrokerInfo", string.Empty, strOCToken, strSITemplate, false, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
                FillRecord(oResponse, RunProcedure(oSession.Template.OMConString, "stp_GetBrokerInfo"), "No broker information"));
        }

        /// <summary>The user's session and the order manager and OC servers the user is connected through (ResponseDictionary).</summary>
        public static WebGenericResponse GetMyConnectionInfo(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetMyConnectionInfo", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                // The session row is found by the session's token rather than by user id.
                FillRecord(oResponse, RunProcedure(oSession.Template.OCProfileDBConString, "stp_GetSessionInfo", oSession.Token), C_S_INVALID_SESSION);
                // The server entries come from the user's details and are written whatever the
                // session look-up answered; each address is joined to its port, so host and 9000
                // give host:9000.
                UserInfo objUser = new UserInfo().GetUserDetails(oSession.UserId, oSession.GroupId);
                oResponse.ResponseDictionary["SITemplate"] = oSession.Template.TemplateName;
                oResponse.ResponseDictionary["OMIP"] = objUser.OMIP;
                oResponse.ResponseDictionary["OCInteractive"] = objUser.OCInteractiveIPAddress + ":" + objUser.OCInteractivePort;
                oResponse.ResponseDictionary["OCBroadcast"] = objUser.OCBroadcastIPAddress + ":" + objUser.OCBroadcastPort;
            });
        }

        public static WebGenericResponse GetLinksMenuDetails(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return ProcessRows("GetLinksMenuDetails", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId,
                (oSession, dicRequest) => RunProcedure(oSession.Template.OCProfileDBConString, "stp_GetLinksMenu", oSession.GroupId));
        }

        #endregion

        #region Two-step login (TradingWCF and NetNetWCF: ValidateUser, GetGroupId)

        /// <summary>
        /// The first step of the two-step login: whether the client code (the request's user name tag, or the request
        /// itself) is an active user. Done: ResponseString the user id, ResponseDictionary the user's group, status and
        /// two-factor vendor.
        /// </summary>
        public static WebGenericResponse GetAuthenticationResponse(string strRequest)
        {
            return ProcessWithoutSession("GetAuthenticationResponse", strRequest, Constants.RequestProduct.SingleLevel, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                // With a parsed request, the client code is the value under the numeric C_USERNAME
                // tag, written as text. An empty dictionary means the raw request is the code
                // itself, with null read as empty. The result is trimmed either way.
                string strClientCode = (dicRequest.Count > 0 ? LORVETRO.GenericBL.GenericMethods.FindDictionaryVal(dicRequest,
                    ((int)iMobileCommunication.RequestFields.C_USERNAME).ToString()) : strRequest ?? string.Empty).Trim();
                FillRecord(oResponse, RunProcedure(GenericConfigManager.WEBADMIN_CONN_STRING, "stp_GetLoginUser", strClientCode), "Invalid user id");
                // An unknown user stops here with FillRecord's answer, because the status check
                // below needs the record's columns.
                if (!oResponse.ResponseStatus) return;
                // Only nStatus 1 counts as active: "0" turns the answer into a failure reading
                // "User is not active", while "1" puts sUserId in ResponseString.
                oResponse.ResponseStatus = Convert.ToInt32(oResponse.ResponseDictionary["nStatus"]) == 1;
                oResponse.ResponseString = oResponse.ResponseStatus ? oResponse.ResponseDictionary["sUserId"] : "User is not active";
            });
        }

        /// <summary>The active groups of the user (ResponseDictList); ResponseString the first, the one the login takes.</summary>
        public static WebGenericResponse GetLoginGroupId(string strUserId)
        {
            return ProcessWithoutSession("GetLoginGroupId", string.Empty, Constants.RequestProduct.SingleLevel, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                DataSet dsUser = RunProcedure(GenericConfigManager.WEBADMIN_CONN_STRING, "stp_GetLoginUser", (strUserId ?? string.Empty).Trim());
                // Rows whose status is not 1 are marked deleted. AcceptChanges then drops them,
                // because a DataTable keeps deleted rows in Rows and reading their fields would
                // throw.
                foreach (DataRow drUser in dsUser.Tables[0].Select("nStatus <> 1")) drUser.Delete();
                dsUser.AcceptChanges();
                FillResponse(oResponse, dsUser);
                // FirstValue takes sGroupId of the first active row, in the procedure's order,
                // with "Invalid user id" as its message.
                FirstValue(oResponse, "sGroupId", "Invalid user id");
            });
        }

        #endregion
    }
}
