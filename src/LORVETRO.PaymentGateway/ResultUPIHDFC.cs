using System;
using System.Collections.Specialized;
using System.Data;
using LORVETRO.GenericBL;

namespace LORVETRO.PaymentGateway
{
    /// <summary>
    /// ResultUPIHDFC.aspx?UPIRes&amp;MerchantId (where DataSender sends the client with the HDFC UPI reply) and ResponseUPIHDFC.aspx
    /// (the notify URL BankRequest gives the bank): both come encrypted under the merchant's response key. The merchant whose key
    /// decrypts MerchantId to its own id decrypts UPIRes (TxnRefNo|UPITxnRefNo|Amount|ResponseTime|Status|StatusDescription|AccountNo),
    /// whose fields go to CommonMethods.ProcessBankResponse under the names BankResponse reads for group 35.
    /// </summary>
    public class ResultUPIHDFC : BankReturnPage
    {
        private static readonly string[] arrFields = { "TxnRefNo", "UPITxnRefNo", "Amount", "ResponseTime", "Status", "StatusDescription", "AccountNo" };

        protected override NameValueCollection BankReply()
        {
            NameValueCollection nvcReply = new NameValueCollection();
            try
            {
                NameValueCollection nvcRequest = base.BankReply();
                int iError = 0;
                string strError = "";
                GenericDBManipulation.DataFetcher df = new GenericDBManipulation.DataFetcher(GenericConfigManager.PG_CONN_STRING);
                DataTable dtMerchant = df.ExecuteTable("Exec stp_GetBankMerchantKeys '" + BankId.Replace("'", "''") + "'", ref iError, ref strError, 0);
                df.CloseConnection();
                foreach (DataRow drMerchant in dtMerchant.Rows)
                {
                    string strKey = Convert.ToString(drMerchant["sResponseHashKey"]);
                    if (Decrypt(nvcRequest["MerchantId"], strKey) != Convert.ToString(drMerchant["sMerchantId"])) continue;
                    string[] arrReply = Decrypt(nvcRequest["UPIRes"], strKey).Split('|');
                    for (int i = 0; i < arrFields.Length && i < arrReply.Length; i++) nvcReply[arrFields[i]] = arrReply[i];
                    if (Convert.ToString(Session["PGTxnRefNo"]) == "") Session["PGTxnRefNo"] = nvcReply["TxnRefNo"];
                    break;
                }
            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog(Request.Path, "BankReply", ex.ToString());
            }
            return nvcReply;
        }

        private static string Decrypt(string strHex, string strKey)
        {
            try { return UPIKit.UPISecurity.Decrypt(strHex ?? "", strKey); }
            catch (Exception) { return null; }
        }
    }
}
