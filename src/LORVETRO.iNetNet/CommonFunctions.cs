using System;
using System.Web.UI.WebControls;

namespace LORVETRO.iNetNet
{
    /// <summary>
    /// The console's logout page (CommonFunctions.aspx): ends the user's IPO and web-admin sessions, then the OC session
    /// (the log-off message on the user's OC queue, the OC session id cleared) and abandons the ASP.NET session.
    /// </summary>
    public class CommonFunctions : LORVETRO.BasePage
    {
        protected Literal litMessage;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                string strUserId = Convert.ToString(Session["UserID"]);
                CommonMethods.DeleteSessionIPO(strUserId, 0);
                CommonMethods.DeleteSessionWebAdmin(strUserId, 0, Convert.ToString(Session["Category"]), Utility.GetClientIpAddress(this));
                CommonMethods.DeleteSession(strUserId, 1, Convert.ToString(Session["GroupId"]));
                litMessage.Text = "User " + Server.HtmlEncode(strUserId) + " has been logged out.";
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("CommonFunctions.aspx", "Page_Load", ex.ToString());
            }
        }
    }
}
