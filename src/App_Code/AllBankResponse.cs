/*
 * Processes a bank's payment-gateway reply for the current web session. ProcessAllBankResponse
 * reads the bank's setup and turns the posted values into a BankResponse. It then matches that
 * response to the stored request, records it, and returns HTML text for the page, or an error
 * text. On success it records fund allocations per mapped periodicity, may push them out and poll
 * for the limit update, calls intimation APIs and may redirect to a back office page; on failure
 * it flags the request and deletes the allocation. Mutual fund and IPO products branch to
 * HandleMutualFund and HandleIPO, and every query built here passes through SqlText and the shared
 * df fetcher, which several helpers replace with a new one.
 */
#region NameSpaces
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using LORVETRO.PG.eBuzzIntegration;
using PGRMS;
using LORVETRO.PG.PaymentGatewayLog;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Collections.Generic;
using System.Collections.Specialized;
using LORVETRO.PG.DataSender;
using LORVETRO.PG.SendRequest;
using LORVETRO.Constant;
using LORVETRO.GenericBL;
#endregion

/// <summary>
/// Holds per-response state in fields, so one instance serves one bank response; the fields set by
/// ProcessAllBankResponse are later read by HandleMutualFund, HandleIPO and the intimation
/// payloads.
/// </summary>
public class AllBankResponse
{
    /// <summary>
    /// The gateway connection string is set in the constructor; the other two are set only inside
    /// ProcessAllBankResponse, from the session user's OMConString and from configuration.
    /// </summary>
    string strPGConnection = "";
    string strODINConnection = "";
    string strWAConnection = "";
    /// <summary>
    /// Taken from the session's stored request row and sent only in the fund intimation dictionary
    /// as ToAccNo, Description and UPIID.
    /// </summary>
    string strToAccNo = string.Empty;
    string strDesc = string.Empty;
    /// <summary>
    /// Filled only when the bank reports ResponseCode 0, so intimation payloads for other codes
    /// carry an empty product and bank name.
    /// </summary>
    string strProductName = string.Empty;
    string strUPIID = string.Empty;
    /// <summary>
    /// strMappedPeriodicities joins the mapped periodicity names with " | ", for example "Daily |
    /// Weekly"; strLimitUpdatedPeriodicities receives the names reported by the polling query.
    /// </summary>
    string strMappedPeriodicities = string.Empty;
    string strLimitUpdatedPeriodicities = string.Empty;
    string strBankName = string.Empty;
    /// <summary>
    /// Left unassigned until the periodicity loop stores the transaction amount text in strCash.
    /// </summary>
    string strCash;
    /// <summary>
    /// Set from stp_GetManagerIPAndProductType before any product branch runs; HandleMutualFund and
    /// HandleIPO read strProductType from this field for the back office query string, so they see
    /// whatever the last processed response left here.
    /// </summary>
    string strProductType;
    string strManagerId;

    /// <summary>
    /// Builds the BankResponse from the posted name/value collection; the constructor creates it
    /// again, so the field initializer's instance is discarded.
    /// </summary>
    DataReceiver drecv = new DataReceiver();

    /// <summary>
    /// Shared fetcher used by most queries; UpdateBankRequestFlag, the OTAC methods and the product
    /// handlers overwrite it with a new fetcher on the gateway connection string, so code that runs
    /// after them uses that new instance.
    /// </summary>
    GenericDBManipulation.DataFetcher df;

    /// <summary>
    /// Replaced with the parsed response in ProcessAllBankResponse; the helper methods take their
    /// own BankResponse parameter, which shadows this field.
    /// </summary>
    BankResponse bankresponse = new BankResponse();
    /// <summary>
    /// Request values used when recording the response. They come from the stored request, or
    /// partly from the bank response for one bank id, and dblAmount can be overwritten by
    /// bank-specific steps.
    /// </summary>
    string strCustomerId = "";
    string strAgencyId = "";
    string strCurrency = "";
    double dblAmount = 0;
    string strDate = "";

    /// <summary>
    /// Instance log writer bound to the configured gateway log path; the static WriteLog overloads
    /// are used elsewhere.
    /// </summary>
    LORVETRO.PG.LogWriter lwlog;

    /// <summary>
    /// Prepares the gateway fetcher, the response builder and the log writer; session and user data
    /// are only read later, when a response is processed.
    /// </summary>
    public AllBankResponse()
    {
        strPGConnection = GenericConfigManager.PG_CONN_STRING;

        df = new GenericDBManipulation.DataFetcher(strPGConnection);

        drecv = new DataReceiver();
        bankresponse = new BankResponse();
        lwlog = new LORVETRO.PG.LogWriter(LORVETRO.GenericBL.PGConfigManager.PG_LOGFILE_PATH);
    }

    #region Other Bank Response Processing

    /// <summary>
    /// Returns HTML for the result page, or a plain error description when a database step fails.
    /// Any exception is logged and its message returned, and the finally block closes df if it is
    /// still connected. The order matters: bank setup, then parsing, then the session lookup, then
    /// the request lookup, then recording the response, and only then the fund steps.
    /// </summary>
    public string ProcessAllBankResponse(string strPageName, string strBankId, NameValueCollection colpResponse)
    {
        try
        {
            int intError = 0;
            string strErrorDesc = "";
            string strInterfaceType = "";
            string strGroupId = "";
            string strRequestGroupId = "";
            string strBlockThirdParty = "";
            string strLoginId = "";
            string strFromAccNo = "";
            string strTxnRefNoPG = "";
            string strProductId = "";

            // Cleared only for two bank ids that report ResponseCode 1; in that case the response
            // is not recorded and the method returns the failed markup from the last else branch.
            bool blnCheckResponseflag = true;

            #region Get Bank Details
            intError = 0;
            strErrorDesc = "";

            // SqlText doubles quotes, so a bank id of A'B becomes 'A''B' in the statement text.
            string strQuery = "EXEC stp_GetActiveBankDetails '" + SqlText(strBankId) + "'";

            IDataReader drBank = df.ExecuteReader(strQuery, ref intError, ref strErrorDesc);

            // A failed lookup ends processing at once, and the error text itself becomes the
            // returned page content.
            if (intError != 0)
            {
                df.CloseConnection();

                LORVETRO.PG.LogWriter.WriteLog(strPageName, "ProcessAllBankResponse", strErrorDesc);

                return strErrorDesc;
            }

            intError = 0;
            strErrorDesc = "";

            // If no row comes back, the interface type, group and third-party values stay empty
            // and parsing goes on with them.
            if (drBank.Read())
            {
                strInterfaceType = Convert.ToString(drBank["sInterfaceType"]);
                strBlockThirdParty = Convert.ToString(drBank["BlockThirdParty"]);
                strGroupId = Convert.ToString(drBank["nGroupId"]);

                // Both messages depend only on the log flag, not on the fetch result.
                if (LORVETRO.GenericBL.PGConfigManager.PG_LOGFLAG_STATUS == "ON")
                {
                    lwlog.WriteLog("Fetched bank details successfully");
                }
                else
                {
                    lwlog.WriteLog("Error in fetching bank details");
                }
            }

            drBank.Close();

            df.CloseConnection();

            #endregion

            // These three bank ids always get encryption flag "2"; every other bank uses the
            // configured flag, and both values are logged below.
            if (strBankId.Trim() == "ATOMPG" || strBankId.Trim() == "ATOMPGDC" || strBankId.Trim() == "UPIATOM")
            {
                bankresponse.ClientCodeEncryptionFlag = "2";
            }
            else
            {
                bankresponse.ClientCodeEncryptionFlag = PGConfigManager.PG_CLIENTCODE_ENCRYPTION_FLAG;
            }
            lwlog.WriteLog("Client Encryption flag set is " + PGConfigManager.PG_CLIENTCODE_ENCRYPTION_FLAG);

            lwlog.WriteLog("Client Encryption flag passed is " + bankresponse.ClientCodeEncryptionFlag);

            {
                // Reads two raw posted fields only to log them; the parsed response later carries
                // its own bank_transaction_id and rrn.
                StructGen sgrecv = new StructGen();

                string str_bank_transaction_id = sgrecv.GetValue(colpResponse, "bank_transaction_id");
                string str_rrn = sgrecv.GetValue(colpResponse, "rrn");

                LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "ProcessAllBankResponse " , "Page " + strPageName + " BankId " + strBankId + "bank_transaction_id " + str_bank_transaction_id + " , " + str_rrn);
            }


            // Every later decision reads this parsed object: the reference number, response and
            // message codes, amounts and bank reference.
            bankresponse = drecv.FormResponseStruct(colpResponse, strInterfaceType, strBankId, strGroupId, strBlockThirdParty);

            #region Get Transaction Details to check whether the transaction is valid

            string strSessionUserId = string.Empty;

            string strSessionGroupId = string.Empty;

            // The transaction reference kept in session picks the request row; the empty bank id
            // and interface type arguments make the procedure search by reference alone.
            string strPGTxnRef = Convert.ToString(HttpContext.Current.Session["PGTxnRefNo"]);

            string strTransactionRef = "Exec stp_GetBankRequestDetails '', '" + SqlText(strPGTxnRef) + "', ''";

            DataSet dsSessionTransaction = new DataSet();

            dsSessionTransaction = df.ExecuteDataSet(strTransactionRef, ref intError, ref strErrorDesc);

            df.CloseConnection();

            // An error here is only logged; Rows[0] below then throws if the table is missing or
            // empty, and the outer catch returns that exception's message.
            if (intError != 0)
            {
                LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "AllBankResponse", strErrorDesc, "PG");
            }

            intError = 0;
            strErrorDesc = "";

            strSessionUserId = Convert.ToString(dsSessionTransaction.Tables[0].Rows[0]["sFromCustId"]);

            strSessionGroupId = Convert.ToString(dsSessionTransaction.Tables[0].Rows[0]["sGroupId"]);

            strUPIID = Convert.ToString(dsSessionTransaction.Tables[0].Rows[0]["sUPIID"]);
            strToAccNo = Convert.ToString(dsSessionTransaction.Tables[0].Rows[0]["sToAccNo"]);
            strDesc = Convert.ToString(dsSessionTransaction.Tables[0].Rows[0]["sDescription"]);

            // Overwrites the session's user and group with those of the stored request, so the
            // User object and later session readers act for that customer.
            HttpContext.Current.Session["UserID"] = strSessionUserId;

            HttpContext.Current.Session["GroupId"] = strSessionGroupId;

            LORVETRO.TradingBL.User objUser = new LORVETRO.TradingBL.User(strSessionUserId, strSessionGroupId, false, true, "", "");

            strODINConnection = objUser.UserInfo.OMConString;

            // The ODIN connection string comes from the loaded user profile, while the web admin
            // string comes from configuration.
            strWAConnection = GenericConfigManager.WEBADMIN_CONN_STRING;
            #endregion

            LORVETRO.PG.PaymentGatewayLog.RequestResponseLog RespLog = new LORVETRO.PG.PaymentGatewayLog.RequestResponseLog(LORVETRO.GenericBL.PGConfigManager.PG_LOGFILE_PATH);

            // Logs the parsed response before any database change, so it is kept even when later
            // steps fail.
            RespLog.WriteResponse(bankresponse, strInterfaceType);

            #region Get Transaction Details

            // Defaults to "1"; it is replaced by the stored request's product id, where "8" leads
            // to mutual fund handling and "7" to IPO handling.
            string strProductIdToCheck = "1";

            string strManagerVersion = objUser.ManagerVersion;

            // Every bank id except HDFCEPI takes customer, merchant, currency and amount from the
            // stored request; HDFCEPI takes merchant, currency and amount from the bank response
            // instead.
            if (strBankId.Trim() != "HDFCEPI")
            {
                DataSet dsBankPending = new DataSet();

                // This lookup uses the reference number returned by the bank, not the session one,
                // so a mismatched reply finds its own request row.
                string strBankRequest = "Exec stp_GetBankRequestDetails '" + SqlText(strBankId) + "','" + SqlText(bankresponse.TransactionReferenceNo) + "','" + SqlText(strInterfaceType) + "'";

                dsBankPending = df.ExecuteDataSet(strBankRequest, ref intError, ref strErrorDesc);

                df.CloseConnection();

                if (intError != 0)
                {
                    LORVETRO.PG.LogWriter.WriteLog(strPageName, "ProcessAllBankResponse", strErrorDesc);

                    return strErrorDesc;
                }

                intError = 0;
                strErrorDesc = "";

                strCustomerId = Convert.ToString(dsBankPending.Tables[0].Rows[0]["sFromCustId"]);
                strAgencyId = Convert.ToString(dsBankPending.Tables[0].Rows[0]["sMerchantId"]);
                strCurrency = Convert.ToString(dsBankPending.Tables[0].Rows[0]["sCurrency"]);
                dblAmount = Convert.ToDouble(dsBankPending.Tables[0].Rows[0]["nAmount"]);
                strDate = Convert.ToString(dsBankPending.Tables[0].Rows[0]["sDateTime"]);

                strFromAccNo = Convert.ToString(dsBankPending.Tables[0].Rows[0]["sFromAccNo"]);

                strProductIdToCheck = Convert.ToString(dsBankPending.Tables[0].Rows[0]["sProductId"]);

                strRequestGroupId = Convert.ToString(dsBankPending.Tables[0].Rows[0]["sGroupId"]);

                // For this bank id the recorded amount is the bank's reported amount rather than
                // the stored one.
                if (strBankId == "CBIHOLD")
                {
                    dblAmount = Convert.ToDouble(bankresponse.Amount);
                }

                // For these two bank ids the response amount is overwritten by the stored amount,
                // which later feeds the fund withdrawal and HandleMutualFund/HandleIPO.
                if (strBankId == "BOB" || strBankId == "AXISHOLD")
                {
                    bankresponse.Amount = dblAmount;
                }

                dsBankPending.Dispose();

                // The scalar returned by this procedure replaces dblAmount. If it returns 0, the
                // success test at the recording stage fails and the bank-specific branch answers
                // "Transaction Completed".
                if (strBankId == Constants.C_S_BANK_ID_UCOHOLDSYNC)
                {
                    string strqry = "Exec stp_InsertUcoHoldSyncResponse '" + SqlText(bankresponse.TransactionReferenceNo.Trim()) + "', ";

                    strqry = strqry + "'" + bankresponse.Amount + "', '" + SqlText(strCustomerId.Trim()) + "'," +
                        "'" + SqlText(strRequestGroupId) + "'," +
                        "'" + SqlText(bankresponse.TransactionReferenceNo.Trim()) + "'";

                    dblAmount = Convert.ToDouble(df.ExecuteScalar(strqry, ref intError, ref strErrorDesc).ToString());

                    df.CloseConnection();

                    if (intError != 0)
                    {
                        LORVETRO.PG.LogWriter.WriteLog(strPageName, "ProcessAllBankResponse", strErrorDesc);
                    }
                }

                // Stores the bank's own reference number against the request; errors are logged
                // and processing continues.
                if (strBankId.Trim() == "ATOMPG" || strBankId.Trim() == "ATOMPGDC")
                {
                    string strqry = "Exec stp_UpdatePGATOMResponse '" + SqlText(bankresponse.TransactionReferenceNo.Trim()) + "', ";

                    strqry = strqry + "'" + SqlText(bankresponse.ATOMRefNo.Trim()) + "', '" + SqlText(strCustomerId.Trim()) + "'";

                    df.ExecuteQuery(strqry, ref intError, ref strErrorDesc);

                    df.CloseConnection();

                    if (intError != 0)
                    {
                        LORVETRO.PG.LogWriter.WriteLog(strPageName, "ProcessAllBankResponse", strErrorDesc);
                    }
                }

                //UPDATE INB REFNO
                if (strBankId == "CBIHOLD")
                {
                    // The date argument uses the MM/dd/yyyy format, for example 03/07/2024 for 7
                    // March; the scalar result is not kept.
                    string strqry = "Exec stp_PGGetINBRefNo '" + SqlText(strCustomerId.Trim()) + "', ";

                    strqry = strqry + "'" + SqlText(strRequestGroupId.Trim()) + "', '" + SqlText(strBankId.Trim()) + "', '" +
                        DateTime.Now.ToString("MM/dd/yyyy") + "'";

                    df.ExecuteScalar(strqry, ref intError, ref strErrorDesc);

                    df.CloseConnection();

                    if (intError != 0)
                    {
                        LORVETRO.PG.LogWriter.WriteLog(strPageName, "ProcessAllBankResponse", strErrorDesc);
                    }
                }

                // For this bank id, only a "17P" message stores the trace number as a journal
                // number, keyed by the session user and group set above.
                if (strBankId == "INDIANHOLD" && bankresponse.MessageId == "17P")
                {
                    string strqry = "Exec stp_PGInsertJournalNo '" + SqlText(strSessionUserId) + "', '" + SqlText(strSessionGroupId) + "', '" +
                        SqlText(strBankId.Trim()) + "', '" + SqlText(bankresponse.PGTraceNo) + "', '" +
                        SqlText(bankresponse.TransactionReferenceNo) + "'";

                    df.ExecuteQuery(strqry, ref intError, ref strErrorDesc);

                    df.CloseConnection();

                    if (intError != 0)
                    {
                        LORVETRO.PG.LogWriter.WriteLog(strPageName, "ProcessAllBankResponse", strErrorDesc);
                    }
                }
            }
            else
            {
                // Uses the same lookup as the other branch, but afterwards reads only customer,
                // date, account, product and group from the stored row.
                LORVETRO.PG.LogWriter.WriteLog(strPageName, "ProcessAllBankResponse", "Bank details fetching for HDFCEPI" );
                DataSet dsBankPending = new DataSet();

                string strBankRequest = "Exec stp_GetBankRequestDetails '" + SqlText(strBankId) + "', '" + SqlText(bankresponse.TransactionReferenceNo) + "', '" + SqlText(strInterfaceType) + "'";

                dsBankPending = df.ExecuteDataSet(strBankRequest, ref intError, ref strErrorDesc);

                df.CloseConnection();

                if (intError != 0)
                {
                    LORVETRO.PG.LogWriter.WriteLog(strPageName, "ProcessAllBankResponse", strErrorDesc);

                    return strErrorDesc;
                }

                strCustomerId = Convert.ToString(dsBankPending.Tables[0].Rows[0]["sFromCustId"]);
                strAgencyId = bankresponse.AgencyID;
                strCurrency = bankresponse.Currency;
                dblAmount = Convert.ToDouble(bankresponse.Amount);
                strDate = Convert.ToString(dsBankPending.Tables[0].Rows[0]["sDateTime"]);
                strFromAccNo = Convert.ToString(dsBankPending.Tables[0].Rows[0]["sFromAccNo"]);
                strProductIdToCheck = Convert.ToString(dsBankPending.Tables[0].Rows[0]["sProductId"]);
                strRequestGroupId = Convert.ToString(dsBankPending.Tables[0].Rows[0]["sGroupId"]);
                dsBankPending.Dispose();
            }

            // Falls back to the current time in dd/MM/yyyy HH:mm:ss form when the stored request
            // had no date.
            if (strDate == "")
            {
                strDate = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
            }
            #endregion

            intError = 0;
            strErrorDesc = "";

            // For these two bank ids, ResponseCode 1 skips recording entirely and ends in the
            // final else branch.
            if (strBankId.Trim() == "ATOMPG" || strBankId.Trim() == "ATOMPGDC")
            {
                if (bankresponse.ResponseCode == 1)
                {
                    blnCheckResponseflag = false;
                }
            }

            if (blnCheckResponseflag)
            {
                string strTaxDetails = "";

                StringBuilder strSqlQry = new StringBuilder();

                // The response code, amount and service charge are written without quotes, so they
                // must stay numeric; tax details are always sent empty.
                strSqlQry.Append("Exec stp_InsertBankResponse '" + SqlText(strInterfaceType) + "' , ");
                strSqlQry.Append("'" + SqlText(bankresponse.TransactionReferenceNo) + "' , " + bankresponse.ResponseCode + " ,");
                strSqlQry.Append("'" + SqlText(strCustomerId) + "','" + strTaxDetails + "','" + SqlText(strCurrency) + "'," + dblAmount + " , ");
                strSqlQry.Append(bankresponse.ServiceChargeAmount + ",'" + Convert.ToString(bankresponse.SuccessFlag) + "' ,");
                strSqlQry.Append("'" + Convert.ToString(bankresponse.FailureFlag) + "','" + SqlText(strDate) + "',");
                strSqlQry.Append("'" + SqlText(bankresponse.BankRefNo) + "', '" + SqlText(bankresponse.ResponseMessage) + "', ");
                strSqlQry.Append("'" + SqlText(strBankId) + "', '" + SqlText(strFromAccNo) + "', '" + SqlText(strRequestGroupId) + "', ");
                strSqlQry.Append("'" + SqlText(bankresponse.INBRefNo) + "'");
                strTxnRefNoPG = bankresponse.TransactionReferenceNo;

                string strQry = strSqlQry.ToString();

                df.ExecuteQuery(strQry, ref intError, ref strErrorDesc);

                df.CloseConnection();

                // A failed insert stops processing before any flag update, message or fund step.
                if (intError != 0)
                {
                    df.CloseConnection();

                    LORVETRO.PG.LogWriter.WriteLog(strPageName, "ProcessAllBankResponse", strErrorDesc);

                    return strErrorDesc;
                }

                #region Updating Bank Response Only

                intError = 0;
                strErrorDesc = "";

                // For this bank id, Paid "N" marks the request done with flag 'Y' and returns a
                // failure message without touching fund allocation.
                if (strBankId == "INDIAN" && bankresponse.Paid != null && bankresponse.Paid == "N")
                {
                    UpdateBankRequestFlag(strTxnRefNoPG, 'Y');

                    string strErrorDesc1 = "Transaction Failed";

                    LORVETRO.PG.LogWriter.WriteLog(strPageName, "ProcessAllBankResponse", strErrorDesc1);

                    return "<p><b>Transaction Failed</b></p> <p>Transaction Reference No : <b>" + HttpUtility.HtmlEncode(strTxnRefNoPG) + "</b></p>";
                }

                // For this bank id, ResponseCode 1 is treated the same way but adds a line asking
                // the user to contact the administrator.
                if (strBankId == "BOMHOLD" && bankresponse.ResponseCode == 1)
                {

                    UpdateBankRequestFlag(strTxnRefNoPG, 'Y');

                    string strErrorDesc1 = "Transaction Failed";

                    LORVETRO.PG.LogWriter.WriteLog(strPageName, "ProcessAllBankResponse", strErrorDesc1);

                    return "<p><b>Transaction Failed</b></p> <p>Transaction Reference No : <b>" + HttpUtility.HtmlEncode(strTxnRefNoPG) + "</b></p><p>Please Contact Administrator</p>";
                }

                DataSet dsMangTrans = new DataSet();

                string strMangAndTrans = "Exec stp_GetManagerIPAndProductType '" + SqlText(bankresponse.TransactionReferenceNo) + "'";

                // Rows[0] throws if the procedure returns no row; the outer catch then returns
                // that message.
                dsMangTrans = df.ExecuteDataSet(strMangAndTrans, ref intError, ref strErrorDesc);

                strManagerId = Convert.ToString(dsMangTrans.Tables[0].Rows[0]["sManagerId"]);
                strProductType = Convert.ToString(dsMangTrans.Tables[0].Rows[0]["sProductType"]);


                string strToCustomerId = "";

                intError = 0;
                strErrorDesc = "";

                DataSet dsTransaction = new DataSet();

                string strTransaction = "Exec stp_GetTransactionDetail1 '" + SqlText(bankresponse.TransactionReferenceNo) + "'";

                // Table 0 gives login, group, product and amount; a second table, if present, is
                // counted below to decide whether the transaction goes ahead.
                dsTransaction = df.ExecuteDataSet(strTransaction, ref intError, ref strErrorDesc);

                df.CloseConnection();

                strGroupId = Convert.ToString(dsTransaction.Tables[0].Rows[0]["sGroupId"]).Trim();
                strLoginId = Convert.ToString(dsTransaction.Tables[0].Rows[0]["sLoginId"]);
                strProductId = Convert.ToString(dsTransaction.Tables[0].Rows[0]["sProductId"]);

                // A customer message is sent only for ResponseCode 0, and the bank and product
                // names fetched here are reused by the intimation payloads.
                if (bankresponse.ResponseCode == 0)
                {
                    string strTxnAmount = Convert.ToString(dsTransaction.Tables[0].Rows[0]["nAmount"]);

                    strBankName = LORVETRO.iNetNet.CommonMethods.GetBankName(strBankId);
                    strProductName = LORVETRO.iNetNet.CommonMethods.GetProductName(strProductId, strManagerVersion);

                    eBuzzBL.Message.SendFundTransfer(strLoginId, strGroupId, strProductName, strTxnAmount, strDate, strBankName, strFromAccNo, bankresponse.TransactionReferenceNo, "Online");
                }

                // A "17N" message from any listed bank id is a release. It marks the request with
                // 'Y' and either returns the success disclaimer or withdraws the fund and returns
                // the failure text.
                if (((strBankId == "PNBHOLD" && bankresponse.MessageId == "17N") || //PNB
                    (strBankId == "SIBHOLD" && bankresponse.MessageId == "17N") || //SIB
                    (strBankId == "INGHOLD" && bankresponse.MessageId == "17N") || //ING
                    (strBankId == "CBIHOLD" && bankresponse.MessageId == "17N") ||
                    (strBankId == "HDFCS2S" && bankresponse.MessageId == "17N") ||
                    (strBankId == "UBIHOLD" && bankresponse.MessageId == "17N")) ||
                    (strBankId == "BOB" && bankresponse.MessageId == "17N") ||
                    (strBankId == "AXISHOLD" && bankresponse.MessageId == "17N"))
                {
                    UpdateBankRequestFlag(strTxnRefNoPG, 'Y');

                    // For ResponseCode 0 the method returns the success disclaimer, with no
                    // response code appended.
                    if (bankresponse.ResponseCode == 0)
                    {
                        return
                            GetTransactionResponse(strPGTxnRef,
                                Convert.ToString(dsTransaction.Tables[0].Rows[0]["nAmount"]).Trim(), "PG-FTR", bankresponse.MessageId);
                    }

                    // The withdrawal's fund reference follows the stored product id: "8" and "7"
                    // pass through, and anything else becomes "1".
                    string strFundRefNo = "1";

                    if (strProductIdToCheck == "8")
                    {
                        strFundRefNo = "8";
                    }
                    else if (strProductIdToCheck == "7")
                    {
                        strFundRefNo = "7";
                    }

                    clsPGFundAllocation objPGFund = new clsPGFundAllocation();

                    // A new unique reference is drawn from the gateway database for each
                    // withdrawal.
                    string strFundId = objPGFund.UniqueRefrenceNo(strPGConnection);

                    objPGFund.FundWithdrawal(strFundId, strManagerId, strODINConnection, strPGConnection, strWAConnection, strCustomerId, strGroupId, strFundRefNo, strFundRefNo, bankresponse.Amount, objUser.OdinUser, strManagerVersion);

                    return "<p><b>Transaction Failed</b></p> <p>Transaction Reference No : <b>" + HttpUtility.HtmlEncode(strTxnRefNoPG) + "</b></p><p>" + HttpUtility.HtmlEncode(bankresponse.ResponseMessage) + "</p>";
                }

                // iRows counts the rows of a second result table, and stays 0 when the procedure
                // returns only one table.
                int iRows = 0;

                if (dsTransaction.Tables.Count > 1)
                {
                    iRows = dsTransaction.Tables[1].Rows.Count;
                }

                LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", " Transaction Details ", "  Table Count : " + iRows);

                // The success path needs all four: a bank reference other than "0", ResponseCode
                // 0, a non-zero amount, and no rows in the second table. For example, a UCO sync
                // amount of 0 or bank reference "0" goes to the else branch.
                if (bankresponse.BankRefNo.Trim() != "0" && bankresponse.ResponseCode == 0 && dblAmount != 0 && iRows == 0)
                {
                    // Mutual fund and IPO requests are flagged 'Y' first and handed over whole;
                    // the handler's return value becomes this method's result.
                    if (strProductIdToCheck == "8")
                    {
                        UpdateBankRequestFlag(strTxnRefNoPG, 'Y');

                        return HandleMutualFund(bankresponse, strCustomerId, strGroupId, dblAmount, objUser.OdinUser);
                    }
                    else if (strProductIdToCheck == "7")
                    {
                        UpdateBankRequestFlag(strTxnRefNoPG, 'Y');

                        return HandleIPO(bankresponse, strInterfaceType, strToCustomerId, strBankId, strCustomerId,
                                    strGroupId, dblAmount, objUser.OdinUser);
                    }

                    DataSet ds = new DataSet();

                    LORVETRO.PG.OMSDepositStruct.PGDeposit objPGDeposit = null;

                    #region Form XML Message to Odin

                    // A reference longer than 20 characters uses the fixed message code shown;
                    // shorter ones use the configured PG_MSG_CODE parsed as a short.
                    if (strTxnRefNoPG.Length > 20)
                    {
                        objPGDeposit = new LORVETRO.PG.OMSDepositStruct.PGDeposit(objUser.UserInfo.PGMsmqpath,
                                                                         13015);
                    }
                    else
                    {
                        objPGDeposit = new LORVETRO.PG.OMSDepositStruct.PGDeposit(objUser.UserInfo.PGMsmqpath,
                                                                         short.Parse(LORVETRO.GenericBL.PGConfigManager.PG_MSG_CODE));
                    }
                    

                    #endregion

                    if (intError != 0)
                    {
                        return strErrorDesc;
                    }

                    intError = 0;
                    strErrorDesc = "";

                    // Loads the periodicities mapped to this product for the '1' argument and the
                    // user's manager version; each returned row drives one pass of the loop below.
                    string strMappedPeriod = "Exec stp_GetMappedPGPeriodicity '" + SqlText(strProductId) + "', '1', '" + SqlText(strManagerVersion) + "'";
                    ds = df.ExecuteDataSet(strMappedPeriod, ref intError, ref strErrorDesc);
                    
                    if (intError != 0)
                    {
                        return strErrorDesc;
                    }

                    // Stays -1 unless polling runs. With PG_LIMITS_FLAG off, no mapping is done
                    // and the code below takes the success path with -1, returning the "PGFTR-INT"
                    // disclaimer.
                    int intTranStatus = -1;

                    var sPeriodicity = string.Empty;

                    // Mapping runs only when the limits flag is exactly "ON"; any other value
                    // skips the deposit entries, mapping rows and polling.
                    if (PGConfigManager.PG_LIMITS_FLAG == "ON")
                    {
                        strMappedPeriodicities = string.Empty;

                        #region Update stepupamount for loop

                        // One deposit entry and one mapping row per periodicity. For ids 1 and 3,
                        // sPeriodicity becomes "1,3," and strMappedPeriodicities joins their names
                        // with " | ".
                        for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                        {

                            var tagestruct = new LORVETRO.PG.OMSDepositStruct.tagDepositStruct();

                            tagestruct.DealerId = Convert.ToString(dsTransaction.Tables[0].Rows[0]["sLoginId"]);

                            tagestruct.Periodicity = long.Parse(ds.Tables[0].Rows[i]["nPGPeriodicityId"].ToString());

                            strCash = Convert.ToString(dsTransaction.Tables[0].Rows[0]["nAmount"]).Trim();

                            // Amounts are sent in hundredths: an amount of "1500.25" gives
                            // CashCollateral 150025; the cast to long drops any fraction beyond
                            // two decimals.
                            tagestruct.CashCollateral = (long)(decimal.Parse(strCash) * 100);

                            tagestruct.GroupId = Convert.ToString(dsTransaction.Tables[0].Rows[0]["sGroupId"]).Trim();

                            tagestruct.ManagerId = strManagerId;

                            tagestruct.TransactionId = bankresponse.TransactionReferenceNo;

                            tagestruct.RequestStatusFlag = "Y";

                            tagestruct.ManagerVersion = strManagerVersion;

                            if (strMappedPeriodicities != null && strMappedPeriodicities.Length > 0)
                            {
                                strMappedPeriodicities = strMappedPeriodicities + " | " + Convert.ToString(ds.Tables[0].Rows[i]["sPGPeriodicityName"]);
                            }
                            else
                            {
                                strMappedPeriodicities = Convert.ToString(ds.Tables[0].Rows[i]["sPGPeriodicityName"]);
                            }

                            sPeriodicity = string.Concat(sPeriodicity, Convert.ToString(ds.Tables[0].Rows[i]["nPGPeriodicityId"]), ",");

                            // For manager versions in the configured list, with response checking
                            // on, the request status flag is cleared instead of "Y".
                            if (GenericConfigManager.MANAGER_VERSION_10XPLUS_SSO_LIST.ContainsKey(strManagerVersion) && PGConfigManager.PG_LIMITUPDATE_RESPONSECHECK_FROM_ODIN == "ON")
                            {
                                tagestruct.RequestStatusFlag = "";
                            }

                            // The entry is queued for sending only when limit updates do not wait
                            // for the intimation response; otherwise only the mapping rows below
                            // are written.
                            if (ConfigManager.LIMITUPDATE_AFTER_FUND_INTIMATION_RESPONSE == "OFF")
                            {
                                objPGDeposit.Add(tagestruct);
                            }

                            // The product id is inserted unquoted, so an empty value would leave a
                            // gap between the procedure name and the comma; "1" keeps the argument
                            // list complete.
                            if (strProductIdToCheck.Trim() == "")
                            {
                                strProductIdToCheck = "1";
                            }

                            string strMappedDataInsert = "Exec stp_PGInsertFundPeriodicityMapping " + strProductIdToCheck + ", " + tagestruct.Periodicity + ", "
                                + "'" + SqlText(tagestruct.DealerId) + "', '" + SqlText(tagestruct.GroupId) + "', " + tagestruct.CashCollateral + ", "
                                + "'" + SqlText(bankresponse.TransactionReferenceNo) + "', 'Y', '" + SqlText(tagestruct.DealerId) + "', '" + SqlText(strManagerVersion) + "'";

                            intError = 0;
                            strErrorDesc = "";

                            df.ExecuteQuery(strMappedDataInsert, ref intError, ref strErrorDesc);

                            df.CloseConnection();

                            // A failed mapping insert is logged and the loop continues with the
                            // next periodicity.
                            if (intError != 0)
                            {
                                LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "ProcessAllBankResponse", strErrorDesc);
                            }

                            // Users with OdinUser set get the same mapping row written to their
                            // own OM database as well.
                            if (objUser.OdinUser)
                            {
                                intError = 0;
                                strErrorDesc = "";

                                GenericDBManipulation.DataFetcher dfOmconn = new GenericDBManipulation.DataFetcher(objUser.UserInfo.OMConString);

                                dfOmconn.ExecuteQuery(strMappedDataInsert, ref intError, ref strErrorDesc);

                                dfOmconn.CloseConnection();

                                if (intError != 0)
                                {
                                    LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "ProcessAllBankResponse", strErrorDesc);
                                }
                            }

                        }

                        if (ConfigManager.LIMITUPDATE_AFTER_FUND_INTIMATION_RESPONSE == "OFF")
                        {
                            // Sends all queued entries in one call after the loop, so every mapped
                            // periodicity goes out together.
                            objPGDeposit.SendDataToOMS();
                        }

                        if (GenericConfigManager.MANAGER_VERSION_10XPLUS_SSO_LIST.ContainsKey(objUser.ManagerVersion))
                        {
                            // Polling runs only for listed manager versions, and only when the
                            // response check is on and limit updates are not deferred.
                            if (PGConfigManager.PG_LIMITUPDATE_RESPONSECHECK_FROM_ODIN == "ON" && ConfigManager.LIMITUPDATE_AFTER_FUND_INTIMATION_RESPONSE == "OFF")
                            {
                                LORVETRO.PG.LogWriter.WriteLog(strPageName, "ProcessAllBankResponse", "UserId: " + objUser.UserId + " - User Manager Version: " + objUser.ManagerVersion +
                                    " - PG_LIMITUPDATE_RESPONSECHECK_FROM_ODIN: " + PGConfigManager.PG_LIMITUPDATE_RESPONSECHECK_FROM_ODIN);

                                #region Get Transaction Status

                                // get transaction status
                                int intMaxLoops = ConfigManager.PG_FUNDTRANSFER_LOOPS;
                                int iLoop = 1;

                                intTranStatus = -1;
                                string strTranStatus = "";
                                string strErrorDesc2 = "";

                                Microsoft.Practices.EnterpriseLibrary.Data.Database dbPGTxn = DatabaseFactory.CreateDatabase(GenericConfigManager.PG_CONN_STRING, true);

                                iLoop = 1;
                                // Polls until the status is no longer "-1" or the loop limit is
                                // reached. With a limit of 3 and a status that stays "-1", it runs
                                // three queries and three sleeps. If no table comes back, the
                                // status stays empty, which is not "-1", so the loop exits at once
                                // with intTranStatus still -1.
                                while (iLoop <= intMaxLoops)
                                {
                                    DataSet dsMappingTxn = dbPGTxn.ExecuteDataSet("stp_PGCheckFundPeriodicityMapping",
                                           objUser.UserId, objUser.GroupId, bankresponse.TransactionReferenceNo);

                                    if (dsMappingTxn.Tables.Count > 0)
                                    {
                                        strTranStatus = Convert.ToString(dsMappingTxn.Tables[0].Rows[0]["nStatus"]);

                                        if (strTranStatus == "1")
                                        {
                                            intTranStatus = 1;
                                        }
                                        else
                                        {
                                            // "1" maps to 1 and "-1" to -1; any other value, such
                                            // as "0" or "2", counts as failure (0).
                                            intTranStatus = strTranStatus == "-1" ? -1 : 0;
                                        }

                                        strErrorDesc2 = Convert.ToString(dsMappingTxn.Tables[0].Rows[0]["sErrorDesc"]);
                                        strLimitUpdatedPeriodicities = Convert.ToString(dsMappingTxn.Tables[0].Rows[0]["PeriodicityName"]);
                                    }

                                    if (strTranStatus != "-1")
                                    {
                                        break;
                                    }

                                    System.Threading.Thread.Sleep(ConfigManager.PG_FUNDTRANSFER_RESPONSE_SLEEP_INTERVAL);

                                    iLoop++;
                                }

                                #endregion

                                LORVETRO.PG.LogWriter.WriteLog(strPageName, "ProcessAllBankResponse", "UserId: " + objUser.UserId +
                                                                                        " - Transaction Status: " +
                                                                                        strTranStatus +
                                                                                        " - intTranStatus: " +
                                                                                        intTranStatus +
                                                                                        " - Error Desc: " + strErrorDesc2 +
                                                                                        " - TransactionReferenceNo: " +
                                                                                        bankresponse.
                                                                                            TransactionReferenceNo +
                                                                                        " - PeriodicityName: " +
                                                                                        strLimitUpdatedPeriodicities);
                            }
                        }

                        #endregion
                    }

                    //TRANSACTION SUCCESS/FAILURE OPERATION

                    int iIsPeriodcityUpdated = 1;

                    // The stored amount times 100, matching the hundredths used for
                    // CashCollateral; for example 1500.25 becomes 150025.
                    double dblCashCollateral = (Convert.ToDouble(dsTransaction.Tables[0].Rows[0]["nAmount"]) * 100);

                    LORVETRO.PG.LogWriter.WriteLog("BankResponse.cs", "ProcessAllBankResponse", "User: " + objUser.UserId +
                                                                                 " TransactionReferenceNo " +
                                                                                 bankresponse.TransactionReferenceNo +
                                                                                 " TranStatus " + intTranStatus, "PG");

                    // Status 1 (limit updated) and -1 (unknown or not polled) both take the
                    // success path; only 0 leads to the failure cleanup below.
                    if (intTranStatus == 1 || intTranStatus == -1)
                    {
                        if (intTranStatus == 1)
                        {
                            // The allocation request is written only for a confirmed status of 1.
                            // The first argument is 1 here, while HandleMutualFund and HandleIPO
                            // pass 8 and 7 in the same place.
                            string strAllocationQry = "Exec stp_PGInsertFundAllocationRequest " +
                                                      iIsPeriodcityUpdated + ", '" +
                                                      SqlText(strLoginId) + "', " +
                                                      dblCashCollateral + ", '" + SqlText(bankresponse.TransactionReferenceNo) +
                                                      "', 'PG', " +
                                                      "'" + SqlText(strLoginId) + "', '" + SqlText(strGroupId) + "'";

                            intError = 0;
                            strErrorDesc = "";


                            df.ExecuteQuery(strAllocationQry, ref intError, ref strErrorDesc);

                            df.CloseConnection();

                            if (intError != 0)
                            {
                                LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "ProcessAllBankResponse", strErrorDesc);

                                return strErrorDesc;
                            }

                            #region Update Transaction Log for HDFC
                            // Reconciled HDFCEPI transactions also get an update log row with type
                            // "FUND TRANSFER", which InsertTransactionLog stores as "FT".
                            if (strBankId == "HDFCEPI" && bankresponse.bIsReconcileTxn)
                            {
                                InsertTransactionLog(strLoginId, bankresponse.TransactionReferenceNo, dblCashCollateral, strCurrency, strBankId, strProductType,
                                                     strManagerId, strAgencyId, "Transaction Updated Successfully", "S", "FUND TRANSFER");
                            }
                            #endregion

                        }

                        // With back office on, the response is redirected with endResponse false,
                        // so the request keeps running: the API calls and the return value below
                        // still execute.
                        if (PGConfigManager.PG_BACKOFFICE_FLAG == "ON")
                        {
                            string strClientCode = Convert.ToString(dsTransaction.Tables[0].Rows[0]["sLoginId"]);
                            string strAmount = Convert.ToString(dsTransaction.Tables[0].Rows[0]["nAmount"]).Trim();
                            string strBankRefIdPG = bankresponse.BankRefNo.Trim();
                            string strSessionId = HttpContext.Current.Session.SessionID;
                            string strParameters = "ClientCode=" + strClientCode +
                                               "&SessionId=" + strSessionId +
                                               "&Amount=" + strAmount +
                                               "&ProductType=" + strProductType +
                                               "&BankRefNo=" + strBankRefIdPG +
                                               "&SegmentId=" + strProductId;
                            HttpContext.Current.Response.Redirect("BackOfficeRequest.aspx?" + strParameters, false);
                        }

                        #region External API Call for Limit Update

                        // The limit-update intimation is skipped when no URL is configured, and
                        // its errors are logged without changing the result.
                        string tradeIntimationUrl = ConfigManager.FUND_ALLOCATION_INTIMATION_API_URL;
                        
                        if (!string.IsNullOrWhiteSpace(tradeIntimationUrl))
                        {
                            try
                            {
                                System.Threading.Thread.Sleep(ConfigManager.API_REQUEST_DELAY);

                                double dblGrossAvailableBalance = 0;

                                // The balance is read from the user's OM database. It stays 0 when
                                // no rows come back or none match the mapped periodicities.
                                Microsoft.Practices.EnterpriseLibrary.Data.Database dbODIN = DatabaseFactory.CreateDatabase(strODINConnection, true);


                                DataSet ds_RMS = dbODIN.ExecuteDataSet("stp_GetRMSBasedStock_Deposit", strLoginId, strGroupId);

                                if (ds_RMS != null && ds_RMS.Tables[0].Rows.Count > 0)
                                {
                                    // Only rows whose Periodicity is in the mapped ids count. For
                                    // "1,3," the filter is "Periodicity in (1,3)", and with no
                                    // mapped ids no row is used.
                                    DataRow[] drrms = sPeriodicity.Length > 0 ? ds_RMS.Tables[0].Select("Periodicity in (" + sPeriodicity.TrimEnd(',') + ")") : new DataRow[0];

                                    if (drrms.Length > 0)
                                    {
                                        // The second column of the first matching row is the
                                        // balance. When the limit was not confirmed, the deposit
                                        // is added to it, since the balance may not include it
                                        // yet.
                                        dblGrossAvailableBalance = Convert.ToDouble(drrms[0][1]);

                                        if (intTranStatus == -1)
                                        {
                                            dblGrossAvailableBalance = dblGrossAvailableBalance + dblCashCollateral;
                                        }
                                    }
                                }

                                // Both amounts are sent divided by 100, back to currency units;
                                // the transaction type "C" and status "A" are fixed.
                                dynamic objData = Newtonsoft.Json.Linq.JObject.FromObject(new { ProductName = strProductName, ProductCode = strProductId, GrossAvailableBalance = dblGrossAvailableBalance / 100, ClientCode = strLoginId, GroupCode = strGroupId, TransactionType = "C", TransactionAmount = dblCashCollateral / 100, TransactionStatus = "A", ApiURL = "", BackOfficeURL = "", CallbackURL = "", DistributorName = "", TemplateId = objUser.UserInfo.TemplateId, TransactionId = bankresponse.TransactionReferenceNo });

                                LORVETRO.GenericBL.GenericMethods.FundAllocationIntimationAPICall(tradeIntimationUrl, objData);

                            }
                            catch (Exception ex)
                            {
                                LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "ProcessAllBankResponse", "Fund Allocation Intimation Error: " + Convert.ToString(ex));
                            }
                        }

                        #endregion

                        #region For Limit Update After Fund Intimation Response 

                        // When limit updates wait for the intimation response, the session's
                        // request is flagged 'P' rather than being finalized here.
                        if (ConfigManager.LIMITUPDATE_AFTER_FUND_INTIMATION_RESPONSE == "ON")
                        {
                            UpdateBankRequestFlag(strPGTxnRef, 'P');
                        }
                        #endregion

                        #region External API Call for Fund Intimation

                        if (PGConfigManager.PG_ODIN_FUNDINTIMATION_ALLOWED == "ON")
                        {
                            try
                            {
                                // The intimation is timestamped at send time, replacing the date
                                // used when the response was recorded.
                                strDate = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");

                                Dictionary<string, string> dcResultData = new Dictionary<string, string>();

                                dcResultData.Add("ExchangePeriodictiy", strLimitUpdatedPeriodicities);
                                dcResultData.Add("ProductName", strProductName);
                                dcResultData.Add("ClientId", strCustomerId);
                                dcResultData.Add("GroupId", strRequestGroupId);
                                dcResultData.Add("DateTime", strDate);
                                dcResultData.Add("Amount", Convert.ToString(dblAmount));
                                dcResultData.Add("ServiceCharge", Convert.ToString(bankresponse.ServiceChargeAmount));
                                dcResultData.Add("TransactionRefNo", bankresponse.TransactionReferenceNo);
                                // With the flag on, the bank transaction id is preferred for
                                // BankRefNo and UpiOrderId, then rrn, then the parsed bank
                                // reference; with the flag off, the parsed reference is used.
                                if (ConfigManager.BANKTXNIDASREFID == "ON")
                                {
                                    if (!string.IsNullOrEmpty(bankresponse.bank_transaction_id))
                                    {
                                        dcResultData.Add("BankRefNo", bankresponse.bank_transaction_id);
                                        dcResultData.Add("UpiOrderId", bankresponse.bank_transaction_id);
                                    }
                                    else if (!string.IsNullOrEmpty(bankresponse.rrn))
                                    {
                                        dcResultData.Add("BankRefNo", bankresponse.rrn);
                                        dcResultData.Add("UpiOrderId", bankresponse.rrn);
                                    }
                                    else
                                    {
                                        dcResultData.Add("BankRefNo", bankresponse.BankRefNo);
                                        dcResultData.Add("UpiOrderId", bankresponse.BankRefNo);
                                    }
                                }
                                else
                                {
                                    dcResultData.Add("BankRefNo", bankresponse.BankRefNo);
                                    dcResultData.Add("UpiOrderId", bankresponse.BankRefNo);
                                }
                                dcResultData.Add("Status", "SUCCESS");
                                dcResultData.Add("InbRefNo", bankresponse.INBRefNo);
                                dcResultData.Add("CURRENCY", strCurrency);
                                dcResultData.Add("UPIID", strUPIID);
                                dcResultData.Add("ProductType", strProductType);
                                dcResultData.Add("FromAccNo", strFromAccNo);
                                dcResultData.Add("ToAccNo", strToAccNo);

                                LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "AllBankResponse", "001-00-658340 FUNDINTIMATION 1.: " + strLimitUpdatedPeriodicities + " , " + strProductName + " , " + strCustomerId + " , " + strRequestGroupId + " , " + strDate + " , " + 
                                    Convert.ToString(dblAmount) + " , " + Convert.ToString(bankresponse.ServiceChargeAmount) + " , " + bankresponse.BankRefNo + " , " + bankresponse.INBRefNo + " , " + strCurrency + " , "
                                    + strUPIID + " , " + bankresponse.BankRefNo + " , " + strProductType + " , " + strFromAccNo + " , " + strToAccNo + " ,  , " + "bankresponse.TransactionReferenceNo" + bankresponse.TransactionReferenceNo);

                                // "17P" is sent as HOLD and "17N" as RELEASE; other message ids
                                // send an empty type.
                                if (bankresponse.MessageId == "17P")
                                {
                                    dcResultData.Add("TransactionType", "HOLD");
                                }
                                else if (bankresponse.MessageId == "17N")
                                {
                                    dcResultData.Add("TransactionType", "RELEASE");
                                }
                                else
                                {
                                    dcResultData.Add("TransactionType", "");
                                }
                                dcResultData.Add("ResponseMessage", bankresponse.ResponseMessage);
                                dcResultData.Add("Description", strDesc);
                                dcResultData.Add("BankId", strBankId);
                                dcResultData.Add("Reserved1", strBankName);
                                dcResultData.Add("Reserved2", "");
                                dcResultData.Add("Reserved3", "");
                                dcResultData.Add("Reserved4", "");
                                dcResultData.Add("Reserved5", "");
                                dcResultData.Add("AggregateId", bankresponse.BankRefNo);
                                // Flattens the payload to "key:Name,value:X" pairs only for the
                                // log line.
                                string[] Array = dcResultData.Select(x => "key:" + x.Key + ",value:" + x.Value).ToArray();
                                string str = string.Join(",", Array);
                                LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "AllBankResponse", "001-00-658340 FUNDINTIMATION resultdata:  bankresponse.TransactionReferenceNo : " + bankresponse.TransactionReferenceNo + " , " + str);
                                // With the flag on, responses from this bank id are posted only
                                // when they carry a bank transaction id or rrn; every other bank
                                // is always posted.
                                if (ConfigManager.BANKTXNIDASREFID == "ON" && "UPIRAZORPAY" == strBankId)
                                {
                                    if (!string.IsNullOrEmpty(bankresponse.bank_transaction_id) || !string.IsNullOrEmpty(bankresponse.rrn))
                                        GenericMethods.PostFundTransferResponse(dcResultData, "");
                                }
                                else
                                    GenericMethods.PostFundTransferResponse(dcResultData, "");
                            }
                            catch (Exception e)
                            {
                                LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "ProcessAllBankResponse", "PG_ODIN_FUNDINTIMATION Error: " + Convert.ToString(e));
                            }
                        }

                        #endregion

                        LORVETRO.PG.LogWriter.WriteLog("BankResponse.cs", "ProcessAllBankResponse", "User: " + objUser.UserId +
                         "BankId: " + strBankId + " MessageId " + bankresponse.MessageId, "PG");

                        // An unconfirmed limit update returns the interim disclaimer with the
                        // response code appended; two bank ids also get the code appended on the
                        // normal path.
                        if (intTranStatus == -1)
                        {
                            return GetTransactionResponse(strPGTxnRef,
                                Convert.ToString(dsTransaction.Tables[0].Rows[0]["nAmount"]).Trim(), "PGFTR-INT", bankresponse.MessageId, bankresponse.ResponseCode);
                        }
                        else if (strBankId == "BOB" || strBankId == "AXISHOLD")
                        {
                            return GetTransactionResponse(strPGTxnRef,
                               Convert.ToString(dsTransaction.Tables[0].Rows[0]["nAmount"]).Trim(), "PG-FTR", bankresponse.MessageId, bankresponse.ResponseCode);
                        }
                        else
                        {
                            return GetTransactionResponse(strPGTxnRef,
                                Convert.ToString(dsTransaction.Tables[0].Rows[0]["nAmount"]).Trim(), "PG-FTR", bankresponse.MessageId);
                        }
                    }
                    else
                    {
                        // Failure cleanup: the request is flagged "N" and the fund allocation row
                        // is deleted in the gateway database, and also in the user's OM database
                        // for users with OdinUser set.
                        LORVETRO.PG.LogWriter.WriteLog("BankResponse.cs", "ProcessAllBankResponse", "User: " + objUser.UserId + "BankId: inside failure: " + strBankId, "PG");
                        Database dbPGTxn = DatabaseFactory.CreateDatabase(GenericConfigManager.PG_CONN_STRING, true);

                        dbPGTxn.ExecuteNonQuery("stp_PGUpdateBankRequestFlagForFailure",
                                bankresponse.TransactionReferenceNo, "N");

                        dbPGTxn.ExecuteNonQuery("stp_PGDeleteFundAllocationForPGFailure",
                                    objUser.UserId, objUser.GroupId, 1, bankresponse.TransactionReferenceNo, dblCashCollateral);

                        if (objUser.OdinUser)
                        {
                            Database dbOMConn = DatabaseFactory.CreateDatabase(objUser.UserInfo.OMConString, true);

                            dbOMConn.ExecuteNonQuery("stp_PGDeleteFundAllocationForPGFailure",
                                        objUser.UserId, objUser.GroupId, 1, bankresponse.TransactionReferenceNo, dblCashCollateral);
                        }

                        string strResponseMsg = string.Empty;

                        if (strBankId == "BOB" || strBankId == "AXISHOLD")
                        {
                            strResponseMsg = GetTransactionResponse(strPGTxnRef,
                                Convert.ToString(dsTransaction.Tables[0].Rows[0]["nAmount"]).Trim(), "PG-FTR-FAIL", bankresponse.MessageId, bankresponse.ResponseCode);
                        }
                        else
                        {
                            strResponseMsg = GetTransactionResponse(strPGTxnRef,
                                Convert.ToString(dsTransaction.Tables[0].Rows[0]["nAmount"]).Trim(), "PG-FTR-FAIL", bankresponse.MessageId);
                        }


                        LORVETRO.PG.LogWriter.WriteLog("BankResponse.cs", "ProcessAllBankResponse", "User: " + objUser.UserId + "BankId: strResponseMsg: " + strResponseMsg, "PG");

                        // The bank's message is HTML-encoded before it is added as the reason.
                        strResponseMsg += "<p><b>Reason </b>" + HttpUtility.HtmlEncode(bankresponse.ResponseMessage) + "</p>";

                        LORVETRO.PG.LogWriter.WriteLog("BankResponse.cs", "ProcessAllBankResponse", "User: " + objUser.UserId + "BankId: strResponseMsg: " + strResponseMsg, "PG");

                        return strResponseMsg;
                    }
                }
                else
                {
                    // Reached when the success test fails. The request is flagged 'Y' first, then
                    // one of several messages is chosen by bank id and code.
                    df.CloseConnection();

                    LORVETRO.PG.LogWriter.WriteLog("BankResponse.cs", "ProcessAllBankResponse", "User: " + objUser.UserId + "tbl count zero ", "PG");

                    UpdateBankRequestFlag(strTxnRefNoPG, 'Y');

                    string strResponseMsg = string.Empty;

                    #region Special Bank Failure Responses to be taken care

                    //UTI Bank
                    if (strBankId == "UTI" || strBankId == "INDUSIND")
                    {
                        // For these two bank ids only a message of "N" gives the cancelled text;
                        // any other message returns an empty string.
                        if (bankresponse.ResponseMessage == "N")
                        {
                            strResponseMsg = "<p><b>Transaction has been cancelled</b></p> <p>Transaction Reference No : <b>" + HttpUtility.HtmlEncode(strPGTxnRef) + "</b></p>";
                        }
                    }
                    else if (strBankId == "OBCHOLD" && bankresponse.ResponseCode == 2)
                    {
                        strResponseMsg = "<p><b>Transaction Cancelled</b></p>";
                    }
                    else if (strBankId == Constants.C_S_BANK_ID_UCOHOLDSYNC && dblAmount == 0)
                    {
                        strResponseMsg = "<p><b>Transaction Completed</b></p>";
                    }
                    else
                    {
                        LORVETRO.PG.LogWriter.WriteLog("BankResponse.cs", "ProcessAllBankResponse", "User: " + objUser.UserId + "about to create response ", "PG");

                        // The general failure uses the "PG-FTR-FAIL" disclaimer plus the encoded
                        // bank message as the reason.
                        strResponseMsg = GetTransactionResponse(strPGTxnRef,
                                Convert.ToString(dsTransaction.Tables[0].Rows[0]["nAmount"]).Trim(), "PG-FTR-FAIL", bankresponse.MessageId);

                        strResponseMsg += "<p><b>Reason </b>" + HttpUtility.HtmlEncode(bankresponse.ResponseMessage) + "</p>";

                        LORVETRO.PG.LogWriter.WriteLog("BankResponse.cs", "ProcessAllBankResponse", "User: " + objUser.UserId + " response " + strResponseMsg, "PG");
                    }

                    return strResponseMsg;

                    #endregion

                }

                #endregion
            }
            else
            {
                // Only the two bank ids with ResponseCode 1 reach here; nothing is recorded and
                // the encoded bank message is returned.
                strTxnRefNoPG = bankresponse.TransactionReferenceNo;

                return "<p><b>Transaction Failed</b></p> <p>Transaction Reference No : <b>" + HttpUtility.HtmlEncode(strTxnRefNoPG) + "</b></p><p>" + HttpUtility.HtmlEncode(bankresponse.ResponseMessage) + "</p>";
            }
        }
        catch (Exception ex)
        {
            LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "ProcessAllBankResponse", ex.ToString());

            // Returns only the exception message as page text; the full exception goes to the log.
            return ex.Message;
        }
        finally
        {
            // Closes df in all outcomes; df may by now be a fetcher created by a helper method.
            if (df.IsConnected)
            {
                df.CloseConnection();
            }
        }
    }
    #endregion

    #region Mutual Fund Response

    /// <summary>
    /// Process MF Response 
    /// </summary>
    public string HandleMutualFund(BankResponse bankresponse, string strUserId, string strGroupId, double dblAmount,
        bool bOdinUser)
    {
        string strReturn = string.Empty;

        try
        {
            int intError = 0;
            int iFundRef = 8;
            string strErrorDesc = String.Empty;

            string strCustomerId = String.Empty;
            string strAllocationQry = String.Empty;
            DataTable tbl = new DataTable("User Details");

            df = new GenericDBManipulation.DataFetcher(GenericConfigManager.PG_CONN_STRING);

            // An empty customer id falls back to the passed user id, and leading zeros are
            // stripped: "000123" becomes "123".
            if (String.IsNullOrEmpty(bankresponse.FromCustomerId))
            {
                bankresponse.FromCustomerId = strUserId;
            }

            if (bankresponse.FromCustomerId.Length > 0)
            {
                strCustomerId = bankresponse.FromCustomerId;

                if (bankresponse.FromCustomerId.StartsWith("0"))
                {
                    strCustomerId = bankresponse.FromCustomerId.TrimStart('0');
                }
            }
            else
            {
                strCustomerId = strUserId;
            }

            LORVETRO.TradingBL.User objUser = new LORVETRO.TradingBL.User(strUserId, strGroupId, false, true, "", "");

            double lLimit = 0;

            // A zero response amount falls back to the passed amount. The limit is then scaled by
            // 100, so 250.5 becomes 25050.
            if (bankresponse.Amount == 0)
            {
                lLimit = dblAmount;
            }
            else
            {
                lLimit = bankresponse.Amount;
            }

            lLimit = lLimit * 100;

            strAllocationQry = "Exec stp_PGInsertFundAllocationRequest " + iFundRef + ", '" +
                SqlText(strCustomerId) + "', " + lLimit + ", '" + SqlText(bankresponse.TransactionReferenceNo) + "', 'PG', " +
                "'" + SqlText(strCustomerId) + "', '" + SqlText(strGroupId) + "'";

            df.ExecuteQuery(strAllocationQry, ref intError, ref strErrorDesc);

            df.CloseConnection();

            if (intError != 0)
            {
                LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "HandleMutualFund", strErrorDesc);

                return strErrorDesc;
            }

            // The same statement is repeated on the OM connection; its error also stops processing
            // and is returned.
            if (bOdinUser)
            {
                GenericDBManipulation.DataFetcher dfOMCon = new GenericDBManipulation.DataFetcher(objUser.UserInfo.OMConString);

                dfOMCon.ExecuteQuery(strAllocationQry, ref intError, ref strErrorDesc);

                dfOMCon.CloseConnection();


                if (intError != 0)
                {
                    LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "HandleMutualFund", strErrorDesc);

                    return strErrorDesc;
                }

            }

            // Here the redirect ends the response (endResponse is true by default), so the code
            // after it does not finish normally. strProductType is the field left by an earlier
            // ProcessAllBankResponse call.
            if (PGConfigManager.PG_BACKOFFICE_FLAG == "ON")
            {
                string strClientCode = strCustomerId;
                string strAmount = Convert.ToString(bankresponse.Amount);
                string strBankRefIdPG = bankresponse.BankRefNo.Trim();
                string strSessionId = HttpContext.Current.Session.SessionID;
                string strParameters = "ClientCode=" + strClientCode +
                                   "&SessionId=" + strSessionId +
                                   "&Amount=" + strAmount +
                                   "&ProductType=" + strProductType +
                                   "&BankRefNo=" + strBankRefIdPG +
                                   "&SegmentId=" + "8";
                HttpContext.Current.Response.Redirect("BackOfficeRequest.aspx?" + strParameters);
            }

            // The success text uses the response's own reference and amount, not the values stored
            // for the request.
            strReturn = GetTransactionResponse(bankresponse.TransactionReferenceNo,
                Convert.ToString(bankresponse.Amount), "PG-FTR", bankresponse.MessageId);
        }
        catch (Exception ex)
        {
            LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "HandleMF", ex.ToString());

            strReturn = ex.Message;
        }

        return strReturn;
    }

    #endregion

    #region IPO Response

    /// <summary>
    /// Process the IPO Response
    /// </summary>
    public string HandleIPO(BankResponse bankresponse, string strInterfaceType, string strToCustomerId, string strBankId,
        string strUserId, string strGroupId, double dblAmount, bool bOdinUser)
    {
        string strReturn = string.Empty;

        try
        {
            int intError = 0;
            int iFundRef = 7;
            string strErrorDesc = String.Empty;

            string strCustomerId = String.Empty;

            string strAllocationQry = String.Empty;

            df = new GenericDBManipulation.DataFetcher(GenericConfigManager.PG_CONN_STRING);

            if (String.IsNullOrEmpty(bankresponse.FromCustomerId))
            {
                bankresponse.FromCustomerId = strUserId;
            }

            // The customer id rules match HandleMutualFund: an empty id takes strUserId, and
            // leading zeros are trimmed.
            if (bankresponse.FromCustomerId.Length > 0)
            {
                strCustomerId = bankresponse.FromCustomerId;

                if (bankresponse.FromCustomerId.StartsWith("0"))
                {
                    strCustomerId = bankresponse.FromCustomerId.TrimStart('0');
                }
            }
            else
            {
                strCustomerId = strUserId;
            }

            double lLimit = 0;

            // A zero response amount uses dblAmount; the result is scaled by 100, so 99.99 becomes
            // 9999.
            if (bankresponse.Amount == 0)
            {
                lLimit = dblAmount;
            }
            else
            {
                lLimit = bankresponse.Amount;
            }

            lLimit = lLimit * 100;

            LORVETRO.TradingBL.User objUser = new LORVETRO.TradingBL.User(strUserId, strGroupId, false, true, "", "");


            strAllocationQry = "Exec stp_PGInsertFundAllocationRequest " + iFundRef + ", '" +
                SqlText(strCustomerId) + "', " + lLimit + ", '" + SqlText(bankresponse.TransactionReferenceNo) + "', 'PG', " +
                "'" + SqlText(strCustomerId) + "', '" + SqlText(strGroupId) + "'";

            df.ExecuteQuery(strAllocationQry, ref intError, ref strErrorDesc);

            df.CloseConnection();

            if (intError != 0)
            {
                LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "HandleIPO", strErrorDesc);

                return strErrorDesc;
            }

            if (bOdinUser)
            {
                GenericDBManipulation.DataFetcher dfOMCon = new GenericDBManipulation.DataFetcher(objUser.UserInfo.OMConString);

                dfOMCon.ExecuteQuery(strAllocationQry, ref intError, ref strErrorDesc);

                dfOMCon.CloseConnection();

                if (intError != 0)
                {
                    LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "HandleIPO", strErrorDesc);

                    return strErrorDesc;
                }

            }

            // intError still holds the OM step's result here, so this check repeats the one above
            // for OdinUser and sees 0 otherwise.
            if (intError != 0)
            {
                LORVETRO.PG.LogWriter.WriteLog("strPageName", "HandleIPO", strErrorDesc);

                return strErrorDesc;
            }


            if (PGConfigManager.PG_BACKOFFICE_FLAG == "ON")
            {
                string strClientCode = strCustomerId;
                string strAmount = Convert.ToString(bankresponse.Amount);
                string strBankRefIdPG = bankresponse.BankRefNo.Trim();
                string strSessionId = HttpContext.Current.Session.SessionID;
                string strParameters = "ClientCode=" + strClientCode +
                                   "&SessionId=" + strSessionId +
                                   "&Amount=" + strAmount +
                                   "&ProductType=" + strProductType +
                                   "&BankRefNo=" + strBankRefIdPG +
                                   "&SegmentId=" + "7";
                // The redirect ends the response explicitly with true, so the disclaimer below is
                // built only when back office is off.
                HttpContext.Current.Response.Redirect("BackOfficeRequest.aspx?" + strParameters, true);
            }

            strReturn = GetTransactionResponse(bankresponse.TransactionReferenceNo,
                Convert.ToString(bankresponse.Amount), "PG-FTR", bankresponse.MessageId);
        }
        catch (Exception ex)
        {
            LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "HandleIPO ", ex.ToString());

            strReturn = ex.Message;
        }

        return strReturn;
    }
    #endregion

    #region Update Bank Request Flag
    /// <summary>
    /// Sets the request's status flag, for example 'Y' (done), 'P' (pending intimation) or 'N' on
    /// the failure path. It replaces the shared df, and errors and exceptions are only logged, so
    /// callers go on regardless.
    /// </summary>
    private void UpdateBankRequestFlag(string strTransactionRefNo, char cStatusFlag)
    {
        try
        {
            int intError = 0;
            string strErrorDesc = "";

            // The char flag is written between quotes as a single character, so 'Y' becomes 'Y' in
            // the statement.
            string strQuery = "Exec stp_PGUpdateBankRequestFlag '" + SqlText(strTransactionRefNo) + "', '" + cStatusFlag + "'";

            df = new GenericDBManipulation.DataFetcher(GenericConfigManager.PG_CONN_STRING);

            df.ExecuteQuery(strQuery, ref intError, ref strErrorDesc);

            df.CloseConnection();

            if (intError != 0)
            {
                df.CloseConnection();

                LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "ProcessAllBankResponse", strErrorDesc);
            }
        }
        catch (Exception ex)
        {
            LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "UpdateBankRequestFlag", ex.ToString());
        }
        finally
        {
            if (df.IsConnected)
            {
                df.CloseConnection();
            }
        }
    }

    #endregion

    #region ING bank PGD code changes

    // To get otac details
    public DataTable GetOTACDetails(string strClientId, string strGroupId)
    {
        DataTable dtOTAC = new DataTable("OTACDetails");
        string strQuery = string.Empty;
        int intError = 0;
        string strErrorDesc = string.Empty;
        try
        {
            // Both configuration values are appended without quotes, so they must be numeric text.
            strQuery = "Exec stp_PGGetOTACDetails '" + SqlText(strClientId) + "','" + SqlText(strGroupId) + "'," + LORVETRO.GenericBL.PGConfigManager.PG_ING_OTAC_EXPIRY_TIME + "," + LORVETRO.GenericBL.PGConfigManager.OTAC_FAILUREATTEMPTS + "";

            df = new GenericDBManipulation.DataFetcher(GenericConfigManager.PG_CONN_STRING);

            dtOTAC = df.ExecuteTable(strQuery, ref intError, ref strErrorDesc, 0);

            df.CloseConnection();

            if (intError != 0)
            {
                df.CloseConnection();
                LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "GetOTACDetails", strErrorDesc);
            }
        }
        catch (Exception ex)
        {
            LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "GetOTACDetails", ex.ToString());
        }
        return dtOTAC;
    }

    // To add or update the Otac Details.
    public bool AddUpdateOTACDetails(string strClientId, string strGroupId, int nFailureAttempts, string strTxnRefNo)
    {
        bool blnOTAC = false;
        try
        {
            int intError = 0;
            string strErrorDesc = "";

            // The failure-attempt count is written unquoted as an integer; the transaction
            // reference goes through SqlText.
            string strQuery = "Exec stp_PGAddUpdateOTACDetails '" + SqlText(strClientId) + "', '" + SqlText(strGroupId) + "'," + nFailureAttempts + ",'" + SqlText(strTxnRefNo) + "'";

            df = new GenericDBManipulation.DataFetcher(GenericConfigManager.PG_CONN_STRING);

            df.ExecuteQuery(strQuery, ref intError, ref strErrorDesc);

            df.CloseConnection();

            if (intError != 0)
            {
                df.CloseConnection();
                LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "AddUpdateOTACDetails", strErrorDesc);
            }
            else { blnOTAC = true; }
        }
        catch (Exception ex)
        {
            LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "AddUpdateOTACDetails", ex.ToString());
        }
        return blnOTAC;
    }

    //Delete OTAC Details
    public bool DeleteOTACDetails(string strClientId, string strGroupId)
    {
        bool blnOTAC = false;
        try
        {
            int intError = 0;
            string strErrorDesc = "";

            string strQuery = "Exec stp_PGDeleteOTACDetails '" + SqlText(strClientId) + "', '" + SqlText(strGroupId) + "'";

            df = new GenericDBManipulation.DataFetcher(GenericConfigManager.PG_CONN_STRING);

            df.ExecuteQuery(strQuery, ref intError, ref strErrorDesc);

            df.CloseConnection();

            if (intError != 0)
            {
                blnOTAC = false;
                df.CloseConnection();
                LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "DeleteOTACDetails", strErrorDesc);
            }
            else
            {
                blnOTAC = true;
            }
        }
        catch (Exception ex)
        {
            blnOTAC = false;
            LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "DeleteOTACDetails", ex.ToString());
        }
        return blnOTAC;
    }

    #endregion

    #region Get Disclaimer Details
    /// <summary>
    /// Returns the first table from the web admin database for this disclaimer id. It returns null
    /// when the call throws or gives no dataset.
    /// </summary>
    public DataTable GetDisclaimerDetails(string strDisclaimerId)
    {
        DataTable dtDisclaimer = null;

        try
        {
            Database dbManager = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true);
            DataSet dsDisclaimer = dbManager.ExecuteDataSet("stp_WAGetDisclaimer", strDisclaimerId);

            if (dsDisclaimer != null)
            {
                dtDisclaimer = dsDisclaimer.Tables[0];
            }
        }
        catch (Exception ex)
        {
            LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "GetDisclaimerDetails", ex.ToString());
        }

        return dtDisclaimer;
    }
    #endregion

    #region GetTransactionResponse

    /// <summary>
    /// Builds the result text from a disclaimer template. It fills the %%Amount%%,
    /// %%TransactionRefNo%%, %%BankRefNo%% and %%TransactionType%% placeholders, then appends
    /// "RespCode:" with the code when one is given.
    /// </summary>
    public string GetTransactionResponse(string strTransactionRefNo, string strAmount, string strDisclaimerId, string strHoldOrRelease, int Responsecode = -1, string strBankRefNo = "")
    {
        DataTable dtDisclaimer = null;
        string strResponse = string.Empty;
        // Parses the amount text with the current culture; a non-numeric amount throws before the
        // disclaimer is read.
        double dblAmount = Convert.ToDouble(strAmount);
        // A missing session value converts to an empty string, so the bank reference below falls
        // back to strBankRefNo.
        string sbankrefno = Convert.ToString(HttpContext.Current.Session["PGBankRefNo"]);

        LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "strBankReferenceNo", sbankrefno + "TransactionRefNo" + strTransactionRefNo + " Amount " + strAmount + " Responsecode " + Responsecode + " BankRefNo" + strBankRefNo);

        dtDisclaimer = GetDisclaimerDetails(strDisclaimerId);

        // The template is read from the second column of the first row. With no rows the response
        // stays empty, and only the response code may be appended.
        if (dtDisclaimer.Rows.Count >= 1)
        {
            strResponse = Convert.ToString(dtDisclaimer.Rows[0][1]);

            if (strResponse != string.Empty)
            {
                // The amount is always shown with two decimals: 1500 becomes "1500.00" and 99.999
                // becomes "100.00".
                strResponse = strResponse.Replace("%%Amount%%", dblAmount.ToString("0.00"));
                strResponse = strResponse.Replace("%%TransactionRefNo%%", HttpUtility.HtmlEncode(strTransactionRefNo));

                if (sbankrefno != null && sbankrefno.Length > 0)
                {
                    strResponse = strResponse.Replace("%%BankRefNo%%", HttpUtility.HtmlEncode(sbankrefno));
                }
                else
                {
                    strResponse = strResponse.Replace("%%BankRefNo%%", HttpUtility.HtmlEncode(strBankRefNo));
                }

                // "17P" gives "Hold" and "17N" gives "Release". Null or empty clears the
                // placeholder, while any other value leaves %%TransactionType%% in the text.
                if (string.IsNullOrEmpty(strHoldOrRelease))
                {
                    strResponse = strResponse.Replace("%%TransactionType%%", "");
                }
                if (strHoldOrRelease == "17P")
                {
                    strResponse = strResponse.Replace("%%TransactionType%%", "Hold");
                }
                else if (strHoldOrRelease == "17N")
                {
                    strResponse = strResponse.Replace("%%TransactionType%%", "Release");
                }
            }
            else
            {
                // An empty template falls back to a fixed completed message containing both
                // references.
                if (sbankrefno != "")
                {
                    strResponse = "<p><b>Transaction Completed Successfully</b></p> <p>Transaction Reference No : <b>" + HttpUtility.HtmlEncode(strTransactionRefNo) + "</b>Bank Reference No : <b>" + HttpUtility.HtmlEncode(sbankrefno) + "</b></p>";

                }
                else
                {
                    strResponse = "<p><b>Transaction Completed Successfully</b></p> <p>Transaction Reference No : <b>" + HttpUtility.HtmlEncode(strTransactionRefNo) + "</b>Bank Reference No : <b>" + HttpUtility.HtmlEncode(sbankrefno) + "</b></p>";

                }
            }

        }

        // -1 is the "no code" default. For example, code 0 appends "RespCode:0" directly after the
        // HTML, with no separator.
        if (Responsecode != -1)
        {
            strResponse += "RespCode:" + Responsecode;
        }

        LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "strBankReferenceNo", sbankrefno + "strDisclaimer", strResponse);

        return strResponse;
    }
    #endregion

    #region Inserting Transaction Log

    /// <summary>
    /// Writes one transaction update log row to the gateway database. Exceptions are logged and not
    /// rethrown.
    /// </summary>
    public void InsertTransactionLog(string sUserId, string sTxnRefNo, double nAmount, string strCurrency, string strBankId, string Product, string strManagerId, string strPID, string strError, string strStatus, string strTransacType)
    {
        try
        {
            string strTransactionType = string.Empty;
            // Known type names are shortened: "HOLD" to "H", "FUND TRANSFER" to "FT", "RELEASE" to
            // "R"; any other text is stored as given.
            if (strTransacType == "HOLD")
            {
                strTransactionType = "H";
            }
            else if (strTransacType == "FUND TRANSFER")
            {
                strTransactionType = "FT";
            }
            else if (strTransacType == "RELEASE")
            {
                strTransactionType = "R";
            }
            else
            {
                strTransactionType = strTransacType;
            }


            Microsoft.Practices.EnterpriseLibrary.Data.Database dbPGTxn = DatabaseFactory.CreateDatabase(GenericConfigManager.PG_CONN_STRING, true);

            dbPGTxn.ExecuteNonQuery("stp_InsertPGTransactionUpdateLog", sUserId, sTxnRefNo, nAmount, strCurrency, strBankId, strManagerId, Product, strPID, strError, strStatus, strTransactionType);

        }
        catch (Exception ex)
        {
            LORVETRO.PG.LogWriter.WriteLog("AllBankResponse.cs", "InsertTransactionLog", ex.ToString());
        }
    }
    #endregion

    /// <summary>
    /// Doubles each single quote so a value stays inside its quoted SQL literal: O'Neil becomes
    /// O''Neil. Null stays null, and concatenation then writes an empty literal ''.
    /// </summary>
    private static string SqlText(string strValue)
    {
        return strValue == null ? null : strValue.Replace("'", "''");
    }
}
