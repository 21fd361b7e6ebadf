/*
 * Runs payment-gateway deposits end to end. Deposit hands CLIENT1 over to PG/SendDataPG.aspx with
 * an encrypted query string and posts the deposit form. FollowDeposit then plays the browser
 * between the site on port 8080 and the bank server on 8090. Results are checked through the page
 * text, the row in tblPGBankResponse and the messages on a private queue. Most tests call
 * ReadQueue first to empty the queue and again to collect what the deposit produced. Other tests
 * drive BankRequest, BankResponse and the deposit message writer directly, some inside the ASP.NET
 * domain through WebHostRunner.Call with a session made by WithSession.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Messaging;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using LORVETRO.GenericBL;
using LORVETRO.PG.SendRequest;
using Xunit;

namespace NetNet.Tests
{
    /// <summary>Deposits through the bank stand-in (stubs/bank/bank.py on 127.0.0.1:8090), behind the licence check.</summary>
    [Collection("WebHost")]
    public class PGDepositTests
    {
        /// <summary>
        /// FollowDeposit tells bank URLs from site pages by this prefix.
        /// </summary>
        private const string C_S_BANK = "http://127.0.0.1:8090";
        /// <summary>
        /// Sent as the origin when our own request page is fetched.
        /// </summary>
        private const string C_S_SITE = "http://127.0.0.1:8080";
        private const string C_S_QUEUE = @".\private$\pgdeposit";
        private readonly WebHostRunner runner;

        public PGDepositTests(WebHostFixture fixture)
        {
            // Set before the queue calls so that Mono's System.Messaging uses the RabbitMQ
            // provider in ReadQueue.
            Environment.SetEnvironmentVariable("MONO_MESSAGING_PROVIDER", "Mono.Messaging.RabbitMQ.RabbitMQMessagingProvider,Mono.Messaging.RabbitMQ");
            TestSettings.LoadStartupParams();
            runner = fixture.Runner;
        }

        /// <summary>The hand-off of CLIENT1 to the deposit page, then the deposit form posted: where the page sends the browser.</summary>
        private string Deposit(string strAccountNo, int iAmount, string strBankId = "HDFCEPI")
        {
            // Cookies are cleared so each deposit starts a new session; the test with two deposits
            // in flight saves and restores the cookie because of this.
            runner.ClearCookies();
            // The hand-off values are encrypted and URL-encoded into the query string; the posted
            // form carries bank id, account, amount and UPI id.
            string strHandOff = HttpUtility.UrlEncode(GenericMethods.EncryptData(
                "UserID=CLIENT1&UserCode=C001&GroupId=GRP1&GroupCode=G1&Product=NETNETSL&Key=WA-SESSION-CLIENT1&ManagerId=MGR1", "<HANDOFF_AES_KEY>", false));
            WebResponse res = runner.Send("PG/SendDataPG.aspx", strHandOff, null, "BankId=" + strBankId + "&AccountNo=" + strAccountNo + "&Amount=" + iAmount + "&UPIID=client1@hdfcbank");
            // The page must answer with a redirect. Its Location is where the browser goes next: a
            // bank URL or a page under PG/.
            Assert.Equal(302, res.Status);
            return res.Location;
        }

        /// <summary>What a browser does with the bank's page: the form's action and fields.</summary>
        internal static Tuple<string, NameValueCollection> BankPage(string strUrl, string strPost = null)
        {
            using (WebClient client = new WebClient())
            {
                // With no post data the page is fetched by GET; otherwise the fields are posted
                // url-encoded.
                if (strPost == null) return Form(client.DownloadString(strUrl));
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                return Form(client.UploadString(strUrl, strPost));
            }
        }

        private static Tuple<string, NameValueCollection> Form(string strHtml)
        {
            NameValueCollection nvc = new NameValueCollection();
            // Only hidden inputs written in exactly this attribute order and self-closed are
            // picked up. Names and values are HTML-decoded, and a repeated name keeps its last
            // value.
            foreach (Match m in Regex.Matches(strHtml, "<input type=\"hidden\" name=\"([^\"]*)\" value=\"([^\"]*)\"/>"))
                nvc[HttpUtility.HtmlDecode(m.Groups[1].Value)] = HttpUtility.HtmlDecode(m.Groups[2].Value);
            // A page with no action attribute gives an empty action, since an unmatched group's
            // value is empty.
            return Tuple.Create(HttpUtility.HtmlDecode(Regex.Match(strHtml, "action=\"([^\"]*)\"").Groups[1].Value), nvc);
        }

        /// <summary>
        /// The browser from where the deposit page sent it to the return page: through our request page (posting to the
        /// bank) or straight to the bank, whose page is posted back to the return page as coming from the bank. A server-to-
        /// server bank is answered on our own page. The return page's answer.
        /// </summary>
        private WebResponse FollowDeposit(string strLocation)
        {
            Tuple<string, NameValueCollection> page;
            if (strLocation.StartsWith(C_S_BANK)) page = BankPage(strLocation);
            else
            {
                // Keeps the path from PG/ onward and splits it at the first ? into page and query,
                // which are sent with the site as origin.
                string[] arrPage = strLocation.Substring(strLocation.IndexOf("PG/")).Split(new[] { '?' }, 2);
                WebResponse res = runner.Send(arrPage[0], arrPage[1], C_S_SITE, null);
                // No form in our request page means the deposit was settled server to server, so
                // this page is already the answer.
                if (!res.Body.Contains("<form")) return res;
                page = Form(res.Body);
                // Otherwise the request page's form is posted to the bank, whose reply form names
                // the return page.
                page = BankPage(page.Item1, Query(page.Item2));
            }
            string[] arrReturn = page.Item1.Substring(page.Item1.IndexOf("PG/")).Split(new[] { '?' }, 2);
            // The bank's reply fields are posted to the return page with the bank's address as
            // origin, as a browser coming from the bank would do.
            return runner.Send(arrReturn[0], arrReturn.Length > 1 ? arrReturn[1] : "", C_S_BANK, Query(page.Item2));
        }

        private static string RefNo(string strBody)
        {
            // Returns an empty string when the body has no reference number line.
            return Regex.Match(strBody, @"Reference No : <b>(\d+)").Groups[1].Value;
        }

        internal static string Query(NameValueCollection nvc)
        {
            List<string> lst = new List<string>();
            // Values are URL-encoded; keys are used as given.
            foreach (string k in nvc.AllKeys) lst.Add(k + "=" + HttpUtility.UrlEncode(nvc[k]));
            return string.Join("&", lst);
        }

        internal static List<byte[]> ReadQueue()
        {
            List<byte[]> lst = new List<byte[]>();
            // Creates the queue on first use so Receive has a queue to read from.
            MessageQueue mq = MessageQueue.Exists(C_S_QUEUE) ? new MessageQueue(C_S_QUEUE) : MessageQueue.Create(C_S_QUEUE);
            try
            {
                while (true)
                {
                    MemoryStream ms = new MemoryStream();
                    // Each receive waits at most 500 ms; the timeout's MessageQueueException ends
                    // the loop, so an empty queue gives an empty list.
                    Stream body = mq.Receive(TimeSpan.FromMilliseconds(500)).BodyStream;
                    body.Position = 0;
                    body.CopyTo(ms);
                    lst.Add(ms.ToArray());
                }
            }
            catch (MessageQueueException) { }
            return lst;
        }

        private static object Scalar(string strSql)
        {
            int iErr = 0; string strMsg = "";
            // The SQL is sent as given; the error number and message are not looked at.
            return new GenericDBManipulation.DataFetcher(GenericConfigManager.PG_CONN_STRING).ExecuteScalar(strSql, ref iErr, ref strMsg);
        }

        [Fact]
        public void HdfcDepositReturnsStoresResponseAndCreditsOneLimitMessagePerPeriodicity()
        {
            // Drains earlier messages so the counts below see only this deposit.
            ReadQueue();
            string strBankUrl = Deposit("1001001001", 1000);
            Assert.StartsWith(C_S_BANK + "/hdfc?", strBankUrl);
            var reply = BankPage(strBankUrl);                       // the stand-in accepted the checksum: it sends the browser back
            Assert.Equal("http://127.0.0.1:8080/PG/ResultHDFC.aspx", reply.Item1);
            // MerchRefNo in the reply form is the deposit's reference, used to find its stored
            // row.
            string strTxn = reply.Item2["MerchRefNo"];

            // a reply that does not come from the bank's site is refused and stores nothing
            Assert.Contains("could not be accepted", runner.Send("PG/ResultHDFC.aspx", Query(reply.Item2), "http://127.0.0.1:9999/x", null).Body);
            // The refusal is shown by the absence of a stored row for this reference.
            Assert.Equal(0L, Convert.ToInt64(Scalar("select count(*) from tblPGBankResponse where nTxnRefNo = '" + strTxn + "'")));

            // Here the bank's address has a trailing slash and in the failure test it has none;
            // both must be taken as coming from the bank.
            WebResponse res = runner.Send("PG/ResultHDFC.aspx", Query(reply.Item2), C_S_BANK + "/", null);
            Assert.Contains("Transaction Completed Successfully", res.Body);
            Assert.Equal("0", Convert.ToString(Scalar("select nResponseCode from tblPGBankResponse where nTxnRefNo = '" + strTxn + "'")));

            List<byte[]> lstMessages = ReadQueue();
            // One deposit gives two messages; the loop checks that they differ only in the
            // periodicity field.
            Assert.Equal(2, lstMessages.Count);
            for (int i = 0; i < 2; i++)
            {
                byte[] b = lstMessages[i];
                // Each 150-byte message has the code as a 16-bit value at 57 and the dealer and
                // group ids in 16-byte NUL-padded fields at 76 and 92. The amount sits at 108, the
                // periodicity at 112 and the 20-byte reference at 120.
                Assert.Equal(150, b.Length);
                Assert.Equal(13000, BitConverter.ToInt16(b, 57));
                Assert.Equal("CLIENT1", System.Text.Encoding.ASCII.GetString(b, 76, 16).TrimEnd('\0'));
                Assert.Equal("GRP1", System.Text.Encoding.ASCII.GetString(b, 92, 16).TrimEnd('\0'));
                Assert.Equal(100000, BitConverter.ToInt32(b, 108));     // Rs 1000 in paise
                Assert.Equal(i + 1, BitConverter.ToInt32(b, 112));      // periodicities 1 and 2 of product 1
                Assert.Equal(strTxn, System.Text.Encoding.ASCII.GetString(b, 120, 20).TrimEnd('\0'));
            }
            // the message header fills the bytes between the client id and the dealer id
            Assert.Equal(76 - 50, Marshal.SizeOf(typeof(LORVETRO.PG.OMSDepositStruct.PGDeposit).Assembly.GetType("LORVETRO.PG.OMSDepositStruct.tagMessageHeader")));
        }

        [Fact]
        public void FailedReturnStoresTheFailureAndQueuesNothing()
        {
            ReadQueue();
            var reply = BankPage(Deposit("2002002002", 1000));      // more than the account's balance
            string strTxn = reply.Item2["MerchRefNo"];
            Assert.Contains("Transaction Failed", runner.Send("PG/ResultHDFC.aspx", Query(reply.Item2), C_S_BANK, null).Body);
            // A failed reply is stored with response code 1.
            Assert.Equal(1, Convert.ToInt32(Scalar("select nResponseCode from tblPGBankResponse where nTxnRefNo = '" + strTxn + "'")));
            Assert.Empty(ReadQueue());
        }

        [Fact]
        public void DepositMessageThatCannotBeWrittenIsReported()
        {
            // 13001 is no deposit message: nothing can go on the queue, and the caller hears of it
            var deposit = new LORVETRO.PG.OMSDepositStruct.PGDeposit(C_S_QUEUE, 13001);
            deposit.Add(new LORVETRO.PG.OMSDepositStruct.tagDepositStruct { DealerId = "CLIENT1", GroupId = "GRP1", ManagerId = "MGR1", Periodicity = 1,
                TransactionId = "T1", RequestStatusFlag = "Y", ManagerVersion = "11.0.0.1", Reserved = "" });
            // ThrowsAny accepts any exception type, so the test only requires that SendDataToOMS
            // does not return normally.
            Assert.ThrowsAny<Exception>(() => deposit.SendDataToOMS());
        }

        [Fact]
        public void UpiDepositIsCollectedServerToServerAndItsReturnCreditsTheLimit()
        {
            ReadQueue();
            string strResult = Deposit("1001001001", 500, "UPIHDFC");
            Assert.Contains("ResultUPIHDFC.aspx?UPIRes=", strResult);      // DataSender called the stand-in and sends the browser to the result page
            // The result page gets the query part of that Location, with no origin and no post.
            string strBody = runner.Send("PG/ResultUPIHDFC.aspx", strResult.Substring(strResult.IndexOf('?') + 1), null, null).Body;
            Assert.Contains("Transaction Completed Successfully", strBody);
            string strTxn = Regex.Match(strBody, @"Reference No : <b>(\d+)").Groups[1].Value;
            // The extra condition requires the bank's own reference to have been stored, not 0.
            Assert.Equal("0", Convert.ToString(Scalar("select nResponseCode from tblPGBankResponse where nTxnRefNo = '" + strTxn + "' and sBankRefNo <> '0'")));
            Assert.Equal(2, ReadQueue().Count);
        }

        [Theory]
        [InlineData("AXIS")]
        [InlineData("ATOMPG")]
        [InlineData("SIBHOLD")]
        [InlineData("ICI")]
        [InlineData("TechView1")]
        public void EachBanksDepositIsStoredAndCreditedAndItsFailureQueuesNothing(string strBankId)
        {
            ReadQueue();
            // The bank id decides the route FollowDeposit takes: straight to the bank, through a
            // request page posting to it, or a server-to-server answer.
            string strBody = FollowDeposit(Deposit("1001001001", 1000, strBankId)).Body;
            Assert.Contains("Transaction Completed Successfully", strBody);
            // The stored row must carry both the page's reference and this bank id.
            Assert.Equal("0", Convert.ToString(Scalar("select nResponseCode from tblPGBankResponse where nTxnRefNo = '" + RefNo(strBody) + "' and sBankId = '" + strBankId + "'")));
            List<byte[]> lstMessages = ReadQueue();
            Assert.Equal(2, lstMessages.Count);
            // Every bank's success gives the same two 150-byte messages with code 13000.
            Assert.All(lstMessages, b => { Assert.Equal(150, b.Length); Assert.Equal(13000, BitConverter.ToInt16(b, 57)); });

            strBody = FollowDeposit(Deposit("2002002002", 1000, strBankId)).Body;      // more than the account's balance
            Assert.Contains("Transaction Failed", strBody);
            // The failure page must still show a reference number, since the stored row is looked
            // up by it.
            Assert.NotEqual("", RefNo(strBody));
            object objCode = Scalar("select nResponseCode from tblPGBankResponse where nTxnRefNo = '" + RefNo(strBody) + "'");
            if (strBankId == "ATOMPG") Assert.Null(objCode);        // AllBankResponse keeps no failed ATOM reply
            else Assert.Equal(1, Convert.ToInt32(objCode));
            Assert.Empty(ReadQueue());
        }

        [Fact]
        public void TwoDepositsInFlightAtOneBankAreEachReconciledAsThemselves()
        {
            ReadQueue();
            string strFirst = Deposit("1001001001", 300, "ATOMPG");
            // The first session's cookie is saved before the second deposit replaces it, then
            // restored so the first deposit is followed in its own session.
            string strFirstSession = runner.Cookie;
            string strSecond = Deposit("1001001001", 400, "ATOMPG");       // sent later, in another browser
            runner.Cookie = strFirstSession;
            string strBody = FollowDeposit(strFirst).Body;
            Assert.Contains("Transaction Completed Successfully", strBody);
            // 300 in the page shows the first reply was matched to the first deposit, not to the
            // later one of 400.
            Assert.Contains("300", strBody);
            Assert.Contains("Transaction Completed Successfully", FollowDeposit(strSecond).Body);
            // Two deposits give two messages each.
            Assert.Equal(4, ReadQueue().Count);
        }

        /// <summary>BankResponse keeps the reference numbers in the session: a request context with a session.</summary>
        internal static void WithSession()
        {
            // A bare request and response form the context. The session added to it is in-process,
            // new, writable, empty and has a 20-minute timeout.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://127.0.0.1/", ""), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("t", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
        }

        private static BankRequest Request(string strAccountNo, double dblAmount)
        {
            // TransactionRefNo is cut from the current clock ticks, so requests made at different
            // moments carry different references.
            return new BankRequest { AgencyId = "AXISNETNET", MemberLoginId = "ATOMNETNET", MemberPassword = "Test@123", TransactionType = "NBFundTransfer",
                Product = "1", ATOMRequestHASHKey = "QVRPTVJFUUhBU0hLRVkwMQ==", BlockThirdParty = "1", FromCustomerId = "CLIENT1", AccountCustId = "CLIENT1",
                FromAccountNo = strAccountNo, Amount = dblAmount, TransactionRefNo = DateTime.Now.Ticks.ToString().Substring(4), DateTime = "10/12/2026 10:00:00" };
        }

        [Fact]
        public void AxisAtomAndS2SRepliesParseToTheirResponseCodes()
        {
            // Axis within the balance; ATOM past it, then with a tampered amount; BOI FCRTXN hold within and past the balance
            Assert.Equal("0|1|True|400|0 17P|1 17P", runner.Call(AxisAtomAndS2SReplies));
        }

        /// <summary>Runs in the ASP.NET domain (BankResponse keeps the reference numbers in the session).</summary>
        private static string AxisAtomAndS2SReplies()
        {
            WithSession();
            List<string> lst = new List<string>();
            BankResponse axis = new BankResponse();
            // The query string formed for group 2 is posted to the bank as QS with RU, and the
            // bank's reply form fields are parsed.
            string strAxisQS = Request("1001001001", 10).FormQueryString("2", "http://127.0.0.1:8080/PG/ResultAxis.aspx");
            axis.FromQueryString(BankPage(C_S_BANK + "/axis", "QS=" + HttpUtility.UrlEncode(strAxisQS) + "&RU=x").Item2, "2", "AXIS", "1");
            lst.Add(axis.ResponseCode.ToString());

            BankRequest atomRequest = Request("2002002002", 500);   // more than the balance: the bank answers with a failure
            string strAtom = atomRequest.FormQueryString("10", "http://127.0.0.1:8080/PG/ResultAtom.aspx");
            BankResponse atom = new BankResponse();
            atom.FromQueryString(BankPage(C_S_BANK + "/atom", strAtom).Item2, "10", "ATOMPG", "1");
            lst.Add(atom.ResponseCode.ToString());
            // True when the reply carries back the reference sent in the request.
            lst.Add((atomRequest.TransactionRefNo == atom.TransactionReferenceNo).ToString());
            // BankStatus returns 200 on success or the HTTP error status, which is expected here
            // as 400.
            lst.Add(BankStatus(C_S_BANK + "/atom", strAtom.Replace("amt=500", "amt=5")).ToString());   // signature no longer matches

            XMLGenerator xml = new XMLGenerator();
            // The hold of 25 is expected to give code 0 and the hold of 1e9 code 1, both with
            // message id 17P.
            foreach (double dblHold in new[] { 25.0, 1e9 })
            {
                BankRequest s2s = Request("1001001001", dblHold);
                s2s.AgencyId = "BOINETNET";
                s2s.TransactionId = 1;
                BankResponse boi = new BankResponse();
                // The XML request is URL-encoded and sent to the bank's fcrtxn address; the XML
                // reply is parsed under group 3.
                boi.FromXML(xml.CreateHTTPRequest(C_S_BANK + "/fcrtxn", HttpUtility.UrlEncode(s2s.FormXMLString("3"))), "3", "BOIHOLD");
                lst.Add(boi.ResponseCode + " " + boi.MessageId);
            }
            return string.Join("|", lst);
        }

        [Fact]
        public void UnpaidRepliesOfOtherBankGroupsParseAsFailures()
        {
            // PNB intent PAID=N, a pending status of group 14, a short CititoMall error reply; a YES dual-verified reply without its amounts
            Assert.Equal("1|1|1|thrown", runner.Call(UnpaidReplies));
            // The helper here takes no separator and is expected to give the same result as the
            // EDIS helper given -.
            Assert.Equal("03-05-2024", LORVETRO.iNetNet.CommonMethods.ConvertToNormalDate("5-3-2024"));
        }

        private static string UnpaidReplies()
        {
            WithSession();
            List<string> lst = new List<string>();
            foreach (string[] arrReply in new[] { new[] { "28", "PRN=1001&ITC=1001&ClientCode=CLIENT1&AMT=100&PAID=N" },
                new[] { "14", "STATUS=P&DATE=11/12/2026&BROKER_REFNO=1002&TXNAMT=100&BANK_REFNO=0" }, new[] { "12", "CititoMall=0101|1002|1" } })
            {
                BankResponse br = new BankResponse();
                // Each reply is parsed from its query string under its group code, with bank id X.
                br.FromQueryString(HttpUtility.ParseQueryString(arrReply[1]), arrReply[0], "X", "1");
                lst.Add(br.ResponseCode.ToString());
            }
            // An exception from the call is recorded as thrown instead of failing the method, so
            // the result string shows it.
            try { lst.Add(new LORVETRO.PG.DataSender.DataReceiver().formBankRespForDualVerfication(HttpUtility.ParseQueryString("fldMerchRefNbr=1003&Message=Failed"), "EPI", "YES", "13", "1").ResponseCode.ToString()); }
            catch (Exception) { lst.Add("thrown"); }
            return string.Join("|", lst);
        }

        private static int BankStatus(string strUrl, string strPost)
        {
            // A call that returns counts as 200; for an HTTP error the status is read from the
            // exception's response, which is then disposed.
            try { new WebClient().UploadString(strUrl, strPost); return 200; }
            catch (WebException ex) { using (ex.Response) return (int)((HttpWebResponse)ex.Response).StatusCode; }
        }
    }
}
