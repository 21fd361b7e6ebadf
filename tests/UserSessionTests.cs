using System.Collections.Specialized;
using LORVETRO.TradingBL;
using Xunit;

namespace NetNet.Tests
{
    [Collection("WebHost")]
    public class UserSessionTests
    {
        private readonly WebHostRunner runner;

        public UserSessionTests(WebHostFixture fixture) { runner = fixture.Runner; }

        [Fact]
        public void EncryptedQueryStringReachesThePageDecrypted()
        {
            var col = new NameValueCollection { { "SessionExpired", "7" } };
            string strQuery = CryptoQueryStringHandler.EncryptQueryStrings(col, "<QUERYSTRING_PASSWORD>");
            Assert.StartsWith("enc=", strQuery);
            var res = runner.Get("SessionExpire.aspx", strQuery);
            Assert.Contains("Code: 7", res.Body);
        }
    }
}
