using System;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;

namespace LORVETRO.TradingBL
{
    /// <summary>
    /// Checks an OC session token against the OC profile database, as NetNetSLSessionCheck does:
    /// stp_CheckAndUpdateSessionId answers 0 for a live session (and renews it), 1 when it timed out, 2 when the
    /// token is not a session.
    /// </summary>
    public static class NetNetSession
    {
        #region Session status codes (stp_CheckAndUpdateSessionId)
        public const int C_V_SESSION_VALID = 0;
        public const int C_V_SESSION_INVALID = 2;
        #endregion

        /// <summary>Item1: the user's OC session is live and is the user's own; Item2: the status code (kept as the
        /// user's SessionExpiryCode). A live session is renewed whether or not bUpdateSession asks for it.</summary>
        public static Tuple<bool, int> ValidateSession(User objUser, bool bUpdateSession)
        {
            if (objUser == null || objUser.UserInfo == null)
            {
                return Tuple.Create(false, C_V_SESSION_INVALID);
            }
            int intStatus = CheckSession(objUser.OCToken, objUser.UserInfo.OCProfileDBConString, "N", false);
            if (intStatus == C_V_SESSION_VALID && !IsSessionOfUser(objUser))
            {
                intStatus = C_V_SESSION_INVALID;
            }
            return Tuple.Create(intStatus == C_V_SESSION_VALID, intStatus);
        }

        /// <summary>True when the token is a live session; strIsLogout ("Y"/"N", empty for "N") and bIsAdmin are
        /// the two flags the procedure takes.</summary>
        public static bool CheckAndUpdateSession(string strOCToken, string strOCProfileConString, string strIsLogout, bool bIsAdmin)
        {
            return CheckSession(strOCToken, strOCProfileConString, strIsLogout, bIsAdmin) == C_V_SESSION_VALID;
        }

        private static int CheckSession(string strOCToken, string strOCProfileConString, string strIsLogout, bool bIsAdmin)
        {
            try
            {
                if (string.IsNullOrEmpty(strOCToken))
                {
                    return C_V_SESSION_INVALID;
                }
                Database db = DatabaseFactory.CreateDatabase(strOCProfileConString, true);
                return Convert.ToInt32(db.ExecuteScalar("stp_CheckAndUpdateSessionId", strOCToken.Trim(),
                    string.IsNullOrEmpty(strIsLogout) ? "N" : strIsLogout, bIsAdmin ? "Y" : "N"));
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("NetNetSession.cs", "CheckSession", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return C_V_SESSION_INVALID;
            }
        }

        private static bool IsSessionOfUser(User objUser)
        {
            DataTable dt = DatabaseFactory.CreateDatabase(objUser.UserInfo.OCProfileDBConString, true)
                .ExecuteDataSet("stp_GetSessionId", objUser.UserId, objUser.GroupId, objUser.OCToken.Trim()).Tables[0];
            return dt.Rows.Count > 0 && Convert.ToString(dt.Rows[0]["SessionId"]) == "1";
        }
    }
}
