/*
 * Requests the IPO pages through the shared web host as a user handed over from the main site;
 * Page prefixes the hand-off values to every query string. The tests cover IPO login outcomes, an
 * issue list filtered by type and date range, and the application form. The form redirects to the
 * login page until an IPO login has been made in the same cookie session.
 */
using Xunit;

namespace NetNet.Tests
{
    /// <summary>IPO pages of a NetNet user handed over from the main site.</summary>
    [Collection("WebHost")]
    public class IPOTests
    {
        /// <summary>
        /// The trailing &amp; lets Page append further parameters directly.
        /// </summary>
        private const string C_S_HANDOFF = "UserID=CLIENT1&UserCode=C001&GroupId=GRP1&GroupCode=G1&Product=NETNETSL&Key=WA-SESSION-CLIENT1&";
        private readonly WebHostRunner runner;

        public IPOTests(WebHostFixture fixture)
        {
            runner = fixture.Runner;
            // xUnit builds a new instance per test, so cookies are cleared before each test and no
            // IPO login carries over from another.
            runner.ClearCookies();
        }

        private string Page(string strPage, string strQuery)
        {
            return runner.Get("IPO/" + strPage, C_S_HANDOFF + strQuery).Body;
        }

        [Fact]
        public void LoginWithRightAndWrongPasswordAndInactiveBranch()
        {
            Page("IPOList.aspx", "");
            Assert.Contains("Invalid Password", Page("IPOLogin.aspx", "IPOUserId=CLIENT1&Password=wrong"));
            // ipo%40123 is the URL-encoded form of ipo@123, the password that succeeds for CLIENT1
            // below.
            Assert.Contains("Branch is not active", Page("IPOLogin.aspx", "IPOUserId=CLIENT2&Password=ipo%40123"));
            Assert.Contains("not a NetNet User", Page("IPOLogin.aspx", "IPOUserId=IPOADMIN&Password=ipo%40123"));
            Assert.Contains("Welcome CLIENT1", Page("IPOLogin.aspx", "IPOUserId=CLIENT1&Password=ipo%40123"));
        }

        [Fact]
        public void ListsTheIPOsOfADateRange()
        {
            string strBody = Page("IPOList.aspx", "Type=2&FromDate=01/03/2024&ToDate=31/03/2024");
            Assert.Contains("Lorvetro Securities Ltd", strBody);
            // The pattern requires the first issue name to appear before the second in the page.
            Assert.Matches("Sahyadri Power Ltd.*Konkan Foods Ltd", strBody);
            Assert.DoesNotContain("Deccan Rail OFS", strBody);
            Assert.Contains("2 issue(s)", strBody);
        }

        [Fact]
        public void ApplicationFormShowsTheClientsDPNumbersAfterIPOLogin()
        {
            // With no IPO login yet in this cookie session, the application page answers with a
            // redirect whose Location names IPOLogin.aspx.
            Assert.Contains("IPOLogin.aspx", runner.Get("IPO/IPOApplication.aspx", C_S_HANDOFF + "IPONo=4").Location);
            Page("IPOLogin.aspx", "IPOUserId=CLIENT1&Password=ipo%40123");
            string strBody = Page("IPOApplication.aspx", "IPONo=4&ClientCode=C001&ClientName=Asha");
            Assert.Matches("Category: Individual.*Default DP: 12010900 1201090000012345.*DP account: 12010900 1201090000012345.*DP account: IN300214 10293847", strBody);
            Assert.Contains("Discount Rs (retail/HNI/QIB): 10/0/0", strBody);
        }
    }
}
