using System;
using System.Data;
using System.Web;
using System.Web.Caching;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;

namespace LORVETRO.TradingBL
{
    /// <summary>
    /// Per-form settings of the pages (WEBADMIN tbl_FormMaster, kept in the cache for TEMPLATEMASTER_CACHETIME
    /// minutes): how the base page checks the session (SessionType) and whether the view state is kept (1) or not.
    /// A form that is not listed checks the session on every request and keeps its view state.
    /// </summary>
    public static class NetNetFormManager
    {
        private const string C_S_CACHE_NAME = "FormMaster";

        public static int GetSessionTypeFromCache(string strFormId)
        {
            return GetFormValue(strFormId, "nSessionType", 0);
        }

        public static int GetViewStateTypeFromCache(string strFormId)
        {
            return GetFormValue(strFormId, "nViewStateType", 1);
        }

        private static int GetFormValue(string strFormId, string strColumn, int intDefault)
        {
            try
            {
                DataTable dtForms = HttpRuntime.Cache[C_S_CACHE_NAME] as DataTable;
                if (dtForms == null)
                {
                    dtForms = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true)
                        .ExecuteDataSet("stp_GetFormMaster").Tables[0];
                    HttpRuntime.Cache.Insert(C_S_CACHE_NAME, dtForms, null,
                        DateTime.Now.AddMinutes(Math.Max(1, ConfigManager.TEMPLATEMASTER_CACHETIME)), Cache.NoSlidingExpiration);
                }
                foreach (DataRow dr in dtForms.Rows)
                {
                    if (string.Equals(Convert.ToString(dr["sFormId"]), strFormId, StringComparison.OrdinalIgnoreCase))
                    {
                        return Convert.ToInt32(dr[strColumn]);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("NetNetFormManager.cs", "GetFormValue", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return intDefault;
        }
    }
}
