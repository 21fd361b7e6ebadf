/*
 * Checks the books, positions, portfolio values, funds, purchase power and collateral that
 * DataFetcher and CommDataFetcher return for two tokens, against fixed rows in the test databases.
 * Each test calls the fetchers directly with a filter string of pipe-separated tag=value pairs and
 * reads the returned rows through Col. The constructor loads the startup parameters and refreshes
 * both users' session time before every test. The tests that change data, a position conversion
 * and a collateral quantity, undo it in a finally block so the expected figures still hold for the
 * other tests.
 */
using System.Data;
using System.Linq;
using LORVETRO.Constant;
using Microsoft.Practices.EnterpriseLibrary.Data;
using NetNetSL;
using WEBBL;
using Xunit;

namespace NetNet.Tests
{
    /// <summary>Books, positions, portfolio, funds and collateral as TradingWCF asks for them, for two users of two groups, behind the licence check.</summary>
    public class BooksFundsTests
    {
        /// <summary>
        /// Two session tokens: the books below show rows of CLIENT1 for the first and of CLIENT4
        /// for the second, and calls that take only a filter string carry the token in field 4.
        /// </summary>
        private const string C_USER1 = "TOKEN-LIVE-1", C_USER4 = "TOKEN-LIVE-4";
        private const Constants.RequestProduct SL = Constants.RequestProduct.SL;

        public BooksFundsTests()
        {
            TestSettings.LoadStartupParams();
            // xUnit builds a new instance for every test, so this stamp of dtSessionTime with
            // NOW() for both users is redone before each one; the connection string comes from the
            // DEFAULT template loaded on the line above, so the two lines must stay in this order.
            Sql(GenericMethods.GetSITemplateObject("DEFAULT").OCProfileDBConString, "update tbl_RetailUserMaster set dtSessionTime = NOW() where UserId in ('CLIENT1', 'CLIENT4')");
        }

        /// <summary>
        /// Runs one text statement on the database named by the connection string and drops the
        /// affected-row count.
        /// </summary>
        private static void Sql(string strConString, string strSql)
        {
            DatabaseFactory.CreateDatabase(strConString, true).ExecuteNonQuery(CommandType.Text, strSql);
        }

        /// <summary>
        /// Values of one column in the order the response lists its rows, as an array so that
        /// Assert.Equal compares them element by element.
        /// </summary>
        private static string[] Col(WebGenericResponse oResponse, string strColumn)
        {
            return oResponse.ResponseDictList.Select(dicRow => dicRow[strColumn]).ToArray();
        }

        [Fact]
        public void BooksHoldOnlyTheUsersOwnRowsInTheStatesAsked()
        {
            // The unfiltered book, after ProcessResponseForSL, has eleven rows, all of CLIENT1,
            // though only the token names the user.
            var all = CommonMethods.ProcessResponseForSL(DataFetcher.GetOrderBook("", C_USER1, false, SL, SL, "T1"), true);
            Assert.Equal(11, all.ResponseDictList.Count);
            Assert.All(all.ResponseDictList, dicRow => Assert.Equal("CLIENT1", dicRow["sUserId"]));
            // With the 20=5 filter only three orders remain, highest order number first, and the
            // last of them has 5 traded.
            var pending = DataFetcher.GetOrderBook("20=5", C_USER1, false, SL, SL, "T1");
            Assert.Equal(new[] { "108", "107", "104" }, Col(pending, "nOrderNo"));
            Assert.Equal(new[] { "0", "0", "5" }, Col(pending, "nTradedQty"));
            Assert.Equal(new[] { "302", "301" }, Col(DataFetcher.GetOrderBook("", C_USER4, false, SL, SL, "T1"), "nOrderNo"));
            Assert.Equal(new[] { "91", "90" }, Col(DataFetcher.GetOrderBookHistory("", C_USER1, false, SL, "T1"), "nOrderNo"));

            // Trade book and trade history list the highest number first, while the multi-leg book
            // lists its orders lowest first.
            Assert.Equal(new[] { "207", "205", "202", "201" }, Col(DataFetcher.GetTradeBook("1=1|7=2885", C_USER1, false, SL, SL, "T1"), "nTradeNo"));
            Assert.Equal(new[] { "190" }, Col(DataFetcher.GetTradeHistory("", C_USER1, false, SL, "T1"), "nTradeNo"));
            Assert.Equal(new[] { "107", "108" }, Col(DataFetcher.GetMultiLegOrderBook("", C_USER1, SL, "T1"), "nOrderNo"));
            // SOR logs take the token in field 4: for 10=9001 CLIENT1 has rows in two market
            // segments, while CLIENT4 has none at all.
            Assert.Equal(new[] { "1", "3" }, Col(DataFetcher.GetSORLogs("4=" + C_USER1 + "|10=9001", SL, "T1"), "nMarketSegmentId"));
            Assert.Empty(DataFetcher.GetSORLogs("4=" + C_USER4, SL, "T1").ResponseDictList);
        }

        [Fact]
        public void PositionsAndPortfolioValuesFollowFromTradesAndPrices()
        {
            // bought 100 at 1000, sold 40 at 1020, LTP 1010
            var margin = DataFetcher.GetNetPosition("1=1|368=1", C_USER1, false, SL, SL, "T1").ResponseDictList.Single();
            // Net 100 − 40 = 60; realised 40 × (1020 − 1000) = 800; MTM adds the open 60 × (1010 −
            // 1000) = 600 to the realised 800, giving 1400.
            Assert.Equal(new[] { "60", "800.00", "1400.00" }, new[] { margin["nNetQty"], margin["nRealised"], margin["nMTM"] });
            Assert.Equal("160.00", DataFetcher.GetNetPosition("", C_USER4, false, SL, SL, "T1").ResponseDictList.Single()["nMTM"]);
            // 50 held at 900; today 3 bought at 1005 and 10 sold at 1012 in delivery
            Assert.Equal("5500.00", DataFetcher.GetHoldingPortfolio("", C_USER1, false, SL, "T1").ResponseDictList[1]["nPnL"]);
            // The holding row gives 50 × (1010 − 900) = 5500; the combined row adds today's
            // delivery trades: 50 + 3 − 10 = 43 shares worth 43 × 1010 = 43430, and PnL 5500 + 3 ×
            // (1010 − 1005) + 10 × (1012 − 1010) = 5535.
            var combined = DataFetcher.GetCombinedPortfolio("", C_USER1, false, SL, "T1").ResponseDictList[1];
            Assert.Equal(new[] { "43", "43430.00", "5535.00" }, new[] { combined["nQty"], combined["nMarketValue"], combined["nPnL"] });
            // The margin 1400 plus the 35 from today's delivery trades gives 1435.
            Assert.Equal("1435.00", DataFetcher.GetConsolidatedNetPosition("", C_USER1, false, SL, "T1").ResponseDictList[1]["nMTM"]);

            // 10 of the margin long converted to delivery
            try
            {
                // The finally block deletes all rows of tbl_PositionConversion in the OM database,
                // so the next run again starts from the unconverted 60.
                var converted = CommDataFetcher.ProcessCommRequest("4=" + C_USER1 + "|64=250|1=1|7=2885|11=1|368=2|12=10", SL, "T1");
                Assert.True(converted.ResponseStatus);
                Assert.Equal("252", converted.ResponseDictionary["64"]);
                // Past the first row, the margin long falls from 60 to 50, and the delivery
                // position becomes 3 − 10 + 10 = 3.
                Assert.Equal(new[] { "50", "3" }, Col(DataFetcher.GetNetPosition("1=1", C_USER1, false, SL, SL, "T1"), "nNetQty").Skip(1).ToArray());
                // The same request with 51 in field 12, one more than the 50 left in the margin
                // long, gets 4 instead of 252 in field 64.
                Assert.Equal("4", CommDataFetcher.ProcessCommRequest("4=" + C_USER1 + "|64=250|1=1|7=2885|11=1|368=2|12=51", SL, "T1").ResponseDictionary["64"]);
            }
            finally { Sql(GenericMethods.GetSITemplateObject("DEFAULT").OMConString, "delete from tbl_PositionConversion"); }
        }

        [Fact]
        public void FundsAndPurchasePowerFollowFromLimitsAndUtilisation()
        {
            // BSE cash is in the equity periodicity: limits 115000 + collateral 16160 + credit for sale 7084;
            // margins of positions 38507 and open orders 30030, less 821 realised and 600 unrealised
            var equity = DataFetcher.GetFundsView("1=3", C_USER1, false, SL, "T1").ResponseDictList.Single();
            // Total 115000 + 16160 + 7084 = 138244; utilised 38507 + 30030 − 821 − 600 = 67116;
            // available 138244 − 67116 = 71128.
            Assert.Equal(new[] { "138244.00", "67116.00", "71128.00" }, new[] { equity["nTotalLimit"], equity["nUtilised"], equity["nAvailable"] });
            Assert.Equal(new[] { "71128.00", "50000.00" }, Col(DataFetcher.GetFundsSummary("", C_USER1, false, SL, "T1"), "nAvailable"));
            // One string for all periodicities: the two available figures summed, 71128 + 50000 =
            // 121128.
            Assert.Equal("121128.00", DataFetcher.GetFundsSummaryForAllPeriodicities("4=" + C_USER1, SL, "T1").ResponseString);
            Assert.Equal("38492.60", DataFetcher.GetPurchasePowerForUser("4=" + C_USER4 + "|1=1", SL, "T1").ResponseString);
            // 16% margin at 1000, full value in delivery, and a delivery sale up to the free holding
            Assert.Equal("444", DataFetcher.GetPurchasePowerForOE("4=" + C_USER1 + "|1=1|7=2885|368=1|11=1|14=1000", SL, "T1").ResponseString);
            // With 71128 available, the margin order above gets 71128 / (16% of 1000) = 444.55,
            // cut to 444; this delivery order pays the full 1000 a share, so 71128 / 1000 gives
            // 71.
            Assert.Equal("71", DataFetcher.GetPurchasePowerForOE("4=" + C_USER1 + "|1=1|7=2885|368=2|11=1|14=1000", SL, "T1").ResponseString);
            Assert.Equal("23", DataFetcher.GetPurchasePowerForOE("4=" + C_USER1 + "|1=1|7=2885|368=2|11=2", SL, "T1").ResponseString);
        }

        [Fact]
        public void ACollateralModificationChangesTheCollateralReport()
        {
            try
            {
                // The finally block sets the collateral quantity of 1594 back to 0, so the other
                // tests keep the 16160 collateral figure.
                Assert.True(DataFetcher.ModifyCollateralQty("1=1|7=1594|12=10", C_USER1, false, SL, "T1").ResponseStatus);
                Assert.Equal(new[] { "13515.00", "16160.00" }, Col(DataFetcher.GetCollateralBenefitData("", C_USER1, false, SL, "T1"), "nCollateralBenefit"));
                // Available rises by the new benefit: 71128 + 13515 = 84643.
                Assert.Equal("84643.00", DataFetcher.GetFundsView("1=1", C_USER1, false, SL, "T1").ResponseDictList[0]["nAvailable"]);
                // The refusal gives the range 0 to 43, and 43 is the combined portfolio's quantity
                // for 2885.
                var tooMany = DataFetcher.ModifyCollateralQty("1=1|7=2885|12=44", C_USER1, false, SL, "T1");
                Assert.False(tooMany.ResponseStatus);
                Assert.Equal("Collateral quantity must be between 0 and 43", tooMany.ResponseString);
            }
            finally { DataFetcher.ModifyCollateralQty("1=1|7=1594|12=0", C_USER1, false, SL, "T1"); }
        }

        [Fact]
        public void AnInvalidTokenIsRefused()
        {
            // Two unusable tokens, a purchase-power request with no field 4 and a Comm request
            // with the old token are each refused with the same session text.
            foreach (var refused in new[] { DataFetcher.GetOrderBook("", "TOKEN-OLD-2", false, SL, SL, "T1"),
                DataFetcher.GetFundsView("", "NO-SUCH-TOKEN", false, SL, "T1"),
                DataFetcher.GetPurchasePowerForOE("1=1|7=2885", SL, "T1"), CommDataFetcher.ProcessCommRequest("4=TOKEN-OLD-2|64=250", SL, "T1") })
            {
                Assert.False(refused.ResponseStatus);
                Assert.Equal(DataFetcher.C_S_INVALID_SESSION, refused.ResponseString);
            }
        }
    }
}
