using System;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;

namespace LORVETRO.TradingBL
{
    /// <summary>
    /// A client's single sign-on settings (WEBADMIN stp_GetSSOUserDetails): whether SSO is enabled for the client,
    /// the ODIN application id, and whether the client signs in through ODIN.
    /// </summary>
    public class SSOUser
    {
        public bool SSOEnabled { get; private set; }
        public string APPId { get; private set; }
        public bool IsLoginThroughOdin { get; private set; }

        public SSOUser(string strClientCode, string strAccessToken)
        {
            APPId = string.Empty;
            DataTable dt = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true)
                .ExecuteDataSet("stp_GetSSOUserDetails", strClientCode ?? "").Tables[0];
            if (dt.Rows.Count > 0)
            {
                SSOEnabled = Convert.ToString(dt.Rows[0]["cSSOEnabled"]) == "Y";
                APPId = Convert.ToString(dt.Rows[0]["sSSOAppId"]);
                IsLoginThroughOdin = Convert.ToString(dt.Rows[0]["cLoginThroughOdin"]) == "Y";
            }
        }

        /// <summary>The session instance the client is signed in with: its OC session when it signs in through
        /// ODIN (objUserInfo given), else its WEBADMIN session.</summary>
        public string GetInstanceId(string strClientCode, string strAccessToken, iNetNetAUTH.UserInfo objUserInfo)
        {
            object objId = objUserInfo != null
                ? DatabaseFactory.CreateDatabase(objUserInfo.OCProfileDBConString, true).ExecuteScalar("stp_GetOCSessionId", strClientCode, "")
                : DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true).ExecuteScalar("stp_WAGetSessionId", strClientCode, "", 0);
            return objId == null || objId == DBNull.Value ? string.Empty : Convert.ToString(objId);
        }
    }
}
