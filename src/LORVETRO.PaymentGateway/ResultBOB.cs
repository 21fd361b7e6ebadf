using System;
using System.Data;
using LORVETRO.GenericBL;

namespace LORVETRO.PaymentGateway
{
    /// <summary>
    /// ResultBOB.aspx?TxnRefNo&amp;RequestType, where DataSender sends a BOB eDrishti deposit: the recorded request of TxnRefNo goes to
    /// BOBPGRequest.SendDataToBOBAndUpdatedinDB as a hold (RequestType 2, also when none is given), release (3) or balance enquiry (1),
    /// which updates its row and puts the bank's 120-byte message on the BOB queue (the page says when that failed). Only the signed-in
    /// client's own transaction is sent.
    /// </summary>
    public class ResultBOB : PGPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string strTxnRefNo = Request.QueryString["TxnRefNo"] ?? string.Empty, strMessage;
            try
            {
                int intRequestType;
                // A missing request type, or one outside 1 to 3, is sent as a hold (2).
                if (!int.TryParse(Request.QueryString["RequestType"], out intRequestType) || intRequestType < 1 || intRequestType > 3) intRequestType = 2;
                int iError = 0;
                string strError = string.Empty;
                // Single quotes are doubled, as a SQL string literal requires.
                DataTable dtRequest = new GenericDBManipulation.DataFetcher(GenericConfigManager.PG_CONN_STRING).ExecuteTable("Exec stp_GetBankRequestDetails '', '" +
                    strTxnRefNo.Replace("'", "''") + "', ''", ref iError, ref strError);
                if (PGUser == null)
                    strMessage = "Session expired";
                else if (dtRequest == null || dtRequest.Rows.Count == 0 || Convert.ToString(dtRequest.Rows[0]["sFromCustId"]) != PGUser.UserId)
                    strMessage = "Unknown transaction";
                else
                {
                    DataRow drRequest = dtRequest.Rows[0];
                    string strUserId = Convert.ToString(drRequest["sFromCustId"]);
                    // The account, amount, bank and group come from the recorded row, not from the
                    // query string.
                    bool bSent = new BOBPGRequest().SendDataToBOBAndUpdatedinDB(Convert.ToString(drRequest["sBankId"]), strTxnRefNo, strUserId, Convert.ToString(drRequest["sGroupId"]),
                        intRequestType, Convert.ToString(drRequest["sFromAccNo"]), Convert.ToDouble(drRequest["nAmount"]), 0, false,
                        intRequestType == 2 ? "H" : intRequestType == 3 ? "R" : string.Empty, strUserId);
                    strMessage = bSent ? "Your request has been sent to the bank" : "The request could not be sent to the bank";
                }
            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog("ResultBOB.aspx", "Page_Load", ex.ToString());
                strMessage = "The request could not be sent to the bank";
            }
            // The reference is shown HTML-encoded even when the request failed.
            WritePage("Bank of Baroda", "<p>" + Html(strMessage) + "</p><p>Transaction Reference No : <b>" + Html(strTxnRefNo) + "</b></p>");
        }
    }
}
