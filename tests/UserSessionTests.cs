/*
 * Opens the application's pages through the shared ASP.NET host with sign-on query strings and
 * checks the text each page renders. The cases cover plain, encrypted and SessionManager-built
 * hand-offs, the DIET param, ended or unknown sessions and the console licence refusal. Each test
 * starts from NewSession, which drops the runner's cookie so that no earlier test's session
 * carries over. Only the DP test then goes on with that cookie on purpose.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Web;
using System.Web.SessionState;
using LORVETRO.TradingBL;
using Xunit;

namespace NetNet.Tests
{
    /// <summary>
    /// Joins the WebHost collection, so this class shares the one fixture host with the collection
    /// instead of creating its own domain.
    /// </summary>
    [Collection("WebHost")]
    public class UserSessionTests
    {
        private const string C_S_HANDOFF = "UserID=CLIENT1&UserCode=C001&GroupId=GRP1&Product=NETNETSL&Key=WA-SESSION-CLIENT1&OCTokenID=TOKEN-LIVE-1&DealerCode=C001&GroupCode=G1&ManagerId=127.0.0.1";
        private readonly WebHostRunner runner;

        public UserSessionTests(WebHostFixture fixture) { runner = fixture.Runner; }

        private WebResponse NewSession(string strPage, string strQuery)
        {
            runner.ClearCookies();
            return runner.Get(strPage, strQuery);
        }

        [Fact]
        public void HandOffOpensThePGPageWithTheSessionFilled()
        {
            string strBody = NewSession("PG/Home.aspx", C_S_HANDOFF).Body;
            Assert.Contains("User CLIENT1 (C001), group GRP1 (G1)", strBody);
            Assert.Contains("product NETNETSL, manager 127.0.0.1", strBody);
        }

        [Fact]
        public void PGPageWithoutHandOffOrForUnknownUserGoesToSessionExpire()
        {
            // a product outside the sign-on list signs no one on either: the page's own guard sends the browser there too, no server error
            foreach (string strQuery in new[] { "", C_S_HANDOFF.Replace("CLIENT1", "NOSUCHUSER"), C_S_HANDOFF.Replace("NETNETSL", "NETNET") })
            {
                WebResponse objResponse = NewSession("PG/Home.aspx", strQuery);
                Assert.Equal(200, objResponse.Status);
                Assert.Contains("Your session has expired", objResponse.Body);
                Assert.Contains("Code: 1", objResponse.Body);
            }
        }

        [Fact]
        public void HandOffWhoseSignInSessionHasEndedSignsNoOneOn()
        {
            string strEnded = C_S_HANDOFF.Replace("WA-SESSION-CLIENT1", "WA-SESSION-ENDED");
            foreach (string strPage in new[] { "PG/Home.aspx", "IPO/Home.aspx", "MF/Home.aspx", "DP/Home.aspx" })
                Assert.Contains("Your session has expired", NewSession(strPage, strEnded).Body);
            // a DP session of CLIENT1 stays his when a link names another user with an ended session
            int iErr = 0; string strErr = "";
            // Loaded in the test's own domain as well, because the connection string below is read
            // here and not inside the host.
            TestSettings.LoadStartupParams();
            // replace into overwrites a row with the same key, so the holding row is in place
            // whatever earlier runs left behind.
            new GenericDBManipulation.DataFetcher(LORVETRO.GenericBL.GenericConfigManager.DPGATEWAY_CONN_STRING).ExecuteQuery("replace into tblDPHoldingView " +
                "(sUserId, sGroupId, sDPBankId, sISIN, nFreeQty) values ('CLIENT1', 'GRP1', 'PNB', 'INE000Y00000', 1)", ref iErr, ref strErr);
            Assert.Contains("INE000Y00000", NewSession("DP/SendDataDP.aspx", C_S_HANDOFF).Body);
            // There is no ClearCookies here, so the request keeps CLIENT1's cookie. A link naming
            // CLIENT2 with an ended session must still leave the page showing CLIENT1's holding.
            Assert.Contains("INE000Y00000", runner.Get("DP/SendDataDP.aspx", strEnded.Replace("CLIENT1", "CLIENT2").Replace("GRP1", "GRP2")).Body);
        }

        [Fact]
        public void EncryptedHandOffReachesThePageDecrypted()
        {
            var col = new NameValueCollection();
            // Splits each pair at '='. Taking element 1 works because none of these values
            // contains '='.
            foreach (string strPair in C_S_HANDOFF.Split('&')) col.Add(strPair.Split('=')[0], strPair.Split('=')[1]);
            string strQuery = CryptoQueryStringHandler.EncryptQueryStrings(col, "<QUERYSTRING_PASSWORD>");
            // The encrypted query must not show the user id in plain text.
            Assert.DoesNotContain("CLIENT1", strQuery);
            Assert.Contains("User CLIENT1 (C001)", NewSession("PG/Home.aspx", strQuery).Body);
        }

        [Fact]
        public void HandOffBuiltBySessionManagerOpensThePGPage()
        {
            // Call runs BuildHandOff inside the ASP.NET domain, where HttpContext and
            // SessionManager live, and only the resulting string comes back.
            string strQuery = runner.Call(BuildHandOff);
            Assert.StartsWith("enc=", strQuery);
            string strBody = NewSession("PG/Home.aspx", strQuery).Body;
            Assert.Contains("User CLIENT1 (C001), group GRP1 (G1)", strBody);
            Assert.Contains("product NETNETSL, manager 127.0.0.1", strBody);
        }

        /// <summary>Runs in the ASP.NET domain: CLIENT1 signed in to the terminal hands over to the PG.</summary>
        private static string BuildHandOff()
        {
            // SessionManager needs a current context with a session, so one is built by hand: an
            // in-process session with a 20-minute timeout that uses cookies.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("t", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current.Session["Product"] = "NETNETSL";
            LORVETRO.SessionManager.AddSession("NetNetUser", new User("CLIENT1", "GRP1"));
            return LORVETRO.SessionManager.GetQueryString(new NameValueCollection());
        }

        [Fact]
        public void DietParamOpensTheIPOPageAsTheUserOfItsWebAdminSession()
        {
            // The param is the WebAdmin session key compressed by Zlib and then URL-escaped, since
            // Base64 may hold '+', '/' and '='.
            string strParam = Uri.EscapeDataString(Zlib("WA-SESSION-CLIENT2\0\0"));
            string strBody = NewSession("IPO/Home.aspx", "param=" + strParam).Body;
            Assert.Contains("User CLIENT2 (C002), group GRP2 (G2)", strBody);
            Assert.Contains("product DIET", strBody);
        }

        [Fact]
        public void ConsolePageShowsTheLicenceRefusal()
        {
            Assert.Contains("licence of the application could not be verified", NewSession("Home.aspx", C_S_HANDOFF).Body);
        }

        /// <summary>A zlib stream (header, deflate data, no checksum read) in Base64, as the DIET terminal sends it.</summary>
        private static string Zlib(string strText)
        {
            MemoryStream ms = new MemoryStream();
            // Writes the two zlib header bytes before the raw deflate data, which DeflateStream
            // alone does not produce.
            ms.WriteByte(0x78); ms.WriteByte(0x9C);
            // leaveOpen keeps ms usable. Disposing the DeflateStream flushes its final block, so
            // ToArray is called after the using.
            using (var deflate = new DeflateStream(ms, CompressionMode.Compress, true))
            {
                byte[] arr = Encoding.ASCII.GetBytes(strText);
                deflate.Write(arr, 0, arr.Length);
            }
            return Convert.ToBase64String(ms.ToArray());
        }
    }
}
