using System;
using System.Collections.Specialized;

namespace LORVETRO.DP
{
    /// <summary>
    /// The pages a DP bank sends the user back to (Response&lt;BankId&gt;.aspx): each page file names its bank (BankId="..." on
    /// the Page directive). The reply (query string, or form when posted; XML replies are read unvalidated) goes to
    /// AllDPResponse.ProcessDPResponse with the request the user sent from SendDataDP.aspx (ING: ProcessINGResponse with
    /// its batch), which refreshes the holdings view or confirms the hold or release and sends the user back.
    /// </summary>
    public class DPBankReturnPage : BasePage
    {
        public string BankId { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            NameValueCollection colReply = new NameValueCollection(Request.HttpMethod == "POST" ? Request.Unvalidated.Form : Request.Unvalidated.QueryString);
            AllDPResponse objResponse = new AllDPResponse();
            if (BankId == "ING")
            {
                objResponse.ReqBatchId = Convert.ToString(Session["DPBatchId"]);
                objResponse.ProcessINGResponse(colReply["ResponseParameter"]);
            }
            else
            {
                objResponse.ProcessDPResponse(BankId, colReply, Session["DPRequest"] as clsDPSendRequest);
            }
            if (!Response.IsRequestBeingRedirected)
                Response.Write("<p>The DP bank's reply has been recorded.</p>");
        }
    }
}
