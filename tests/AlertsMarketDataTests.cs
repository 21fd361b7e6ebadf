/*
 * Drives DataFetcher's alert, scanner, market analytics, notice and login services against the
 * test database and checks what each returns. xUnit builds the class anew for each test, so the
 * constructor runs before every test: it loads the startup parameters, then gives CLIENT1 a
 * session time of now and CLIENT2 one a day old. Requests go in as pipe-separated "tag=value" text
 * with a token and product SL, and answers are read from ResponseStatus, ResponseString,
 * ResponseDictionary or the row dictionaries of ResponseDictList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LORVETRO.Constant;
using Microsoft.Practices.EnterpriseLibrary.Data;
using NetNetSL;
using WEBBL;
using Xunit;

namespace NetNet.Tests
{
    /// <summary>Alerts, scanner, market analytics, notices and login checks of the terminal services, as TradingWCF asks them, behind the licence check.</summary>
    public class AlertsMarketDataTests
    {
        private const string C_LIVE = "TOKEN-LIVE-1", C_EXPIRED = "TOKEN-OLD-2";
        private const Constants.RequestProduct SL = Constants.RequestProduct.SL;

        public AlertsMarketDataTests()
        {
            TestSettings.LoadStartupParams();
            // Moving CLIENT2's session a day back while CLIENT1's is renewed gives each test both
            // a live and a stale session, whatever earlier tests did to them.
            DatabaseFactory.CreateDatabase(GenericMethods.GetSITemplateObject("DEFAULT").OCProfileDBConString, true).ExecuteNonQuery(CommandType.Text,
                "update tbl_RetailUserMaster set dtSessionTime = case UserId when 'CLIENT1' then NOW() else NOW() - INTERVAL 1 DAY end where UserId in ('CLIENT1', 'CLIENT2')");    // not CLIENT4, whose session BooksFundsTests uses meanwhile
        }

        /// <summary>
        /// SingleOrDefault gives null once the alert is deleted, which the end of the first test
        /// relies on; it throws if two rows share the id.
        /// </summary>
        private static Dictionary<string, string> Alert(string strId) =>
            DataFetcher.GetAlertData("", C_LIVE, false, SL, "T").ResponseDictList.SingleOrDefault(r => r["nAlertId"] == strId);

        [Fact]
        public void AlertIsAddedTriggeredByItsConditionLoggedAndDeleted()
        {
            // RELIANCE on NSE last traded at 1010
            string strMet = DataFetcher.AddAlert("1=1|7=2885|230=1|85=>=|91=1005|55=near", C_LIVE, false, SL, "T").ResponseString;
            // With the last trade at 1010, ">= 5000" is not met, so this alert stays Active while
            // the ">= 1005" one triggers at once.
            string strUnmet = DataFetcher.AddAlert("1=1|7=2885|230=1|85=>=|91=5000|55=far", C_LIVE, false, SL, "T").ResponseString;
            Assert.Equal("Triggered", Alert(strMet)["sStatus"]);
            Assert.Equal("Active", Alert(strUnmet)["sStatus"]);
            var log = DataFetcher.GetAlertsLog("", C_LIVE, false, SL, "T").ResponseDictList.Single(r => r["nAlertId"] == strMet);
            // The log records the price that met the condition, the 1010 last traded, not the
            // threshold of 1005.
            Assert.Equal(1010m, decimal.Parse(log["nTriggerValue"]));

            // Rewriting the Active alert as "<= 1020" makes 1010 meet it, so it triggers on update
            // and shows Triggered in the per-scrip list.
            Assert.True(DataFetcher.UpdateAlert("52=" + strUnmet + "|1=1|7=2885|230=1|85=<=|91=1020", C_LIVE, false, SL, "T").ResponseStatus);
            Assert.Equal("Triggered", DataFetcher.GetAlertDataForSpecificScrip("1=1|7=2885", C_LIVE, false, SL, "T").ResponseDictList.Single(r => r["nAlertId"] == strUnmet)["sStatus"]);
            // Open is no alert property; '!' no sign
            Assert.False(DataFetcher.AddAlert("1=1|7=2885|230=2|85=>|91=1", C_LIVE, false, SL, "T").ResponseStatus);
            Assert.False(DataFetcher.AddAlert("1=1|7=2885|230=1|85=!|91=1", C_LIVE, false, SL, "T").ResponseStatus);

            Assert.True(DataFetcher.DeleteAlert("52=" + strMet, C_LIVE, false, SL, "T").ResponseStatus);
            // Ids are passed as "#id#id"; strMet was already deleted just before, yet the batch
            // still answers "1".
            Assert.Equal("1", DataFetcher.DeleteAlerts("", C_LIVE, "#" + strUnmet + "#" + strMet, false, SL, "T").ResponseString);
            Assert.Null(Alert(strMet));
            Assert.Null(Alert(strUnmet));
        }

        [Fact]
        public void ScannerReturnsExactlyTheScripsMeetingItsConditions()
        {
            string strVolume = DataFetcher.SaveCondition("84=busy|230=6|85=>=|91=5500", C_LIVE, false, SL, "T").ResponseString;
            string strFalling = DataFetcher.SaveCondition("84=falling|230=7|85=<|91=0", C_LIVE, false, SL, "T").ResponseString;
            Assert.False(DataFetcher.SaveCondition("84=bad|230=1|85=>|86=6", C_LIVE, false, SL, "T").ResponseStatus); // LTP against volume
            var stamps = DataFetcher.GetQueryStampIds("", C_LIVE, false, SL, "T").ResponseDictionary;
            string strBoth = strVolume + "," + strFalling;

            var filter = DataFetcher.StartFilterWatch("", C_LIVE, strBoth, "", stamps, false, SL, "T");
            // The filter watch keeps only scrips meeting both conditions, so a single segment 3
            // scrip, 500325, remains.
            Assert.Equal(new[] { "3:500325" }, filter.ResponseDictList.Select(r => r["nMarketSegmentId"] + ":" + r["nToken"]));
            var events = DataFetcher.StartEventScanner("", C_LIVE, strBoth, "3,500325$3,500209", stamps, false, SL, "T");
            // The event scanner instead reports each condition per scrip: the volume one for
            // 500325 only, the falling one for both scrips, and order is not checked.
            Assert.Equal(new[] { strVolume + ":500325", strFalling + ":500209", strFalling + ":500325" }.OrderBy(s => s),
                events.ResponseDictList.Select(r => r["nConditionId"] + ":" + r["nToken"]).OrderBy(s => s));

            // a condition changed since its stamp is not run, and its new stamp comes back
            DataFetcher.SaveCondition("52=" + strFalling + "|84=falling|230=7|85=<|91=-2", C_LIVE, false, SL, "T");
            var stale = DataFetcher.StartFilterWatch("", C_LIVE, strBoth, "", stamps, false, SL, "T");
            Assert.Equal(2, stale.ResponseDictList.Count);
            // The stamps were read before the change, so the falling condition's stamp is now one
            // behind and the new one comes back in ResponseDictionary.
            Assert.Equal((int.Parse(stamps[strFalling]) + 1).ToString(), stale.ResponseDictionary[strFalling]);

            Assert.True(DataFetcher.DeleteFilterWatchCondition("52=" + strVolume, C_LIVE, false, SL, "T").ResponseStatus);
            Assert.True(DataFetcher.DeleteFilterWatchCondition("52=" + strFalling, C_LIVE, false, SL, "T").ResponseStatus);
        }

        [Fact]
        public void GainersLosersOrderByChangeAndPivotsFollowFromHighLowClose()
        {
            var rows = DataFetcher.GetTopGainersLosers().ResponseDictList;
            // The expected order is fixed, so rows must come grouped by nType and ordered by
            // change within each group.
            Assert.Equal(new[] { "1:INFY:1", "1:RELIANCE:1", "2:RELIANCE:3", "2:INFY:3" }, rows.Select(r => r["nType"] + ":" + r["sSymbol"] + ":" + r["nMarketSegmentId"]));
            Assert.Equal("500325", DataFetcher.GetMostActiveSecurities().ResponseDictList[0]["nToken"]);

            var pp = DataFetcher.GetPPDataForSpecifiedScrip("1=1|7=2885", C_LIVE, false, SL, "T").ResponseDictionary;
            Func<string, decimal> v = k => decimal.Parse(pp[k]);
            Assert.Equal(new[] { 1005m, 985m, 1000m }, new[] { v("nHigh"), v("nLow"), v("nClose") }); // the previous day's bhav copy
            // With high 1005, low 985 and close 1000 the pivot is 2990/3, so nPivot 996.67, nR1
            // 1008.33, nS1 988.33 and nS2 976.67 after rounding to two places.
            decimal dPivot = (v("nHigh") + v("nLow") + v("nClose")) / 3;
            Assert.Equal(Math.Round(dPivot, 2), v("nPivot"));
            Assert.Equal(Math.Round(2 * dPivot - v("nLow"), 2), v("nR1"));
            Assert.Equal(Math.Round(2 * dPivot - v("nHigh"), 2), v("nS1"));
            Assert.Equal(Math.Round(dPivot - v("nHigh") + v("nLow"), 2), v("nS2"));
            // "1=3" asks pivot rows for segment 3, of which two exist.
            Assert.Equal(2, DataFetcher.GetPivotPointData("1=3", C_LIVE, SL, "T").ResponseDictList.Count);
        }

        [Fact]
        public void NoticeAcceptedStatusRoundTrips()
        {
            // The status is read under product SingleLevel while it is saved under SL, so both
            // products see the same notice state.
            Func<string> status = () => DataFetcher.GetAccepetdNoticeStatus("", C_LIVE, false, Constants.RequestProduct.SingleLevel, "T").ResponseDictList.Single(r => r["nNoticeId"] == "2")["cAccepted"];
            Assert.True(DataFetcher.SaveNoticeStatusDetails("52=2|85=Y", C_LIVE, false, SL, "T").ResponseStatus);
            Assert.Equal("Y", status());
            DataFetcher.SaveNoticeStatusDetails("52=2|85=N", C_LIVE, false, SL, "T");
            Assert.Equal("N", status());
            Assert.False(DataFetcher.SaveNoticeStatusDetails("52=3|85=Y", C_LIVE, false, SL, "T").ResponseStatus); // no longer in force
        }

        [Fact]
        public void InvalidTokenIsRefusedAndLoginKnowsActiveUsers()
        {
            // Three unrelated services, given a stale token and an unknown one, all refuse the
            // same way with C_S_INVALID_SESSION.
            foreach (WebGenericResponse refused in new[] { DataFetcher.GetAlertData("", C_EXPIRED, false, SL, "T"),
                DataFetcher.GetBrokerMessages("", "NO-SUCH", false, SL, "T"), DataFetcher.GetIndexDetails("DEFAULT", C_EXPIRED, SL, "T") })
            {
                Assert.False(refused.ResponseStatus);
                Assert.Equal(DataFetcher.C_S_INVALID_SESSION, refused.ResponseString);
            }
            // Tag 67 carries the user id; a known active user is answered with that id.
            Assert.Equal("CLIENT1", DataFetcher.GetAuthenticationResponse("67=CLIENT1").ResponseString);
            Assert.False(DataFetcher.GetAuthenticationResponse("CLIENT3").ResponseStatus); // inactive
            Assert.False(DataFetcher.GetAuthenticationResponse("67=NOBODY").ResponseStatus);
            // The login group comes back as the response text.
            Assert.Equal("GRP2", DataFetcher.GetLoginGroupId("CLIENT2").ResponseString);
        }
    }
}
