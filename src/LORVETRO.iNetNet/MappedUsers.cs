using System;
using System.Data;
using System.Web.UI.WebControls;
using LORVETRO.TradingBL;

namespace LORVETRO.iNetNet
{
    /// <summary>
    /// The users the console user may act for, as user|group|code|status rows split by ~: a manager's or group admin's
    /// mapped retail users (kept in the session at the hand-off), else the cached list of all retail users.
    /// </summary>
    public class MappedUsers : LORVETRO.BasePage
    {
        protected Literal litUsers;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                User objUser = SessionManager.GetLoggedinUser;
                if (!(objUser is AdminUser) && (objUser.Category == (int)LORVETRO.Constant.LoginType.MANAGER || objUser.Category == (int)LORVETRO.Constant.LoginType.GROUPADMIN))
                {
                    SessionManager.AddSession("NetNetUser", new AdminUser(objUser.UserId, objUser.GroupId));
                    SessionManager.UpdateMappedUsersSession();
                }
                DataTable dtUsers = UserManager.GetAllMappedRetailUsers();
                litUsers.Text = Server.HtmlEncode(FECommonMethod.ProcessDataTable(dtUsers, "|", "~"));
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("MappedUsers.aspx", "Page_Load", ex.ToString());
            }
        }
    }
}
