using System;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;

namespace LORVETRO.TradingBL
{
    /// <summary>
    /// Checks a user's OC session token against the OC profile database (stp_CheckAndUpdateSessionId): the token
    /// must be the user's current one and, when CONSOLE_SESSION_TIMEOUT (minutes) is set, used within that time.
    /// </summary>
    public static class NetNetSession
    {
        #region Session status codes (stp_CheckAndUpdateSessionId)
        public const int C_V_SESSION_VALID = 0;
        public const int C_V_SESSION_TIMEDOUT = 1;
        public const int C_V_SESSION_INVALID = 2;
        #endregion

        /// <summary>Item1: the session is valid; Item2: the status code (kept as the user's SessionExpiryCode).
        /// bUpdateSession records the access so that the timeout starts again.</summary>
        public static Tuple<bool, int> ValidateSession(User objUser, bool bUpdateSession)
        {
            if (objUser == null || objUser.UserInfo == null)
            {
                return Tuple.Create(false, C_V_SESSION_INVALID);
            }
            int intStatus = CheckSession(objUser.OCToken, objUser.UserInfo.OCProfileDBConString, objUser.UserId, bUpdateSession);
            return Tuple.Create(intStatus == C_V_SESSION_VALID, intStatus);
        }

        /// <summary>True when the token is a live session (of strUserId, when given); bCheckOnly leaves the access time.</summary>
        public static bool CheckAndUpdateSession(string strOCToken, string strOCProfileConString, string strUserId, bool bCheckOnly)
        {
            return CheckSession(strOCToken, strOCProfileConString, strUserId, !bCheckOnly) == C_V_SESSION_VALID;
        }

        private static int CheckSession(string strOCToken, string strOCProfileConString, string strUserId, bool bUpdate)
        {
            try
            {
                if (string.IsNullOrEmpty(strOCToken))
                {
                    return C_V_SESSION_INVALID;
                }
                Database db = DatabaseFactory.CreateDatabase(strOCProfileConString, true);
                return Convert.ToInt32(db.ExecuteScalar("stp_CheckAndUpdateSessionId", strOCToken, strUserId ?? "",
                    ConfigManager.CONSOLE_SESSION_TIMEOUT, bUpdate ? 1 : 0));
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("NetNetSession.cs", "CheckSession", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return C_V_SESSION_INVALID;
            }
        }
    }
}
