/*
 * Handles an Axis hold, release or balance request from the signed-in payment-gateway user, then
 * shows the outcome above a form that posts back to this page. A GET only shows the form. For a
 * POST the page checks the fields, makes a new transaction reference and passes the request to
 * AXISPGRequest.SendDataToAXISAndUpdatedinDB. Any exception is logged and shown as a failed send.
 */
using System;
using LORVETRO.PG.SendRequest;

namespace LORVETRO.PaymentGateway
{
    /// <summary>
    /// AxisHoldRelease.aspx: the client's hold (RequestType 2), release (3) or balance enquiry (1) of Amount on his Axis AccountNo for
    /// ProductId, through AXISPGRequest.SendDataToAXISAndUpdatedinDB (a row in the PG database, the message on the Axis queue).
    /// </summary>
    public class AxisHoldRelease : PGPage
    {
        public const string C_S_BANK_ID = "AXISHOLD";

        protected void Page_Load(object sender, EventArgs e)
        {
            string strMessage = string.Empty;
            try
            {
                int intRequestType;
                double dblAmount;
                string strAccountNo = (Request.Form["AccountNo"] ?? string.Empty).Trim();
                if (PGUser == null)
                    strMessage = "Session expired";
                else if (Request.HttpMethod == "POST")
                {
                    // RequestType must be 1 to 3 and AccountNo must not be empty. Only a balance
                    // enquiry (1) may have an amount of zero or less: an amount of 0 passes for
                    // type 1 but fails for type 2.
                    if (!int.TryParse(Request.Form["RequestType"], out intRequestType) || intRequestType < 1 || intRequestType > 3 || strAccountNo.Length == 0 ||
                        !double.TryParse(Request.Form["Amount"], out dblAmount) || (dblAmount <= 0 && intRequestType != 1))
                        strMessage = "Choose the request, the account and an amount";
                    else
                    {
                        string strTxnRefNo = new BankRequest().GenTranactionRefNo().ToString();
                        // A negative balance-enquiry amount is sent as 0. The action code is H for
                        // a hold, R for a release and empty for a balance enquiry. ProductId is 1
                        // when none is posted.
                        bool bSent = new AXISPGRequest().SendDataToAXISAndUpdatedinDB(C_S_BANK_ID, strTxnRefNo, PGUser.UserId, PGUser.GroupId, intRequestType, strAccountNo,
                            Math.Max(dblAmount, 0), 0, false, intRequestType == 2 ? "H" : intRequestType == 3 ? "R" : string.Empty, PGUser.UserId,
                            string.IsNullOrEmpty(Request.Form["ProductId"]) ? "1" : Request.Form["ProductId"]);
                        strMessage = bSent ? "Request " + strTxnRefNo + " sent to the bank" : "The request could not be sent to the bank";
                    }
                }
            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog("AxisHoldRelease.aspx", "Page_Load", ex.ToString());
                strMessage = "The request could not be sent to the bank";
            }
            WritePage("Axis Bank hold and release", "<p>" + Html(strMessage) + "</p>" + Form("AxisHoldRelease.aspx",
                "Request (1 balance, 2 hold, 3 release) <input name=\"RequestType\"/> Account No <input name=\"AccountNo\"/> Amount <input name=\"Amount\"/> Product <input name=\"ProductId\" value=\"1\"/>"));
        }
    }
}
