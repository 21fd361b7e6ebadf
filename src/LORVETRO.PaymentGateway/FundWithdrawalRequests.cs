using System;
using LORVETRO.Constant;
using LORVETRO.GenericBL;
using LORVETRO.TradingBL;
using PGRMS;

namespace LORVETRO.PaymentGateway
{
    /// <summary>
    /// FundWithdrawalRequests.aspx: the withdrawal requests (GetFundWithdrawalRequests; FromDate/ToDate yyyyMMdd, Status, and for an
    /// admin ClientId). A posted Action on TxnRefNo: a client C(ancels) his pending request; an admin (manager or group admin)
    /// A(pproves) or R(ejects) the ClientId's one, or D(eletes) a fund allocation on hold. A status goes to the PG database and, for an
    /// ODIN client, to his OM database (UpdateFundWithdrawalStatus, UpdateFundWithdrawalStatusInManager, DeleteFundAllocationRequest).
    /// </summary>
    public class FundWithdrawalRequests : PGPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (PGUser == null)
                {
                    WritePage("Withdrawal requests", "<p>Session expired</p>");
                    return;
                }
                clsPGFundAllocation objFund = new clsPGFundAllocation();
                string strPG = GenericConfigManager.PG_CONN_STRING, strMessage = string.Empty;
                // Only a manager or group admin counts as admin. Only an admin may name ClientId;
                // a client always acts on his own user id.
                int nAdmin = PGUser.Category == (int)LoginType.MANAGER || PGUser.Category == (int)LoginType.GROUPADMIN ? 1 : 0;
                string strClientId = nAdmin == 1 ? Convert.ToString(Request["ClientId"]) : PGUser.UserId;
                if (Request.HttpMethod == "POST")
                {
                    string strAction = Convert.ToString(Request.Form["Action"]), strTxnRefNo = Convert.ToString(Request.Form["TxnRefNo"]);
                    bool bDone;
                    if (strAction == "D")
                        bDone = nAdmin == 1 && objFund.DeleteFundAllocationRequest(strPG, strTxnRefNo);
                    else
                    {
                        // For an admin, the client is loaded from ClientId (null becomes empty) so
                        // his ODIN flag and OM connection can be read.
                        User objClient = nAdmin == 1 ? new User(strClientId ?? string.Empty, string.Empty) : PGUser;
                        // The PG database is updated first. The OM database is updated only when
                        // that succeeded and the client is an ODIN user.
                        bDone = objFund.UpdateFundWithdrawalStatus(strPG, strClientId, strTxnRefNo, strAction, nAdmin) &&
                            (!objClient.OdinUser || objFund.UpdateFundWithdrawalStatusInManager(objClient.UserInfo.OMConString, strClientId, strTxnRefNo, strAction, nAdmin));
                    }
                    strMessage = "<p>" + Html(strTxnRefNo) + (bDone ? ": done" : ": not allowed") + "</p>";
                }
                long lFrom, lTo;
                // A missing or unparsable FromDate becomes 0 and ToDate becomes 99991231, so by
                // default every date is listed.
                if (!long.TryParse(Request["FromDate"], out lFrom)) lFrom = 0;
                if (!long.TryParse(Request["ToDate"], out lTo)) lTo = 99991231;
                // The list is read after any posted action, so it already shows that action's
                // result.
                WritePage("Withdrawal requests", strMessage + Table(objFund.GetFundWithdrawalRequests(strPG, strClientId ?? string.Empty, PGUser.GroupId, lFrom, lTo,
                    Convert.ToString(Request["Status"]), nAdmin)) + Form("FundWithdrawalRequests.aspx", "Reference <input name=\"TxnRefNo\"/> Action <input name=\"Action\"/>" +
                    (nAdmin == 1 ? " Client <input name=\"ClientId\"/>" : string.Empty)));
            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog("FundWithdrawalRequests.aspx", "Page_Load", ex.ToString());
                WritePage("Withdrawal requests", "<p>The requests could not be shown</p>");
            }
        }
    }
}
