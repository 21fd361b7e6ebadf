using System;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace iNetNetAUTH
{
    /// <summary>
    /// Session checks against the database whose connection string it is given: the OC profile (retail and XPlaza
    /// sessions), WEBADMIN (admin sessions) or EIPO (IPO sessions).
    /// </summary>
    public class ClsNetNetUtility
    {
        private readonly string strConnectionString;

        public ClsNetNetUtility(string strConnectionString)
        {
            this.strConnectionString = strConnectionString;
        }

        /// <summary>A dealer's session: the OC session of the user in the group.</summary>
        public bool IsValidXPlazaSession(string strUserId, string strSessionId, string strGroupId)
        {
            return CheckOCSession(strUserId, strGroupId, strSessionId);
        }

        /// <summary>The back-office check of a dealer's session (strBackOffice "Y"): same session, same group.</summary>
        public bool IsValidXPlazaSession(string strUserId, string strSessionId, string strBackOffice, string strGroupId)
        {
            return CheckOCSession(strUserId, strGroupId, strSessionId);
        }

        /// <summary>A retail user's OC session, in any group.</summary>
        public bool IsValidRetailSession(string strUserId, string strSessionId)
        {
            return CheckOCSession(strUserId, string.Empty, strSessionId);
        }

        /// <summary>An admin's WEBADMIN session.</summary>
        public bool IsValidWebAdminSession(string strUserId, string strSessionId)
        {
            return IsOne(Db.ExecuteScalar("stp_CheckWebAdminSession", strUserId, strSessionId));
        }

        /// <summary>An IPO user's EIPO session (tbl_SessionMaster).</summary>
        public bool IsValidIPOSession(string strUserId, string strSessionId)
        {
            return IsOne(Db.ExecuteScalar("stp_CheckIPOSession", strUserId, strSessionId));
        }

        private bool CheckOCSession(string strUserId, string strGroupId, string strSessionId)
        {
            if (string.IsNullOrEmpty(strSessionId))
            {
                return false;
            }
            DataTable dt = Db.ExecuteDataSet("stp_GetSessionId", strUserId, strGroupId ?? "", strSessionId).Tables[0];
            return dt.Rows.Count > 0 && Convert.ToString(dt.Rows[0]["SessionId"]).Trim() == "1";
        }

        private Database Db
        {
            get { return DatabaseFactory.CreateDatabase(strConnectionString, true); }
        }

        private static bool IsOne(object objValue)
        {
            return objValue != null && objValue != DBNull.Value && Convert.ToInt32(objValue) == 1;
        }
    }
}
