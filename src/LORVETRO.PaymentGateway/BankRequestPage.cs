using System;
using System.Text;
using System.Web;
using System.Web.UI;

namespace LORVETRO.PaymentGateway
{
    /// <summary>
    /// The Request*.aspx pages that DataSender redirects to: the (already decrypted) query string is posted as a form to the
    /// bank URL it carries (the one parameter whose name ends in "url"), the other parameters as the form's fields, each decoded once.
    /// </summary>
    public class BankRequestPage : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string strBankUrl = null;
            StringBuilder sbFields = new StringBuilder();
            foreach (string strKey in Request.QueryString.AllKeys)
            {
                if (strKey == null) continue;
                string strValue = HttpUtility.UrlDecode(Request.QueryString[strKey]);      // DataSender encodes each value once more
                if (strBankUrl == null && strKey.EndsWith("url", StringComparison.OrdinalIgnoreCase) && strValue.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                {
                    strBankUrl = strValue;
                    continue;
                }
                sbFields.Append("<input type=\"hidden\" name=\"" + HttpUtility.HtmlAttributeEncode(strKey) + "\" value=\"" + HttpUtility.HtmlAttributeEncode(strValue) + "\"/>");
            }
            if (strBankUrl == null)
            {
                LORVETRO.PG.LogWriter.WriteLog(Request.Path, "Page_Load", "No bank URL in the request", "PG");
                Response.Redirect("Error.aspx?Msg=" + Server.UrlEncode("No bank URL in the request"), false);
                return;
            }
            Response.Write("<html><body onload=\"document.forms[0].submit()\"><form method=\"post\" action=\"" + HttpUtility.HtmlAttributeEncode(strBankUrl) + "\">" +
                sbFields + "<noscript><input type=\"submit\" value=\"Continue to the bank\"/></noscript></form></body></html>");
            Response.End();
        }
    }
}
