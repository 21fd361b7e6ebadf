using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using LORVETRO.Constant;
using LORVETRO.GenericBL;
using NetNetSL;
using PGRMS;
using Tags = LORVETRO.iNetNet.Constants;

namespace WEBBL
{
    /// <summary>
    /// The payment-gateway operations of the terminal (PGWCF) on the PG database: banks, products, the disclaimer, the deposit,
    /// payout, fund-allocation and withdrawal reports, and the client's payout, allocation, withdrawal and hold/release requests.
    /// An allocation or withdrawal is also written to the session's OM database, as clsPGFundAllocation does for ODIN users.
    /// Requests carry C_V_TAG_SESSIONID (operations without a token argument), C_V_TAG_VALUE (an amount in rupees),
    /// C_V_TAG_NOOFRECORDS and the C_V_TAG_PG_* tags below; dates are yyyyMMdd. Product balances, moves and withdrawals are
    /// kept in paise (clsPGFundAllocation's database unit); payouts and the answers are in rupees. Products: 1 equity, 7 IPO, 8 MF.
    /// </summary>
    public static partial class DataFetcher
    {
        #region Declarations
        /// <summary>
        /// Tag numbers the request dictionary is read by. The dates under 7001 and 7002 are
        /// yyyyMMdd numbers, and the values under 7003 and 7004 are product ids.
        /// </summary>
        public const int C_V_TAG_PG_FROMDATE = 7001, C_V_TAG_PG_TODATE = 7002, C_V_TAG_PG_FROMPRODUCT = 7003, C_V_TAG_PG_TOPRODUCT = 7004,
            C_V_TAG_PG_TXNREFNO = 7005, C_V_TAG_PG_BANKID = 7006, C_V_TAG_PG_STATUS = 7007;
        /// <summary>
        /// Compared as text with the sProductId column, so a row must carry exactly "1" to count as
        /// equity. It is also the source product when a request names none.
        /// </summary>
        public const string C_S_PG_EQUITY = "1";
        private const Constants.RequestProduct C_E_PG_PRODUCT = Constants.RequestProduct.SILVERLIGHT;
        #endregion

        #region Banks, products, disclaimer

        /// <summary>A file of the site encrypted with the terminal's key (AESEncodeDecode), decrypted into ResponseString.</summary>
        public static WebGenericResponse ReadEncryptedFile(string strPath)
        {
            return ProcessWithoutSession("ReadEncryptedFile", string.Empty, C_E_PG_PRODUCT, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                // Trimmed first so that a trailing newline or space in the file does not reach the
                // decoder. A missing file throws out of the lambda.
                oResponse.ResponseString = LORVETRO.GenericBL.GenericMethods.AESEncodeDecode(File.ReadAllText(strPath).Trim(), 'D', Tags.C_S_KEY_FV);
            });
        }

        /// <summary>The disclaimer's text (the one WEBADMIN table that AllBankResponse.GetDisclaimerDetails reads too).</summary>
        public static WebGenericResponse GetPGDiscalimer(string strDisclaimerId)
        {
            return ProcessWithoutSession("GetPGDiscalimer", string.Empty, C_E_PG_PRODUCT, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                // A null id is sent as an empty string.
                FillResponse(oResponse, RunProcedure(GenericConfigManager.WEBADMIN_CONN_STRING, "stp_WAGetDisclaimer", strDisclaimerId ?? string.Empty));
                FirstValue(oResponse, "sDisclaimerText", "Disclaimer not found");
            });
        }

        /// <summary>The active banks a deposit can go through.</summary>
        public static WebGenericResponse GetAllowedBankDetails()
        {
            // 1 limits the list to active banks; GetBanksForTransReport passes 0 for all of them.
            return PGRows("GetAllowedBankDetails", "stp_PGGetBanks", 1);
        }

        /// <summary>Every bank, active or not, for the transaction report's filter.</summary>
        public static WebGenericResponse GetBanksForTransReport()
        {
            return PGRows("GetBanksForTransReport", "stp_PGGetBanks", 0);
        }

        /// <summary>The active banks serving each product for the group (merchants of no group serve all).</summary>
        public static WebGenericResponse GetPGProductBankDetails(string strUserId, string strGroupCode)
        {
            // Without a user no query is run, and the answer is C_S_REQUEST_FAILED at once. A null
            // group code is sent as empty.
            if (string.IsNullOrEmpty(strUserId)) return new WebGenericResponse { ResponseString = C_S_REQUEST_FAILED };
            return PGRows("GetPGProductBankDetails", "stp_PGGetProductBankDetails", strGroupCode ?? string.Empty);
        }

        /// <summary>
        /// Every product of the PG database, for a request whose token is not encrypted.
        /// </summary>
        public static WebGenericResponse GetProducts(string strRequest, string strOCToken)
        {
            return Process("GetProducts", strRequest, strOCToken, null, false, C_E_PG_PRODUCT, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                FillResponse(oResponse, RunProcedure(GenericConfigManager.PG_CONN_STRING, "stp_PGGetProducts"));
            });
        }

        /// <summary>The products funds can be allocated to from C_V_TAG_PG_FROMPRODUCT (equity when none), with their balances.</summary>
        public static WebGenericResponse GetAllocationProducts(string strRequest)
        {
            return ProcessRequestToken("GetAllocationProducts", strRequest, C_E_PG_PRODUCT, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                string strFrom = FromProduct(dicRequest);
                FillResponse(oResponse, RunProcedure(GenericConfigManager.PG_CONN_STRING, "stp_PGGetProductBalances", oSession.UserId, oSession.GroupId));
                // The source product is taken out so that funds are never offered back to where
                // they come from. The match is ordinal text, as with C_S_PG_EQUITY.
                oResponse.ResponseDictList.RemoveAll(dicRow => dicRow["sProductId"] == strFrom);
            });
        }

        /// <summary>The products other than equity that hold funds to withdraw, with their balances.</summary>
        public static WebGenericResponse GetWithdrawalProducts(string strRequest)
        {
            return ProcessRequestToken("GetWithdrawalProducts", strRequest, C_E_PG_PRODUCT, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                FillResponse(oResponse, RunProcedure(GenericConfigManager.PG_CONN_STRING, "stp_PGGetProductBalances", oSession.UserId, oSession.GroupId));
                // Equity and every product at zero or below are dropped. The balance is parsed
                // with the invariant culture, so a value that is not such a number throws and
                // fails the whole answer.
                oResponse.ResponseDictList.RemoveAll(dicRow => dicRow["sProductId"] == C_S_PG_EQUITY || decimal.Parse(dicRow["nBalance"], CultureInfo.InvariantCulture) <= 0);
            });
        }

        #endregion

        #region Reports (the session user's rows between C_V_TAG_PG_FROMDATE and C_V_TAG_PG_TODATE)

        /// <summary>The deposits through the banks (of the bank C_V_TAG_PG_BANKID when given) with the bank's reply: S, F or P.</summary>
        public static WebGenericResponse GetFundsReportData(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetFundsReportData", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                // PGDate's defaults leave a missing end open: no from date gives 0 and no to date
                // gives 99991231, so with both missing every yyyyMMdd date is covered.
                FillResponse(oResponse, RunProcedure(GenericConfigManager.PG_CONN_STRING, "stp_PGGetFundsReport", oSession.UserId, oSession.GroupId,
                    PGDate(dicRequest, C_V_TAG_PG_FROMDATE, 0), PGDate(dicRequest, C_V_TAG_PG_TODATE, 99991231), Field(dicRequest, C_V_TAG_PG_BANKID)));
            });
        }

        /// <summary>The latest intRecordsCount payout requests (all when not positive).</summary>
        public static WebGenericResponse GetPayoutReportData(string strRequest, string strOCToken, int intRecordsCount, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetPayoutReportData", strRequest, strOCToken, null, false, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                // A count of zero or below becomes int.MaxValue, so the procedure's limit never
                // cuts the list.
                FillResponse(oResponse, RunProcedure(GenericConfigManager.PG_CONN_STRING, "stp_PGGetPayoutReport", oSession.UserId, oSession.GroupId,
                    PGDate(dicRequest, C_V_TAG_PG_FROMDATE, 0), PGDate(dicRequest, C_V_TAG_PG_TODATE, 99991231), intRecordsCount > 0 ? intRecordsCount : int.MaxValue));
            });
        }

        /// <summary>The moves of funds between the products (FA allocations, FW approved withdrawals).</summary>
        public static WebGenericResponse GetFundAllocationReportData(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetFundAllocationReportData", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillResponse(oResponse, RunProcedure(GenericConfigManager.PG_CONN_STRING, "stp_PGGetFundAllocationReport", oSession.UserId, oSession.GroupId,
                    PGDate(dicRequest, C_V_TAG_PG_FROMDATE, 0), PGDate(dicRequest, C_V_TAG_PG_TODATE, 99991231)));
            });
        }

        /// <summary>The withdrawal requests (of the status C_V_TAG_PG_STATUS when given), as the withdrawal-requests page lists them.</summary>
        public static WebGenericResponse GetFundWithdrawalReportData(string strRequest, string strOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetFundWithdrawalReportData", strRequest, strOCToken, null, false, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillResponse(oResponse, RunProcedure(GenericConfigManager.PG_CONN_STRING, "stp_PGGetFundsWithdrawalRequests", oSession.UserId, oSession.GroupId,
                    PGDate(dicRequest, C_V_TAG_PG_FROMDATE, 0), PGDate(dicRequest, C_V_TAG_PG_TODATE, 99991231), Field(dicRequest, C_V_TAG_PG_STATUS), 0));
            });
        }

        #endregion

        #region Requests

        /// <summary>A payout of strAmount rupees to the client's bank from the exchange's funds; its reference in ResponseString.</summary>
        public static WebGenericResponse SubmitPayoutRequest(string strRequest, string strOCToken, string strSelectedExchange, string strNarration, string strAmount)
        {
            return Process("SubmitPayoutRequest", strRequest, strOCToken, null, false, C_E_PG_PRODUCT, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                decimal decAmount;
                // Invariant culture with NumberStyles.Number: "1,250.75" reads as 1250.75, the
                // comma being only a group separator. The amount stays in rupees; unlike
                // allocations and withdrawals, it is not turned into paise.
                if (!decimal.TryParse(strAmount, NumberStyles.Number, CultureInfo.InvariantCulture, out decAmount) || decAmount <= 0 || string.IsNullOrEmpty(strSelectedExchange))
                {
                    oResponse.ResponseStatus = false;
                    oResponse.ResponseString = "Enter an amount and an exchange";
                    return;
                }
                // The reference is drawn before the insert so that the row and the answer carry
                // the same number.
                string strTxnRefNo = new clsPGFundAllocation().UniqueRefrenceNo(GenericConfigManager.PG_CONN_STRING);
                RunProcedure(GenericConfigManager.PG_CONN_STRING, "stp_PGInsertPayoutRequest", strTxnRefNo, oSession.UserId, oSession.GroupId, strSelectedExchange,
                    strNarration ?? string.Empty, decAmount);
                oResponse.ResponseString = strTxnRefNo;
            });
        }

        /// <summary>Moves C_V_TAG_VALUE rupees from C_V_TAG_PG_FROMPRODUCT (equity when none) to C_V_TAG_PG_TOPRODUCT; the reference in ResponseString.</summary>
        public static WebGenericResponse SubmitAllocationRequest(string strRequest)
        {
            return ProcessRequestToken("SubmitAllocationRequest", strRequest, C_E_PG_PRODUCT, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                string strTxnRefNo = new clsPGFundAllocation().UniqueRefrenceNo(GenericConfigManager.PG_CONN_STRING);
                // Argument order for the procedure: from, to, user, amount in paise, reference,
                // kind "FA", user, group. A from product that is not a whole number throws
                // FormatException here, before any move.
                object[] arrValues = { Convert.ToInt32(FromProduct(dicRequest)),
                    IntField(dicRequest, C_V_TAG_PG_TOPRODUCT), oSession.UserId, Paise(dicRequest), strTxnRefNo, "FA", oSession.UserId, oSession.GroupId };
                // The reference reaches ResponseString only once both moves have gone through.
                PGRule(oResponse, strTxnRefNo, () =>
                {
                    // PG first, then OM with the very same values, so both copies record one move
                    // under one reference.
                    RunProcedure(GenericConfigManager.PG_CONN_STRING, "stp_PGMoveFunds", arrValues);
                    try
                    {
                        RunProcedure(oSession.Template.OMConString, "stp_PGMoveFunds", arrValues);
                    }
                    catch
                    {
                        // the OM database refused the move: the PG move is moved back, so that the two copies stay alike
                        RunProcedure(GenericConfigManager.PG_CONN_STRING, "stp_PGMoveFunds", arrValues[1], arrValues[0], arrValues[2], arrValues[3], arrValues[4],
                            arrValues[5], arrValues[6], arrValues[7]);
                        // A bare throw keeps the OM database's own exception, so that PGRule can
                        // still answer a SQLSTATE 45000 refusal with its message.
                        throw;
                    }
                });
            });
        }

        /// <summary>
        /// A request to withdraw C_V_TAG_VALUE rupees from C_V_TAG_PG_FROMPRODUCT to C_V_TAG_PG_TOPRODUCT (equity when none), pending
        /// an admin's approval; no more than the product's balance in the OM database. The reference in ResponseString.
        /// </summary>
        public static WebGenericResponse SubmitWithdrawalRequest(string strRequest)
        {
            return ProcessRequestToken("SubmitWithdrawalRequest", strRequest, C_E_PG_PRODUCT, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                clsPGFundAllocation objFund = new clsPGFundAllocation();
                // A to product of 0 becomes 1, equity. The from product gets no such default here,
                // unlike with FromProduct.
                int intFrom = IntField(dicRequest, C_V_TAG_PG_FROMPRODUCT), intTo = IntField(dicRequest, C_V_TAG_PG_TOPRODUCT) == 0 ? 1 : IntField(dicRequest, C_V_TAG_PG_TOPRODUCT);
                decimal decPaise = Paise(dicRequest);
                // All three refusals share one message. The balance comes from the OM database in
                // paise, the unit of decPaise: 250.50 rupees are 25050 paise and need a balance of
                // at least 25050.
                if (intFrom == intTo || decPaise <= 0 || (decimal)objFund.ProductBalance(oSession.Template.OMConString, oSession.UserId, intFrom, oSession.GroupId) < decPaise)
                {
                    oResponse.ResponseStatus = false;
                    oResponse.ResponseString = "Insufficient balance in the product";
                    return;
                }
                string strTxnRefNo = objFund.UniqueRefrenceNo(GenericConfigManager.PG_CONN_STRING);
                // PG first, then OM, with one reference, so that CancelWithdrawalRequest can
                // update both copies by that reference.
                foreach (string strConString in new[] { GenericConfigManager.PG_CONN_STRING, oSession.Template.OMConString })
                    RunProcedure(strConString, "stp_PGInsertFundWithdrawalRequest", intFrom, intTo, oSession.UserId, decPaise, strTxnRefNo, oSession.UserId, oSession.GroupId, 1);
                oResponse.ResponseString = strTxnRefNo;
            });
        }

        /// <summary>The client cancels his pending withdrawal request C_V_TAG_PG_TXNREFNO (PG and OM copies).</summary>
        public static WebGenericResponse CancelWithdrawalRequest(string strRequest)
        {
            return ProcessRequestToken("CancelWithdrawalRequest", strRequest, C_E_PG_PRODUCT, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                clsPGFundAllocation objFund = new clsPGFundAllocation();
                string strTxnRefNo = Field(dicRequest, C_V_TAG_PG_TXNREFNO);
                // The && stops at the first failure: the OM copy is touched only when the PG copy
                // was updated, and the status is true only when both were.
                oResponse.ResponseStatus = objFund.UpdateFundWithdrawalStatus(GenericConfigManager.PG_CONN_STRING, oSession.UserId, strTxnRefNo, "C", 0)
                    && objFund.UpdateFundWithdrawalStatusInManager(oSession.Template.OMConString, oSession.UserId, strTxnRefNo, "C", 0);
                oResponse.ResponseString = oResponse.ResponseStatus ? "Request cancelled" : "Only a pending request of yours can be cancelled";
            });
        }

        /// <summary>
        /// Checks a hold or a release of dPrice rupees with the bank for the product before it is sent: one of the two, a positive amount,
        /// a bank serving the product, and no release beyond what is on hold with the bank (answered in ResponseDictionary["nHeld"]).
        /// </summary>
        public static WebGenericResponse ValidateHoldReleaseTran(string strRequest, string strBankId, string strProductId, double dPrice, bool blIsHold, bool blIsRelease,
            string strOCTransactionId)
        {
            return ProcessRequestToken("ValidateHoldReleaseTran", strRequest, C_E_PG_PRODUCT, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                // The procedure must return at least one row; an empty table throws on Rows[0].
                DataRow drHold = RunProcedure(GenericConfigManager.PG_CONN_STRING, "stp_PGGetHoldDetails", oSession.UserId, oSession.GroupId, strBankId ?? string.Empty,
                    strProductId ?? string.Empty).Tables[0].Rows[0];
                // Read before the checks, so nHeld is answered whichever way the check goes.
                decimal decHeld = Convert.ToDecimal(drHold["nHeld"]);
                // The first failing check wins, and blIsHold == blIsRelease catches both set as
                // well as neither set. The cast to decimal throws OverflowException for NaN or
                // infinity, but only on a release that passed the other checks.
                string strError = blIsHold == blIsRelease ? "Choose either a hold or a release"
                    : dPrice <= 0 ? "Enter an amount"
                    : Convert.ToInt32(drHold["nBankAllowed"]) == 0 ? "The bank does not serve the product"
                    : blIsRelease && (decimal)dPrice > decHeld ? "The release is more than the amount on hold" : null;
                oResponse.ResponseStatus = strError == null;
                oResponse.ResponseString = strError ?? "Valid";
                // Two decimals in the invariant culture: 1500 is answered as "1500.00".
                oResponse.ResponseDictionary = new Dictionary<string, string> { { "nHeld", decHeld.ToString("0.00", CultureInfo.InvariantCulture) } };
            });
        }

        #endregion

        #region Private helpers

        /// <summary>
        /// The shared body of the session-less lists: the rows of one PG procedure, whatever the
        /// session.
        /// </summary>
        private static WebGenericResponse PGRows(string strMethod, string strProcName, params object[] arrValues)
        {
            return ProcessWithoutSession(strMethod, string.Empty, C_E_PG_PRODUCT, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                FillResponse(oResponse, RunProcedure(GenericConfigManager.PG_CONN_STRING, strProcName, arrValues));
            });
        }

        /// <summary>Runs the job; a rule the database refuses it by (SQLSTATE 45000) is answered with the rule's message.</summary>
        private static void PGRule(WebGenericResponse oResponse, string strDone, Action job)
        {
            // Only SQLSTATE 45000 is caught, the state a procedure's SIGNAL raises for its own
            // rules; any other failure goes on to the caller.
            try
            {
                job();
                // Set only after the job returns, so a refused job never answers with the
                // reference.
                oResponse.ResponseString = strDone;
            }
            catch (MySqlConnector.MySqlException ex) when (ex.SqlState == "45000")
            {
                oResponse.ResponseStatus = false;
                oResponse.ResponseString = ex.Message;
            }
        }

        private static long PGDate(Dictionary<string, string> dicRequest, int iTag, long lDefault)
        {
            string strDate = Field(dicRequest, iTag).Trim();
            // A non-empty value that is not all digits throws FormatException. The value is not
            // checked to be a real date.
            return strDate.Length == 0 ? lDefault : Convert.ToInt64(strDate, CultureInfo.InvariantCulture);
        }

        private static string FromProduct(Dictionary<string, string> dicRequest)
        {
            // Blank or whitespace-only counts as none, giving equity.
            return Field(dicRequest, C_V_TAG_PG_FROMPRODUCT).Trim().Length == 0 ? C_S_PG_EQUITY : Field(dicRequest, C_V_TAG_PG_FROMPRODUCT).Trim();
        }

        /// <summary>The request's amount (rupees) in paise; 0 when none.</summary>
        private static decimal Paise(Dictionary<string, string> dicRequest)
        {
            object objAmount = DecimalField(dicRequest, Tags.C_V_TAG_VALUE);
            // Anything but a decimal counts as no amount. Decimal keeps the product exact: 125.5
            // rupees become 12550 paise, and 0.005 becomes 0.5, which is not rounded here.
            return objAmount is decimal ? (decimal)objAmount * 100 : 0;
        }

        #endregion
    }
}
