/*
 * Drives the console's ASP.NET pages through a host created in its own application domain, then
 * checks the HTML they render and the rows and queue messages they leave. ConsoleHostFixture
 * builds that host once for the class. It copies the test assembly into the web bin folder, loads
 * the startup parameters, captures the page served while the licence is refused, then calls
 * LicencePassed. ConsolePageTests opens each page as a fresh browser through Open and checks
 * database state through Sql. ConsoleHostRunner's helpers call CacheManager and LogWriter inside
 * the host's domain. UtilityTests checks Utility's price, segment and time conversions on their
 * own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Messaging;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Hosting;
using System.Web.UI.WebControls;
using LORVETRO.GenericBL;
using LORVETRO.iNetNet;
using Xunit;

namespace NetNet.Tests
{
    /// <summary>
    /// The console's own ASP.NET host. Its pages refuse while no licence passes; once the application has started (and
    /// its licence check refused), the fixture puts the domain in the state a passed licence leaves: the startup
    /// parameters loaded and neither the licence nor the startup flag raised.
    /// </summary>
    public class ConsoleHostRunner : WebHostRunner
    {
        /// <summary>
        /// Runs in the host's domain after the refusal has been captured; both flags are cleared
        /// before the parameters are reloaded from strConPath.
        /// </summary>
        public void LicencePassed(string strConPath)
        {
            GenericMethods.LicenseFlag = 0;
            GenericMethods.StartUpFlag = 0;
            LoadStartupParameters(strConPath);
        }

        /// <summary>The text of an error code as CacheManager's reader of the eDIS or pledge file caches it.</summary>
        public string ErrorText(bool bPledge, string strCode)
        {
            // CacheManager is called here outside any real request, so a current HttpContext is
            // built from a SimpleWorkerRequest writing to TextWriter.Null. The cached dictionary
            // is then read back from HttpRuntime.Cache, and a code that is not in it throws
            // KeyNotFoundException.
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("MarketStatus.aspx", "", TextWriter.Null));
            if (bPledge) CacheManager.ReadPledgeErrorCode(); else CacheManager.ReadEDISErrorCode();
            return ((Dictionary<string, string>)HttpRuntime.Cache[bPledge ? "PledgeErrorCodes" : "EDISErrorCodes"])[strCode];
        }

        /// <summary>The codes (first column) of a master that CacheManager filters by a parent code.</summary>
        public string MasterCodes(string strMaster, string strCode)
        {
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("MarketStatus.aspx", "", TextWriter.Null));
            // Any name other than City, StateForCity or VTSState falls to the VTS city master,
            // which is how the test's VTSCity reaches it.
            DataTable dt = strMaster == "City" ? CacheManager.GetCityMasterFromCache(strCode) : strMaster == "StateForCity" ? CacheManager.GetStateForCityFromCache(strCode)
                : strMaster == "VTSState" ? CacheManager.GetStateMasterForVTSFromCache(strCode) : CacheManager.GetCityMasterForVTSFromCache(strCode);
            List<string> lstCodes = new List<string>();
            // Only the first column of each row is kept, joined with commas, so an empty table
            // gives an empty string.
            foreach (DataRow dr in dt.Rows) lstCodes.Add(Convert.ToString(dr[0]));
            return string.Join(",", lstCodes);
        }

        /// <summary>Logs the tag through LogWriter from many threads at once; the number of the log's entries with it.</summary>
        public int LogEntries(string strTag, int intCount)
        {
            // Parallel.For writes intCount entries at the same time, all with the same tag and
            // with user names U0, U1 and so on.
            System.Threading.Tasks.Parallel.For(0, intCount, i => LORVETRO.LogWriter.WriteServiceLog("ConsoleTests", "Log", strTag, "U" + i));
            string strPath = ConfigManager.CONST_STR_LOG.Trim() + "\\" + DateTime.Now.ToString("yyyyMMdd") + ".txt";
            // The log is today's yyyyMMdd file under CONST_STR_LOG, opened with
            // FileShare.ReadWrite so it can be read while a writer still holds it. The tag is used
            // as the regex pattern; the test's T plus a hex GUID has no special characters and is
            // new each run, so only this run's entries count.
            using (StreamReader sr = new StreamReader(new FileStream(strPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return Regex.Matches(sr.ReadToEnd(), strTag).Count;
        }
    }

    /// <summary>
    /// Through IClassFixture, xUnit creates one instance for ConsolePageTests and shares its runner
    /// and captured refusal with every test of that class.
    /// </summary>
    public class ConsoleHostFixture
    {
        public readonly ConsoleHostRunner Runner;
        public readonly string LicenceRefusal;

        public ConsoleHostFixture()
        {
            // Selects the RabbitMQ provider for Mono's System.Messaging before anything in this
            // process opens a queue.
            Environment.SetEnvironmentVariable("MONO_MESSAGING_PROVIDER", "Mono.Messaging.RabbitMQ.RabbitMQMessagingProvider,Mono.Messaging.RabbitMQ");
            TestSettings.LoadStartupParams();
            string strAssembly = typeof(ConsoleHostRunner).Assembly.Location;
            // CreateApplicationHost loads ConsoleHostRunner into a new domain rooted at the web
            // folder, which resolves assemblies from its bin folder, so the test assembly is
            // copied there first, overwriting any older copy.
            File.Copy(strAssembly, Path.Combine(TestSettings.WebFolder, "bin", Path.GetFileName(strAssembly)), true);
            string strConPath = Path.Combine(TestSettings.WebFolder, "SingleConStrings.DAT");
            // Calls on the returned runner run in the host's domain.
            Runner = (ConsoleHostRunner)ApplicationHost.CreateApplicationHost(typeof(ConsoleHostRunner), "/", TestSettings.WebFolder);
            Runner.LoadStartupParameters(strConPath);
            // The page is requested before LicencePassed, so its body holds the licence refusal
            // that the market-status test checks; calling LicencePassed first would lose that
            // text.
            LicenceRefusal = Runner.Get("MarketStatus.aspx", ConsolePageTests.C_S_HANDOFF).Body;
            Runner.LicencePassed(strConPath);
        }
    }

    /// <summary>
    /// Being in the WebHost collection, these tests run one after another with the other classes of
    /// that collection, never in parallel with them.
    /// </summary>
    [Collection("WebHost")]
    public class ConsolePageTests : IClassFixture<ConsoleHostFixture>
    {
        /// <summary>
        /// CLIENT14's hand-off, with its web-admin session in Key and its live token in OCTokenID;
        /// tests replace the Key value to try an ended session.
        /// </summary>
        public const string C_S_HANDOFF = "UserID=CLIENT14&UserCode=C014&GroupId=GRP1&Product=NETNETSL&Key=WA-SESSION-CLIENT14&OCTokenID=TOKEN-LIVE-14&DealerCode=C014&GroupCode=G1&ManagerId=127.0.0.1";
        private readonly ConsoleHostFixture fixture;
        /// <summary>
        /// Connection strings and the queue path the tests check come from CLIENT14's details in
        /// GRP1.
        /// </summary>
        private readonly iNetNetAUTH.UserInfo objUserInfo = new iNetNetAUTH.UserInfo().GetUserDetails("CLIENT14", "GRP1");

        /// <summary>
        /// Runs before every test, as xUnit makes a new instance per test.
        /// </summary>
        public ConsolePageTests(ConsoleHostFixture fixture)
        {
            this.fixture = fixture;
            // the hand-off's Key is CLIENT14's sign-in session, which the logout test ends
            Sql(GenericConfigManager.WEBADMIN_CONN_STRING, "UPDATE tbl_UserMaster SET sSessionId = 'WA-SESSION-CLIENT14' WHERE sUserId = 'CLIENT14'");
        }

        /// <summary>A new browser session opening the page (a POST when strForm is given).</summary>
        private string Open(string strPage, string strQuery = C_S_HANDOFF, string strForm = null, string strUserAgent = null)
        {
            // Clearing cookies drops the ASP.NET session of the previous call, so every Open acts
            // as a new browser with the given user agent.
            fixture.Runner.ClearCookies();
            fixture.Runner.UserAgent = strUserAgent;
            return fixture.Runner.Send(strPage, strQuery, null, strForm).Body;
        }

        private static object Sql(string strConString, string strSql)
        {
            int iErr = 0; string strMsg = "";
            // ExecuteScalar reports failure through iErr and strMsg, so the assertion turns a
            // non-zero code into a failed test carrying the message.
            object objValue = new GenericDBManipulation.DataFetcher(strConString).ExecuteScalar(strSql, ref iErr, ref strMsg);
            Assert.True(iErr == 0, strMsg);
            return objValue;
        }

        [Fact]
        public void MarketStatusMapsEachSegmentsRowsToOpenCloseOrAMO()
        {
            Assert.Contains("licence of the application could not be verified", fixture.LicenceRefusal);
            string strBody = Open("MarketStatus.aspx");
            // Text of the second cell of segment n's row, id trSeg{n}c2; a missing row gives an
            // empty string, since Groups[1].Value of a failed Match is empty.
            Func<int, string> fnStatus = intSeg => Regex.Match(strBody, "id=\"trSeg" + intSeg + "c2\"[^>]*>([^<]*)<").Groups[1].Value;
            Assert.Equal("Open", fnStatus(1));      // normal market open, AMO closed
            Assert.Equal("AMO", fnStatus(8));       // normal market closed, AMO open
            Assert.Equal("Close", fnStatus(64));
            Assert.Equal("Close", fnStatus(1024));  // an AMO row only, closed
            Assert.Equal("Open", fnStatus(16));     // MCX is always shown open
            Assert.Equal("-", fnStatus(256));       // no rows
            // Each index is its name and three figures separated by |, with ~ between indices.
            Assert.Contains("NIFTY 50|22450.35|150.25|0.67~NIFTY BANK|48120.00|0.00|0.00~SENSEX|73890.60|-119.65|-0.16", strBody);
        }

        [Fact]
        public void HandOffOfAnEndedSessionSignsNoOneOn()
        {
            // Only the Key changes, so the live token alone does not sign the user on.
            Assert.Contains("Your session has expired", Open("MarketStatus.aspx", C_S_HANDOFF.Replace("WA-SESSION-CLIENT14", "WA-SESSION-ENDED")));
            // a tablet goes to the tablet's session-expired page
            Assert.Contains("Code: 2", Open("MarketWatch.aspx", C_S_HANDOFF.Replace("WA-SESSION-CLIENT14", "WA-SESSION-ENDED"), null, "Mozilla/5.0 (iPad; CPU OS 17_0 like Mac OS X)"));
        }

        [Fact]
        public void LogoutPutsTheLogOffMessageOnTheUsersQueueAndClearsItsSessions()
        {
            // Puts a live session in each of the three stores the logout must clear: web admin,
            // the OC profile database and the IPO session table, where REPLACE INTO keeps one row
            // for CLIENT14.
            Sql(GenericConfigManager.WEBADMIN_CONN_STRING, "UPDATE tbl_UserMaster SET sSessionId = 'WA-SESSION-CLIENT14' WHERE sUserId = 'CLIENT14'");
            Sql(objUserInfo.OCProfileDBConString, "UPDATE tbl_RetailUserMaster SET SessionId = 'TOKEN-LIVE-14' WHERE UserId = 'CLIENT14'");
            Sql(objUserInfo.EIPOConString, "REPLACE INTO tbl_SessionMaster VALUES ('CLIENT14', 'IPO-SESSION-14', NOW())");

            Assert.Contains("User CLIENT14 has been logged out.", Open("CommonFunctions.aspx"));
            List<string> lstMessages = new List<string>();
            // Drains the user's queue: each Receive waits up to 500 ms, and the
            // MessageQueueException of the timeout ends the loop; each body stream is rewound
            // before being read as ASCII.
            MessageQueue mq = new MessageQueue(objUserInfo.OCMsmqpath);
            try
            {
                while (true)
                {
                    Stream body = mq.Receive(TimeSpan.FromMilliseconds(500)).BodyStream;
                    body.Position = 0;
                    lstMessages.Add(new StreamReader(body, Encoding.ASCII).ReadToEnd());
                }
            }
            catch (MessageQueueException) { }
            // Assert.Contains on a list needs an equal element, so the logoff message must be
            // exactly this text.
            Assert.Contains("|64=108|4=TOKEN-LIVE-14|1=", lstMessages);
            Assert.Equal("", Sql(GenericConfigManager.WEBADMIN_CONN_STRING, "SELECT sSessionId FROM tbl_UserMaster WHERE sUserId = 'CLIENT14'"));
            Assert.Equal("", Sql(objUserInfo.OCProfileDBConString, "SELECT SessionId FROM tbl_RetailUserMaster WHERE UserId = 'CLIENT14'"));
            // The scalar is compared as an object, so the expected value must be of the type
            // returned for COUNT(*), a long.
            Assert.Equal(0L, Sql(objUserInfo.EIPOConString, "SELECT COUNT(*) FROM tbl_SessionMaster WHERE sUserId = 'CLIENT14'"));
            // the ASP.NET session is abandoned: the same browser's next page has no user
            Assert.Contains("Your session has expired", fixture.Runner.Get("MarketStatus.aspx", "").Body);
        }

        [Fact]
        public void GeneratedPasswordIsStoredEncodedInWebAdminAndTypedOnesFollowThePolicy()
        {
            // Reads the stored value again on each call, so the same lambda checks it after every
            // post.
            Func<object> fnStored = () => Sql(GenericConfigManager.WEBADMIN_CONN_STRING, "SELECT sPassword FROM tbl_UserMaster WHERE sUserId = 'CLIENT14'");
            // Posting btnGenerate shows the new password in spnPassword; it must be eight letters
            // and digits with at least one of each, and web admin must hold CommonMethods.Encode
            // of it with 7.
            string strPassword = Regex.Match(Open("ChangePassword.aspx", C_S_HANDOFF, "btnGenerate=Generate"), "<span id='spnPassword'>([^<]*)</span>").Groups[1].Value;
            Assert.Matches("^(?=.*[0-9])(?=.*[a-zA-Z])[a-zA-Z0-9]{8}$", strPassword);
            Assert.Equal(CommonMethods.Encode(strPassword, 7), fnStored());

            // A mismatched confirmation and an all-letter password are both refused, and the
            // stored value stays the generated one until a valid change.
            Assert.Contains("do not match", Open("ChangePassword.aspx", C_S_HANDOFF, "txtNewPassword=abc12345&txtConfirmPassword=abc12346"));
            Assert.Contains("at least one of each", Open("ChangePassword.aspx", C_S_HANDOFF, "txtNewPassword=abcdefgh&txtConfirmPassword=abcdefgh"));
            Assert.Equal(CommonMethods.Encode(strPassword, 7), fnStored());
            Assert.Contains("has been changed", Open("ChangePassword.aspx", C_S_HANDOFF, "txtNewPassword=abc12345&txtConfirmPassword=abc12345"));
            Assert.Equal(CommonMethods.Encode("abc12345", 7), fnStored());
        }

        [Fact]
        public void LogEntriesOfConcurrentRequestsAreAllWritten()
        {
            Assert.Equal(200, fixture.Runner.LogEntries("T" + Guid.NewGuid().ToString("N"), 200));
        }

        [Fact]
        public void MarketWatchRendersBuySellActionsOnDesktopLinksOnMobileAndAMenuOnTablet()
        {
            // The desktop page renders both action calls, the 1010.00 price and a value listing
            // segment|token for both scrips joined by ~.
            string strDesktop = Open("MarketWatch.aspx");
            Assert.Contains("SetBuySell(C_V_ORDER_BUY)", strDesktop);
            Assert.Contains("SetBuySell(C_V_ORDER_SELL)", strDesktop);
            Assert.Contains(">1010.00<", strDesktop);
            Assert.Contains("value=\"1|2885~3|500325\"", strDesktop);

            // On a phone the actions become links to Mobile pages carrying segment and token.
            string strMobile = Open("MarketWatch.aspx", C_S_HANDOFF, null, "Mozilla/5.0 (iPhone; CPU iPhone OS 17_0 like Mac OS X) Mobile/15E148");
            Assert.DoesNotContain("SetBuySell", strMobile);
            Assert.Contains("Mobile/OrderEntry.aspx?Side=Buy&amp;MktSegId=1&amp;Token=2885", strMobile);
            // the user may trade NSE cash only: the BSE scrip keeps its depth link but has no buy or sell link
            Assert.Contains("Mobile/BestFive.aspx?MktSegId=3&amp;Token=500325", strMobile);
            Assert.DoesNotContain("MktSegId=3&amp;Token=500325&amp;Qty", strMobile);
            // a tablet opens the actions from a pop-up menu per scrip
            Assert.Contains("OpenPopupMenu(&#39;1&#39;,&#39;2885&#39;)", Open("MarketWatch.aspx", C_S_HANDOFF, null, "Mozilla/5.0 (iPad; CPU OS 17_0 like Mac OS X)"));

            // the option type follows the strike on a phone and a tablet
            Sql(objUserInfo.OCProfileDBConString, "INSERT IGNORE INTO tbl_MWProfile (sUserId, sProfileName, nSequence) VALUES ('CLIENT14', 'OPTIONS', 2)");
            // INSERT IGNORE skips rows that already exist, so a second run does not fail; the
            // cross join with the derived table adds tokens 40001 and 40002 to the OPTIONS
            // profile, with nToken − 40000 giving 1 and 2.
            Sql(objUserInfo.OCProfileDBConString, "INSERT IGNORE INTO tbl_MWProfileScrip SELECT nProfileId, nToken - 40000, 2, nToken FROM tbl_MWProfile, "
                + "(SELECT 40001 AS nToken UNION SELECT 40002) t WHERE sUserId = 'CLIENT14' AND sProfileName = 'OPTIONS'");
            string strOptions = C_S_HANDOFF + "&Profile=OPTIONS";
            strMobile = Open("MarketWatch.aspx", strOptions, null, "Mozilla/5.0 (iPhone; CPU iPhone OS 17_0 like Mac OS X) Mobile/15E148");
            // The phone writes the expiry as 26122024 and the tablet as 26DEC2024, each followed
            // by strike and option type.
            Assert.Contains("NSE  NIFTY 26122024 24000.00  CE", strMobile);
            Assert.Contains("NSE  NIFTY 26122024 24000.00  PE", strMobile);
            string strTablet = Open("MarketWatch.aspx", strOptions, null, "Mozilla/5.0 (iPad; CPU OS 17_0 like Mac OS X)");
            Assert.Contains("NIFTY 26DEC2024 24000.00  CE", strTablet);
            Assert.Contains("NIFTY 26DEC2024 24000.00  PE", strTablet);

            // a grid configured with column 199 binds its rows (the column's cell stays empty)
            DataTable dtScrips = new DataTable();
            foreach (string strColumn in new[] { "MktSegId", "7", "ISIN", "AssetToken" }) dtScrips.Columns.Add(strColumn);
            dtScrips.Rows.Add("1", "2885", "INE002A01018", "2885");
            // The grid is bound outside any page, with the template for column 199 given the same
            // table; the bound row's ID is built from the segment and the column 7 value, giving
            // |1|2885|.
            GridView gvGrid = new GridView { AutoGenerateColumns = false, DataSource = dtScrips };
            gvGrid.Columns.Add(new TemplateField { ItemTemplate = new LORVETRO.DynamicGridViewURLTemplate(
                new LORVETRO.ColumnAttributes { strColId = "199" }, DataControlRowType.DataRow, false, dtScrips, false) });
            gvGrid.DataBind();
            Assert.Equal("|1|2885|", gvGrid.Rows[0].ID);
        }

        [Fact]
        public void ManagersSeeTheirMappedUsersOthersTheUserListCachedOnce()
        {
            // Entries read user|group|code|1: MANAGER1's list has CLIENT14 but not CLIENT2, and
            // GADMIN1 of GRP2 sees CLIENT2 but not CLIENT14.
            string strManager = Open("MappedUsers.aspx", "UserID=MANAGER1&GroupId=GRP1&Product=NETNETSL&Key=WA-SESSION-MANAGER1");
            Assert.Contains("CLIENT14|GRP1|C014|1", strManager);
            Assert.DoesNotContain("CLIENT2|", strManager);
            Sql(GenericConfigManager.WEBADMIN_CONN_STRING, "UPDATE tbl_UserMaster SET sSessionId = 'WA-SESSION-GADMIN1' WHERE sUserId = 'GADMIN1'");
            string strGroupAdmin = Open("MappedUsers.aspx", "UserID=GADMIN1&GroupId=GRP2&Product=NETNETSL&Key=WA-SESSION-GADMIN1");
            Assert.Contains("CLIENT2|GRP2|C002|1", strGroupAdmin);
            Assert.DoesNotContain("CLIENT14|", strGroupAdmin);

            // A client's hand-off shows the user list; CLIENT15, inserted after that first load,
            // is absent from the next open, and the finally block deletes the row again.
            Assert.Contains("CLIENT14|GRP1|C014|1", Open("MappedUsers.aspx"));
            Sql(GenericConfigManager.WEBADMIN_CONN_STRING, "INSERT INTO tbl_UserMaster (sUserId, sGroupId, sUserCode, nCategory, nStatus) VALUES ('CLIENT15', 'GRP1', 'C015', 4, 1)");
            try
            {
                Assert.DoesNotContain("CLIENT15", Open("MappedUsers.aspx"));
            }
            finally
            {
                Sql(GenericConfigManager.WEBADMIN_CONN_STRING, "DELETE FROM tbl_UserMaster WHERE sUserId = 'CLIENT15'");
            }
            // ErrorText reads the eDIS file when its flag is false and the pledge file when it is
            // true.
            Assert.Equal("Quantity exceeds the free balance", fixture.Runner.ErrorText(false, "EDIS003"));
            Assert.Equal("ISIN is not approved for pledge", fixture.Runner.ErrorText(true, "PLG003"));
            Assert.Equal("Request expired, please authorise again", fixture.Runner.ErrorText(false, "EDIS006"));
            Assert.Equal("Pledge request rejected by the depository, please try again", fixture.Runner.ErrorText(true, "PLG005"));

            // the filtered masters load what is not cached yet; a code with no rows gives an empty table
            Assert.Equal("BLR,OTH", fixture.Runner.MasterCodes("City", "KA"));
            Assert.Equal("", fixture.Runner.MasterCodes("StateForCity", "NOSUCH"));
            Assert.Equal("MH,OT", fixture.Runner.MasterCodes("VTSState", "IN"));
            Assert.Equal("DXB,OTH", fixture.Runner.MasterCodes("VTSCity", "DU"));
        }
    }

    public class UtilityTests
    {
        [Fact]
        public void PriceAndSegmentConversions()
        {
            // Segment 16 maps to 4096 and back, from both a string and an int, and the mapped id
            // is named MCXSX.
            Assert.Equal("4096", Utility.ConvertToMappedSegmentId("16"));
            Assert.Equal(16, Utility.ConvertFromMappedSegmentIdToNormal(4096));
            Assert.Equal(4096, Utility.GetMappedMarketSegmentId(16));
            Assert.Equal("MCXSX", Utility.GetMappedExchangeName(Utility.ConvertToMappedSegmentId("16")));
            // ConvertToRe divides by 100: −11965 gives −119.65; a negative value becomes empty
            // with true and 0.00 with false.
            Assert.Equal("-119.65", Utility.ConvertToRe("-11965"));
            Assert.Equal("", Utility.ConvertToRe("-5", true));
            Assert.Equal("0.00", Utility.ConvertToRe("-5", false));
            // Segment 1024 gives four decimals, 1025 / 10000 = 0.1025, while segment 1 with
            // locator 100 gives 1025 / 100 = 10.25.
            Assert.Equal("0.1025", Utility.ConvertToRe("1025", true, 1024, "0"));   // currency: four decimals
            Assert.Equal("10.25", Utility.ConvertToRe("1025", true, 1, "100"));
            // ConvertToPs multiplies by 100 (101.50 gives 10150), or by 10000 with locator 0
            // (1015000).
            Assert.Equal("10150", Utility.ConvertToPs("101.50"));
            Assert.Equal("1015000", Utility.ConvertToPs("101.50", "0"));
            Assert.Equal("1.2345", Utility.ConvertToRe("12345", 12, "10000"));     // currency segment 12 keeps its locator
            // 13:00 on 01/01/1980 gives 13 × 3600 = 46800 seconds.
            Assert.Equal("46800", Utility.ConvertToSecondswithTime("01/01/1980 13:00:00"));
        }
    }
}
