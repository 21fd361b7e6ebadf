/*
 * Shows and edits the current user's OTAC record. A posted Action of Add with a numeric
 * FailureAttempts saves the attempts and TxnRefNo, and Delete removes the record. The page then
 * lists what GetOTACDetails returns and offers a form to post again. Errors are logged and shown
 * as a short message.
 */
using System;

namespace LORVETRO.PaymentGateway
{
    /// <summary>
    /// OTACDetails.aspx: the client's ING OTAC record while it has not expired (AllBankResponse.GetOTACDetails); a posted Action Add
    /// records FailureAttempts and TxnRefNo (AddUpdateOTACDetails), Delete removes it (DeleteOTACDetails).
    /// </summary>
    public class OTACDetails : PGPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (PGUser == null)
                {
                    WritePage("ING OTAC", "<p>Session expired</p>");
                    return;
                }
                AllBankResponse objBank = new AllBankResponse();
                string strMessage = string.Empty;
                int intFailures;
                // Action is matched case-sensitively. An Add whose FailureAttempts is not numeric
                // falls through to the Delete test and does nothing, which leaves the message
                // empty.
                if (Request.Form["Action"] == "Add" && int.TryParse(Request.Form["FailureAttempts"], out intFailures))
                    strMessage = objBank.AddUpdateOTACDetails(PGUser.UserId, PGUser.GroupId, intFailures, Convert.ToString(Request.Form["TxnRefNo"])) ? "Saved" : "Not saved";
                else if (Request.Form["Action"] == "Delete")
                    strMessage = objBank.DeleteOTACDetails(PGUser.UserId, PGUser.GroupId) ? "Deleted" : "Not deleted";
                // The record is read after any change, so the table already reflects this
                // request's Add or Delete.
                WritePage("ING OTAC", "<p>" + Html(strMessage) + "</p>" + Table(objBank.GetOTACDetails(PGUser.UserId, PGUser.GroupId)) + Form("OTACDetails.aspx",
                    "Action (Add, Delete) <input name=\"Action\"/> Failure attempts <input name=\"FailureAttempts\"/> Reference <input name=\"TxnRefNo\"/>"));
            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog("OTACDetails.aspx", "Page_Load", ex.ToString());
                WritePage("ING OTAC", "<p>The OTAC record could not be shown</p>");
            }
        }
    }
}
