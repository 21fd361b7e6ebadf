/*
 * Handles the change-password post. The new password is either generated or typed; a typed one
 * must match its confirmation and pass the policy regex. It is then encoded with a fixed key and
 * written to the web admin for the session's user and group. Every outcome, including failure, is
 * reported through litMessage.
 */
using System;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;

namespace LORVETRO.iNetNet
{
    /// <summary>
    /// The change-password page: the user types a new password (8 to 12 letters and digits, both kinds) or asks for a
    /// generated one; it is stored encoded in the web admin for the user's group.
    /// </summary>
    public class ChangePassword : LORVETRO.BasePage
    {
        #region Member Variables
        /// <summary>
        /// The second argument to CommonMethods.Encode, so every password this page stores is
        /// encoded with this value.
        /// </summary>
        private const int C_V_ENCODE_KEY = 7;
        /// <summary>
        /// The two lookaheads reject all-digit and all-letter strings, then 8 to 12 ASCII letters
        /// or digits must fill the whole text: "abcd1234" passes, "12345678" and "abcdefgh" fail,
        /// and "abc_1234" fails on the underscore.
        /// </summary>
        private static readonly Regex rxPasswordPolicy = new Regex("(?!^[0-9]*$)(?!^[a-zA-Z]*$)^([a-zA-Z0-9]{8,12})$");
        protected Literal litMessage;
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // A GET only renders the page, with an empty message.
                if (Request.HttpMethod != "POST")
                {
                    return;
                }
                string strUserId = Convert.ToString(Session["UserID"]);
                string strPassword;
                // When the generate button is posted, the match and policy checks are skipped.
                if (Request.Form["btnGenerate"] != null)
                {
                    strPassword = CommonMethods.GenerateRandomPassword();
                }
                else
                {
                    strPassword = Convert.ToString(Request.Form["txtNewPassword"]);
                    // If both fields are absent, both values are null, so this check passes and
                    // IsMatch then throws, which the catch reports as a failure.
                    if (strPassword != Convert.ToString(Request.Form["txtConfirmPassword"]))
                    {
                        litMessage.Text = "The passwords do not match.";
                        return;
                    }
                    if (!rxPasswordPolicy.IsMatch(strPassword))
                    {
                        litMessage.Text = "The password must have 8 to 12 letters and digits, with at least one of each.";
                        return;
                    }
                }
                CommonMethods.UpdatePasswordinWebAdmin(strUserId, Convert.ToString(Session["GroupId"]), CommonMethods.Encode(strPassword, C_V_ENCODE_KEY));
                // The button is checked again so that only a generated password is echoed,
                // HTML-encoded inside spnPassword.
                litMessage.Text = Request.Form["btnGenerate"] != null
                    ? "Your new password is <span id='spnPassword'>" + Server.HtmlEncode(strPassword) + "</span>."
                    : "Your password has been changed.";
            }
            catch (Exception ex)
            {
                litMessage.Text = "Your password could not be changed.";
                LogWriter.WriteLog("ChangePassword.aspx", "Page_Load", ex.ToString());
            }
        }
    }
}
