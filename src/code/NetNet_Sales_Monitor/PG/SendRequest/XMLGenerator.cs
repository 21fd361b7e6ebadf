/*
 * Builds FCRTXN XML messages for hold, release and balance-inquiry transactions and posts such
 * text over HTTP. The three builders only format strings, and CreateHTTPRequest sends a body and
 * returns the reply text. Callers must URL-encode a built message before posting, because
 * CreateHTTPRequest decodes its input before sending.
 */
using System;
using System.IO;
using System.Web;
using System.Data;
using System.Text;
using System.Net;
using System.Runtime.CompilerServices;

namespace LORVETRO.PG.SendRequest
{
    public class XMLGenerator
    {
        public XMLGenerator()
        {
        }
        /// <summary>
        /// Posts postData as application/xml and returns the trimmed response body, or "" if any
        /// step throws, including an HTTP error status.
        /// </summary>
        public string CreateHTTPRequest(string strURL, string postData)
        {
            string strMessageToClient = string.Empty;
            try
            {
                HttpWebRequest request = null;
                request = (HttpWebRequest)WebRequest.Create(strURL);
                request.Method = "POST";
                request.ContentType = "application/xml";
                request.Accept = "application/xml";
                request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; CK={CVxk71YSfgiE6+6P6ftT7lWzblrdvMbRqavYf/6OcMIH8wfE6iK7TNkcwFAsxeChX7qRAlQhvPWso3KI6Jthvnvls9scl+OnAEhsgv+tuvs=}; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
                // The body is URL-decoded before sending, so "%3CFCRTXN%3E" goes out as
                // "<FCRTXN>".
                postData = HttpUtility.UrlDecode(postData);
                byte[] postBytes = Encoding.UTF8.GetBytes(postData);
                // The length is taken from the UTF-8 bytes, not from the characters, so multi-byte
                // text still gets a correct header.
                request.ContentLength = postBytes.Length;
                request.AllowAutoRedirect = true;
                Stream requestStream = request.GetRequestStream();
                requestStream.Write(postBytes, 0, postBytes.Length);
                requestStream.Close();
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                BinaryReader reader = new BinaryReader(response.GetResponseStream());
                byte[] inStream;
                String temp = "";
                // Reads up to 4096 bytes at a time until a read returns none, decoding each chunk
                // as ASCII; any byte above 127 becomes '?'.
                while (true)
                {
                    inStream = reader.ReadBytes(4096);
                    if (inStream.Length == 0)
                        break;
                    temp = temp + Encoding.ASCII.GetString(inStream);
                }
                strMessageToClient = temp.Trim();
                response.Close();
            }
            catch (Exception e)
            {
                LogWriter.WriteLog("XMLGenerator.cs", "CreateHTTPRequest", e.ToString());
                // The exception is logged and the caller gets "", the same value as an empty
                // reply.
                return "";
            }
            return strMessageToClient;
        }

        /// <summary>
        /// Returns a hold request with SOURCE fixed to "A"; STAN and the RESPONSEINFO fields are
        /// left empty for the receiver to fill in.
        /// </summary>
        public string HoldTransaction(string strpAppID, string strpTransactionID, string strpAgencyID, string strpTransactionRefNo, string strpHoldCustomerID, string strpHoldAccountNo, double dblpAmount, string strpCurrencyCode, string strpDateTime, char chrpFlagRepeat)
        {
            try
            {
                string strMessageToClient = string.Empty;
                // The amount uses the default double-to-string conversion, so 1500.5 becomes
                // AMOUNT="1500.5".
                string strAmountXml = "\"" + dblpAmount + "\"";
                string strCurrencyCodeXml = "\"" + strpCurrencyCode + "\"";
                // Each argument is placed into the markup as given.
                strMessageToClient = "<FCRTXN><KEYINFO><APPID>" + strpAppID + "</APPID><STAN></STAN><DATETIME>" + strpDateTime + "</DATETIME><TRANSACTIONID>" + strpTransactionID + "</TRANSACTIONID><AGENCYID>" + strpAgencyID + "</AGENCYID><TXNREFNO>" + strpTransactionRefNo + "</TXNREFNO><SOURCE>A</SOURCE></KEYINFO><TXNINFO><FLGREPEAT>" + chrpFlagRepeat + "</FLGREPEAT><HOLDTXN><HOLDDESC>Adhoc Hold</HOLDDESC><HOLDCUSTID>" + strpHoldCustomerID + "</HOLDCUSTID><HOLDACCTNO>" + strpHoldAccountNo + "</HOLDACCTNO><HOLD AMOUNT=" + strAmountXml + " CURRENCY=" + strCurrencyCodeXml + "/></HOLDTXN></TXNINFO><RESPONSEINFO><REFNO></REFNO><RESPCODE></RESPCODE><RESPMSG></RESPMSG></RESPONSEINFO></FCRTXN>";
                return strMessageToClient;
            }
            catch
            {
                return "";
            }
        }

        public string ReleaseTransaction(string strpAppID, string strpTransactionID, string strpAgencyID, string strpTransactionRefNo, string strpHoldCustomerID, string strpHoldAccountNo, double dblpAmount, string strpCurrencyCode, string strpDateTime, char chrpFlagRepeat)
        {
            try
            {
                string strMessageToClient = string.Empty;
                string strAmountXml = "\"" + dblpAmount + "\"";
                string strCurrencyCodeXml = "\"" + strpCurrencyCode + "\"";
                // Same body as HoldTransaction, except that KEYINFO starts with DATETIME and has
                // no SOURCE element.
                strMessageToClient = "<FCRTXN><KEYINFO><DATETIME>" + strpDateTime + "</DATETIME><STAN></STAN><APPID>" + strpAppID + "</APPID><TRANSACTIONID>" + strpTransactionID + "</TRANSACTIONID><AGENCYID>" + strpAgencyID + "</AGENCYID><TXNREFNO>" + strpTransactionRefNo + "</TXNREFNO></KEYINFO><TXNINFO><FLGREPEAT>" + chrpFlagRepeat + "</FLGREPEAT><HOLDTXN><HOLDDESC>Adhoc Hold</HOLDDESC><HOLDCUSTID>" + strpHoldCustomerID + "</HOLDCUSTID><HOLDACCTNO>" + strpHoldAccountNo + "</HOLDACCTNO><HOLD AMOUNT=" + strAmountXml + " CURRENCY=" + strCurrencyCodeXml + "/></HOLDTXN></TXNINFO><RESPONSEINFO><REFNO></REFNO><RESPCODE></RESPCODE><RESPMSG></RESPMSG></RESPONSEINFO></FCRTXN>";
                return strMessageToClient;
            }
            catch
            {
                return "";
            }
        }

        public string AvailBalanceFundsTransaction(string strpAppID, string strpTransactionID, string strpAgencyID, string strpTransactionRefNo, string strpHoldCustomerID, string strpHoldAccountNo, double dblpAmount, string strpCurrencyCode, string strpDateTime, char chrpFlagRepeat)
        {
            try
            {
                string strMessageToClient = string.Empty;
                // A balance inquiry whose output uses only the app, transaction, agency,
                // reference, customer, account and repeat-flag arguments; DATETIME and STAN are
                // sent as empty elements and ODLIMITFLAG is fixed to N.
                strMessageToClient = "<FCRTXN><KEYINFO><DATETIME/><STAN/><APPID>" + strpAppID + "</APPID><TRANSACTIONID>" + strpTransactionID + "</TRANSACTIONID><AGENCYID>" + strpAgencyID + "</AGENCYID><TXNREFNO>" + strpTransactionRefNo + "</TXNREFNO></KEYINFO><TXNINFO><INQTXN><CUSTID>" + strpHoldCustomerID + "</CUSTID><ACCTNO>" + strpHoldAccountNo + "</ACCTNO><BALAVAIL></BALAVAIL><BALBOOK></BALBOOK><HOLDAMT></HOLDAMT><UNCLRAMT></UNCLRAMT><AMTODLIMIT></AMTODLIMIT><ODLIMITFLAG>N</ODLIMITFLAG></INQTXN><FLGREPEAT>" + chrpFlagRepeat + "</FLGREPEAT></TXNINFO><RESPONSEINFO><REFNO/><RESPCODE/><RESPMSG/></RESPONSEINFO></FCRTXN>";
                return strMessageToClient;
            }
            catch
            {
                return "";
            }
        }
    }
}
