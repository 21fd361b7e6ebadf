using System;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using LORVETRO.GenericBL;
using LORVETRO.PG.SendRequest;

namespace LORVETRO.PaymentGateway
{
    /// <summary>
    /// S2SRequestResponse.aspx: sends the XML request (param) to the bank server to server (the bank row's URL) and processes
    /// the bank's XML reply as that bank's response (S2SParam). The bank is the one the request's transaction (TXNREFNO) was recorded for.
    /// </summary>
    public class S2SRequestResponsePage : BankReturnPage
    {
        private string strBankUrl = "";

        /// <summary>
        /// BankId and strBankUrl are filled before base.OnLoad, and BankReply relies on strBankUrl.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            int iError = 0;
            string strError = "";
            string strTxnRefNo = new StructGen().GetAtrribute(HttpUtility.UrlDecode(Request.QueryString["param"] ?? ""), "TXNREFNO");
            GenericDBManipulation.DataFetcher df = new GenericDBManipulation.DataFetcher(GenericConfigManager.PG_CONN_STRING);
            DataTable dtRequest = df.ExecuteTable("Exec stp_GetBankRequestDetails '', '" + strTxnRefNo.Replace("'", "''") + "', ''", ref iError, ref strError, 0);
            df.CloseConnection();
            // An unknown transaction leaves BankId empty. The bank lookup then finds no row and
            // the URL stays empty.
            BankId = dtRequest != null && dtRequest.Rows.Count > 0 ? Convert.ToString(dtRequest.Rows[0]["sBankId"]) : "";
            DataTable dtBank = df.ExecuteTable("Exec stp_GetActiveBankDetails '" + BankId.Replace("'", "''") + "'", ref iError, ref strError, 0);
            strBankUrl = dtBank != null && dtBank.Rows.Count > 0 ? Convert.ToString(dtBank.Rows[0]["sBankURL"]) : "";
            base.OnLoad(e);
        }

        protected override NameValueCollection BankReply()
        {
            // The param is sent undecoded, while TXNREFNO was read from its URL-decoded copy.
            string strReply = new XMLGenerator().CreateHTTPRequest(strBankUrl, Request.QueryString["param"]);
            LORVETRO.PG.LogWriter.WriteLog("S2SRequestResponse.aspx", "BankReply", strReply, "PG");
            NameValueCollection nvcReply = new NameValueCollection();
            // The bank's reply is URL-encoded and passed on as S2SParam.
            nvcReply["S2SParam"] = HttpUtility.UrlEncode(strReply);
            return nvcReply;
        }
    }
}
