/*
 * Builds the page's HTML into strResult in one pass: a broker heading from GetBrokerDetails, then
 * the issues from GetIPOs as table rows and a count. Any exception in either call or in the
 * rendering replaces the whole result with a short message.
 */
using System;
using System.Data;
using System.Text;
using System.Web;

namespace LORVETRO.IPO
{
    /// <summary>
    /// The IPO/OFS list (web/IPO/IPOList.aspx): the issues on offer (Type 1 IPO, 3 OFS) or those of a date range
    /// (Type 2 IPO, 4 OFS; FromDate and ToDate as dd/MM/yyyy), under the broker's name.
    /// </summary>
    public class IPOList : BasePage
    {
        protected string strResult = string.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                CommonIPOMethods objIPO = new CommonIPOMethods();
                string sBroker = "", sSyndicate = "", sFMC = "", sRegNo = "", sErr = "";
                // The broker name and registration number head the page. The sErr from this call
                // is not checked and is reused by GetIPOs.
                objIPO.GetBrokerDetails(ref sBroker, ref sSyndicate, ref sFMC, ref sRegNo, ref sErr);

                string sFromDate = Request["FromDate"] ?? "";
                string sToDate = Request["ToDate"] ?? "";
                // A missing Type defaults to 1 (issues on offer), and a non-numeric Type throws
                // into the catch.
                int iIPO = string.IsNullOrEmpty(Request["Type"]) ? 1 : Convert.ToInt32(Request["Type"]);
                int iRetVal = 0;
                DataSet dsIPOs = null;
                // Dates and type are passed by reference, so GetIPOs may change them, and the
                // status and data set come back the same way.
                objIPO.GetIPOs(ref iRetVal, ref sErr, ref sFromDate, ref sToDate, ref iIPO, ref dsIPOs);

                StringBuilder sbResult = new StringBuilder("<h3>" + HttpUtility.HtmlEncode(sBroker) + " (" + HttpUtility.HtmlEncode(sRegNo) + ")</h3>");
                // A nonzero status or a missing data set keeps the broker heading and shows the
                // failure line instead of the table.
                if (iRetVal != 0 || dsIPOs == null)
                {
                    strResult = sbResult.Append("<p>The issues could not be read</p>").ToString();
                    return;
                }
                sbResult.Append("<table>");
                foreach (DataRow drIPO in dsIPOs.Tables[0].Rows)
                {
                    // Each row shows number, name, open to close dates and price band.
                    sbResult.Append("<tr><td>").Append(drIPO["n_IPONo"]).Append("</td><td>").Append(HttpUtility.HtmlEncode(drIPO["s_IssueName"]))
                        .Append("</td><td>").Append(drIPO["OpenDate"]).Append(" - ").Append(drIPO["CloseDate"]).Append("</td><td>")
                        .Append(drIPO["n_PriceFrom"]).Append(" - ").Append(drIPO["n_PriceTo"]).Append("</td></tr>");
                }
                strResult = sbResult.Append("</table><p>").Append(dsIPOs.Tables[0].Rows.Count).Append(" issue(s)</p>").ToString();
            }
            catch (Exception exc)
            {
                // This output has no broker heading, and only the exception message is logged.
                strResult = "<p>The issues could not be read</p>";
                LogWriter.WriteLog("IPOList.aspx", "Page_Load", exc.Message);
            }
        }
    }
}
