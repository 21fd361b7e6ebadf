/*
 * Validates and performs a fund move posted from the allocation page. The checks run in order
 * (session, two distinct integer products with a positive amount, order manager connected, enough
 * balance), and the first failure sets the message. Only then is a reference taken and
 * FundWithdrawal run, and exceptions are reported as a failed allocation.
 */
using System;
using LORVETRO.GenericBL;
using PGRMS;

namespace LORVETRO.PaymentGateway
{
    /// <summary>
    /// ProcessSendData.aspx: the move posted from FundAllocation.aspx (FromProduct, ToProduct, Amount in rupees). With the order manager
    /// connected and the amount within the product's balance, it takes a reference (UniqueRefrenceNo) and runs FundWithdrawal; a move
    /// out of equity waits for the OMS's acknowledgement (CheckResponse). The result is shown with the reference.
    /// </summary>
    public class ProcessSendData : PGPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string strMessage;
            try
            {
                string strFrom = (Request.Form["FromProduct"] ?? string.Empty).Trim(), strTo = (Request.Form["ToProduct"] ?? string.Empty).Trim();
                double dblAmount;
                int intFrom, intTo;
                clsPGFundAllocation objFund = new clsPGFundAllocation();
                string strPG = GenericConfigManager.PG_CONN_STRING;
                // Short-circuiting matters here: the parses assign intFrom, intTo and dblAmount,
                // and the balance test only runs after they succeed. That test compares dblAmount
                // * 100 with ProductBalance, so an amount of 25.50 needs a balance of at least
                // 2550.
                if (PGUser == null)
                    strMessage = "Session expired";
                else if (!int.TryParse(strFrom, out intFrom) || !int.TryParse(strTo, out intTo) || intFrom == intTo || !double.TryParse(Request.Form["Amount"], out dblAmount) || dblAmount <= 0)
                    strMessage = "Choose two products and an amount";
                else if (objFund.GetManagerStatus(strPG, PGUser.UserInfo.PGOMIP) != "1")
                    strMessage = "The order manager is not connected";
                else if (objFund.ProductBalance(PGUser.UserInfo.OMConString, PGUser.UserId, intFrom, PGUser.GroupId) < dblAmount * 100)
                    strMessage = "Insufficient balance in the product";
                else
                {
                    string strTxnRefNo = objFund.UniqueRefrenceNo(strPG);
                    string strResult = objFund.FundWithdrawal(strTxnRefNo, PGUser.UserInfo.PGOMIP, PGUser.UserInfo.OMConString, strPG, GenericConfigManager.WEBADMIN_CONN_STRING,
                        PGUser.UserId, PGUser.GroupId, strFrom, strTo, dblAmount, PGUser.OdinUser, PGUser.ManagerVersion, intFrom);
                    // CheckResponse runs only when FundWithdrawal returned "Y" and the source
                    // product is "1", and its answer replaces strResult.
                    if (strResult == "Y" && strFrom == "1")
                        strResult = objFund.CheckResponse(strTxnRefNo, PGUser.UserInfo.OMConString, strPG);
                    // Besides "Y", only "E" gets its own message; any other result reads as a
                    // failure. The reference is appended in every one of these cases.
                    strMessage = (strResult == "Y" ? "Funds moved" : strResult == "E" ? "The OMS's answer could not be read" : "Fund allocation failed") + ", reference " + strTxnRefNo;
                }
            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog("ProcessSendData.aspx", "Page_Load", ex.ToString());
                strMessage = "Fund allocation failed";
            }
            WritePage("Fund allocation", "<p>" + Html(strMessage) + "</p>");
        }
    }
}
