/*
 * Flattens a DataTable into one string, with a column separator between cells and a row separator
 * between rows.
 */
using System;
using System.Web;
using System.Web.UI;

namespace LORVETRO
{
    public static class FECommonMethod
    {
        /// <summary>
        /// Returns column seperated & row seperated data from datatable.
        /// </summary>
        public static string ProcessDataTable(System.Data.DataTable dt, string colsep, string rowsep)
        {
            string retStr = string.Empty;
            try
            {
                int colmax = dt.Columns.Count;
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The row separator is added only after some text exists. Rows a,b and c,d
                    // with "," and ";" give "a,b;c,d". A null table or any other error returns an
                    // empty string.
                    if (sb.Length != 0)
                        sb.Append(rowsep);
                    for (int j = 0; j < colmax; j++)
                    {
                        if (colmax == 1 || j == colmax - 1)
                            sb.Append(dt.Rows[i][j].ToString()); //last one.
                        else
                            sb.Append(dt.Rows[i][j].ToString()).Append(colsep);
                    }
                }
                retStr = sb.ToString(0, sb.Length);
            }
            catch (Exception)
            {
            }

            return retStr;
        }
        
    }
}
