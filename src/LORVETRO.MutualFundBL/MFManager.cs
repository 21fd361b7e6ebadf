using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;

namespace LORVETRO.MutualFundBL
{
    /// <summary>The mutual-fund masters that CacheManager keeps (WEBADMIN stp_GetMFMaster), by master id (-1: all).</summary>
    public static class MFManager
    {
        public static DataSet CreateMasterCache(int intMasterId)
        {
            return DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true)
                .ExecuteDataSet("stp_GetMFMaster", intMasterId);
        }
    }
}
