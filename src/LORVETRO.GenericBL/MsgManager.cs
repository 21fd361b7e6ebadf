/*
 * Runs stp_GetMessageMasterForSL on the WEBADMIN connection and turns each row of the first result
 * table into a dictionary keyed by column name, with every value converted to a string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace LORVETRO.GenericBL
{
    /// <summary>The message master of the WEBADMIN database, for the Silverlight/HTML5 terminal.</summary>
    public static class MsgManager
    {
        /// <summary>One dictionary (column name to value) a message row.</summary>
        public static List<Dictionary<string, string>> PopulateMsgMasterForSL()
        {
            List<Dictionary<string, string>> listMessages = new List<Dictionary<string, string>>();
            Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
            DataSet ds = db.ExecuteDataSet("stp_GetMessageMasterForSL", new object[] { });
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                Dictionary<string, string> dictRow = new Dictionary<string, string>();
                // Convert.ToString turns a DBNull column into an empty string, so each column name
                // stays as a key in every row's dictionary even when the database value is null.
                foreach (DataColumn dc in ds.Tables[0].Columns)
                    dictRow[dc.ColumnName] = Convert.ToString(dr[dc]);
                listMessages.Add(dictRow);
            }
            return listMessages;
        }
    }
}
