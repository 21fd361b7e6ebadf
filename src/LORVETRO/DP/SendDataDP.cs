/*
 * Serves one page in two modes chosen by the HTTP method. A GET renders the holdings table and a
 * form that posts back to the same URL, and that post builds and dispatches a depository request.
 * SendRequest reads the bank and demat row, fills the request object and lets FormQueryString
 * serialise it for the bank's group code. It then records the request and stores it in session
 * under DPRequest and DPBatchId, where DPBankReturnPage reads it when the bank replies. Each
 * database call opens its own DataFetcher and closes it right after, and SqlText quotes every
 * value spliced into the Exec strings.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using GenericDBManipulation;
using LORVETRO.GenericBL;

namespace LORVETRO.DP
{
    /// <summary>
    /// SendDataDP.aspx: the depository requests of a handed-over user. Opened, it shows the user's holdings view and the
    /// request form; posted (BankId, Action VIEW/HOLD/RELEASE, ISIN and Quantity as comma lists) it fills clsDPSendRequest
    /// for the FormQueryString group of the DP bank, records the request and where it was initiated, and sends the user to
    /// the bank: the query string of group 1 (PNB) by redirect, the XML of the other groups in a form posted to the bank
    /// (RequestParameter). The bank returns to Response&lt;BankId&gt;.aspx, which sends the user back here.
    /// </summary>
    public class SendDataDP : BasePage
    {
        #region Declarations
        /// <summary>
        /// InsertDPRequestInitiatedFrom records this as the page where the request began.
        /// </summary>
        private const string C_S_CALLING_PAGE = "SendDataDP.aspx";
        #endregion

        /// <summary>
        /// Any exception from either mode is logged under DP and becomes a redirect to Error.aspx.
        /// Redirect with false does not abort the request, so each caller returns right after its
        /// own Redirect.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (Request.HttpMethod == "POST")
                    SendRequest();
                else
                    ShowHoldings();
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("SendDataDP.aspx", "Page_Load", ex.ToString(), "DP");
                Response.Redirect("Error.aspx", false);
            }
        }

        private void ShowHoldings()
        {
            int intError = 0;
            string strError = "";
            DataFetcher df = new DataFetcher(GenericConfigManager.DPGATEWAY_CONN_STRING);
            // Holdings are read for the session's user and group, with any quote in them doubled
            // before being spliced into the Exec text.
            DataTable dtView = df.ExecuteTable("Exec stp_GetDPHoldingView '" + SqlText(Convert.ToString(Session["UserID"])) + "', '" +
                SqlText(Convert.ToString(Session["GroupId"])) + "'", ref intError, ref strError, 0);
            df.CloseConnection();
            StringBuilder sbPage = new StringBuilder("<html><head><title>Depository</title></head><body><table border=\"1\"><tr><th>Bank</th>" +
                "<th>ISIN</th><th>Scrip</th><th>Total</th><th>Blocked</th><th>Available</th></tr>");
            // A null table from a failed query gives the header row only, not an error.
            for (int intRow = 0; dtView != null && intRow < dtView.Rows.Count; intRow++)
            {
                sbPage.Append("<tr>");
                // Only the first six columns are shown, taken by position to match the six
                // headers, and each value is HTML-encoded.
                for (int intCol = 0; intCol < 6; intCol++)
                    sbPage.Append("<td>").Append(HttpUtility.HtmlEncode(Convert.ToString(dtView.Rows[intRow][intCol]))).Append("</td>");
                sbPage.Append("</tr>");
            }
            // The form has no action, so it posts back here, and Page_Load routes the post to
            // SendRequest.
            sbPage.Append("</table><form method=\"post\"><p>Bank <input name=\"BankId\"/> Action <select name=\"Action\"><option>VIEW</option>" +
                "<option>HOLD</option><option>RELEASE</option></select> ISIN <input name=\"ISIN\"/> Quantity <input name=\"Quantity\"/> " +
                "<input type=\"submit\" value=\"Send\"/></p></form></body></html>");
            Response.Write(sbPage.ToString());
        }

        private void SendRequest()
        {
            int intError = 0;
            string strError = "";
            string strUserId = Convert.ToString(Session["UserID"]), strGroupId = Convert.ToString(Session["GroupId"]);
            string strBankId = Convert.ToString(Request.Form["BankId"]), strAction = Convert.ToString(Request.Form["Action"]).ToUpper();
            DataFetcher df = new DataFetcher(GenericConfigManager.DPGATEWAY_CONN_STRING);
            // The row joins the chosen DP bank with the user's demat account, so no row means the
            // user has no account at that bank.
            DataTable dtBank = df.ExecuteTable("Exec stp_GetDPBankDetails '" + SqlText(strBankId) + "', '" + SqlText(strUserId) + "', '" +
                SqlText(strGroupId) + "'", ref intError, ref strError, 0);
            df.CloseConnection();
            if (dtBank == null || dtBank.Rows.Count == 0)
            {
                LogWriter.WriteLog("SendDataDP.aspx", "SendRequest", "No demat account of " + strUserId + " at DP bank " + strBankId + " " + strError, "DP");
                Response.Redirect("Error.aspx", false);
                return;
            }
            // Only the first row is used if the procedure returns several.
            DataRow drBank = dtBank.Rows[0];
            string strGroupCode = Convert.ToString(drBank["sGroupCode"]), strDemat = Convert.ToString(drBank["sDPClientId"]);
            LORVETRO.TradingBL.User objUser = new LORVETRO.TradingBL.User(strUserId, strGroupId);

            clsDPSendRequest objRequest = new clsDPSendRequest();
            objRequest.DPBankId = strBankId;
            objRequest.UserId = strUserId;
            objRequest.GroupId = strGroupId;
            objRequest.DematAccNo = strDemat;
            objRequest.ClientKey = strDemat;
            // The demat id must have at least eight characters. The first eight become the
            // beneficiary id and the rest the client id, so "ABCDEFGH12345678" gives "ABCDEFGH"
            // and "12345678". A shorter id throws and ends in Error.aspx.
            objRequest.DPBenificiaryId = strDemat.Substring(0, 8);
            objRequest.ClientId = strDemat.Substring(8);
            objRequest.BrokerId = Convert.ToString(drBank["sBrokerId"]);
            objRequest.RelationID = Convert.ToString(drBank["sRelationId"]);
            objRequest.SystemID = Convert.ToString(drBank["sSystemId"]);
            objRequest.Exchange = Convert.ToString(drBank["sExchange"]);
            objRequest.MessageVersion = "1.0";
            objRequest.DateTime = DateTime.Now.ToString("yyyyMMddHHmmss");
            objRequest.ManagerId = objUser.UserInfo.OMIP;
            objRequest.Description = strAction;
            objRequest.AuthCode = string.Empty;
            objRequest.CurrentPageNo = 1;
            // The reference is fetched per user and also becomes the batch id that
            // DPBankReturnPage passes back as ReqBatchId for ING replies.
            objRequest.TransactionReferenceNo = objRequest.GetDPTransactionRefNo(strUserId);
            objRequest.BatchId = objRequest.TransactionReferenceNo;

            // ISIN and Quantity first: group 1 reads the pairs by position
            DataTable dtDetails = new DataTable();
            dtDetails.Columns.Add("ISIN");
            dtDetails.Columns.Add("Quantity", typeof(int));
            foreach (string strColumn in new[] { "SRNO", "AllowPart", "DuplicateFlag", "ScripName", "TransRefNo" })
                dtDetails.Columns.Add(strColumn);
            if (strAction != "VIEW")
            {
                // ISIN and Quantity are paired by position, and the loop stops at the shorter
                // list, so "A,B,C" with "10,5" yields two rows. A quantity that is not an integer
                // throws.
                string[] arrISIN = Convert.ToString(Request.Form["ISIN"]).Split(','), arrQuantity = Convert.ToString(Request.Form["Quantity"]).Split(',');
                // Names are fetched once for all ISINs and then looked up per row, and an ISIN
                // with no match gets an empty ScripName.
                DataTable dtNames = ScripNames(objUser.UserInfo.OMConString, arrISIN);
                // group 4 (ING) carries one ISIN a request
                for (int intRow = 0; intRow < arrISIN.Length && intRow < arrQuantity.Length && (intRow == 0 || strGroupCode != "4"); intRow++)
                {
                    DataRow[] arrName = dtNames == null ? new DataRow[0] : dtNames.Select("ISIN = '" + SqlText(arrISIN[intRow].Trim()) + "'");
                    // Rows get SRNO 1, 2, … in form order, "N" for AllowPart and DuplicateFlag,
                    // and the shared transaction reference.
                    dtDetails.Rows.Add(arrISIN[intRow].Trim(), Convert.ToInt32(arrQuantity[intRow]), intRow + 1, "N", "N",
                        arrName.Length > 0 ? arrName[0]["ScripName"] : "", objRequest.TransactionReferenceNo);
                    // Adds each accepted quantity, so rows of 10 and 5 add 15.
                    objRequest.TotalBlockedQty += Convert.ToInt32(arrQuantity[intRow]);
                }
            }
            // For VIEW the table has columns but no rows, so RecordCount is 0 and ISIN is empty.
            objRequest.RecordCount = dtDetails.Rows.Count;
            objRequest.ISIN = dtDetails.Rows.Count > 0 ? Convert.ToString(dtDetails.Rows[0]["ISIN"]) : string.Empty;
            objRequest.HoldReleaseValue = dtDetails;
            objRequest.HoldReleaseDetails = dtDetails;
            // Any action other than VIEW or HOLD is sent as RELEASE (value 2, type HRRQ). VIEW
            // uses type AERQ for group 4 and HDRQ for every other group.
            objRequest.MessageValue = strAction == "VIEW" ? 5 : strAction == "HOLD" ? 1 : 2;
            objRequest.MessageType = strAction == "VIEW" ? (strGroupCode == "4" ? "AERQ" : "HDRQ") : strAction == "HOLD" ? "HARQ" : "HRRQ";

            // An empty result stops here, before anything is recorded or put in session.
            string strRequest = objRequest.FormQueryString(strGroupCode, string.Empty);
            if (strRequest == string.Empty)
            {
                Response.Redirect("Error.aspx", false);
                return;
            }
            // Only holds and releases are stored as bank requests, but every request, VIEW
            // included, records where it was initiated.
            if (strAction != "VIEW")
                objRequest.InsertDPBankRequest(string.Empty, strUserId, strGroupId, objUser.UserCode, objRequest);
            objRequest.InsertDPRequestInitiatedFrom(strUserId, strGroupId, objUser.UserCode, objUser.GroupCode, strBankId,
                Convert.ToString(Session["Product"]), C_S_CALLING_PAGE, Utility.IsMobileDevice());
            // DPBankReturnPage reads these two values when the bank sends the user back, so they
            // must be set before leaving for the bank.
            Session["DPRequest"] = objRequest;
            Session["DPBatchId"] = objRequest.BatchId;

            string strBankURL = Convert.ToString(drBank["sBankURL"]);
            // Group 1 gets the request as a query string on a redirect. Every other group gets a
            // page that submits a hidden RequestParameter field to the bank on load, with a button
            // for browsers without script.
            if (strGroupCode == "1")
            {
                Response.Redirect(strBankURL + "?" + strRequest, false);
                return;
            }
            // Both URL and request are attribute-encoded, so quotes or angle brackets in the XML
            // cannot break the hidden field.
            Response.Write("<html><body onload=\"document.forms[0].submit()\"><form method=\"post\" action=\"" + HttpUtility.HtmlAttributeEncode(strBankURL) +
                "\"><input type=\"hidden\" name=\"RequestParameter\" value=\"" + HttpUtility.HtmlAttributeEncode(strRequest) + "\"/>" +
                "<noscript><input type=\"submit\" value=\"Continue to the bank\"/></noscript></form></body></html>");
        }

        /// <summary>The scrip names of the ISINs on the NSE (mapped segment 1), from the OM database.</summary>
        private static DataTable ScripNames(string strOMConString, string[] arrISIN)
        {
            int intError = 0;
            string strError = "";
            // Each trimmed ISIN becomes a Value element, and HtmlEncode escapes &, < and quotes so
            // the list stays well-formed XML.
            StringBuilder sbXml = new StringBuilder("<ISINs>");
            foreach (string strISIN in arrISIN)
                sbXml.Append("<ISIN><Value>").Append(HttpUtility.HtmlEncode(strISIN.Trim())).Append("</Value></ISIN>");
            DataFetcher df = new DataFetcher(strOMConString);
            // The procedure gets the segment '1', the XPath of the ISIN nodes and the XML itself
            // as quoted text.
            DataTable dtNames = df.ExecuteTable("Exec stp_GetScripNameFromISIN '1', '/ISINs/ISIN', '" + SqlText(sbXml.Append("</ISINs>").ToString()) + "'",
                ref intError, ref strError, 0);
            df.CloseConnection();
            return dtNames;
        }

        /// <summary>
        /// Makes a value fit inside a single-quoted SQL literal: null becomes empty and O'Neil
        /// becomes O''Neil.
        /// </summary>
        private static string SqlText(string strValue)
        {
            return (strValue ?? "").Replace("'", "''");
        }
    }
}
