using System;
using System.Data;
using System.Text;
using System.Web;
using LORVETRO.TradingBL;

namespace LORVETRO.PaymentGateway
{
    /// <summary>
    /// The PG base page of the fund-allocation, withdrawal, hold/release and OTAC pages: the handed-over user (the base page
    /// keeps him in the session) and the plain HTML these pages write.
    /// </summary>
    public class PGPage : BasePage
    {
        /// <summary>The active user handed over to the payment gateway; null when there is none.</summary>
        protected User PGUser
        {
            get
            {
                User objUser = SessionManager.GetLoggedinUser;
                return objUser == null || string.IsNullOrEmpty(objUser.UserId) || objUser.IsInactiveUser() ? null : objUser;
            }
        }

        protected void WritePage(string strTitle, string strBody)
        {
            Response.Write("<html><head><title>" + Html(strTitle) + "</title></head><body><h3>" + Html(strTitle) + "</h3>" + strBody + "</body></html>");
        }

        /// <summary>A form that posts back to the page with the hand-off query string, so that the base page keeps the user.</summary>
        protected string Form(string strPage, string strFields)
        {
            return "<form method=\"post\" action=\"" + HttpUtility.HtmlAttributeEncode(strPage + Request.Url.Query) + "\"><p>" + strFields +
                " <input type=\"submit\" value=\"Submit\"/></p></form>";
        }

        protected static string Html(object objValue)
        {
            return HttpUtility.HtmlEncode(Convert.ToString(objValue));
        }

        protected static string Table(DataTable dtRows)
        {
            StringBuilder sbTable = new StringBuilder("<table border=\"1\"><tr>");
            if (dtRows == null) return "<p>No records</p>";
            foreach (DataColumn dcColumn in dtRows.Columns) sbTable.Append("<th>" + Html(dcColumn.ColumnName) + "</th>");
            foreach (DataRow drRow in dtRows.Rows)
            {
                sbTable.Append("</tr><tr>");
                foreach (object objValue in drRow.ItemArray) sbTable.Append("<td>" + Html(objValue) + "</td>");
            }
            return sbTable.Append("</tr></table>").ToString();
        }
    }
}
