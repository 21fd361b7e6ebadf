using System;

namespace LORVETRO.PG.eBuzzIntegration
{
    /// <summary>
    /// eBuzz alerts to the client. No alert gateway is reachable here, so each alert is written to the PG log's
    /// eBuzz outbox (PG_LOGFILE_PATH\eBuzz) as the text the client would receive.
    /// </summary>
    public class eBuzzBL
    {
        public class Message
        {
            /// <summary>
            /// Alert of a fund transfer credited to the client's trading account.
            /// </summary>
            public static void SendFundTransfer(string strLoginId, string strGroupId, string strProductName, string strAmount, string strDate,
                string strBankName, string strFromAccNo, string strTxnRefNo, string strMode)
            {
                try
                {
                    string strAlert = "Dear " + strLoginId + " (" + strGroupId + "), Rs. " + strAmount + " transferred " + strMode.ToLower() + " from " +
                        strBankName + " a/c " + strFromAccNo + " to your " + strProductName + " account on " + strDate + ". Ref No " + strTxnRefNo + ".";
                    new LORVETRO.PG.LogWriter(System.IO.Path.Combine(LORVETRO.GenericBL.PGConfigManager.PG_LOGFILE_PATH, "eBuzz")).WriteLog(strAlert);
                }
                catch (Exception ex)
                {
                    LORVETRO.PG.LogWriter.WriteLog("eBuzzBL.cs", "SendFundTransfer", ex.ToString());
                }
            }
        }
    }
}
