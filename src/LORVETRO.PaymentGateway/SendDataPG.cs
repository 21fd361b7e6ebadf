/*
 * Takes a deposit in two passes of one page: any non-POST request gets a bare form, and the POST
 * turns the posted fields plus the session's UserID and GroupId into a BankRequest. The bank's
 * merchant row and active bank row supply the request's keys, group and interface type. The
 * request is then recorded as HOLD, written to the request log, and its reference is kept in
 * Session["PGTxnRefNo"]. Finally DataSender.SendDataToBank sends the client on. Problems along the
 * way end in a redirect to Error.aspx with a short message.
 */
using System;
using System.Data;
using LORVETRO.GenericBL;
using LORVETRO.PG.PaymentGatewayLog;
using LORVETRO.PG.SendRequest;

namespace LORVETRO.PaymentGateway
{
    /// <summary>
    /// SendDataPG.aspx: the deposit of a handed-over user through a bank. Opened with the hand-off it shows the deposit form,
    /// which posts back (BankId, Amount, AccountNo, ProductId, UPIID); the posted deposit is recorded, logged and handed to
    /// DataSender.SendDataToBank, which sends the client to the bank.
    /// </summary>
    public class SendDataPG : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Every method other than POST gets the form, which only has BankId, Amount and
            // AccountNo, so ProductId and UPIID come only from a form that posts them.
            if (Request.HttpMethod != "POST")
            {
                Response.Write("<html><head><title>Deposit</title></head><body><form method=\"post\"><p>Bank <input name=\"BankId\"/> Amount <input name=\"Amount\"/>" +
                    " Account No <input name=\"AccountNo\"/> <input type=\"submit\" value=\"Deposit\"/></p></form></body></html>");
                return;
            }
            try
            {
                string strBankId = Convert.ToString(Request["BankId"]);
                // A missing or empty ProductId falls back to product "1".
                string strProductId = string.IsNullOrEmpty(Request["ProductId"]) ? "1" : Request["ProductId"];
                string strUserId = Convert.ToString(Session["UserID"]);
                string strGroupId = Convert.ToString(Session["GroupId"]);
                double dblAmount;
                // Stops when no user is signed in or when Amount is not a number above zero; for
                // example "0", "-5" and "abc" all redirect.
                if (strUserId == "" || !double.TryParse(Request["Amount"], out dblAmount) || dblAmount <= 0)
                {
                    // Redirect with false lets the request keep running, so the return after it is
                    // what actually stops the deposit.
                    Response.Redirect("Error.aspx?Msg=" + Server.UrlEncode("Invalid deposit request"), false);
                    return;
                }

                int iError = 0;
                string strError = "";
                GenericDBManipulation.DataFetcher df = new GenericDBManipulation.DataFetcher(GenericConfigManager.PG_CONN_STRING);
                // The merchant row is picked by bank, product and the session's group, and it
                // shares one connection with the bank lookup.
                DataTable dtMerchant = df.ExecuteTable("Exec stp_GetBankMerchantAndGroupId '" + SqlText(strBankId) + "', '" + SqlText(strProductId) + "', '" +
                    SqlText(strGroupId) + "'", ref iError, ref strError, 0);
                DataTable dtBank = df.ExecuteTable("Exec stp_GetActiveBankDetails '" + SqlText(strBankId) + "'", ref iError, ref strError, 0);
                df.CloseConnection();
                // If either lookup returns nothing, the bank cannot serve this product and group,
                // so nothing is built or recorded.
                if (dtMerchant == null || dtMerchant.Rows.Count == 0 || dtBank == null || dtBank.Rows.Count == 0)
                {
                    Response.Redirect("Error.aspx?Msg=" + Server.UrlEncode("Bank not available"), false);
                    return;
                }
                DataRow drMerchant = dtMerchant.Rows[0], drBank = dtBank.Rows[0];
                // The group id chooses the branches below and is passed to DataSender, which picks
                // the bank-specific path.
                int iGroupId = Convert.ToInt32(drBank["nGroupId"]);
                string strInterfaceType = Convert.ToString(drBank["sInterfaceType"]);

                BankRequest objRequest = new BankRequest();
                objRequest.BankID = strBankId;
                objRequest.BankGroupId = iGroupId.ToString();
                objRequest.BlockThirdParty = Convert.ToString(drBank["BlockThirdParty"]);
                objRequest.AgencyId = Convert.ToString(drMerchant["sMerchantId"]);
                objRequest.ChecksumKey = Convert.ToString(drMerchant["sChecksumKey"]);
                objRequest.MemberLoginId = Convert.ToString(drMerchant["sMemberLoginId"]);
                objRequest.MemberPassword = Convert.ToString(drMerchant["sMemberPassword"]);
                objRequest.ATOMRequestHASHKey = Convert.ToString(drMerchant["sRequestHashKey"]);
                objRequest.ATOMResponseHASHKey = Convert.ToString(drMerchant["sResponseHashKey"]);
                objRequest.Amount = dblAmount;
                // For the kvb_Bank group, the posted account number is sent as the customer id;
                // every other group sends the session's user id.
                objRequest.FromCustomerId = iGroupId == (int)EnumBankGroupCode.kvb_Bank ? Convert.ToString(Request["AccountNo"]) : strUserId;     // SIB blocks the account chosen
                objRequest.AccountCustId = strUserId;
                objRequest.FromAccountNo = Convert.ToString(Request["AccountNo"]);
                objRequest.UPIID = Convert.ToString(Request["UPIID"]);
                objRequest.ProductId = strProductId;
                objRequest.Product = strProductId;
                objRequest.SuccessFlag = 'Y';
                objRequest.FailureFlag = 'N';
                objRequest.TransactionId = 1;
                objRequest.Description = "HOLD";
                // Only the three atom groups get "NBFundTransfer"; every other group keeps "HOLD".
                objRequest.TransactionType = (iGroupId == (int)EnumBankGroupCode.atomBank || iGroupId == (int)EnumBankGroupCode.atomBankJhk || iGroupId == (int)EnumBankGroupCode.atomUPIBank) ? "NBFundTransfer" : "HOLD";
                objRequest.TransactionRefNo = objRequest.GenTranactionRefNo().ToString();
                objRequest.BlockExpiryDate = objRequest.ExpiryDate = DateTime.Now.ToString("dd-MM-yyyy");           // a block lasts the day
                // When GetDateQueryString returns an empty string for this group, the fallback
                // format below is used.
                objRequest.DateTime = objRequest.GetDateQueryString(iGroupId.ToString());
                if (objRequest.DateTime == "")
                {
                    objRequest.DateTime = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                }

                df = new GenericDBManipulation.DataFetcher(GenericConfigManager.PG_CONN_STRING);
                // The request is recorded under its new reference before anything reaches the
                // bank, with status HOLD and the session's ManagerId.
                df.ExecuteQuery("Exec stp_InsertBankRequest '" + objRequest.TransactionRefNo + "', '" + SqlText(strBankId) + "', '" + SqlText(strInterfaceType) + "', '" +
                    SqlText(strUserId) + "', '" + SqlText(strGroupId) + "', '" + SqlText(objRequest.AgencyId) + "', '" + SqlText(objRequest.FromAccountNo) + "', " +
                    dblAmount + ", '" + objRequest.Currency + "', '" + SqlText(strProductId) + "', '" + SqlText(Convert.ToString(Session["ManagerId"])) + "', 'HOLD'",
                    ref iError, ref strError);
                df.CloseConnection();
                // A nonzero iError from the insert ends the flow, so no transaction goes to the
                // bank without a stored row.
                if (iError != 0)
                {
                    LORVETRO.PG.LogWriter.WriteLog("SendDataPG.aspx", "Page_Load", strError, "PG");
                    Response.Redirect("Error.aspx?Msg=" + Server.UrlEncode("Request not recorded"), false);
                    return;
                }
                new RequestResponseLog(PGConfigManager.PG_LOGFILE_PATH).WriteRequest(objRequest, strInterfaceType);
                // The bank return pages read this reference; ResultUPIHDFC fills it from the reply
                // only when it is empty.
                Session["PGTxnRefNo"] = objRequest.TransactionRefNo;

                new LORVETRO.PG.DataSender.DataSender().SendDataToBank(strInterfaceType, strBankId, iGroupId, objRequest, this, "WEB", "N", objRequest.MemberLoginId);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("SendDataPG.aspx", "Page_Load", ex.ToString());
                Response.Redirect("Error.aspx?Msg=" + Server.UrlEncode("Deposit could not be sent to the bank"), false);
            }
        }

        /// <summary>
        /// Turns null into "" and doubles single quotes, so a value fits inside the quoted
        /// procedure arguments; for example, O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(string strValue)
        {
            return (strValue ?? "").Replace("'", "''");
        }
    }
}
