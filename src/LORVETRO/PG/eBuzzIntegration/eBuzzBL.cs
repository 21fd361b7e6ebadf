using System;

namespace LORVETRO.PG.eBuzzIntegration
{
    /// <summary>
    /// eBuzz alerts to the client. No alert gateway is reachable here, so each alert is written to the PG log's
    /// eBuzz outbox (PG_LOGFILE_PATH/eBuzz/yyyyMMdd.txt) as the text the client would receive.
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
                    string strFolder = System.IO.Path.Combine(LORVETRO.GenericBL.PGConfigManager.PG_LOGFILE_PATH, "eBuzz");
                    System.IO.Directory.CreateDirectory(strFolder);
                    System.IO.File.AppendAllText(System.IO.Path.Combine(strFolder, DateTime.Now.ToString("yyyyMMdd") + ".txt"),
                        DateTime.Now.ToString("HH:mm:ss") + " : " + strAlert + Environment.NewLine);
                }
                catch (Exception ex)
                {
                    LORVETRO.PG.LogWriter.WriteLog("eBuzzBL.cs", "SendFundTransfer", ex.ToString());
                }
            }
        }
    }
}
