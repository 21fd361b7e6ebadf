/*
 * Exercises the payment-gateway fund paths end to end: fund-allocation messages put on a message
 * queue for each manager version, the OMS acknowledgement check against the OM and PG databases,
 * the BOB hold and release through the web pages, OTAC add and delete, an allocation that OM
 * refuses, the withdrawal request lifecycle through PGWCF, and reading an encrypted site file over
 * SOAP. Steps that need the ASP.NET session run as static methods passed to runner.Call, which
 * returns a short string for the test to assert on. Queues are drained with Read before a step, so
 * only that step's messages are counted. The class joins the "WebHost" collection and shares its
 * fixture's runner.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Messaging;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using LORVETRO.GenericBL;
using LORVETRO.TradingBL;
using NetNetSL.Web;
using PGRMS;
using Xunit;

namespace NetNet.Tests
{
    /// <summary>Fund allocation, BOB hold, ING OTAC and the PG service (issue 6), behind the licence check.</summary>
    [Collection("WebHost")]
    public class PGFundTests
    {
        /// <summary>
        /// Encrypted and URL-encoded once, then posted as the hand-off to SendDataPG.aspx and
        /// OTACDetails.aspx, so each such request starts a session for CLIENT1 of GRP1.
        /// </summary>
        private static readonly string strHandOff = HttpUtility.UrlEncode(GenericMethods.EncryptData(
            "UserID=CLIENT1&UserCode=C001&GroupId=GRP1&GroupCode=G1&Product=NETNETSL&Key=WA-SESSION-CLIENT1&ManagerId=127.0.0.1", "<HANDOFF_AES_KEY>", false));
        private readonly WebHostRunner runner;

        public PGFundTests(WebHostFixture fixture)
        {
            // Set before any MessageQueue is touched, because the messaging provider is picked
            // from this variable; the constructor runs for each test, so it is always in place.
            Environment.SetEnvironmentVariable("MONO_MESSAGING_PROVIDER", "Mono.Messaging.RabbitMQ.RabbitMQMessagingProvider,Mono.Messaging.RabbitMQ");
            TestSettings.LoadStartupParams();
            runner = fixture.Runner;
        }

        /// <summary>
        /// Drains a queue, creating it if it is missing, by receiving with a 500 ms timeout until
        /// Receive throws MessageQueueException; the bodies are returned in receive order. An empty
        /// queue yields an empty list after one timeout. Tests call it both to clear old messages
        /// and to collect the messages of one step.
        /// </summary>
        private static List<byte[]> Read(string strQueue)
        {
            List<byte[]> lst = new List<byte[]>();
            MessageQueue mq = MessageQueue.Exists(strQueue) ? new MessageQueue(strQueue) : MessageQueue.Create(strQueue);
            // The body stream is rewound to 0 before copying, so the whole body is read whatever
            // its position.
            try { while (true) { MemoryStream ms = new MemoryStream(); Stream body = mq.Receive(TimeSpan.FromMilliseconds(500)).BodyStream; body.Position = 0; body.CopyTo(ms); lst.Add(ms.ToArray()); } }
            catch (MessageQueueException) { }
            return lst;
        }

        /// <summary>
        /// Reads a fixed-width ASCII field and strips only the trailing NUL padding. For example,
        /// "CLIENT1" in a 16-byte field comes back without its nine zero bytes, while spaces are
        /// kept.
        /// </summary>
        private static string Str(byte[] b, int iOffset, int iLength) { return Encoding.ASCII.GetString(b, iOffset, iLength).TrimEnd('\0'); }

        /// <summary>
        /// The error code and message are thrown away, so a failing statement shows only through
        /// what the test asserts next.
        /// </summary>
        private static object Sql(string strConString, string strSql)
        {
            int iErr = 0; string strMsg = "";
            return new GenericDBManipulation.DataFetcher(strConString).ExecuteScalar(strSql, ref iErr, ref strMsg);
        }

        [Fact]
        public void FundAllocationMessageHasTheLayoutOfEachManagerVersion()
        {
            Read(@".\private$\pgdeposit");
            // manager version, size, and the offsets of dealer, periodicity, client RMS no and amount
            var layouts = new[] { ("9.1.0.5", 439, 74, 112, 114, 166), ("10.0.0.2", 443, 76, 114, 118, 170), ("11.0.0.1", 447, 76, 114, 122, 174), ("8.0.0.1", 441, 74, 112, 116, 168) };
            // SendForEachVersion adds T or F for each version in the same order as layouts, so
            // "TTTT" means all four sends reported success.
            Assert.Equal("TTTT", runner.Call(SendForEachVersion));
            List<byte[]> lst = Read(@".\private$\pgdeposit");
            Assert.Equal(4, lst.Count);
            for (int i = 0; i < 4; i++)
            {
                var l = layouts[i]; byte[] b = lst[i];
                Assert.Equal(l.Item2, b.Length);
                // An Int32 at offset 57 holds the same value in every layout.
                Assert.Equal(13001, BitConverter.ToInt32(b, 57));
                Assert.Equal(new[] { "127.0.0.1", "CLIENT1", "GRP1", "T100", "1_T100" }, new[] { Str(b, 0, 50), Str(b, l.Item3, 16), Str(b, l.Item3 + 16, 16), Str(b, l.Item5, 26), Str(b, l.Item5 + 26, 26) });
                Assert.Equal(3, BitConverter.ToInt16(b, l.Item4));
                Assert.Equal(25000.0, BitConverter.ToDouble(b, l.Item6));
            }
        }

        /// <summary>Runs in the ASP.NET domain: SendDataToOMS reads the signed-in user's queue from the session.</summary>
        private static string SendForEachVersion()
        {
            PGDepositTests.WithSession();
            // SendDataToOMS looks up the signed-in user in the session, so the User must be added
            // after the session exists.
            LORVETRO.SessionManager.AddSession("NetNetUser", new User("CLIENT1", "GRP1"));
            clsPGFundAllocation fund = new clsPGFundAllocation { ManagerId = "127.0.0.1", DealerId = "CLIENT1", GroupId = "GRP1", DealerCode = "", Periodicity = 3,
                ClientRmsNo = "T100", GWRmsNo = "1_T100", Amount = 25000, ErrMessage = "" };
            string strSent = "";
            foreach (string strVersion in new[] { "9.1.0.5", "10.0.0.2", "11.0.0.1", "8.0.0.1" }) strSent += fund.SendDataToOMS(strVersion) ? "T" : "F";
            return strSent;
        }

        [Fact]
        public void CheckResponseReadsTheOMSAcknowledgement()
        {
            // carried out by the OMS; not within the loops (an OMS error is recorded); the acknowledgement procedure cannot be run there
            Assert.Equal("Y N 1 E", runner.Call(CheckResponses));
        }

        private static string CheckResponses()
        {
            // Suffixing "ACK" plus ticks mod 10^9 with Y or N yields two fresh references on each
            // run, one for an acknowledged row (status 1) and one for an unacknowledged row
            // (status 0).
            string strOM = new User("CLIENT1", "GRP1").UserInfo.OMConString, strPG = GenericConfigManager.PG_CONN_STRING, strTxn = "ACK" + DateTime.Now.Ticks % 1000000000;
            Sql(strOM, "insert into tblPGFundWithdrawalRequest (sTxnRefNo, sClientId, nOMSStatus) values ('" + strTxn + "Y', 'CLIENT1', 1), ('" + strTxn + "N', 'CLIENT1', 0)");
            clsPGFundAllocation fund = new clsPGFundAllocation();
            // The results are joined in order: Y for the acknowledged row, N for the other, then
            // the count of error rows logged for the N reference (1), and finally E when the OM
            // check is pointed at the PG database.
            return fund.CheckResponse(strTxn + "Y", strOM, strPG) + " " + fund.CheckResponse(strTxn + "N", strOM, strPG) + " " +
                Sql(strPG, "select count(*) from tblPGOMSError where sTxnRefNo = '" + strTxn + "N'") + " " + fund.CheckResponse(strTxn + "Y", strPG, strPG);
        }

        [Fact]
        public void BobHoldPutsItsRecordOnTheQueueAndUpdatesTheRow()
        {
            Read(@".\private$\pgbob");
            // With the cookies cleared, the hand-off below opens a new session rather than reusing
            // one.
            runner.ClearCookies();
            WebResponse res = runner.Send("PG/SendDataPG.aspx", strHandOff, null, "BankId=BOB&AccountNo=3003003003&Amount=1500");
            Assert.Contains("ResultBOB.aspx?", res.Location);
            // The redirect is followed by hand, passing on only its query string.
            string strBody = runner.Get("PG/ResultBOB.aspx", res.Location.Substring(res.Location.IndexOf('?') + 1)).Body;
            Assert.Contains("has been sent to the bank", strBody);
            // The transaction reference is the first bold number on the result page.
            string strTxn = Regex.Match(strBody, "<b>(\\d+)</b>").Groups[1].Value;
            byte[] b = Assert.Single(Read(@".\private$\pgbob"));
            Assert.Equal(120, b.Length);
            // A 120-byte record of 20-byte fields, except the 10-byte type and flag fields. The
            // amount is zero-padded to 16 digits, so 1500 becomes "0000000000001500", and H marks
            // the hold.
            Assert.Equal(new[] { "BOBHOLD", "CLIENT1", "GRP1", "0000000000001500", strTxn, "3003003003", "H" },
                new[] { Str(b, 0, 10), Str(b, 10, 20), Str(b, 30, 20), Str(b, 50, 20), Str(b, 70, 20), Str(b, 90, 20), Str(b, 110, 10) });
            // The hold's row is stored with request type 2.
            Assert.Equal(2, Convert.ToInt32(Sql(GenericConfigManager.PG_CONN_STRING, "select nRequestType from tblPGBOBRequestResponse where sTxnRefNo = '" + strTxn + "'")));
            // the release carries the hold's reference and is kept beside it: the amount on hold falls by the release alone
            PGWCF pg = new PGWCF();
            // Reads the held amount before the release, so the check below depends only on the
            // release and not on earlier runs.
            decimal decHeld = decimal.Parse(pg.ValidateHoldReleaseTran("4=TOKEN-LIVE-1", "BOB", "1", 1500, false, true).ResponseDictionary["nHeld"], CultureInfo.InvariantCulture);
            Assert.Contains("has been sent to the bank", runner.Get("PG/ResultBOB.aspx", "TxnRefNo=" + strTxn + "&RequestType=3").Body);
            // The release sends one record whose flag field is R.
            Assert.Equal("R", Str(Assert.Single(Read(@".\private$\pgbob")), 110, 10));
            // After the release, the held amount must be the earlier value less 1500, written with
            // two decimals: 4500.00 becomes "3000.00". The second call is made to read nHeld
            // again.
            Assert.Equal((decHeld - 1500).ToString("0.00", CultureInfo.InvariantCulture), pg.ValidateHoldReleaseTran("4=TOKEN-LIVE-1", "BOB", "1", 1, false, true).ResponseDictionary["nHeld"]);
            runner.ClearCookies();          // without the client's session nothing is sent
            Assert.DoesNotContain("has been sent to the bank", runner.Get("PG/ResultBOB.aspx", "TxnRefNo=" + strTxn + "&RequestType=3").Body);
        }

        [Fact]
        public void OtacRecordIsAddedReadAndDeleted()
        {
            runner.ClearCookies();
            // Three failure attempts reach the limit, so the added row is shown as blocked.
            string strAdded = runner.Send("PG/OTACDetails.aspx", strHandOff, null, "Action=Add&FailureAttempts=3&TxnRefNo=OT77").Body;
            Assert.Contains("<td>OT77</td><td>", strAdded);
            Assert.Contains("<td>Y</td></tr>", strAdded);                       // at the failure limit: blocked
            string strDeleted = runner.Send("PG/OTACDetails.aspx", strHandOff, null, "Action=Delete").Body;
            Assert.Contains("Deleted", strDeleted);
            // After Delete, the page must no longer list the OT77 reference.
            Assert.DoesNotContain("OT77", strDeleted);
        }

        [Fact]
        public void AllocationThatTheOMDatabaseRefusesLeavesNoMoveInPG()
        {
            // PG holds 100 rupees more in IPO (7) than OM: moving them to MF is refused by OM, and PG keeps its IPO balance
            string strOM = new User("CLIENT1", "GRP1").UserInfo.OMConString, strPG = GenericConfigManager.PG_CONN_STRING;
            // Sums CLIENT1's product-7 balance in paise on the given database; coalesce gives 0
            // when there are no rows.
            Func<string, decimal> ipo = s => Convert.ToDecimal(Sql(s, "select coalesce(sum(nAmount), 0) from tblPGProductBalance where sClientId = 'CLIENT1' and sGroupId = 'GRP1' and nProductId = 7"));
            // 10000 paise is the 100 rupees by which PG will exceed OM.
            decimal decPaise = ipo(strOM) + 10000;
            // Moves funds from product 1 to 7 in PG only, so OM does not have them.
            Sql(strPG, "Exec stp_PGMoveFunds 1, 7, 'CLIENT1', " + decPaise.ToString(CultureInfo.InvariantCulture) + ", 'T65', 'FA', 'CLIENT1', 'GRP1'");
            decimal decPG = ipo(strPG);
            try
            {
                Assert.True(decPG >= decPaise);
                // The request amount is in rupees, so 60000 paise is sent as 91=600.
                Assert.False(new PGWCF().SubmitAllocationRequest("4=TOKEN-LIVE-1|7003=7|7004=8|91=" + (decPaise / 100).ToString(CultureInfo.InvariantCulture)).ResponseStatus);
                // OM's refusal must leave PG's IPO balance exactly as it was before the request.
                Assert.Equal(decPG, ipo(strPG));
            }
            finally { Sql(strPG, "Exec stp_PGMoveFunds 7, 1, 'CLIENT1', " + decPaise.ToString(CultureInfo.InvariantCulture) + ", 'T65', 'FA', 'CLIENT1', 'GRP1'"); }
        }

        [Fact]
        public void WithdrawalRequestThroughPGWCFIsReportedAndCancelledOnce()
        {
            PGWCF pg = new PGWCF();
            Assert.False(pg.SubmitWithdrawalRequest("4=TOKEN-LIVE-1|7003=8|91=100000").ResponseStatus);     // more than the MF balance
            var request = pg.SubmitWithdrawalRequest("4=TOKEN-LIVE-1|7003=8|91=250");
            Assert.True(request.ResponseStatus);
            // Lists pending requests (7007=P) and picks the single row whose reference is the one
            // returned by the submit.
            var row = Assert.Single(pg.GetFundWithdrawReport("7007=P", "TOKEN-LIVE-1", "T1").ResponseDictList, d => d["sTxnRefNo"] == request.ResponseString);
            // The withdrawal moves money from product 8 to 1, stored with two decimals and status
            // P.
            Assert.Equal(new[] { "8", "1", "250.00", "P" }, new[] { row["nFromProduct"], row["nToProduct"], row["nAmount"], row["cStatus"] });
            Assert.True(pg.CancelWithdrawalRequest("4=TOKEN-LIVE-1|7005=" + request.ResponseString).ResponseStatus);
            Assert.False(pg.CancelWithdrawalRequest("4=TOKEN-LIVE-1|7005=" + request.ResponseString).ResponseStatus);   // no longer pending
        }

        [Fact]
        public void EncryptedFileOfTheSiteIsReadThroughPGWCF()
        {
            string strFile = Path.Combine(TestSettings.WebFolder, "Files", "PGTerms.txt");
            // The file is written encrypted ('E') with the site's key, so the service must decrypt
            // it to return the plain text.
            File.WriteAllText(strFile, GenericMethods.AESEncodeDecode("Deposits are credited the same day", 'E', LORVETRO.iNetNet.Constants.C_S_KEY_FV));
            try
            {
                // The SOAPAction is quoted, and the path is relative to the site folder.
                var response = runner.PostSoap("PGWCF.svc", "\"urn:PGWCF/ReadEncryptedFile\"", "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" +
                    "<ReadEncryptedFile><strFilePath>Files/PGTerms.txt</strFilePath></ReadEncryptedFile></s:Body></s:Envelope>");
                Assert.Contains(">Deposits are credited the same day<", response.Body);
            }
            finally
            {
                // Deleted in finally, so no test file is left behind in the web folder.
                File.Delete(strFile);
            }
        }
    }
}
