using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;

namespace LORVETRO.TradingBL
{
    /// <summary>A manager or group admin (Category LoginType.MANAGER/GROUPADMIN) signed in as the session's user.</summary>
    public class AdminUser : User
    {
        public AdminUser(string strUserId, string strGroupId)
            : base(strUserId, strGroupId)
        {
        }

        /// <summary>The retail users a manager (users of groups on his manager) or group admin (users of his group)
        /// looks after: sUserId, sGroupId, sUserCode, nStatus (1 active).</summary>
        public static DataTable GetAllMappedRetailUsersWithStatus(string strUserId, string strGroupId)
        {
            return DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true)
                .ExecuteDataSet("stp_GetMappedRetailUsers", strUserId, strGroupId).Tables[0];
        }
    }
}
