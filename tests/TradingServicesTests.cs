/*
 * Checks session validation, chart bars, contract codes and the manager's clock through the
 * terminal services, makes one SOAP call through the shared web host, and reads RSS and Atom feeds
 * served by local HttpListeners through NetNetWCF.GetFeed. The constructor moves CLIENT2's session
 * time a day back and sets every other user's to now, so in each test TOKEN-OLD-2 is expired and
 * TOKEN-LIVE-1 is live. Every service must answer an expired or unknown token with a failed
 * status.
 */
using System;
using System.Data;
using System.Globalization;
using LORVETRO.Constant;
using Microsoft.Practices.EnterpriseLibrary.Data;
using NetNetSL.Web;
using WEBBL;
using Xunit;

namespace NetNet.Tests
{
    /// <summary>The session, chart and server-time jobs of the terminal services, behind the licence check.</summary>
    [Collection("WebHost")]
    public class TradingServicesTests
    {
        private const string C_LIVE = "TOKEN-LIVE-1", C_EXPIRED = "TOKEN-OLD-2";
        private readonly WebHostFixture host;

        public TradingServicesTests(WebHostFixture host)
        {
            // The fixture is kept only for its runner, which
            // SoapCallThroughTheHostIsAnsweredByTheService uses.
            this.host = host;
            TestSettings.LoadStartupParams();
            // the seed's live session was used just now, the expired one a day ago
            DatabaseFactory.CreateDatabase(GenericMethods.GetSITemplateObject("DEFAULT").OCProfileDBConString, true).ExecuteNonQuery(CommandType.Text,
                "update tbl_RetailUserMaster set dtSessionTime = case UserId when 'CLIENT2' then NOW() - INTERVAL 1 DAY else NOW() end");
        }

        [Fact]
        public void OnlyALiveTokenIsAValidSession()
        {
            var check = new NetNetSLSessionCheck();
            Assert.True(check.CheckSession(C_LIVE, "DEFAULT"));
            Assert.False(check.CheckSession(C_EXPIRED, "DEFAULT"));
            Assert.False(check.CheckSession("NO-SUCH-TOKEN", "DEFAULT"));
            // A live token still fails under a template that does not exist, so the check depends
            // on both token and template.
            Assert.False(check.CheckSession(C_LIVE, "NO-SUCH-TEMPLATE"));

            // as TradingWCF.CheckSession asks
            var live = DataFetcher.CheckSession(C_LIVE, "DEFAULT", false, Constants.RequestProduct.SL, "T1");
            Assert.True(live.ResponseStatus);
            // On success, the response string is the session's user id.
            Assert.Equal("CLIENT1", live.ResponseString);
            var expired = DataFetcher.CheckSession(C_EXPIRED, "DEFAULT", false, Constants.RequestProduct.SL, "T1");
            Assert.False(expired.ResponseStatus);
            Assert.Equal(DataFetcher.C_S_INVALID_SESSION, expired.ResponseString);
        }

        [Fact]
        public void ChartBarsAggregateThePriceHistoryByInterval()
        {
            var chart = new ChartWCF();
            var fiveMinutes = chart.GetChartData(new ChartDataParameters { MarketSegmentId = 1, Token = 2885, Interval = 5 }, C_LIVE, "T1", "DEFAULT");
            Assert.True(fiveMinutes.ResponseStatus);
            // Five-minute bars over the seeded history give two bars, oldest first.
            Assert.Equal(2, fiveMinutes.ResponseDictList.Count);
            var first = fiveMinutes.ResponseDictList[0];
            // Prices have two decimals and volume is a whole number; the first bar opens at 1000
            // and closes at 1005 with a volume of 1500.
            Assert.Equal(new[] { "2024-12-02 09:15:00", "1000.00", "1006.00", "999.00", "1005.00", "1500" },
                new[] { first["dtBarTime"], first["nOpen"], first["nHigh"], first["nLow"], first["nClose"], first["nVolume"] });

            // a daily bar of the other exchange's scrip from 09:20 on
            var daily = chart.GetChartData(new ChartDataParameters { MarketSegmentId = 3, Token = 500325, Interval = 1440, FromDate = "2024-12-02 09:20:00" }, C_LIVE, "T1", "DEFAULT");
            Assert.Single(daily.ResponseDictList);
            // Starting at 09:20 leaves out earlier ticks, so the single daily bar opens at
            // 1005.50.
            Assert.Equal("1005.50", daily.ResponseDictList[0]["nOpen"]);
            Assert.Equal("4000", daily.ResponseDictList[0]["nVolume"]);

            // The same request that succeeded above fails with the expired token.
            var refused = chart.GetChartData(new ChartDataParameters { MarketSegmentId = 1, Token = 2885, Interval = 5 }, C_EXPIRED, "T1", "DEFAULT");
            Assert.False(refused.ResponseStatus);
        }

        [Fact]
        public void ContractCodeIsThatOfTheScripOnItsExchange()
        {
            var chart = new ChartWCF();
            Assert.Equal("RELIANCE-EQ", chart.GetScripContractCode("1=1|7=2885", C_LIVE, "T1").ResponseString);
            // Segment 3 codes are built as symbol, group and token, and segment 1 codes as symbol
            // and series. The tags may come in either order.
            Assert.Equal("RELIANCE-A-500325", chart.GetScripContractCode("7=500325|1=3", C_LIVE, "T1").ResponseString);
            // Token 2885 exists only on segment 1, so looking it up on segment 3 fails with a
            // message.
            var unknown = chart.GetScripContractCode("1=3|7=2885", C_LIVE, "T1");
            Assert.False(unknown.ResponseStatus);
            Assert.Equal("Scrip not found", unknown.ResponseString);
            Assert.False(chart.GetScripContractCode("1=1|7=2885", "NO-SUCH-TOKEN", "T1").ResponseStatus);
        }

        [Fact]
        public void ServerTimeIsTheManagersClock()
        {
            // as TradingWCF.GetCurrentServerDateTime asks
            var time = DataFetcher.GetCurrentManagerDateTime("", C_LIVE, Constants.RequestProduct.SL, "T1");
            Assert.True(time.ResponseStatus);
            // ParseExact throws if the service changes its date format, so the format is checked
            // along with the value.
            DateTime dtServer = DateTime.ParseExact(time.ResponseString, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            // A two-minute margin allows for a small difference between the manager's clock and
            // the test machine's.
            Assert.InRange((dtServer - DateTime.Now).TotalMinutes, -2, 2);
            Assert.False(DataFetcher.GetCurrentManagerDateTime("", C_EXPIRED, Constants.RequestProduct.SL, "T1").ResponseStatus);
        }

        [Fact]
        public void SoapCallThroughTheHostIsAnsweredByTheService()
        {
            // The parameter element names must match the service operation's parameters, or the
            // service cannot bind them.
            var response = host.Runner.PostSoap("TradingWCF.svc", "\"urn:TradingWCF/GetScripContractCode\"",
                "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><GetScripContractCode>" +
                "<strRequest>1=1|7=2885</strRequest><strOCToken>TOKEN-LIVE-1</strOCToken><strOCTransactionId>T1</strOCTransactionId>" +
                "</GetScripContractCode></s:Body></s:Envelope>");
            Assert.Equal(200, response.Status);
            Assert.Contains(">RELIANCE-EQ<", response.Body);
        }

        /// <summary>A listener on the prefix that answers its first request with the feed.</summary>
        private static System.Net.HttpListener ServeFeed(string strPrefix, string strFeed)
        {
            var listener = new System.Net.HttpListener();
            listener.Prefixes.Add(strPrefix);
            listener.Start();
            listener.BeginGetContext(ar =>
            {
                var context = listener.EndGetContext(ar);
                byte[] arrFeed = System.Text.Encoding.UTF8.GetBytes(strFeed);
                context.Response.ContentType = "application/rss+xml";
                context.Response.OutputStream.Write(arrFeed, 0, arrFeed.Length);
                context.Response.Close();
            }, null);
            return listener;
        }

        [Fact]
        public void FeedItemsAreReadFromTheRssFeed()
        {
            // The second item has only a title, to check how missing fields are read.
            var listener = ServeFeed("http://127.0.0.1:8097/", "<rss version=\"2.0\"><channel><title>Market news</title><link>http://127.0.0.1/</link>" +
                "<description>News</description><item><title>Sensex closes higher</title><description> Gains in banks </description>" +
                "<link>http://127.0.0.1/n/1</link><category>Markets</category><author>desk@lorvetro.example</author></item>" +
                "<item><title>Rupee steady</title></item></channel></rss>");
            // an Atom entry with no summary, by an author with no email
            var atom = ServeFeed("http://127.0.0.1:8098/", "<feed xmlns=\"http://www.w3.org/2005/Atom\"><title>Desk</title><id>urn:desk</id>" +
                "<updated>2024-12-02T09:15:00Z</updated><entry><title>Nifty flat</title><id>urn:desk:1</id><updated>2024-12-02T09:15:00Z</updated>" +
                "<author><name>Desk</name></author></entry></feed>");
            try
            {
                var items = new System.Collections.Generic.List<RSSItem>(new NetNetWCF().GetFeed("http://127.0.0.1:8097/feed.xml"));
                Assert.Equal(2, items.Count);
                Assert.Equal("Sensex closes higher", items[0].Title);
                // The padded description comes back trimmed.
                Assert.Equal("Gains in banks", items[0].Summary);
                Assert.Equal("Markets", items[0].CategoryName);
                Assert.Equal("desk@lorvetro.example", items[0].AuthorEmail);
                Assert.Equal("Rupee steady", items[1].Title);
                // An item with no description gives a null summary, not an empty string.
                Assert.Null(items[1].Summary);

                var entries = new System.Collections.Generic.List<RSSItem>(new NetNetWCF().GetFeed("http://127.0.0.1:8098/atom.xml"));
                // The Atom author's name fills Author, and with no email AuthorEmail stays null.
                Assert.Equal("Desk", Assert.Single(entries).Author);
                Assert.Null(entries[0].AuthorEmail);
            }
            finally
            {
                // Both listeners are closed in finally, so ports 8097 and 8098 are free for the
                // next run.
                listener.Close();
                atom.Close();
            }
        }
    }
}
