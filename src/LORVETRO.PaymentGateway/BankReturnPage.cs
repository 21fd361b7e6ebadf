using System;
using System.Collections.Specialized;
using System.Web.UI;

namespace LORVETRO.PaymentGateway
{
    /// <summary>
    /// The pages a bank sends the client back to (Result*.aspx): each page file names its bank (BankId="..." on the Page
    /// directive). The reply (query string, or form when posted) goes through CommonMethods.ProcessBankResponse with the
    /// referring site, and the page shows the HTML that comes back.
    /// </summary>
    public class BankReturnPage : Page
    {
        public string BankId { get; set; }

        protected virtual NameValueCollection BankReply()
        {
            return new NameValueCollection(Request.HttpMethod == "POST" ? Request.Form : Request.QueryString);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string strReferrer = Request.UrlReferrer == null ? "" : Request.UrlReferrer.GetLeftPart(UriPartial.Authority);
            string strResult = LORVETRO.iNetNet.CommonMethods.ProcessBankResponse(System.IO.Path.GetFileName(Request.Path), BankId, BankReply(), strReferrer);
            Response.Write(string.IsNullOrEmpty(strResult) ? "<p><b>The bank's reply could not be accepted.</b></p>" : strResult);
        }
    }
}
