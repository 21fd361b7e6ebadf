/*
 * Sends a payment request to a bank by looking up the bank's active details, having the
 * BankRequest object build the request text, and then choosing a route from the interface type and
 * bank group ID. Most routes put the request and the bank URL into an encrypted query string and
 * redirect the caller's page to an intermediate request page. A few groups call the bank directly
 * over SOAP or HTTP POST and redirect to a result page with what came back, and one group can
 * write a JSON reply instead of redirecting. The data fetcher and log writer fields are created
 * again on each call. Some branches change process-wide ServicePointManager settings and the
 * thread culture, and these changes stay in effect after the call.
 */
#region Using Directives
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Schema;
using System.Web.UI;
using System.Data;
using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Newtonsoft.Json.Linq;
using LORVETRO.PG;
using LORVETRO.PG.SendRequest;
using LORVETRO.GenericBL;
using LORVETRO.TradingBL;
using GenericDBManipulation;
using BouncyCastleAESEncryption;
using System.Collections.Specialized;
using System.Runtime.Serialization.Json;
#endregion

namespace LORVETRO.PG.DataSender
{
    /// <summary>
    /// Send Data to Bank
    /// </summary>
    public class DataSender
    {
        #region Class Variable Declarations
        /// <summary>
        /// Log writer for the PG log path, replaced at the start of every SendDataToBank call.
        /// </summary>
        LogWriter lwlog;
        /// <summary>
        /// Data fetcher on the PG connection string, created per call; the catch and finally blocks
        /// both close it.
        /// </summary>
        DataFetcher df;
        #endregion

        public static string strRequestUrl;
        public static string strS2SURL;

        #region Send Data to Bank
        /// <summary>
        /// Sends Bank Request
        /// </summary>
        /// <param name="strpInterfaceType">interface type</param>
        /// <param name="strpBankID">bank id</param>
        /// <param name="ipBankGroupID">bank group id</param>
        /// <param name="bankrequest">bank request object</param>
        /// <param name="ParentPage">Callers page object</param>
        /// <param name="strInterface">strInterface</param>
        public bool SendDataToBank(string strpInterfaceType, string strpBankID, int ipBankGroupID, BankRequest bankrequest, Page ParentPage, string strInterface, string strUPIIntent = "N", string strMemberLoginId = "")
        {
            // Receive the error code and message from ExecuteDataSet by reference.
            int iPGError = 0;
            // strResult stays empty when the interface type matches neither switch case.
            string sPGMessage = "", strResult = "", strBankURL, strReturnURL, strS2SRequestResponse = "";
            DataSet dsBank;
            string strqueryString = string.Empty, strEncryptedQS;
            WebProxy wbproxy = null;
            NetworkCredential myCredential;

            try
            {
                // A new fetcher is created on every call, so the finally block closes the
                // connection opened here.
                df = new DataFetcher(GenericConfigManager.PG_CONN_STRING);
                lwlog = new LogWriter(PGConfigManager.PG_LOGFILE_PATH);
                // Single quotes in the bank ID are doubled so the value stays inside one SQL
                // string literal: O'K becomes 'O''K'. Convert.ToString turns a null ID into an
                // empty literal.
                string strQuery = "EXEC stp_GetActiveBankDetails '" + Convert.ToString(strpBankID).Replace("'", "''") + "'";
                dsBank = df.ExecuteDataSet(strQuery, ref iPGError, ref sPGMessage);
                // The connection is closed as soon as the data set is filled; the finally block
                // closes it again only if it is still connected.
                df.CloseConnection();
                // Only the first row is read. If no active bank row comes back, Rows[0] throws
                // IndexOutOfRangeException, which the catch block rethrows to the caller.
                strBankURL = Convert.ToString(dsBank.Tables[0].Rows[0]["sBankURL"]);
                strReturnURL = Convert.ToString(dsBank.Tables[0].Rows[0]["sReturnURL"]);
                // The looked-up URL is stored on the request before the request string is formed
                // below.
                bankrequest.BankURL = strBankURL;
                // The trimmed, upper-cased type is matched here, but the branch after the switch
                // compares the raw value to "EPI" exactly. Only that exact spelling takes the
                // redirect routes; every other value, including "S2S", goes to the
                // server-to-server relay.
                switch (strpInterfaceType.Trim().ToUpper())
                {
                    case "EPI":
                        // Browser interface: builds a query string from the bank group ID and the
                        // return URL read from the database.
                        strResult = bankrequest.FormQueryString(Convert.ToString(ipBankGroupID), strReturnURL);
                        break;
                    case "S2S":
                        // Server-to-server interface: builds an XML string from the bank group ID
                        // only.
                        strResult = bankrequest.FormXMLString(Convert.ToString(ipBankGroupID));
                        break;
                    // Unmatched types leave strResult empty, so an empty request is passed on.
                    default: //others
                        break;
                }
                lwlog.WriteLog(strResult);
                // The full URL is logged with the raw request appended, before any encryption.
                lwlog.WriteLog(strBankURL + "?" + strResult);
                if (strpInterfaceType == "EPI")
                {
                    #region Specific Proxy for Bank request
                    // A proxy is built only when a proxy IP is configured; otherwise wbproxy stays
                    // null. Only the group 19 SOAP call uses it.
                    if (PGConfigManager.PG_PROXY_IP.Trim() != string.Empty)
                    {
                        myCredential = new NetworkCredential(PGConfigManager.PG_PROXY_USERNAME, PGConfigManager.PG_PROXY_PWD);
                        LogWriter.WriteLog("DataSender.cs", "SendDataToBank", "Proxy IP:" + PGConfigManager.PG_PROXY_IP + "Proxy UserName:" + PGConfigManager.PG_PROXY_USERNAME);
                        // Convert.ToInt32 throws on a non-numeric configured port, and the catch
                        // block rethrows that error.
                        wbproxy = new WebProxy(PGConfigManager.PG_PROXY_IP, Convert.ToInt32(PGConfigManager.PG_PROXY_PORT));
                        Uri Uriprx = new Uri(strBankURL);
                        CredentialCache MyCredCache = new System.Net.CredentialCache();
                        // The proxy credentials are registered for the bank URL under the Basic
                        // scheme.
                        MyCredCache.Add(Uriprx, "Basic", myCredential);
                        wbproxy.Credentials = MyCredCache;
                    }
                    #endregion
                    //Indus
                    if (Convert.ToString(ipBankGroupID) == "5")
                    {
                        // Group 5 log line; the bank URL is appended to the request below, not
                        // logged here.
                        lwlog.WriteLog("RequestIndusInd.aspx?" + strResult);
                        // Most groups follow the same pattern: append the bank URL under a
                        // group-specific key, encrypt the whole string, and redirect to that
                        // group's request page, which reads the URL back from the key.
                        strqueryString = strResult + "&IndusIndUrl=" + strBankURL;
                        strEncryptedQS = GetEncryptedPGQueryString(strqueryString);
                        // Redirect with endResponse false does not stop the page. Execution
                        // continues to the shared return true after the if chain.
                        ParentPage.Response.Redirect("RequestIndusInd.aspx?" + strEncryptedQS, false);
                    }
                    //Atom
                    else if (Convert.ToString(ipBankGroupID) == "10")
                    {
                        lwlog.WriteLog("RequestAtom.aspx?" + strResult + "&atomurl=" + strBankURL);
                        strqueryString = strResult + "&atomurl=" + strBankURL;
                        strEncryptedQS = GetEncryptedPGQueryString(strqueryString);

                        // A missing, empty or exactly "OFF" setting keeps the older request page.
                        // Any other value, including lower-case "off", selects the new page.
                        if (string.IsNullOrEmpty(LORVETRO.GenericBL.PGConfigManager.PG_ATOM_NEWREQUESTFORMAT) || LORVETRO.GenericBL.PGConfigManager.PG_ATOM_NEWREQUESTFORMAT == "OFF")
                        {
                            ParentPage.Response.Redirect("RequestAtom.aspx?" + strEncryptedQS, false);
                        }
                        else
                        {
                            ParentPage.Response.Redirect("RequestAtomPG.aspx?" + strEncryptedQS, false);
                        }
                    }
                    //Citi
                    else if (Convert.ToString(ipBankGroupID) == "12")
                    {
                        lwlog.WriteLog("RequestCITI.aspx?" + strResult + "&Citiurl=" + strBankURL);
                        strqueryString = strResult + "&Citiurl=" + strBankURL;
                        strEncryptedQS = GetEncryptedPGQueryString(strqueryString);
                        ParentPage.Response.Redirect("RequestCITI.aspx?" + strEncryptedQS, false);
                    }
                    //Yes Bank
                    else if (Convert.ToString(ipBankGroupID) == "13")
                    {
                        lwlog.WriteLog("RequestYES.aspx?" + strResult + "&YesBankUrl=" + strBankURL);
                        strqueryString = strResult + "&YesBankUrl=" + strBankURL;
                        strEncryptedQS = GetEncryptedPGQueryString(strqueryString);
                        ParentPage.Response.Redirect("RequestYES.aspx?" + strEncryptedQS, false);
                    }
                    //Federal Bank
                    else if (Convert.ToString(ipBankGroupID) == "15")
                    {
                        // Group 15 sends only the request string; no bank URL key is appended.
                        strEncryptedQS = GetEncryptedPGQueryString(strResult);
                        lwlog.WriteLog("RequestFederal.aspx?strQueryString: " + strResult + " ");
                        ParentPage.Response.Redirect("RequestFederal.aspx?" + strEncryptedQS, false);
                    }
                    //Fino
                    else if (Convert.ToString(ipBankGroupID) == "17")
                    {
                        lwlog.WriteLog("RequestTechAdv.aspx?" + strResult + "&url=" + strBankURL);
                        strqueryString = strResult + "&url=" + strBankURL;
                        strEncryptedQS = GetEncryptedPGQueryString(strqueryString);
                        ParentPage.Response.Redirect("RequestTechAdv.aspx?" + strEncryptedQS, false);
                    }
                    //BillDesk
                    else if (Convert.ToString(ipBankGroupID) == "18")
                    {
                        lwlog.WriteLog("RequestBILL.aspx?" + strResult + "&BillDeskUrl=" + strBankURL);
                        strqueryString = strResult + "&BillDeskUrl=" + strBankURL;
                        strEncryptedQS = GetEncryptedPGQueryString(strqueryString);
                        ParentPage.Response.Redirect("RequestBILL.aspx?" + strEncryptedQS, false);
                    }
                    //ING Bank
                    else if (Convert.ToString(ipBankGroupID) == "19")
                    {
                        // Group 19 does not redirect to a request page. It calls the bank's SOAP
                        // service directly and redirects to a result page with the outcome.
                        INGService.OSTMRPCWSIService Ingservice = new INGService.OSTMRPCWSIService();
                        Ingservice.Url = strBankURL;
                        // Credentials are looked up by the request's bank ID. When no row comes
                        // back, the service is called with no credentials and without the
                        // certificate callback.
                        DataTable dt = LORVETRO.PG.SendRequest.BankRequest.GetBankCredentials(bankrequest.BankID);  //Bank Credentials

                        if (dt != null && dt.Rows.Count > 0)
                        {
                            // The stored password is decrypted before it is used for Basic
                            // authentication.
                            string strPassword = LORVETRO.iNetNet.CommonMethods.Decrypting(Convert.ToString(dt.Rows[0]["sPassword"]));
                            NetworkCredential objCredentials = new NetworkCredential(Convert.ToString(dt.Rows[0]["sUserName"]), strPassword);
                            Uri uri = new Uri(Ingservice.Url);
                            // For a NetworkCredential, GetCredential returns the same credential
                            // for any URI and scheme.
                            System.Net.ICredentials credentials = objCredentials.GetCredential(uri, "Basic");
                            Ingservice.Credentials = credentials;

                            if (wbproxy != null)
                            {
                                Ingservice.Proxy = wbproxy; //Setting the Proxy IP, Port, UserName,Password
                            }
                            // The validation callback is added to the process-wide
                            // ServicePointManager, so it applies to every later HTTPS connection
                            // in the application domain, not just this one.
                            System.Net.ServicePointManager.ServerCertificateValidationCallback += new System.Net.Security.RemoteCertificateValidationCallback(customCertificateValidation);
                        }

                        // A description of "HOLD", in any case, places a hold; any other
                        // description removes one. A null description throws, and that error is
                        // rethrown.
                        if (bankrequest.Description.ToUpper() == "HOLD")
                        {
                            INGService.CreateOrAddHold objHoldreq = new INGService.CreateOrAddHold();
                            objHoldreq.applicationId = "OBP";
                            objHoldreq.tradingCustomerId = bankrequest.ClientId;
                            objHoldreq.holdCode = PGConfigManager.PG_ING_HOLDCODE;
                            objHoldreq.amount = bankrequest.Amount;

                            // Only the "CNT" interface sends the transaction reference and OTAC in
                            // the comment; every other interface sends just the separator "|".
                            if (strInterface != "CNT")
                            {
                                objHoldreq.txnComment = "" + "|" + "";
                            }
                            else
                            {
                                objHoldreq.txnComment = bankrequest.TransactionRefNo + "|" + bankrequest.OTAC;
                            }

                            // The expiry date is normalised to a dash-separated SQL date, parsed,
                            // and moved one day later. Day D becomes D+1, so the last day of a
                            // month rolls into the next month.
                            string strdate = GenericMethods.ConvertToSqlDate(bankrequest.ExpiryDate, '-');
                            var varDtA = Convert.ToDateTime(strdate);
                            DateTime dt1 = varDtA.AddDays(1);

                            //Converting  to dd-MM-yyyy format
                            strdate = dt1.ToString("dd-MM-yyyy");
                            // The shifted date is written back into the caller's request object,
                            // so the caller sees the later expiry date after this call.
                            bankrequest.ExpiryDate = strdate;
                            var culture = new System.Globalization.CultureInfo("en-GB");
                            // Sets the current thread's culture to en-GB, so culture-sensitive
                            // parsing and formatting after this point use day-before-month order.
                            // The culture is not restored when the method ends.
                            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                            //convert the date to dd/MM/yyyy format
                            var expirydate = LORVETRO.iNetNet.Utility.ConvertToDate(bankrequest.ExpiryDate);
                            // Formatting to dd/MM/yyyy and parsing back with the same culture
                            // keeps only the date part, so the expiry is midnight of that day.
                            var dateString = expirydate.ToString("dd/MM/yyyy");
                            objHoldreq.expiryDate = DateTime.ParseExact(dateString, "dd/MM/yyyy", culture, System.Globalization.DateTimeStyles.None);
                            // The hold starts at the server's local current time.
                            objHoldreq.startDate = DateTime.Now;
                            LORVETRO.LogWriter.WriteLog("DataSender", "Hold", "ApplicantId-" + objHoldreq.applicationId + " - TradingCustomerId-" + objHoldreq.tradingCustomerId + " - HoldCode-" + objHoldreq.holdCode + " - Comment-" + objHoldreq.txnComment + " - Amount-" + objHoldreq.amount + " - ExpiryDate-" + objHoldreq.expiryDate + " - StartDate-" + objHoldreq.startDate, "PG");
                            // A SOAP fault or network error here goes to the outer catch and is
                            // rethrown to the caller.
                            INGService.CreateOrAddHoldResponse objHoldResponse = Ingservice.CreateOrAddHold(objHoldreq);

                            if (objHoldResponse != null)
                            {
                                // Success is an upper-cased, trimmed status equal to "SUCCESS";
                                // any other status is treated as failure and its error code and
                                // description are logged.
                                if (objHoldResponse.@return.OpSet.OpResult.Status.Value.ToUpper().Trim() == "SUCCESS")
                                {
                                    LORVETRO.LogWriter.WriteLog("DataSender", "DataSender", "ING Hold Response - Status:" + objHoldResponse.@return.OpSet.OpResult.Status.Value, "PG");
                                    // The result page gets the transaction reference as PRN and
                                    // ITC, "ING-" plus the reference as BID, the amount and INR.
                                    // MSGID 17P marks a hold outcome and 17N a release outcome.
                                    ParentPage.Response.Redirect("ResultING.aspx?PAID=Y&PRN=" + bankrequest.TransactionRefNo + "&ITC=" + bankrequest.TransactionRefNo + "&BID=ING-" + bankrequest.TransactionRefNo + "&AMT=" + Convert.ToString(bankrequest.Amount) + "&CRN=INR&MSGID=17P&MSG=Transaction completed successfully", false);
                                }
                                else
                                {
                                    LORVETRO.LogWriter.WriteLog("DataSender", "DataSender", "ING Hold Response - Status:" + objHoldResponse.@return.OpSet.OpResult.Status.Value + " - ErrorCode:" + objHoldResponse.@return.OpSet.OpResult.ErrorData.Code.Value + " - ErrorData:" + objHoldResponse.@return.OpSet.OpResult.ErrorData.Description.Value, "PG");
                                    // On failure the bank's error description becomes the MSG
                                    // value shown by the result page.
                                    ParentPage.Response.Redirect("ResultING.aspx?PAID=N&PRN=" + bankrequest.TransactionRefNo + "&ITC=" + bankrequest.TransactionRefNo + "&BID=ING-" + bankrequest.TransactionRefNo + "&AMT=" + Convert.ToString(bankrequest.Amount) + "&CRN=INR&MSGID=17P&MSG=" + objHoldResponse.@return.OpSet.OpResult.ErrorData.Description.Value, false);
                                }
                            }
                            else
                            {
                                // A null service response is reported as not paid with a fixed
                                // message.
                                ParentPage.Response.Redirect("ResultING.aspx?PAID=N&PRN=" + bankrequest.TransactionRefNo + "&ITC=" + bankrequest.TransactionRefNo + "&BID=ING-" + bankrequest.TransactionRefNo + "&AMT=" + Convert.ToString(bankrequest.Amount) + "&CRN=INR&MSGID=17P&MSG=Invalid Hold response", false);
                            }
                        }
                        else
                        {
                            // Release path: unlike the hold path, the comment always carries the
                            // transaction reference and OTAC, whatever the interface.
                            INGService.RemoveHold objReleaseReq = new INGService.RemoveHold();
                            objReleaseReq.applicationId = "OBP";
                            objReleaseReq.tradingCustomerId = bankrequest.ClientId;
                            objReleaseReq.holdCode = PGConfigManager.PG_ING_HOLDCODE;
                            objReleaseReq.amount = bankrequest.Amount;
                            // No sequence number is sent, so the hold is identified by customer,
                            // hold code, amount and comment.
                            objReleaseReq.sequenceNo = null;
                            objReleaseReq.txnComment = bankrequest.TransactionRefNo + "|" + bankrequest.OTAC;
                            LORVETRO.LogWriter.WriteLog("DataSender", "Remove Hold", "ApplicantId-" + objReleaseReq.applicationId + " - TradingCustomerId-" + objReleaseReq.tradingCustomerId + " - HoldCode-" + objReleaseReq.holdCode + " - Comment-" + objReleaseReq.txnComment + " - Amount-" + objReleaseReq.amount, "PG");
                            INGService.RemoveHoldResponse objRealeaseResponse = Ingservice.RemoveHold(objReleaseReq);
                            if (objRealeaseResponse != null)
                            {
                                if (objRealeaseResponse.@return.OpResult.Status.Value.ToUpper().Trim() == "SUCCESS")
                                {
                                    LORVETRO.LogWriter.WriteLog("DataSender", "DataSender", "ING Remove Hold Response - Status:" + objRealeaseResponse.@return.OpResult.Status.Value, "PG");
                                    ParentPage.Response.Redirect("ResultING.aspx?PAID=Y&PRN=" + bankrequest.TransactionRefNo + "&ITC=" + bankrequest.TransactionRefNo + "&BID=ING-" + bankrequest.TransactionRefNo + "&AMT=" + Convert.ToString(bankrequest.Amount) + "&CRN=INR&MSGID=17N&MSG=Transaction completed successfully", false);
                                }
                                else
                                {
                                    LORVETRO.LogWriter.WriteLog("DataSender", "DataSender", "ING Remove Hold Response - Status:" + objRealeaseResponse.@return.OpResult.Status.Value + " - ErrorCode:" + objRealeaseResponse.@return.OpResult.ErrorData.Code.Value + " - ErrorData:" + objRealeaseResponse.@return.OpResult.ErrorData.Description.Value, "PG");
                                    ParentPage.Response.Redirect("ResultING.aspx?PAID=N&PRN=" + bankrequest.TransactionRefNo + "&ITC=" + bankrequest.TransactionRefNo + "&BID=ING-" + bankrequest.TransactionRefNo + "&AMT=" + Convert.ToString(bankrequest.Amount) + "&CRN=INR&MSGID=17N&MSG=" + objRealeaseResponse.@return.OpResult.ErrorData.Description.Value, false);
                                }
                            }
                            else
                            {
                                ParentPage.Response.Redirect("ResultING.aspx?PAID=N&PRN=" + bankrequest.TransactionRefNo + "&ITC=" + bankrequest.TransactionRefNo + "&BID=ING-" + bankrequest.TransactionRefNo + "&AMT=" + Convert.ToString(bankrequest.Amount) + "&CRN=INR&MSGID=17N&MSG=Invalid Release response", false);
                            }
                        }
                    }
                    //SIB
                    else if (Convert.ToString(ipBankGroupID) == "20")
                    {
                        // Group 20 posts the request as form data straight to the bank and turns
                        // the pipe-delimited reply into a result-page query string.
                        HttpWebRequest webRequest = null;
                        System.Net.ServicePointManager.ServerCertificateValidationCallback += new System.Net.Security.RemoteCertificateValidationCallback(customCertificateValidation);
                        System.Net.ServicePointManager.Expect100Continue = true;
                        // These ServicePointManager settings are process-wide and stay in effect
                        // for all later connections: TLS 1.2 only, 100-Continue enabled, and a
                        // connection limit of 9999.
                        System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                        System.Net.ServicePointManager.DefaultConnectionLimit = 9999;
                        strBankURL = strBankURL.EndsWith("?") ? strBankURL : strBankURL + "?";
                        webRequest = (HttpWebRequest)HttpWebRequest.Create(strBankURL);
                        webRequest.Method = "POST";
                        webRequest.ContentType = "application/x-www-form-urlencoded";

                        string strRes = string.Empty;
                        try
                        {
                            // The request body is the UTF-8 bytes of the formed request string.
                            byte[] byte1 = System.Text.Encoding.UTF8.GetBytes(strResult);
                            LORVETRO.LogWriter.WriteLog("DataSender", "DataSender", "SIB Bank Request: " + strResult, "PG");// Request Log
                            webRequest.GetRequestStream().Write(byte1, 0, byte1.Length);
                            HttpWebResponse res;
                            res = (HttpWebResponse)(webRequest.GetResponse());
                            // The body is read only for a 200 status. GetResponse throws for error
                            // statuses, which the inner catch logs, so strRes stays empty.
                            if (res.StatusCode == HttpStatusCode.OK)
                            {
                                StreamReader sr = new StreamReader(res.GetResponseStream());
                                try
                                {
                                    strRes = sr.ReadToEnd();
                                    sr.Close(); //Catch the Output Response received from the Connection.

                                }
                                finally
                                {
                                    if (sr != null)
                                    {
                                        ((IDisposable)sr).Dispose();
                                    }
                                }
                            }
                            LORVETRO.LogWriter.WriteLog("DataSender", "DataSender", "SIB Bank Response: " + strRes, "PG");
                            // CR and LF are stripped so the reply splits cleanly on "|".
                            strRes = strRes.Replace("\n", "");
                            strRes = strRes.Replace("\r", "");//Remove the unwanted characters from the string, if it is existing.
                            res.Close();//Response to the Connection.
                        }
                        catch (Exception ex)
                        {
                            // Errors are only logged here. Processing continues with an empty
                            // reply and still redirects to the result page.
                            LORVETRO.LogWriter.WriteLog("DataSender", "DataSender", "SIB Request Error Msg: " + ex.ToString(), "PG");
                        }

                        // An empty reply splits into one empty field, so the response code is ""
                        // and the other fields keep their defaults, with the amount set to "0".
                        string[] words = strRes.Split('|');
                        string strResponse = string.Empty;
                        string strRespcode = words[0];
                        string strTranid = string.Empty;
                        string strBankId = string.Empty;
                        string strAmt = "0";
                        string strMID = string.Empty;
                        string strblockID = string.Empty;

                        // All five extra fields are read only when there are at least six. For
                        // example, "000|M1|B1|100|R1|T1" gives message ID M1, block account B1,
                        // amount 100, bank reference R1 and transaction T1.
                        if (words.Length > 5)
                        {
                            strMID = words[1];
                            strblockID = words[2];
                            strAmt = words[3];
                            strBankId = words[4];
                            strTranid = words[5];
                        }
                        // For any code other than "000", the transaction ID is replaced with the
                        // request's own reference when it has one. If it has none, the ID from the
                        // reply, or an empty ID, is kept.
                        if (words != null && Convert.ToString(words[0]) != "000")
                        {
                            if (bankrequest.TransactionRefNo != null && bankrequest.TransactionRefNo.Length > 0)
                            {
                                strTranid = bankrequest.TransactionRefNo;
                            }
                            else
                            {
                                LORVETRO.LogWriter.WriteLog("DataSender", "DataSender", "SIB TransactionRefNo not set in Bank Request", "PG");
                            }

                        }
                        // Builds pipe-separated key=value pairs; the whole string is passed as the
                        // single Response parameter of the result page.
                        strResponse = "resCode=" + strRespcode + "|msgId=" + strMID + "|blockAcid=" + strblockID + "|amount=" + strAmt + "|BankRefNo=" + strBankId + "|TransRefNo=" + strTranid;
                        LORVETRO.LogWriter.WriteLog("DataSender", "DataSender", "SIB Formatted Bank Response --> " + strResponse, "PG");
                        ParentPage.Response.Redirect("ResultSIB.aspx?Response=" + strResponse, false);
                    }
                    //TMB
                    else if (Convert.ToString(ipBankGroupID) == "24")
                    {
                        lwlog.WriteLog("RequestTMB.aspx?" + strResult);
                        strqueryString = strResult + "&TMBUrl=" + strBankURL;
                        strEncryptedQS = GetEncryptedPGQueryString(strqueryString);
                        ParentPage.Response.Redirect("RequestTMB.aspx?" + strEncryptedQS, false);
                    }
                    //CBI ENCRYPTION LOGIC
                    else if (Convert.ToString(ipBankGroupID) == "21")
                    {
                        // Group 21 logs the plain request; the encrypted form is logged below.
                        lwlog.WriteLog("RequestCBI.aspx?param=" + strResult + "&CBIBankUrl=" + strBankURL);
                        strqueryString = strResult;
                        // Group 21 uses AES encryption with its own configured key instead of the
                        // shared query-string encryption. The cipher text is URL-encoded into
                        // param and the bank URL is appended in plain text.
                        strEncryptedQS = "param=" + HttpUtility.UrlEncode(BouncyCastleAESEncryptDecrypt.Encrypt(strqueryString, PGConfigManager.PG_CBI_ENCRYPTION_KEY)) +
                                         "&CBIBankUrl=" + strBankURL;
                        lwlog.WriteLog("BouncyCastle AES Encrypted: RequestCBI.aspx?param=" + strEncryptedQS);
                        ParentPage.Response.Redirect("RequestCBI.aspx?" + strEncryptedQS, false);
                    }
                    //Corporation Bank
                    else if (Convert.ToString(ipBankGroupID) == "23")
                    {
                        lwlog.WriteLog("RequestCorporation.aspx?" + strResult + "&CORPURL=" + strBankURL);
                        strqueryString = strResult + "&CORPURL=" + strBankURL;
                        strEncryptedQS = GetEncryptedPGQueryString(strqueryString);
                        ParentPage.Response.Redirect("RequestCorporation.aspx?" + strEncryptedQS, false);
                    }
                    //UCO Sync Bank
                    else if (Convert.ToString(ipBankGroupID) == "28")
                    {
                        lwlog.WriteLog("RequestUCOHoldSync.aspx?" + strResult + "&UCOHoldSyncurl=" + strBankURL);
                        strqueryString = strResult + "&UCOHoldSyncurl=" + strBankURL;
                        strEncryptedQS = GetEncryptedPGQueryString(strqueryString);
                        ParentPage.Response.Redirect("RequestUCOHoldSync.aspx?" + strEncryptedQS, false);
                    }
                    //Atom Client
                    else if (Convert.ToString(ipBankGroupID) == "29")
                    {
                        lwlog.WriteLog("RequestAtom.aspx?" + strResult + "&atomurl=" + strBankURL);
                        strqueryString = strResult + "&atomurl=" + strBankURL;
                        strEncryptedQS = GetEncryptedPGQueryString(strqueryString);

                        if (string.IsNullOrEmpty(LORVETRO.GenericBL.PGConfigManager.PG_ATOM_NEWREQUESTFORMAT) || LORVETRO.GenericBL.PGConfigManager.PG_ATOM_NEWREQUESTFORMAT == "OFF")
                        {
                            ParentPage.Response.Redirect("RequestAtom.aspx?" + strEncryptedQS, false);
                        }
                        else
                        {
                            ParentPage.Response.Redirect("RequestAtomPG.aspx?" + strEncryptedQS, false);
                        }
                    }
                    //BOB eDishti
                    else if (Convert.ToString(ipBankGroupID) == "30")
                    {
                        // Group 30 sends nothing to the bank here. It passes the transaction
                        // reference and the request's AppId to its result page.
                        strqueryString = "TxnRefNo=" + bankrequest.TransactionRefNo + "&RequestType=" + bankrequest.AppId;
                        strEncryptedQS = GetEncryptedPGQueryString(strqueryString);
                        ParentPage.Response.Redirect("ResultBOB.aspx?" + strEncryptedQS, false);
                    }
                    //Kotak
                    else if (Convert.ToString(ipBankGroupID) == "31")
                    {
                        lwlog.WriteLog("RequestKotak.aspx?" + strResult + "&KotakUrl=" + strBankURL);
                        ErrorLog.WriteLog("DataSender.cs", "RequestKotak", "RequestKotak.aspx?" + strResult + "&KotakUrl=" + strBankURL);
                        // Group 31 passes the formed string as EncData without the shared
                        // query-string encryption, with the bank URL beside it.
                        strqueryString = "EncData=" + strResult + "&KotakUrl=" + strBankURL;
                        ParentPage.Response.Redirect("RequestKotak.aspx?" + strqueryString, false);
                    }
                    //IOB
                    else if (Convert.ToString(ipBankGroupID) == "33")
                    {
                        lwlog.WriteLog("RequestIOB.aspx?" + strResult + "&ioburl=" + strBankURL);
                        strqueryString = strResult + "&ioburl=" + strBankURL;
                        strEncryptedQS = GetEncryptedPGQueryString(strqueryString);
                        ParentPage.Response.Redirect("RequestIOB.aspx?" + strEncryptedQS, false);
                    }
                    else if (Convert.ToString(ipBankGroupID) == "2")
                    {
                        // Group 2 uses the request page only when the app setting is exactly "ON".
                        // Otherwise the browser is sent straight to the bank URL with the request
                        // as its query string.
                        if (ConfigurationManager.AppSettings["NEW_AXISPG_INTEGRATION"] != null && ConfigurationManager.AppSettings["NEW_AXISPG_INTEGRATION"] == "ON")
                        {
                            strqueryString = "QS=" + strResult + "&RU=" + strReturnURL + "&AxisUrl=" + strBankURL;
                            lwlog.WriteLog("RequestAxis.aspx?" + strqueryString);
                            // The request is URL-encoded so its own & and = characters stay inside
                            // the QS value. GetEncryptedPGQueryString splits on '&', so "a=1&b=2"
                            // would otherwise become two separate keys instead of one QS value.
                            strqueryString = "QS=" + HttpUtility.UrlEncode(strResult) + "&RU=" + strReturnURL + "&AxisUrl=" + strBankURL;
                            strEncryptedQS = GetEncryptedPGQueryString(strqueryString);
                            ParentPage.Response.Redirect("RequestAxis.aspx?" + strEncryptedQS, false);
                        }
                        else
                        {
                            ParentPage.Response.Redirect(strBankURL + "?" + strResult, false);
                        }
                    }

                    //UPI Agg Atom
                    // this includes Standard Qrcode
                    else if (Convert.ToString(ipBankGroupID) == "34")
                    {
                        lwlog.WriteLog("RequestUPIATOM.aspx?" + strResult + "&atomurl=" + strBankURL);
                        strqueryString = strResult + "&atomurl=" + strBankURL;
                        strEncryptedQS = GetEncryptedPGQueryString(strqueryString);
                        ParentPage.Response.Redirect("RequestUPIATOM.aspx?" + strEncryptedQS, false);
                    }

                    //UPI Hdfc
                    else if (Convert.ToString(ipBankGroupID) == "35")
                    {
                        #region Request Hdfc UPI Bank

                        // Same process-wide TLS and connection settings as the group 20 branch,
                        // applied before the JSON POST.
                        System.Net.ServicePointManager.ServerCertificateValidationCallback += new System.Net.Security.RemoteCertificateValidationCallback(customCertificateValidation);
                        System.Net.ServicePointManager.Expect100Continue = true;
                        System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                        System.Net.ServicePointManager.DefaultConnectionLimit = 9999;

                        HttpWebRequest webRequest = null;
                        webRequest = (HttpWebRequest)HttpWebRequest.Create(strBankURL);
                        webRequest.Method = "POST";
                        webRequest.ContentType = "application/json;";
                        webRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; CK={CVxk71YSfgiE6+6P6ftT7lWzblrdvMbRqavYf/6OcMIH8wfE6iK7TNkcwFAsxeChX7qRAlQhvPWso3KI6Jthvnvls9scl+OnAEhsgv+tuvs=}; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";

                        //Enberypt request data packet and create json data
                        string UPIHDFCBankRequestinEncryption = UPIKit.UPISecurity.Encrypt(strResult, bankrequest.ATOMRequestHASHKey);
                        DataSender.UPIHDFCBankRequestConvertInJSON upiHDFCreqinJSON = new DataSender.UPIHDFCBankRequestConvertInJSON();
                        upiHDFCreqinJSON.requestMsg = UPIHDFCBankRequestinEncryption;
                        upiHDFCreqinJSON.pgMerchantId = bankrequest.AgencyId;
                        byte[] bytearray = Encoding.UTF8.GetBytes(upiHDFCreqinJSON.GetHDFCUPIBankRequestInJSON());

                        //Append data packet in the request
                        webRequest.ContentLength = bytearray.Length;
                        webRequest.AllowAutoRedirect = true;
                        Stream poststream = webRequest.GetRequestStream();
                        poststream.Write(bytearray, 0, bytearray.Length);
                        poststream.Close();

                        // A non-success HTTP status throws here, and the outer catch rethrows it.
                        HttpWebResponse webRes = (HttpWebResponse)webRequest.GetResponse();
                        using (StreamReader streamReader = new StreamReader(webRes.GetResponseStream()))
                        {
                            string response = streamReader.ReadToEnd();
                            lwlog.WriteLog("UPIHDFC Transaction collected response in encrypted format: " + response);
                            // The decrypted reply is used only for logging; the result page
                            // receives the still-encrypted reply.
                            string upihdfcresInDecrypted = UPIKit.UPISecurity.Decrypt(response, bankrequest.ATOMResponseHASHKey);
                            lwlog.WriteLog("UPIHDFC Transaction collected response in decrypted format: " + upihdfcresInDecrypted);
                            string merchantIdEncrypt = bankrequest.AgencyId;
                            // The merchant ID is encrypted with the response key before it is
                            // passed to the result page.
                            merchantIdEncrypt = UPIKit.UPISecurity.Encrypt(merchantIdEncrypt, bankrequest.ATOMResponseHASHKey);
                            ParentPage.Response.Redirect("ResultUPIHDFC.aspx?UPIRes=" + response + "&MerchantId=" + merchantIdEncrypt, false);
                        }
                        #endregion
                    }

                    else if (Convert.ToString(ipBankGroupID) == "36" || Convert.ToString(ipBankGroupID) == "37")
                    {
                        //Standard UPI QR Code
                        lwlog.WriteLog("RequestUPIRazorPay.aspx?" + strResult);
                        // Group 36 with UPI intent "Y" records the request and writes a JSON reply
                        // to the caller instead of redirecting. Group 37, or any other intent
                        // value, falls through to the redirect below.
                        if (Convert.ToString(ipBankGroupID) == "36" && strUPIIntent == "Y")
                        {
                            ParentPage.Response.ContentType = "application/json";
                            JObject jsonCollectObj1 = new JObject();
                            Database dataBase = DatabaseFactory.CreateDatabase(GenericConfigManager.PG_CONN_STRING, true);
                            // The values are passed positionally, so their order must match the
                            // stored procedure's parameter order.
                            dataBase.ExecuteNonQuery("stp_PGInsertRazorpayRequest",
                                bankrequest.UPIOrderID,
                                strResult,
                                bankrequest.AgencyId,
                                bankrequest.BankID,
                                bankrequest.ProductId
                                );


                            jsonCollectObj1.Add("ResponseStatus", "true");
                            jsonCollectObj1.Add("ResponseCode", "200");
                            jsonCollectObj1.Add("Message", "success");
                            jsonCollectObj1.Add("OrderId", bankrequest.UPIOrderID);
                            jsonCollectObj1.Add("MemberId", strMemberLoginId);
                            jsonCollectObj1.Add("Data", strResult);
                            // The JObject's ToString output, the JSON text, is written to the
                            // response, and the method returns before the shared return.
                            ParentPage.Response.Write(jsonCollectObj1);
                            return true;
                        }
                        // The request is URL-encoded inside QS for the same reason as the group 2
                        // branch: the encryption step splits on '&'.
                        strEncryptedQS = "QS=" + HttpUtility.UrlEncode(strResult);
                        strEncryptedQS = GetEncryptedPGQueryString(strEncryptedQS);
                        lwlog.WriteLog("RequestUPIRazorPay.aspx?strEncryptedQS " + strResult + " ");
                        ParentPage.Response.Redirect("RequestUPIRazorPay.aspx?" + strEncryptedQS, false);
                    }
                    //For PNB Direct Integration
                    else if (Convert.ToString(ipBankGroupID) == "38")
                    {
                        lwlog.WriteLog("DataSender.cs ** RequestPNBDirect Request: " + strResult);
                        strEncryptedQS = GetEncryptedPGQueryString(strResult);
                        ParentPage.Response.Redirect("RequestPNBDirect.aspx?" + strEncryptedQS, false);
                    }
                    //UPI Paytm
                    // this includes Standard Qrcode
                    else if (Convert.ToString(ipBankGroupID) == "40" || Convert.ToString(ipBankGroupID) == "41")
                    {
                        // Groups 40 and 41 share one request page; the encoded request is the only
                        // value.
                        strEncryptedQS = "QS=" + HttpUtility.UrlEncode(strResult);
                        strEncryptedQS = GetEncryptedPGQueryString(strEncryptedQS);
                        lwlog.WriteLog("RequestPaytm.aspx?strEncryptedQS " + strEncryptedQS + " ");
                        ParentPage.Response.Redirect("RequestPaytm.aspx?" + strEncryptedQS, false);
                    }

                    //For New PayU Integration start
                    else if (Convert.ToString(ipBankGroupID) == "42" || Convert.ToString(ipBankGroupID) == "43")
                    {
                        // Groups 42 and 43 use the same QS wrapping as the previous branch, for a
                        // different request page.
                        strEncryptedQS = "QS=" + HttpUtility.UrlEncode(strResult);
                        strEncryptedQS = GetEncryptedPGQueryString(strEncryptedQS);
                        lwlog.WriteLog("RequestPayu.aspx?strEncryptedQS " + strEncryptedQS + " ");
                        ParentPage.Response.Redirect("RequestPayu.aspx?" + strEncryptedQS, false);
                    }
                    //For New PayU Integration end

                    else
                    {
                        // Any other group sends the browser straight to the bank URL with the
                        // plain request as its query string.
                        ParentPage.Response.Redirect(strBankURL + "?" + strResult, false);
                    }
                    // Every path in this method returns true, and failures reach the caller as
                    // exceptions, so the method never returns false.
                    return true;
                }
                else
                {
                    // Reached for "S2S" and for any type other than exactly "EPI". The URL-encoded
                    // XML and the bank URL go to a relay page in encrypted form.
                    lwlog.WriteLog("S2SRequestResponse.aspx?" + strResult);
                    strS2SRequestResponse = "param=" + HttpUtility.UrlEncode(strResult) + "&S2SUrl=" + strBankURL;
                    strEncryptedQS = GetEncryptedPGQueryString(strS2SRequestResponse);
                    ParentPage.Response.Redirect("S2SRequestResponse.aspx?" + strEncryptedQS, false);
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Closes the connection and rethrows the error; the finally block runs after this
                // as well.
                df.CloseConnection();
                throw ex;
            }
            finally
            {
                // Guards against closing the connection again when it was already closed after the
                // fetch or in the catch block.
                if (df.IsConnected) df.CloseConnection();
            }
        }
        #endregion

        public void URL()
        {
        }

        /// <summary>
        /// Splits a query string on '&amp;' into a NameValueCollection, URL-encodes each value, and
        /// encrypts the collection into one string. If anything throws, the error is logged and an
        /// empty string is returned, so the caller redirects with nothing after "?".
        /// </summary>
        private string GetEncryptedPGQueryString(string strNormalPGURL)
        {
            string strEncrytedString = string.Empty;
            try
            {
                string[] strArr = strNormalPGURL.Split('&');
                NameValueCollection objNV = new NameValueCollection();
                for (int i = 0; i < strArr.Length; i++)
                {
                    string[] keyVal = null;
                    // Empty segments and segments with no '=' are dropped. A repeated key is added
                    // again, and NameValueCollection joins its values with commas.
                    if (strArr[i] != string.Empty && strArr[i].Contains("="))
                    {
                        keyVal = strArr[i].Split('=');
                        // The key is the text before the first '='. A value that contains '=' is
                        // taken whole from after the first '=', so "sig=ab==" gives key sig and
                        // value "ab==".
                        string str = keyVal[1];
                        if (keyVal.Length > 2)
                        {
                            str = strArr[i].Substring(keyVal[0].Length + 1);
                        }
                        // Values are encoded with Encoding.Default, the system's ANSI code page,
                        // not UTF-8.
                        objNV.Add(keyVal[0], HttpUtility.UrlEncode(str, Encoding.Default));
                    }
                }
                // The collection is encrypted with a fixed password, which the request pages need
                // in order to read the values back.
                strEncrytedString = CryptoQueryStringHandler.EncryptQueryStrings(objNV, "<QUERYSTRING_PASSWORD>");
            }
            catch (Exception ex)
            {
                // The log entry names the page method, not this class.
                LORVETRO.LogWriter.WriteLog("SendDataPG.aspx", "GetEncryptedPGQueryString", ex.ToString(), "PG");
            }
            return strEncrytedString;
        }

        // customize the certification validation
        private bool customCertificateValidation(object sender, X509Certificate cert, X509Chain chain, System.Net.Security.SslPolicyErrors error)
        {
            // Accepts a server certificate only when no SSL policy error is reported, so a name
            // mismatch, a chain error or a missing certificate fails the handshake.
            return error == System.Net.Security.SslPolicyErrors.None;
        }

        /*UPI Hdfc Requests Json Class*/
        [Serializable]
        class UPIHDFCBankRequestConvertInJSON
        {
            /// <summary>
            /// Property names are serialized unchanged, so they are the exact JSON keys the bank
            /// receives.
            /// </summary>
            public string requestMsg { get; set; }
            public string pgMerchantId { get; set; }

            /// <summary>
            /// Copies both properties into a new instance and serializes it with
            /// JavaScriptSerializer; a null property is written as JSON null.
            /// </summary>
            public string GetHDFCUPIBankRequestInJSON()
            {

                DataSender.UPIHDFCBankRequestConvertInJSON UPIHDFCBankRequestdata = new DataSender.UPIHDFCBankRequestConvertInJSON();
                UPIHDFCBankRequestdata.requestMsg = requestMsg;
                UPIHDFCBankRequestdata.pgMerchantId = pgMerchantId;
                System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                var output = serializer.Serialize(UPIHDFCBankRequestdata);
                return output;
            }
        }
    }
}
