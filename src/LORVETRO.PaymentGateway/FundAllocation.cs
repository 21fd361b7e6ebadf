/*
 * Builds the fund-allocation page for the current gateway user from the products that
 * PGPrioritySettings returns. Each product gets its balance from the OM database, and the page
 * adds a total, the order manager's connection state, and a form that posts a move to
 * ProcessSendData.aspx. Any exception is logged and replaced by a short failure message.
 */
using System;
using System.Data;
using System.Text;
using LORVETRO.GenericBL;
using PGRMS;

namespace LORVETRO.PaymentGateway
{
    /// <summary>
    /// FundAllocation.aspx: the client's products in his priority order with their balances in the OM database (clsPGFundAllocation
    /// PGPrioritySettings, ProductBalance), whether his order manager is connected (GetManagerStatus), and the form that moves funds
    /// from one product to another through ProcessSendData.aspx.
    /// </summary>
    public class FundAllocation : PGPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (PGUser == null)
                {
                    WritePage("Fund allocation", "<p>Session expired</p>");
                    return;
                }
                clsPGFundAllocation objFund = new clsPGFundAllocation();
                string strOMConString = PGUser.UserInfo.OMConString;
                DataTable dtProducts = objFund.PGPrioritySettings(GenericConfigManager.PG_CONN_STRING, PGUser.UserId, "Y", PGUser.GroupId);
                // The balance column is added to the returned table so that Table renders it next
                // to the priority columns.
                dtProducts.Columns.Add("nBalance", typeof(double));
                // Each stored balance is divided by 100 for display, matching ProcessSendData,
                // which multiplies the entered amount by 100 before comparing. For example, a
                // stored 250000 shows as 2500.
                foreach (DataRow drProduct in dtProducts.Rows)
                    drProduct["nBalance"] = objFund.ProductBalance(strOMConString, PGUser.UserId, Convert.ToInt32(drProduct["sProductId"]), PGUser.GroupId) / 100;
                StringBuilder sbBody = new StringBuilder(Table(dtProducts));
                // The total comes from a ProductBalance call with product id 0, not from summing
                // the rows above.
                sbBody.Append("<p>Total: " + Html(objFund.ProductBalance(strOMConString, PGUser.UserId, 0, PGUser.GroupId) / 100) + "</p>");
                sbBody.Append("<p>Order manager: " + (objFund.GetManagerStatus(GenericConfigManager.PG_CONN_STRING, PGUser.UserInfo.PGOMIP) == "1" ? "connected" : "not connected") + "</p>");
                sbBody.Append(Form("ProcessSendData.aspx", "From product <input name=\"FromProduct\"/> To product <input name=\"ToProduct\"/> Amount <input name=\"Amount\"/>"));
                WritePage("Fund allocation", sbBody.ToString());
            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog("FundAllocation.aspx", "Page_Load", ex.ToString());
                WritePage("Fund allocation", "<p>The products could not be shown</p>");
            }
        }
    }
}
