using System.Collections.Specialized;
using System.Web;
using LORVETRO.PG.SendRequest;

namespace LORVETRO.PaymentGateway
{
    /// <summary>
    /// S2SRequestResponse.aspx: sends the XML request (param) to the bank server to server (S2SUrl) and processes the bank's
    /// XML reply as that bank's response (S2SParam).
    /// </summary>
    public class S2SRequestResponsePage : BankReturnPage
    {
        protected override NameValueCollection BankReply()
        {
            string strReply = new XMLGenerator().CreateHTTPRequest(Request.QueryString["S2SUrl"], Request.QueryString["param"]);
            LORVETRO.PG.LogWriter.WriteLog("S2SRequestResponse.aspx", "BankReply", strReply, "PG");
            NameValueCollection nvcReply = new NameValueCollection();
            nvcReply["S2SParam"] = HttpUtility.UrlEncode(strReply);
            return nvcReply;
        }
    }
}
