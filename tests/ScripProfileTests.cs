/*
 * Calls the DataFetcher methods that TradingWCF uses for scrip look-ups, market-watch profiles,
 * column templates and preferences, in process with the live token, and asserts on values from the
 * seeded data. Requests are tag=value pairs separated by "|", with "$" between records and commas
 * inside a value. The constructor refreshes CLIENT1's session time so TOKEN-LIVE-1 counts as live,
 * and Col flattens one column of a response for comparison. Unlike the other service tests, this
 * class takes no fixture and joins no collection.
 */
using System;
using System.Data;
using System.Linq;
using LORVETRO.Constant;
using Microsoft.Practices.EnterpriseLibrary.Data;
using NetNetSL;
using WEBBL;
using Xunit;

namespace NetNet.Tests
{
    /// <summary>Scrip look-ups, market-watch profiles, column templates and preferences as TradingWCF asks them, behind the licence check.</summary>
    public class ScripProfileTests
    {
        private const string C_LIVE = "TOKEN-LIVE-1";
        private const Constants.RequestProduct SL = Constants.RequestProduct.SL;

        public ScripProfileTests()
        {
            TestSettings.LoadStartupParams();
            // xUnit creates a new instance for each test, so every test starts with CLIENT1's
            // session time set to now.
            DatabaseFactory.CreateDatabase(GenericMethods.GetSITemplateObject("DEFAULT").OCProfileDBConString, true).ExecuteNonQuery(CommandType.Text,
                "update tbl_RetailUserMaster set dtSessionTime = NOW() where UserId = 'CLIENT1'");
        }

        /// <summary>
        /// Runs the response through ProcessResponseForSL and joins one column in row order, so
        /// rows "BL" and "EQ" give "BL,EQ" and an empty list gives "".
        /// </summary>
        private static string Col(WebGenericResponse r, string strColumn) => string.Join(",", CommonMethods.ProcessResponseForSL(r).ResponseDictList.Select(d => d[strColumn]));

        [Fact]
        public void ScripLookupsFilterByExchangeInstrumentExpiryAndStrike()
        {
            Assert.Equal("NIFTY", Col(DataFetcher.GetScripSymbols("1=2|29=OPTIDX|30=N", C_LIVE, false, SL, "T"), "sSymbol"));
            Assert.Equal("BL,EQ", Col(DataFetcher.GetScripSeries("1=1|31=INFY", C_LIVE, false, SL, "T"), "sSeries"));
            Assert.Equal("500325", Col(DataFetcher.GetScripDetailsForEquities("1=3|31=RELIANCE|32=A", C_LIVE, false, SL, "T"), "nToken"));
            // Expiry and option type are joined per row, so the order of the list is checked along
            // with its contents.
            Assert.Equal("26DEC2024 CE,26DEC2024 PE,30JAN2025 CE", string.Join(",", DataFetcher.GetScripExpiryDateNOptionType("1=2|29=OPTIDX|31=NIFTY", C_LIVE, false, SL, "T")
                .ResponseDictList.Select(d => d["sExpiryDate"] + " " + d["sOptionType"])));
            // Strike prices come back with two decimals. Tag 33 is written here in a different
            // format from the other calls, and each format is the one its method is given.
            Assert.Equal("24000.00,24500.00", Col(DataFetcher.GetScripStrikePrice("1=2|29=OPTIDX|31=NIFTY|33=2024-12-26|35=CE", C_LIVE, false, SL, "T"), "nStrikePrice"));
            Assert.Equal("40004", Col(DataFetcher.GetScripforOptions("1=2|29=OPTIDX|31=NIFTY|33=26DEC2024|35=PE|34=24500", C_LIVE, false, SL, "T"), "nToken"));
            Assert.Equal("35002", Col(DataFetcher.GetScripForFutures("1=2|29=FUTIDX|31=NIFTY|33=30JAN2025", C_LIVE, false, SL, "T"), "nToken"));
            Assert.Equal("234230", Col(DataFetcher.GetScripforSPOT("1=6|31=GOLD", C_LIVE, false, SL, "T"), "nToken"));
            // This method reads the token as tag 4 inside the request rather than as a separate
            // argument. Each row pairs the call and put tokens of one strike.
            Assert.Equal("40001:40002,40003:40004", string.Join(",", DataFetcher.GetOptionsChainScrips("4=" + C_LIVE + "|1=2|31=NIFTY|33=26DEC2024", false, SL, "T")
                .ResponseDictList.Select(d => d["nCallToken"] + ":" + d["nPutToken"])));
            // the chain of a cash scrip is its exchange's derivatives; a spread brings its legs
            Assert.Equal("35010,40010", Col(DataFetcher.GetDerivativeChain("1=1|31=RELIANCE", C_LIVE, false, SL, "T"), "nToken"));
            // A spread symbol resolves to a single row that holds both leg tokens.
            Assert.Equal("35001,35002", string.Join(",", new[] { "nLeg1Token", "nLeg2Token" }.Select(c => DataFetcher.GetScripFromSpreadSymbol("1=2|31=NIFTY24DEC25JANFUTSPD", C_LIVE, SL, "T").ResponseDictList[0][c])));
            // an incremental download brings only what changed after the client's last update; a full one the whole segment
            Assert.Equal("20001", Col(DataFetcher.GetScripMaster("1=1|17=2|74=2024-12-01 00:00:00", C_LIVE, false, SL, "T"), "nToken"));
            // A full download (17=1) brings all four scrips of segment 1, while the incremental
            // one above brings only one.
            Assert.Equal(4, DataFetcher.GetScripMaster("1=1|17=1", C_LIVE, false, SL, "T").ResponseDictList.Count);
            // Token 20001 reports status 1 and token 2885 reports 0.
            Assert.Equal("1,0", DataFetcher.GetSPOSStatusForMCXSXEQ("1=1|7=20001", SL, "T").ResponseString + "," + DataFetcher.GetSPOSStatusForMCXSXEQ("1=1|7=2885", SL, "T").ResponseString);
            Assert.Equal("1011.00", DataFetcher.GetDPRLifeTimeHighLow("1=1|7=2885").ResponseDictionary["nLifeTimeHigh"]);
            // Records are separated by "$". The first finds nothing, so only record 2 appears,
            // once for each matching strike.
            Assert.Equal("2:40001,2:40005", string.Join(",", DataFetcher.SymbolLookupForBulkOrder("1=1|31=NOSUCH$1=2|29=OPTIDX|31=NIFTY|35=CE|34=24000")
                .ResponseDictList.Select(d => d["nRecordNo"] + ":" + d["nToken"])));
            // Segment 4 holds no such option, so the call fails with a "No Securities" message
            // instead of returning an empty list.
            var none = DataFetcher.GetScripforOptions("1=4|29=OPTIDX|31=NIFTY|33=26DEC2024|35=CE|34=24000", C_LIVE, false, SL, "T");
            Assert.False(none.ResponseStatus);
            Assert.Contains("No Securities", none.ResponseString);
        }

        [Fact]
        public void ProfileIsSavedListedRenamedResequencedAndRemovedForItsOwnUserOnly()
        {
            // A random eight-character name keeps each run from clashing with profiles saved
            // earlier.
            string strName = "P" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Tag 7 lists segment,token pairs separated by "$"; the response string is the new
            // profile's id.
            string strId = DataFetcher.SaveMWProfile("84=" + strName + "|7=1,2885$2,40001", C_LIVE, false, SL, "T").ResponseString;
            Assert.Equal("1:2885,2:40001", string.Join(",", DataFetcher.GetProfileScrips("83=" + strId, C_LIVE, false, SL, "T").ResponseDictList.Select(d => d["nMarketSegmentId"] + ":" + d["nToken"])));
            Assert.False(DataFetcher.SaveMWProfile("84=MYWATCH", C_LIVE, false, SL, "T").ResponseStatus);   // the user has one of the name
            Assert.True(DataFetcher.RenameMWProfile("83=" + strId + "|84=" + strName + "R", C_LIVE, false, SL, "T").ResponseStatus);
            // Sequencing the new profile to position 1 puts it ahead of MYWATCH in the list
            // checked next.
            Assert.True(DataFetcher.SaveProfileSequence("83=" + strId + ",1", C_LIVE, false, SL, "T").ResponseStatus);
            Assert.StartsWith(strName + "R,MYWATCH", Col(DataFetcher.GetProfileList("", C_LIVE, false, SL, "T"), "sProfileName"));
            // profile 2 is CLIENT2's: CLIENT1 can neither read, rename, order nor remove it
            Assert.Empty(DataFetcher.GetProfileScrips("83=2", C_LIVE, false, SL, "T").ResponseDictList);
            Assert.False(DataFetcher.RenameMWProfile("83=2|84=MINE", C_LIVE, false, SL, "T").ResponseStatus);
            Assert.False(DataFetcher.SaveProfileSequence("83=2," + strId, C_LIVE, false, SL, "T").ResponseStatus);
            Assert.False(DataFetcher.RemoveMWProfile("83=2", C_LIVE, false, SL, "T").ResponseStatus);
            // Once the other user's profile has been refused, removing the user's own profile
            // still succeeds.
            Assert.True(DataFetcher.RemoveMWProfile("83=" + strId, C_LIVE, false, SL, "T").ResponseStatus);
            Assert.DoesNotContain(strName, Col(DataFetcher.GetProfileList("", C_LIVE, false, SL, "T"), "sProfileName"));
        }

        [Fact]
        public void TemplateAndPreferencesRoundTrip()
        {
            // Saves columns 31, 8 and 79 as a type-3 template and returns its id; the same list
            // must come back unchanged.
            string strId = DataFetcher.SaveColumnTemplateDetails("39=3|84=Mine|91=31,8,79", C_LIVE, false, SL, "T").ResponseString;
            Assert.Equal("31,8,79", DataFetcher.GetColumnTemplateDetails("83=" + strId, C_LIVE, false, SL, "T").ResponseString);
            // The broker's Standard template is listed before the user's own.
            Assert.Equal("Standard,Mine", Col(DataFetcher.GetTemplateList("39=3", C_LIVE, false, SL, "T"), "sTemplateName"));
            Assert.False(DataFetcher.DeleteColumnTemplateDetails("83=1", C_LIVE, false, SL, "T").ResponseStatus);   // the broker's
            Assert.True(DataFetcher.DeleteColumnTemplateDetails("83=" + strId, C_LIVE, false, SL, "T").ResponseStatus);

            Assert.True(DataFetcher.SaveUserOrderPreferences("368=2|16=1", C_LIVE, false, SL, "T").ResponseStatus);
            // Order preferences come back as a dictionary keyed by tag, so the saved 368=2 is read
            // as "2".
            Assert.Equal("2", DataFetcher.RestoreUserOrderPreferences("", C_LIVE, false, SL, "T").ResponseDictionary["368"]);
            Assert.True(DataFetcher.SaveUserMWPreferences("4=" + C_LIVE + "|62=3", SL, "T").ResponseStatus);
            // Market-watch preferences carry the token in the request and come back as the raw tag
            // string.
            Assert.Equal("62=3", DataFetcher.RestoreUserMWPreferences("4=" + C_LIVE, SL, "T").ResponseString);
        }

        [Fact]
        public void AnInvalidTokenIsRefused()
        {
            // Covers an expired token, an unknown token passed as an argument, an unknown token in
            // tag 4, and a request with no tag 4 at all. Every one must give the same
            // invalid-session answer.
            foreach (var r in new[] { DataFetcher.GetScripMaster("1=1", "TOKEN-OLD-2", false, SL, "T"), DataFetcher.GetProfileList("", "NO-SUCH", false, SL, "T"),
                DataFetcher.RestoreUserMWPreferences("4=NO-SUCH", SL, "T"), DataFetcher.GetOptionsChainScrips("1=2|31=NIFTY", false, SL, "T") })
            {
                Assert.False(r.ResponseStatus);
                Assert.Equal(DataFetcher.C_S_INVALID_SESSION, r.ResponseString);
            }
        }
    }
}
