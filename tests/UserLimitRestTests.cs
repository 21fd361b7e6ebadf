/*
 * Drives the UpdateUserLimit endpoint entirely in memory. Each call builds a Web API configuration
 * and routes an HttpClient straight into an HttpServer over it. It then posts a jData string
 * wrapped in a JSON body and parses the JSON reply. The tests check ResponseStatus and then either
 * the returned user row or the failure text.
 */
using System.Net.Http;
using System.Text;
using System.Web.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace NetNet.Tests
{
    /// <summary>POST /API/NetNet/UpdateUserLimit through the Web API routes that Global.asax registers.</summary>
    public class UserLimitRestTests
    {
        /// <summary>
        /// Each test gets a fresh instance, so the startup parameters are loaded again before every
        /// test.
        /// </summary>
        public UserLimitRestTests() { TestSettings.LoadStartupParams(); }

        private static JObject Post(string strJData)
        {
            var config = new HttpConfiguration();
            LORVETRO.WebApiConfig.Register(config);
            using (var client = new HttpClient(new HttpServer(config)))
            {
                // The body nests jData under parameters, for example
                // {"parameters":{"jData":"4=TOKEN-LIVE-1|91=25000"}}.
                string strBody = new JObject { ["parameters"] = new JObject { ["jData"] = strJData } }.ToString();
                HttpResponseMessage res = client.PostAsync("http://127.0.0.1/API/NetNet/UpdateUserLimit", new StringContent(strBody, Encoding.UTF8, "application/json")).Result;
                return JObject.Parse(res.Content.ReadAsStringAsync().Result);
            }
        }

        [Fact]
        public void SetsTheLimitOfTheTokensUser()
        {
            JObject json = Post("4=TOKEN-LIVE-1|91=25000");
            Assert.True((bool)json["ResponseStatus"]);
            // The limit 25000 that was sent comes back as the string 25000.00, with two decimals.
            Assert.Equal(new JObject { ["sUserId"] = "CLIENT1", ["sGroupId"] = "GRP1", ["nLimit"] = "25000.00" }, json["ResponseDictList"][0]);
        }

        [Theory]
        [InlineData("4=TOKEN-LIVE-1|91=-5", "Invalid limit")]
        [InlineData("4=TOKEN-LIVE-1", "Invalid limit")]
        [InlineData("4=NO-SUCH-TOKEN|91=100", "Session expired")]
        public void BadBodyIsAnsweredWithTheFailureResponse(string strJData, string strMessage)
        {
            JObject json = Post(strJData);
            Assert.False((bool)json["ResponseStatus"]);
            Assert.Equal(strMessage, (string)json["ResponseString"]);
        }
    }
}
