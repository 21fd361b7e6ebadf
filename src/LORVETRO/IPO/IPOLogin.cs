/*
 * Runs one IPO account action per request, checked in order: Logout=1, then a non-empty
 * NewPassword, then sign-in. Passwords are encrypted with Gfn_EncryptDecrypt before they reach the
 * IPO methods. Signing in keeps the IPO user and a session check id in session and in the EIPO
 * database through AddSession, and DeleteSession clears them.
 */
using System;
using GenericDBManipulation;
using LORVETRO.iNetNet;

namespace LORVETRO.IPO
{
    /// <summary>
    /// The IPO login page (web/IPO/IPOLogin.aspx), reached inside a NetNet session: signs an IPO user in (IPOUserId,
    /// Password) and keeps the IPO session, changes the password (with NewPassword), or signs the IPO user out (Logout=1).
    /// </summary>
    public class IPOLogin : frmLoginPage
    {
        protected string strResult = string.Empty;
        private readonly CommonIPOMethods objIPO = new CommonIPOMethods();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Server.Transfer ends the current request, so nothing below runs without a NetNet
            // UserID in session.
            if (Session["UserID"] == null)
            {
                Server.Transfer("~/SessionExpire.aspx?SessionExpired=1");
            }
            try
            {
                string sUserId = (Request["IPOUserId"] ?? "").Trim();
                // A missing or empty password encrypts to an empty string rather than failing.
                string sPassword = Gfn_EncryptDecrypt(Convert.ToString(Request["Password"]), true);
                string sNewPassword = Convert.ToString(Request["NewPassword"]);
                if (Request["Logout"] == "1")
                {
                    DeleteSession(Convert.ToString(Session["IPO_USERID"]));
                    strResult = "Logged out";
                }
                else if (!string.IsNullOrEmpty(sNewPassword))
                {
                    // Success is judged only by IPOLoginAuthenticate returning at least one row in
                    // its first table.
                    System.Data.DataSet dsUser = objIPO.IPOLoginAuthenticate(sUserId, sPassword, Gfn_EncryptDecrypt(sNewPassword, true));
                    strResult = dsUser != null && dsUser.Tables[0].Rows.Count > 0 ? "Password changed" : "Invalid User ID or Password";
                }
                else
                {
                    // "-1" is the default that LoginIPODB may overwrite. An empty string means
                    // success, an untouched "-1" shows the generic failure, and any other text is
                    // shown as the reason.
                    string sLoginResponse = "-1", sErr = "";
                    objIPO.LoginIPODB(sUserId, sPassword, ref sLoginResponse, ref sErr);
                    if (sLoginResponse == "")
                    {
                        AddSession(sUserId);
                        strResult = "Welcome " + sUserId;
                    }
                    else
                    {
                        strResult = sLoginResponse == "-1" ? "Login failed" : sLoginResponse;
                    }
                }
            }
            catch (Exception exc)
            {
                strResult = "Login failed";
                LogWriter.WriteLog("IPOLogin.aspx", "Page_Load", exc.Message);
            }
        }

        public override void AddSession(string sUserId)
        {
            // The check id is taken from the ASP.NET session id once and kept for later sign-ins
            // in the same session, so DeleteSession passes the same value.
            if (Session["ChkSessionId"] == null)
            {
                Session["ChkSessionId"] = Session.SessionID;
            }
            // IPO_USERID is set before the database call and stays set even if stp_AddIPOSession
            // fails, because that failure is only logged.
            Session["IPO_USERID"] = sUserId;
            int iRetVal = 0;
            string sErr = "";
            // The EIPO connection string comes from the NetNet user's info, and both values are
            // quote-doubled for the SQL literal.
            new DataFetcher(CommonMethods.SetUserInfo(Convert.ToString(Session["UserID"])).EIPOConString).ExecuteQuery(
                "Exec stp_AddIPOSession '" + sUserId.Replace("'", "''") + "', '" + Convert.ToString(Session["ChkSessionId"]).Replace("'", "''") + "'", ref iRetVal, ref sErr);
            if (iRetVal != 0)
            {
                LogWriter.WriteLog("IPOLogin.aspx", "AddSession", sErr);
            }
        }

        public override void DeleteSession(string sUserId)
        {
            objIPO.DeleteIPOUser(sUserId, Convert.ToString(Session["ChkSessionId"]));
            // Only IPO_USERID is removed, and ChkSessionId stays for the next sign-in.
            Session.Remove("IPO_USERID");
        }

        /// <summary>The password as the EIPO database keeps it (encrypted), or back.</summary>
        public override string Gfn_EncryptDecrypt(string Ps_PassingText, bool Pb_EncryptDecrypt)
        {
            // Null or empty text returns empty without calling the cipher.
            if (string.IsNullOrEmpty(Ps_PassingText))
            {
                return string.Empty;
            }
            return Pb_EncryptDecrypt ? CommonMethods.Encrypting(Ps_PassingText) : CommonMethods.Decrypting(Ps_PassingText);
        }
    }
}
