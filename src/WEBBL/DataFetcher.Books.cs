/*
 * Maps each book, portfolio, funds, limits and margin request to one stored procedure on the
 * session's OM connection, using jobs that Rows builds. A job's procedure receives the session's
 * user id first when asked for, then the request's value of each listed tag in the given order,
 * with blank values sent as DBNull. Answer adds one column of the first row as ResponseString, and
 * Result reads a change's outcome from its row. Methods with a token argument go through Process,
 * those without one go through ProcessRequestToken, and GetTradeBookTest needs no session at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LORVETRO.Constant;
using NetNetSL;
using Tags = LORVETRO.iNetNet.Constants;

namespace WEBBL
{
    /// <summary>
    /// Order and trade books, positions, portfolio, funds, limits, margins and collateral of the token's user, from the OM/ODIN
    /// database (its views compute positions, values and funds from the orders, trades, holdings, limit entries and last prices).
    /// Where TradingWCF passes two products (eProduct the manager interface, BRIDGE on SP16B; eSourceProduct the client), both
    /// answer alike.
    /// </summary>
    public static partial class DataFetcher
    {
        /// <summary>
        /// Refusal text used by Answer jobs when there is no row, and passed to AnyRows by
        /// GetDefaultPeriodicitySequence.
        /// </summary>
        public const string C_S_NO_DATA = "No data";

        #region Orders, trades, positions

        public static WebGenericResponse GetOrderBook(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, Constants.RequestProduct eSourceProduct, string strOCTransactionId)
        {
            // Filtered by the request's order status; a blank status is sent as DBNull.
            return Process("GetOrderBook", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetOrderBook", true, Tags.C_V_TAG_ORDSTATUS));
        }

        public static WebGenericResponse GetOrderBookHistory(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // Uses the same status filter as GetOrderBook, over the history procedure.
            return Process("GetOrderBookHistory", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetOrderBookHistory", true, Tags.C_V_TAG_ORDSTATUS));
        }

        public static WebGenericResponse GetMultiLegOrderBook(string strRequest, string strOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // Has no bEncOCToken parameter and always passes false; the procedure gets only the
            // user id.
            return Process("GetMultiLegOrderBook", strRequest, strOCToken, null, false, eProduct, strOCTransactionId, Rows("stp_GetMultiLegOrderBook", true));
        }

        /// <summary>The child orders of the user's smart-order-routed orders (of one, when the request names it as client order no).</summary>
        public static WebGenericResponse GetSORLogs(string strRequest, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // Has no token argument, so ProcessRequestToken finds the session from the request
            // itself; a blank client order no is sent as DBNull.
            return ProcessRequestToken("GetSORLogs", strRequest, eProduct, strOCTransactionId, Rows("stp_GetSORLogs", true, Tags.C_V_TAG_CLIENTORDERNO));
        }

        public static WebGenericResponse GetTradeBook(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, Constants.RequestProduct eSourceProduct, string strOCTransactionId)
        {
            // Segment and token are each sent, or DBNull, independently, so a request with only a
            // segment still fills both parameters.
            return Process("GetTradeBook", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetTradeBook", true, Tags.C_V_TAG_MKTSEGID, Tags.C_V_TAG_SCRIPTOKEN));
        }

        public static WebGenericResponse GetTradeHistory(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // Uses the same two filters as GetTradeBook, over the history procedure.
            return Process("GetTradeHistory", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetTradeHistory", true, Tags.C_V_TAG_MKTSEGID, Tags.C_V_TAG_SCRIPTOKEN));
        }

        /// <summary>Whether the trade book can be read: today's trade count of the OM database (ResponseString), no user's rows.</summary>
        public static WebGenericResponse GetTradeBookTest()
        {
            // Uses no client session: the request is empty, the product is fixed to SL, and the
            // connection is OMConString(null) rather than a session template's.
            return ProcessWithoutSession("GetTradeBookTest", string.Empty, Constants.RequestProduct.SL, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                FillResponse(oResponse, RunProcedure(OMConString(null), "stp_GetTradeBookTest"));
                // Row 0 is read without a check, so the procedure must return a row with nTrades;
                // an empty result throws ArgumentOutOfRangeException inside the job.
                oResponse.ResponseString = oResponse.ResponseDictList[0]["nTrades"];
            });
        }

        public static WebGenericResponse GetNetPosition(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, Constants.RequestProduct eSourceProduct, string strOCTransactionId)
        {
            // Filtered by segment and product type, each sent as DBNull when blank.
            return Process("GetNetPosition", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetNetPosition", true, Tags.C_V_TAG_MKTSEGID, Tags.C_V_TAG_PRODUCTTYPE));
        }

        public static WebGenericResponse GetConsolidatedNetPosition(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // Only the user id is sent; no request tag is read.
            return Process("GetConsolidatedNetPosition", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetConsolidatedNetPosition", true));
        }

        public static WebGenericResponse GetStockView(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetStockView", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetStockView", true));
        }

        #endregion

        #region Portfolio and holdings

        /// <summary>
        /// Like the other two portfolio reads below, this one sends only the user id.
        /// </summary>
        public static WebGenericResponse GetCombinedPortfolio(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetCombinedPortfolio", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetCombinedPortfolio", true));
        }

        public static WebGenericResponse GetHoldingPortfolio(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetHoldingPortfolio", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetHoldingPortfolio", true));
        }

        public static WebGenericResponse GetTodaysPortfolio(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetTodaysPortfolio", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetTodaysPortfolio", true));
        }

        /// <summary>The user's holding of the stock of the request's scrip; ResponseString its sellable qty.</summary>
        public static WebGenericResponse GetUserHoldingsByToken(string strRequest, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // When there is no holding row, Answer fails with "No data" instead of answering a qty
            // of 0.
            return ProcessRequestToken("GetUserHoldingsByToken", strRequest, eProduct, strOCTransactionId,
                Answer(Rows("stp_GetUserHoldingsByToken", true, Tags.C_V_TAG_MKTSEGID, Tags.C_V_TAG_SCRIPTOKEN), "nSellableQty"));
        }

        public static WebGenericResponse GetSellOfStocksList(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetSellOfStocksList", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetSellOfStocksList", true));
        }

        #endregion

        #region Funds and limits (the periodicity of the request's market segment; all when none)

        public static WebGenericResponse GetFundsSummary(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // A blank segment is sent as DBNull, which is the no-segment case of this group.
            return Process("GetFundsSummary", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetFundsSummary", true, Tags.C_V_TAG_MKTSEGID));
        }

        /// <summary>One row of the sums over every periodicity; ResponseString the available funds.</summary>
        public static WebGenericResponse GetFundsSummaryForAllPeriodicities(string strRequest, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // Sends only the user id; ResponseString becomes the nAvailable of the first row.
            return ProcessRequestToken("GetFundsSummaryForAllPeriodicities", strRequest, eProduct, strOCTransactionId,
                Answer(Rows("stp_GetFundsSummaryForAllPeriodicities", true), "nAvailable"));
        }

        public static WebGenericResponse GetFundsView(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetFundsView", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetFundsView", true, Tags.C_V_TAG_MKTSEGID));
        }

        /// <summary>The funds' use broken down by market segment.</summary>
        public static WebGenericResponse GetAdvanceFundsView(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetAdvanceFundsView", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetAdvanceFundsView", true, Tags.C_V_TAG_MKTSEGID));
        }

        public static WebGenericResponse GetPurchasePowerForUser(string strRequest, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // ResponseString is the first row's nPurchasePower for the request's segment, or a
            // failure with "No data" when there is no row.
            return ProcessRequestToken("GetPurchasePowerForUser", strRequest, eProduct, strOCTransactionId,
                Answer(Rows("stp_GetPurchasePowerForUser", true, Tags.C_V_TAG_MKTSEGID), "nPurchasePower"));
        }

        /// <summary>For the order entry: the qty of the scrip that the funds buy (or the holding sells) at the price; ResponseString that qty.</summary>
        public static WebGenericResponse GetPurchasePowerForOE(string strRequest, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // After the user id, five tags are sent in this order: segment, token, product type,
            // side, price; a blank price is sent as DBNull.
            return ProcessRequestToken("GetPurchasePowerForOE", strRequest, eProduct, strOCTransactionId, Answer(Rows("stp_GetPurchasePowerForOE", true,
                Tags.C_V_TAG_MKTSEGID, Tags.C_V_TAG_SCRIPTOKEN, Tags.C_V_TAG_PRODUCTTYPE, Tags.C_V_TAG_BUYORSELL, Tags.C_V_TAG_ORDPRICE), "nMaxQty"));
        }

        public static WebGenericResponse GetLimitsSet(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // Returns the user's limits with no filter; GetLimitsSetDetails adds the segment.
            return Process("GetLimitsSet", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetLimitsSet", true));
        }

        public static WebGenericResponse GetLimitsSetDetails(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetLimitsSetDetails", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetLimitsSetDetails", true, Tags.C_V_TAG_MKTSEGID));
        }

        /// <summary>The periodicities in which the user has limits.</summary>
        public static WebGenericResponse GetPeriodicites(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetPeriodicites", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetPeriodicites", true));
        }

        public static WebGenericResponse GetPeriodicitesForMarginReport(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // Returns the margin report's periodicities; only the user id is sent.
            return Process("GetPeriodicitesForMarginReport", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetPeriodicitesForMarginReport", true));
        }

        /// <summary>The periodicities of the manager version in their default order; ResponseString their ids comma-separated.</summary>
        public static WebGenericResponse GetDefaultPeriodicitySequence(string strMgrVer, string strOCToken)
        {
            // The manager version comes as an argument rather than from a request: the request is
            // empty, encryption is off, the product is SL and there is no transaction id.
            return Process("GetDefaultPeriodicitySequence", string.Empty, strOCToken, null, false, Constants.RequestProduct.SL, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                // A null version is sent as an empty string.
                FillResponse(oResponse, RunProcedure(oSession.Template.OMConString, "stp_GetDefaultPeriodicitySequence", strMgrVer ?? string.Empty));
                // The nPeriodicityId values are joined in row order only when AnyRows reports
                // rows, so rows 2, 1, 3 give "2,1,3"; C_S_NO_DATA is handed to AnyRows for the
                // other case.
                if (AnyRows(oResponse, C_S_NO_DATA)) oResponse.ResponseString = string.Join(",", oResponse.ResponseDictList.Select(dicRow => dicRow["nPeriodicityId"]));
            });
        }

        #endregion

        #region Margins and collateral

        /// <summary>The margin of a qty of the request's scrip at its price (LTP when none); ResponseString the total.</summary>
        public static WebGenericResponse GetSpanMargin(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // With bForUser false the procedure gets no user id, only segment, token, qty and
            // price in that order; a blank price is sent as DBNull.
            return Process("GetSpanMargin", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Answer(Rows("stp_GetSpanMargin", false,
                Tags.C_V_TAG_MKTSEGID, Tags.C_V_TAG_SCRIPTOKEN, Tags.C_V_TAG_ORIGQTY, Tags.C_V_TAG_ORDPRICE), "nTotalMargin"));
        }

        public static WebGenericResponse GetCRPMarginsForScrip(string strRequest, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // No user id is sent; the first row's nTotalMarginPct becomes ResponseString.
            return ProcessRequestToken("GetCRPMarginsForScrip", strRequest, eProduct, strOCTransactionId,
                Answer(Rows("stp_GetCRPMarginsForScrip", false, Tags.C_V_TAG_MKTSEGID, Tags.C_V_TAG_SCRIPTOKEN), "nTotalMarginPct"));
        }

        public static WebGenericResponse GetMarginReportData(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetMarginReportData", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetMarginReportData", true, Tags.C_V_TAG_MKTSEGID));
        }

        public static WebGenericResponse GetOTSCutOffParams(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // No user id is sent, only the segment.
            return Process("GetOTSCutOffParams", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetOTSCutOffParams", false, Tags.C_V_TAG_MKTSEGID));
        }

        public static WebGenericResponse GetCollateralBenefitData(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetCollateralBenefitData", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetCollateralBenefitData", true));
        }

        public static WebGenericResponse GetCollateralBlockLogic(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetCollateralBlockLogic", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetCollateralBlockLogic", true));
        }

        /// <summary>Sets the qty of the request's holding blocked as collateral (tag ORIGQTY).</summary>
        public static WebGenericResponse ModifyCollateralQty(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // Result judges the change by the procedure's nResult, so the returned row decides the
            // status, not just whether the call ran.
            return Process("ModifyCollateralQty", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId,
                Result(Rows("stp_ModifyCollateralQty", true, Tags.C_V_TAG_MKTSEGID, Tags.C_V_TAG_SCRIPTOKEN, Tags.C_V_TAG_ORIGQTY)));
        }

        public static WebGenericResponse GetCreditForSaleData(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetCreditForSaleData", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, Rows("stp_GetCreditForSaleData", true));
        }

        #endregion

        #region Helpers of the jobs

        /// <summary>The procedure over the OM database with the user (bForUser) and the request's values of the tags (null when absent).</summary>
        internal static Job Rows(string strProcName, bool bForUser, params int[] arrTags)
        {
            // Values are gathered when the job runs rather than when Rows is called, so each run
            // reads its own session and request.
            return (oSession, dicRequest, oResponse) =>
            {
                List<object> lstValues = new List<object>();
                // When sent, the user id is always the first argument, before any tag value.
                if (bForUser) lstValues.Add(oSession.UserId);
                foreach (int iTag in arrTags)
                {
                    // Values are trimmed and sent as text. For example, Rows("stp_GetTradeBook",
                    // true, segment, token) with segment " 1 " and a blank token sends the user
                    // id, "1" and DBNull.
                    string strValue = Field(dicRequest, iTag).Trim();
                    lstValues.Add(strValue.Length == 0 ? (object)DBNull.Value : strValue);
                }
                FillResponse(oResponse, RunProcedure(oSession.Template.OMConString, strProcName, lstValues.ToArray()));
            };
        }

        /// <summary>The job, with the first row's column as ResponseString; no row is a failure.</summary>
        internal static Job Answer(Job job, string strColumn)
        {
            return (oSession, dicRequest, oResponse) =>
            {
                // The inner job runs first, so its rows are in the response when FirstValue looks
                // for the column.
                job(oSession, dicRequest, oResponse);
                FirstValue(oResponse, strColumn, C_S_NO_DATA);
            };
        }

        /// <summary>The job of a change: its procedure answers nResult (0: done) and sMessage.</summary>
        internal static Job Result(Job job)
        {
            return (oSession, dicRequest, oResponse) =>
            {
                job(oSession, dicRequest, oResponse);
                // True only when a row's nResult text is exactly "0"; "1", "-2" or no row are
                // failures, and a row without nResult throws KeyNotFoundException.
                oResponse.ResponseStatus = oResponse.ResponseDictList.Count > 0 && oResponse.ResponseDictList[0]["nResult"] == "0";
                // The procedure's sMessage is returned whether the change succeeded or not; when
                // there is no row, C_S_REQUEST_FAILED is used instead.
                oResponse.ResponseString = oResponse.ResponseDictList.Count > 0 ? oResponse.ResponseDictList[0]["sMessage"] : C_S_REQUEST_FAILED;
            };
        }

        #endregion
    }
}
