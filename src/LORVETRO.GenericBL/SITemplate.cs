/*
 * Loads every row of stp_GetSITemplateMaster on the WEBADMIN connection into SITemplate objects
 * holding a name and two connection strings, keyed by name without regard to case. Any exception
 * is logged through ErrorLog and the method still returns what it had collected, so a failure
 * part-way gives a partial or empty dictionary instead of an error.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace LORVETRO.GenericBL
{
    /// <summary>A server-instance template of the web admin: the databases a terminal session works on.</summary>
    public class SITemplate
    {
        public string TemplateName { get; set; }
        public string OCProfileDBConString { get; set; }
        public string OMConString { get; set; }

        /// <summary>All templates of the WEBADMIN database, by template name.</summary>
        public static Dictionary<string, object> GetTemplate()
        {
            Dictionary<string, object> dictTemplates = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            try
            {
                Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
                DataSet ds = db.ExecuteDataSet("stp_GetSITemplateMaster", new object[] { });
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    SITemplate objTemplate = new SITemplate();
                    objTemplate.TemplateName = Convert.ToString(dr["sTemplateName"]);
                    objTemplate.OCProfileDBConString = Convert.ToString(dr["sOCProfileConString"]);
                    objTemplate.OMConString = Convert.ToString(dr["sOMConString"]);
                    // Because this assigns through the indexer, two rows whose names differ only
                    // in case leave just the later one. A null name becomes an empty-string key
                    // through Convert.ToString.
                    dictTemplates[objTemplate.TemplateName] = objTemplate;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SITemplate.cs", "GetTemplate", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return dictTemplates;
        }
    }
}
