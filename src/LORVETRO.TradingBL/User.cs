using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;

namespace LORVETRO.TradingBL
{
    /// <summary>
    /// A user of the trading platform: the user master row of WEBADMIN, the UserInfo of the user's manager
    /// (connection strings, queues, servers) and the user's OC session token from the OC profile database.
    /// A user that WEBADMIN does not know keeps the ids it was asked for and counts as inactive.
    /// </summary>
    [Serializable]
    public class User
    {
        #region Constants
        private const int C_V_STATUS_ACTIVE = 1;
        #endregion

        #region Properties
        public string UserId { get; private set; }
        public string GroupId { get; private set; }
        public string UserCode { get; private set; }
        public string GroupCode { get; private set; }
        public string UserProduct { get; private set; }
        public int Category { get; private set; }
        public string ManagerVersion { get; private set; }
        public bool LoginThroughOdin { get; private set; }
        public bool OdinUser { get; private set; }
        public bool StreamingAllowed { get; private set; }
        public int LoginMode { get; private set; }
        public string LoginAllowed { get; private set; }
        public int UserOnlineMsgMode { get; private set; }
        public string NewsVendorId { get; private set; }
        public string NewsCategories { get; private set; }
        public Dictionary<string, string> NewsVendorCategories { get; private set; }
        public string OCToken { get; private set; }
        public int SessionExpiryCode { get; set; }
        public iNetNetAUTH.UserInfo UserInfo { get; private set; }

        private int intStatus;
        #endregion

        #region Constructors
        public User(string strUserId, string strGroupId)
            : this(strUserId, strGroupId, false, true, "", "")
        {
        }

        public User(string strUserId, string strGroupId, bool bIsAdminLogin, bool bLoginThroughOdin)
            : this(strUserId, strGroupId, bIsAdminLogin, bLoginThroughOdin, "", "")
        {
        }

        /// <summary>A user signed in through ODIN (bLoginThroughOdin) or through the web admin; strOCToken, when
        /// given, is the OC session the caller holds, else the user's current OC session is read.</summary>
        public User(string strUserId, string strGroupId, bool bIsAdminLogin, bool bLoginThroughOdin, string strClientIP, string strOCToken)
        {
            LoadUser(strUserId, strGroupId, bLoginThroughOdin, strOCToken);
        }

        /// <summary>A user handed over from the main site with its dealer and group codes.</summary>
        public User(string strUserId, string strGroupId, string strUserCode, string strGroupCode, string strClientIP, string strOCToken, bool bLoginThroughOdin)
        {
            LoadUser(strUserId, strGroupId, bLoginThroughOdin, strOCToken);
            if (!string.IsNullOrEmpty(strUserCode)) UserCode = strUserCode;
            if (!string.IsNullOrEmpty(strGroupCode)) GroupCode = strGroupCode;
        }
        #endregion

        #region Methods
        /// <summary>True when WEBADMIN does not know the user or its status is not active.</summary>
        public bool IsInactiveUser()
        {
            return intStatus != C_V_STATUS_ACTIVE;
        }

        private void LoadUser(string strUserId, string strGroupId, bool bLoginThroughOdin, string strOCToken)
        {
            UserId = strUserId;
            GroupId = strGroupId;
            LoginThroughOdin = bLoginThroughOdin;
            OCToken = strOCToken;
            try
            {
                UserInfo = new iNetNetAUTH.UserInfo();
                UserInfo.GetUserDetails(strUserId, strGroupId);
                DataRow dr = UserInfo.UserRow;
                if (dr == null)
                {
                    ErrorLog.WriteLog("User.cs", "LoadUser", "Unknown user " + strUserId + " in group " + strGroupId);
                    return;
                }
                GroupId = Convert.ToString(dr["sGroupId"]);
                UserCode = Convert.ToString(dr["sUserCode"]);
                GroupCode = Convert.ToString(dr["sGroupCode"]);
                UserProduct = Convert.ToString(dr["sProduct"]);
                Category = Convert.ToInt32(dr["nCategory"]);
                ManagerVersion = Convert.ToString(dr["sManagerVersion"]);
                OdinUser = Convert.ToString(dr["cOdinUser"]) == "Y";
                StreamingAllowed = Convert.ToString(dr["cStreamingAllowed"]) == "Y";
                LoginMode = Convert.ToInt32(dr["nLoginMode"]);
                LoginAllowed = Convert.ToString(dr["sLoginAllowed"]);
                UserOnlineMsgMode = Convert.ToInt32(dr["nOnlineMsgMode"]);
                NewsVendorId = Convert.ToString(dr["sNewsVendorId"]);
                NewsCategories = Convert.ToString(dr["sNewsCategories"]);
                NewsVendorCategories = new Dictionary<string, string>();
                foreach (string strVendor in Convert.ToString(dr["sNewsVendorCategories"]).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    NewsVendorCategories[strVendor.Split(':')[0]] = strVendor.Substring(strVendor.IndexOf(':') + 1);
                }
                intStatus = Convert.ToInt32(dr["nStatus"]);
                if (string.IsNullOrEmpty(OCToken))
                {
                    OCToken = Convert.ToString(DatabaseFactory.CreateDatabase(UserInfo.OCProfileDBConString, true)
                        .ExecuteScalar("stp_GetOCSessionId", UserId, GroupId));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("User.cs", "LoadUser", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }

        /// <summary>The user (sUserId, sGroupID) whose WEBADMIN session a DIET terminal hands over (NUL padding ignored).</summary>
        public static DataTable GetUserDetailsDiet(string strSessionId)
        {
            return DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true)
                .ExecuteDataSet("stp_GetUserDetailsDiet", (strSessionId ?? "").TrimEnd('\0')).Tables[0];
        }

        /// <summary>The second-factor vendor of a client ("" when none).</summary>
        public static string Get2FAVendorId(string strClientCode, string strAccessToken)
        {
            object objVendor = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true)
                .ExecuteScalar("stp_Get2FAVendorId", strClientCode ?? "");
            return objVendor == null || objVendor == DBNull.Value ? string.Empty : Convert.ToString(objVendor);
        }
        #endregion
    }
}
