using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;

namespace LORVETRO.UserBL
{
    /// <summary>The WEBADMIN masters that CacheManager keeps (stp_GetAdminMaster), by master id (17: the dictionary).</summary>
    public static class AdminMaster
    {
        public static DataSet CreateMasterCache(int intMasterId)
        {
            return DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true)
                .ExecuteDataSet("stp_GetAdminMaster", intMasterId);
        }
    }
}
