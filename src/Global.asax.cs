/*
 * Sets up the Web API routes when the application starts, then calls License.LoadConfigParam and
 * License.VerifyLicense in that order.
 */
using System;
using System.Web;
using System.Web.Http;

namespace LORVETRO
{
    public class Global : HttpApplication
    {
        protected void Application_Start(object sender, EventArgs e)
        {
            GlobalConfiguration.Configure(WebApiConfig.Register);
            License.LoadConfigParam();
            License.VerifyLicense();
        }
    }
}
