/*
 * Sends depository hold, release and holdings-view requests through the web host's DP pages to the
 * bank's page and back. It then checks the holdings and bank request and response rows in the DP
 * gateway database, and the allocation messages on the queue. RoundTrip carries a request from
 * SendDataDP.aspx to the bank and the bank's reply to the matching Response page; Scalar, Holding
 * and Blocked read results back. Tests drain the queue with ReadQueue before acting, so only their
 * own messages are counted. Some tests build the request and response objects directly instead of
 * going through the pages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using LORVETRO.GenericBL;
using Xunit;

namespace NetNet.Tests
{
    /// <summary>Depository requests through the DP bank stand-in (stubs/bank/dp.py) and back, behind the licence check.</summary>
    [Collection("WebHost")]
    public class DPTests
    {
        /// <summary>
        /// CLIENT1's hand-off, sent as the query of every SendDataDP request.
        /// </summary>
        private const string C_S_HANDOFF = "UserID=CLIENT1&UserCode=C001&GroupId=GRP1&GroupCode=G1&Product=NETNETSL&Key=WA-SESSION-CLIENT1";
        private readonly WebHostRunner runner;

        /// <summary>
        /// The runner is the web host shared through the fixture; the messaging provider is chosen
        /// before any queue is read.
        /// </summary>
        public DPTests(WebHostFixture fixture)
        {
            Environment.SetEnvironmentVariable("MONO_MESSAGING_PROVIDER", "Mono.Messaging.RabbitMQ.RabbitMQMessagingProvider,Mono.Messaging.RabbitMQ");
            TestSettings.LoadStartupParams();
            runner = fixture.Runner;
        }

        /// <summary>The request posted on SendDataDP.aspx, the browser through the bank, the bank's reply on the return page.</summary>
        private WebResponse RoundTrip(string strBank, string strForm)
        {
            runner.ClearCookies();
            WebResponse res = runner.Send("DP/SendDataDP.aspx", C_S_HANDOFF, null, "BankId=" + strBank + "&" + strForm);
            // A 302 carries the request to the bank as a query string on the redirect URL, and the
            // bank's reply query is passed on to Response{bank}.aspx as a query string.
            if (res.Status == 302)      // PNB: a query string on the bank's URL, answered the same way
                return runner.Send("DP/Response" + strBank + ".aspx", PGDepositTests.Query(PGDepositTests.BankPage(res.Location).Item2), null, null);
            // Otherwise the page holds the request HTML-encoded in a hidden field; it is decoded,
            // must be DPIFTXN XML, and is posted to the form's action, whose reply reaches the
            // response page as form data.
            string strXml = HttpUtility.HtmlDecode(Regex.Match(res.Body, "name=\"RequestParameter\" value=\"([^\"]*)\"").Groups[1].Value);
            Assert.StartsWith("<DPIFTXN>", strXml);
            var reply = PGDepositTests.BankPage(HttpUtility.HtmlDecode(Regex.Match(res.Body, "action=\"([^\"]*)\"").Groups[1].Value),
                "RequestParameter=" + HttpUtility.UrlEncode(strXml));
            return runner.Send("DP/Response" + strBank + ".aspx", null, null, PGDepositTests.Query(reply.Item2));
        }

        private static string Scalar(string strSql)
        {
            int iErr = 0; string strMsg = "";
            // Convert.ToString turns a null or DBNull scalar into an empty string, which is how
            // Holding shows that no row exists.
            return Convert.ToString(new GenericDBManipulation.DataFetcher(GenericConfigManager.DPGATEWAY_CONN_STRING).ExecuteScalar(strSql, ref iErr, ref strMsg));
        }

        private static string Holding(string strBank, string strISIN)
        {
            // free/blocked/available of one CLIENT1 holding, selected by bank and ISIN.
            return Scalar("select concat(nFreeQty, '/', nBlockedQty, '/', nAvailableQty) from tblDPHoldingView where sUserId = 'CLIENT1' and sDPBankId = '" +
                strBank + "' and sISIN = '" + strISIN + "'");
        }

        /// <summary>
        /// The middle figure of the BOM holding; with no row the split has no second part and
        /// throws.
        /// </summary>
        private static int Blocked(string strISIN) { return int.Parse(Holding("BOM", strISIN).Split('/')[1]); }

        [Fact]
        public void HoldingsViewReplyFillsTheHoldingsViewAndReturnsToTheCallingPage()
        {
            // A row the bank does not report, added so that the replacement of the view can be
            // seen.
            Scalar("replace into tblDPHoldingView (sUserId, sGroupId, sDPBankId, sISIN, nFreeQty) values ('CLIENT1', 'GRP1', 'PNB', 'INE000X00000', 9)");
            WebResponse back = RoundTrip("PNB", "Action=VIEW");
            // The reply redirects to SendDataDP.aspx?enc=…; the 20 characters of that marker are
            // skipped and the rest URL-decoded, then decrypted to the return query.
            string strEnc = HttpUtility.UrlDecode(back.Location.Substring(back.Location.IndexOf("SendDataDP.aspx?enc=") + 20));
            Assert.Equal("msg=6&UserId=CLIENT1&GroupId=GRP1&BankId=PNB&ProductId=NETNETSL",
                LORVETRO.TradingBL.CryptoQueryStringHandler.DecryptQueryStrings(strEnc, "<QUERYSTRING_PASSWORD>"));
            Assert.Equal(200, runner.Get("DP/SendDataDP.aspx", back.Location.Substring(back.Location.IndexOf('?') + 1)).Status);   // through the remapper
            Assert.Equal("200/0/200", Holding("PNB", "INE002A01018"));
            Assert.Equal("", Holding("PNB", "INE000X00000"));      // the view is the bank's, stale rows go
        }

        [Fact]
        public void HoldOfTwoIsinsRaisesEachHoldingAndQueuesOneAllocationPerIsinAndRecordsTheFailedRow()
        {
            // Drains earlier messages so the two read later belong to this request.
            PGDepositTests.ReadQueue();
            int iRel = Blocked("INE002A01018"), iInfy = Blocked("INE009A01021");
            // ISINs and quantities pair by position, 2, 3 and 4; the third ISIN is not in the
            // account.
            Assert.Contains("/DP/SendDataDP.aspx?enc=", RoundTrip("BOM", "Action=HOLD&ISIN=INE002A01018,INE009A01021,INE467B01029&Quantity=2,3,4").Location);
            Assert.Equal(iRel + 2, Blocked("INE002A01018"));
            Assert.Equal(iInfy + 3, Blocked("INE009A01021"));
            // The request just sent has the highest sTxnRefNo, which finds its response rows and
            // is matched in the messages.
            string strTxn = Scalar("select max(sTxnRefNo) from tblDPBankRequest");
            Assert.Equal("1 HOLD RESPONSE FAILURE", Scalar("select concat(nResponseCode, ' ', sResponseMsg) from tblDPBankResponse where sTxnRefNo = '" +
                strTxn + "' and sISIN = 'INE467B01029'"));      // not in the account: no hold, no message

            List<byte[]> lstMessages = PGDepositTests.ReadQueue();
            Assert.Equal(2, lstMessages.Count);
            string[] arrISIN = { "INE002A01018", "INE009A01021" };
            for (int i = 0; i < 2; i++)
            {
                byte[] b = lstMessages[i];
                // Fields are fixed-width ASCII padded with NULs, which are trimmed from the end.
                Func<int, int, string> text = (iAt, iLen) => Encoding.ASCII.GetString(b, iAt, iLen).TrimEnd('\0');
                Assert.Equal("127.0.0.1", text(0, 42));                    // the manager
                Assert.Equal(30007, BitConverter.ToInt16(b, 57));          // DP allocation
                Assert.Equal(30007, BitConverter.ToInt32(b, 83));          // DP_ALLOCATION_MSGCODE
                // The mask keeps the low 56 bits of the eight bytes at offset 76.
                Assert.Equal(long.Parse(strTxn), BitConverter.ToInt64(b, 76) & 0xFFFFFFFFFFFFFF);
                Assert.Equal("MGRDEALER1", text(87, 13));
                Assert.Equal("C001", text(100, 6));
                Assert.Equal("CLIENT1", text(106, 16));
                Assert.Equal("GRP1", text(122, 16));
                Assert.Equal(arrISIN[i], text(138, 14));
                Assert.Equal("IN300123", text(152, 9));
                // i + 2 gives 2 and 3, the quantities of the first two ISINs.
                Assert.Equal(i + 2, BitConverter.ToInt32(b, 161));         // quantity held
            }
        }

        [Fact]
        public void ReleaseLowersTheHoldingAndQueuesNothing()
        {
            PGDepositTests.ReadQueue();
            int iInfy = Blocked("INE009A01021");
            Assert.Contains("/DP/SendDataDP.aspx?enc=", RoundTrip("BOM", "Action=RELEASE&ISIN=INE009A01021&Quantity=5").Location);
            Assert.Equal(iInfy - 5, Blocked("INE009A01021"));
            // The newest response row, joined to its request by reference and ISIN, records the
            // release's success.
            Assert.Equal("0 RELEASE RESPONSE SUCCESS Y", Scalar("select concat(r.nResponseCode, ' ', r.sResponseMsg, ' ', q.cResponseStatus) from tblDPBankResponse r " +
                "join tblDPBankRequest q on q.sTxnRefNo = r.sTxnRefNo and q.sISIN = r.sISIN order by r.nId desc limit 1"));
            Assert.Empty(PGDepositTests.ReadQueue());
        }

        [Fact]
        public void UcoHoldSyncReplyForAnAccountWithoutAUserRowIsRead()
        {
            // FormResponse takes the reference from ITC; the one-record reply gives HDRP and
            // result 1.
            clsDPResponse objResponse = new clsDPResponse();
            objResponse.FormResponse(new System.Collections.Specialized.NameValueCollection { { "ITC", "7000001" }, { "ClientCode", "CLIENT1" }, { "DMT", "30000003" },
                { "XML", "<DPIFTXN><TXNDTL><RECCNT>1</RECCNT></TXNDTL></DPIFTXN>" } }, "11", "UCOHOLDSYNC");
            Assert.Equal("7000001 HDRP 1", objResponse.TransactionReferenceNo + " " + objResponse.MessageType + " " + objResponse.Result);
        }

        [Fact]
        public void FedHoldingsViewKeepsAnIsinThatHasNoScripName()
        {
            // Ties CLIENT1 to a FED account in the DP gateway and to its DP ids in the OM
            // database, then clears the bank's old view rows.
            Scalar("replace into tblDPUserDetails values ('CLIENT1', 'GRP1', 'FED', 'IN30099940000004')");
            int iErr = 0; string strMsg = "";
            new GenericDBManipulation.DataFetcher(new LORVETRO.TradingBL.User("CLIENT1", "GRP1").UserInfo.OMConString).ExecuteScalar(
                "replace into tbl_ODINDPGatewayDetails values ('CLIENT1', 'GRP1', 'IN300999', '40000004')", ref iErr, ref strMsg);
            Scalar("delete from tblDPHoldingView where sDPBankId = 'FED'");
            // A fixed header, records padded to 80 characters, and a 000 trailer; INE999X01011 has
            // no scrip name but must still get a row.
            string strReply = "FED00001BRK001    BITB206A20261211100000IN30099940000004HOST00000001" +
                "INE002A01018|1100000000000100|BO00000000000020".PadRight(80) + "INE999X01011|1100000000000007|BO00000000000000".PadRight(80) + "000";
            runner.ClearCookies();
            runner.Get("DP/ResponseFED.aspx", "RequestType=BITB106A&ResponseParameter=" + HttpUtility.UrlEncode(strReply));
            // Available is free less blocked: 100 − 20 = 80 and 7 − 0 = 7.
            Assert.Equal("100/20/80", Holding("FED", "INE002A01018"));
            Assert.Equal("7/0/7", Holding("FED", "INE999X01011"));
        }

        [Fact]
        public void BlockMessagesOfGroupThreeCarryTheSumOfTheQuantities()
        {
            // Two rows for one ISIN, 2 and 3; for each of the three types, group 3 puts their sum
            // 5 in the 17 characters from offset 145.
            DataTable dtValue = new DataTable();
            dtValue.Columns.Add("ISIN");
            dtValue.Columns.Add("Quantity");
            dtValue.Rows.Add("INE002A01018", "2");
            dtValue.Rows.Add("INE002A01018", "3");
            foreach (string strType in new[] { "BITB103A", "BITB104A", "BITB203A" })
            {
                clsDPSendRequest objRequest = new clsDPSendRequest { SMID = "FED00001", BrokerId = "BRK001", MessageType = strType, DateTime = "20261211100000",
                    DPBenificiaryId = "IN300999", ClientId = "40000004", UserId = "CLIENT1", ClientName = "CLIENT ONE", ISIN = "INE002A01018",
                    Description = "HOLD", strProcessCode = "", HoldReleaseValue = dtValue };
                Assert.Equal("5", objRequest.FormQueryString("3", "").Substring(145, 17).Trim());
            }
        }

        [Fact]
        public void AllocationRequestThatCannotBeRecordedAnswersN()
        {
            // Call runs the method in the ASP.NET domain; the queue is drained afterwards because
            // the request was still sent there.
            Assert.Equal("N", runner.Call(AllocateWithoutTheRecord));
            PGDepositTests.ReadQueue();
        }

        /// <summary>Runs in the ASP.NET domain: the request is sent on the signed-in user's queue; its record goes through SqlClient, which cannot open the DP database here.</summary>
        private static string AllocateWithoutTheRecord()
        {
            // WithSession gives the call a signed-in user before the request goes on that user's
            // queue.
            PGDepositTests.WithSession();
            return new clsDPOMSRequest().DPAllocDeallocRequest("127.0.0.1", "", GenericConfigManager.DPGATEWAY_CONN_STRING, "CLIENT1", "GRP1", "NSE", "BOM",
                "INE002A01018", "IN300123", 2, 0, "C001", 0, 0, 30007, "HOLD", "7000001", "10.0.0.2");
        }
    }
}
