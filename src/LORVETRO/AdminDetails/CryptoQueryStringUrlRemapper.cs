/*
 * Registers an HTTP module that, once session state is available for each request, looks for an
 * "enc" query value, decrypts it with a fixed password and transfers the request server-side to
 * the same page with the decrypted text as its query string.
 */
using System;
using System.Web;
using LORVETRO.TradingBL;

namespace LORVETRO
{
    public class CryptoQueryStringUrlRemapper : IHttpModule
    {
        public void Init(System.Web.HttpApplication application)
        {
            application.AcquireRequestState += new EventHandler(application_AcquireRequestState);
        }

        public void Dispose() { }

        public void application_AcquireRequestState(Object sender, EventArgs e)
        {
            HttpApplication app = (HttpApplication)sender;
            HttpContext context = app.Context;
            string data = context.Request.QueryString["enc"];

            // Requests without an "enc" value pass through untouched.
            if (!String.IsNullOrEmpty(data))
            {
                string strPass = "<QUERYSTRING_PASSWORD>";
                string decData = CryptoQueryStringHandler.DecryptQueryStrings(data, strPass);

                context.Server.Transfer(context.Request.AppRelativeCurrentExecutionFilePath + "?" + decData);
            }
        }
    }
}
