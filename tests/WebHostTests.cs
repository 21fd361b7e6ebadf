/*
 * Checks that WebApiConfig.Register maps the api/{controller}/{id} route once the configuration is
 * initialized.
 */
using System.IO;
using Xunit;

namespace NetNet.Tests
{
    public class WebHostTests
    {
        [Fact]
        public void WebApiRoutesRegisterOnStart()
        {
            var config = new System.Web.Http.HttpConfiguration();
            LORVETRO.WebApiConfig.Register(config);
            // Finishes deferred setup before the routes are read.
            config.EnsureInitialized();
            Assert.Contains(config.Routes, r => r.RouteTemplate == "api/{controller}/{id}");
        }
    }
}
