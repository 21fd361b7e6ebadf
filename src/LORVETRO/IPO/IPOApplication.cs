using System;
using System.Data;
using System.Text;
using System.Web;
using LORVETRO.GenericBL;

namespace LORVETRO.IPO
{
    /// <summary>
    /// The IPO application form (web/IPO/IPOApplication.aspx) of a signed-in IPO user, prefilled for an issue (IPONo) and
    /// a client (ClientCode, ClientName): broker, client's details and category, the NetNet user the client maps to and
    /// that user's DP accounts, the margins and discounts.
    /// </summary>
    public class IPOApplication : BasePage
    {
        protected string strResult = string.Empty;
        private readonly StringBuilder sbResult = new StringBuilder();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!LogWriter.IsValidIPOUser())
            {
                Response.Redirect("~/IPO/IPOLogin.aspx", false);
                return;
            }
            try
            {
                CommonIPOMethods objIPO = new CommonIPOMethods();
                string sIPOUser = Convert.ToString(Session["IPO_USERID"]);
                string sBroker = "", sSyndicate = "", sFMC = "", sRegNo = "", sErr = "";
                objIPO.GetBrokerDetails(ref sBroker, ref sSyndicate, ref sFMC, ref sRegNo, ref sErr);
                Add("Broker", sBroker);
                Add("Syndicate", sSyndicate);

                string sUserCodeNo = "", sBranchNo = "";
                objIPO.GetUserBranchNo(ref sUserCodeNo, ref sBranchNo, sIPOUser);

                int iClientNo = 0, iClientType = 0;
                string sClientTypeCode = "", sClientCode = Convert.ToString(Request["ClientCode"]), sClientName = Convert.ToString(Request["ClientName"]);
                objIPO.GetClientDPMaster(ref iClientNo, ref iClientType, ref sClientTypeCode, ref sClientCode, ref sClientName);
                if (iClientNo == 0)
                {
                    Add("Client", "not found");
                    return;
                }
                string sAddr1 = "", sAddr2 = "", sAddr3 = "", sAddr4 = "", sEmail = "", sPanNo = "", sCity = "", sMobile = "", sTelNo = "",
                    sFax = "", sMapInID = "", sBank = "", sSEBI = "";
                objIPO.GetClientDetails(iClientNo, iClientType, sUserCodeNo, sBranchNo, ref sAddr1, ref sAddr2, ref sAddr3, ref sAddr4, ref sEmail,
                    ref sPanNo, ref sCity, ref sMobile, ref sTelNo, ref sFax, ref sMapInID, ref sBank, ref sSEBI, sIPOUser, sClientName);
                object objCategory = objIPO.GetClientCode()[sClientTypeCode];
                Add("Client", sClientCode + " " + sClientName);
                Add("Category", Convert.ToString(objCategory));
                Add("PAN", sPanNo);
                Add("Address", sAddr1 + ", " + sAddr2 + ", " + sAddr3 + " " + sAddr4);
                Add("Bank", sBank);

                DataTable dtMapping = CommonIPOMethods.GetUserMappingDetails(GenericConfigManager.WEBADMIN_CONN_STRING, sClientCode);
                if (dtMapping != null && dtMapping.Rows.Count > 0)
                {
                    string sMappedUser = Convert.ToString(dtMapping.Rows[0]["sUserId"]);
                    string sClientDPNo = "", sDPNo = "";
                    objIPO.GetClientDPNo(ref sClientDPNo, ref sDPNo, sMappedUser);
                    Add("NetNet user", sMappedUser);
                    Add("Default DP", sDPNo + " " + sClientDPNo);
                    foreach (DataRow drDP in objIPO.GetClientMultiDPNos(sMappedUser).Rows)
                    {
                        Add("DP account", drDP[1] + " " + drDP[0]);
                    }
                }

                int iIPONo = Convert.ToInt32(Request["IPONo"]);
                int iRetail = 0, iHNI = 0, iQIB = 0;
                objIPO.GetMarginValues(ref iRetail, ref iHNI, ref iQIB, iIPONo);
                Add("Margin % (retail/HNI/QIB)", iRetail + "/" + iHNI + "/" + iQIB);
                objIPO.GetDiscountValues(ref iRetail, ref iHNI, ref iQIB, iIPONo);
                Add("Discount Rs (retail/HNI/QIB)", iRetail + "/" + iHNI + "/" + iQIB);
            }
            catch (Exception exc)
            {
                sbResult.Append("<p>The application form could not be filled</p>");
                LogWriter.WriteLog("IPOApplication.aspx", "Page_Load", exc.Message);
            }
            finally
            {
                strResult = sbResult.ToString();
            }
        }

        private void Add(string strLabel, string strValue)
        {
            sbResult.Append("<p>").Append(HttpUtility.HtmlEncode(strLabel)).Append(": ").Append(HttpUtility.HtmlEncode(strValue)).Append("</p>");
        }
    }
}
