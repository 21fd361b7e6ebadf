/*
 * Base page that fills the ASP.NET session with a user's identity before a page builds, then
 * checks that session and adds client scripts during init. Page_PreInit takes the identity from
 * one of two hand-offs: plain query-string fields backed by a WEBADMIN session key, or a
 * compressed "param" value that resolves to a session id in the trading store. OnInit runs after
 * PreInit, reads the Session["Product"] it set, and for products outside the SSO list calls
 * ValidateSession, which picks a check by the form's cached session type and registers the page's
 * keyboard and mouse handlers. Every step logs and swallows its own exceptions instead of failing
 * the request.
 */
using System;
using System.Data;
using System.Web.UI;

using LORVETRO.GenericBL;
using LORVETRO.TradingBL;

namespace LORVETRO.IPO
{
    /// <summary>
    /// Pages inherit from this class so the session fill, the validation and the script
    /// registration run for each request.
    /// </summary>
    public class BasePage : System.Web.UI.Page
    {
        #region Page Init
        /// <summary>
        /// Runs before OnInit, so the session values it writes are already in place when OnInit and
        /// ValidateSession read them.
        /// </summary>
        protected void Page_PreInit(object sender, EventArgs e)
        {
            try
            {
                // A "WebAdmin" mode is kept as it is; any other value, or no value, becomes
                // "Streaming".
                if (Session["MODE"] != null)
                {
                    if (Session["MODE"].ToString() != "WebAdmin")
                    {
                        Session["MODE"] = "Streaming";
                    }
                }
                else
                {
                    Session["MODE"] = "Streaming";
                }
                // These locals feed only the SSO registration at the end, and each is set only
                // when its session key is first filled. On a later request where
                // Session["Product"] already exists, product stays "" and the SSO step is skipped.
                string dealerId = "";
                string groupId = "";
                string dealerCode = "";
                string groupCode = "";
                string product = "";
                // No compressed param means the identity arrives as separate query-string fields.
                if (Request.QueryString["Param"] == null)
                {
                    // a new session takes its user from a hand-off that names him with his WEBADMIN session (Key)
                    if (Session["UserID"] == null && !new iNetNetAUTH.ClsNetNetUtility(GenericConfigManager.WEBADMIN_CONN_STRING)
                        .IsValidWebAdminSession(Convert.ToString(Request.QueryString["UserID"]), Convert.ToString(Request.QueryString["Key"])))
                    {
                        // Leaving here also skips the SSO registration, so the session stays empty
                        // and OnInit later sees an empty product.
                        return;
                    }
                    // Each key is copied only while it is still null, so a later request can't
                    // replace values already stored in the session.
                    if (Session["UserID"] == null)
                    {
                        Session["UserID"] = Convert.ToString(Request.QueryString["UserID"]);
                        dealerId = Convert.ToString(Session["UserID"]);
                    }
                    if (Session["UserCode"] == null)
                    {
                        Session["UserCode"] = Convert.ToString(Request.QueryString["UserCode"]);
                    }
                    if (Session["GroupId"] == null)
                    {
                        Session["GroupId"] = Convert.ToString(Request.QueryString["GroupId"]);
                        groupId = Convert.ToString(Session["GroupId"]);
                    }
                    if (Session["Product"] == null)
                    {
                        Session["Product"] = Convert.ToString(Request.QueryString["Product"]);
                        product = Convert.ToString(Session["Product"]);
                    }
                    if (Session["SessionID"] == null)
                    {
                        Session["SessionID"] = Convert.ToString(Request.QueryString["Key"]);
                    }
                    if (Session["DealerCode"] == null)
                    {
                        Session["DealerCode"] = Convert.ToString(Request.QueryString["DealerCode"]);
                        dealerCode = Convert.ToString(Session["DealerCode"]);
                    }
                    if (Session["GroupCode"] == null)
                    {
                        Session["GroupCode"] = Convert.ToString(Request.QueryString["GroupCode"]);
                        groupCode = Convert.ToString(Session["GroupCode"]);
                    }
                    if (Session["ManagerId"] == null)
                    {
                        Session["ManagerId"] = Convert.ToString(Request.QueryString["ManagerId"]);
                    }
                    if (Session["OCSessionId"] == null)
                    {
                        Session["OCSessionId"] = Convert.ToString(Request.QueryString["OCTokenID"]);
                    }
                    if (Session["Category"] == null)
                    {
                        // With no category supplied by this hand-off, the session gets the fixed
                        // category "4".
                        Session["Category"] = "4";
                    }
                    if (Session["ChkSessionId"] == null)
                    {
                        // Stores the ASP.NET session id so later code can compare it with the id
                        // of the current session.
                        Session["ChkSessionId"] = Session.SessionID;
                    }
                }
                else
                {
                    string param = "";
                    // ASP.NET query-string keys are case-insensitive, so this is the same value
                    // tested as "Param" above.
                    if (Request.QueryString["param"] != null)
                    {
                        param = Convert.ToString(Request.QueryString["param"]);
                    }
                    // The decompressed param is the session id used to look up the user's row.
                    string sessionID = jZlib.UnCompressDataJZLib(param);
                    DataTable userInfo = new DataTable();
                    userInfo = LORVETRO.TradingBL.User.GetUserDetailsDiet(sessionID);
                    // An empty result has no Rows[0]; the exception goes to the catch below and
                    // the session is left as it was.
                    dealerId = userInfo.Rows[0]["sUserId"].ToString();
                    groupId = userInfo.Rows[0]["sGroupID"].ToString();
                    User objUser = new User(dealerId, groupId, false, true);

                    Session["UserID"] = dealerId;
                    Session["GroupId"] = groupId;
                    Session["UserCode"] = objUser.UserCode;
                    Session["Product"] = objUser.UserProduct;
                    product = objUser.UserProduct;
                    Session["SessionID"] = sessionID;
                    Session["DealerCode"] = objUser.UserCode;
                    dealerCode = objUser.UserCode;
                    Session["GroupCode"] = objUser.GroupCode;
                    groupCode = objUser.GroupCode;
                    Session["ManagerId"] = objUser.UserInfo.PGOMIP;
                    Session["OCSessionId"] = objUser.OCToken;
                    Session["Category"] = objUser.Category;
                    Session["ChkSessionId"] = Session.SessionID;
                }

                // For a product on the SSO list, a User built from the ids gathered above is
                // stored under "NetNetUser".
                if (GenericConfigManager.SSO_PRODUCT_LIST.ContainsKey(product.ToUpper()))
                {
                    User user = (new User(dealerId, groupId, dealerCode, groupCode, "", "",false));
                    SessionManager.AddSession("NetNetUser", user);
                }
            }
            catch (Exception exc)
            {
                LogWriter.WriteLog("IPOBasePage", "Page_PreInit", exc.Message);
            }
        }
        /// <summary>
        /// Turns off response caching for every derived page, then validates the session and adds
        /// the analytics script.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            try
            {
                base.OnInit(e);
                // NoCache together with NoStore keeps browsers and proxies from storing the page,
                // so pressing Back after a session has ended requests the page again.
                this.Page.Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);
                this.Page.Response.Cache.SetNoStore();
                Boolean isInvalidSession;

                // Convert.ToString turns a missing product into "", so ToUpper does not throw; SSO
                // products skip validation completely.
                if (!GenericConfigManager.SSO_PRODUCT_LIST.ContainsKey(Convert.ToString(Session["Product"]).ToUpper()))
                {
                    isInvalidSession = false;
                    if (this.Page.Form != null)
                    {
                        isInvalidSession = ValidateSession(this.Page);
                    }
                    if (isInvalidSession)
                    {
                        // ValidateSession returns true when the session is invalid, so true sends
                        // the request to the expiry page.
                        Server.Transfer("~/SessionExpire.aspx?SessionExpired=1");
                    }
                }
                // The configured script is stored encrypted; a non-empty value is decrypted with
                // mode 'D' and written as given into the page.
                string analyticScript = ConfigManager.GOOGLEANALYTIC_SCRIPT;
                if (analyticScript != string.Empty)
                {
                    analyticScript = GenericBL.GenericMethods.AESEncodeDecode(analyticScript, 'D', "<ANALYTICS_SCRIPT_KEY>");
                    Page.ClientScript.RegisterClientScriptBlock(GetType(), "AnalyticsScript", analyticScript);
                }
            }
            catch (Exception exc)
            {
                LogWriter.WriteLog("IPOBasePage", "OnInit", exc.Message);
            }
        }
        /// <summary>
        /// Returns true when the session is invalid. Session types other than the two handled
        /// cases, and any STANDARD request from a mobile device, give false (valid).
        /// </summary>
        private Boolean ValidateSession(System.Web.UI.Page objPage)
        {
            Boolean isInvalidSession = false;
            User objUser = null;
            try
            {
                Int32 sessionType = 0;
                // The check to run is chosen from the form's ID, through a cache lookup.
                sessionType = NetNetFormManager.GetSessionTypeFromCache(objPage.Form.ID);

                // An SSO product is forced to WITHOUTODIN, which no case handles, so the result
                // stays false.
                if (GenericConfigManager.SSO_PRODUCT_LIST.ContainsKey(Convert.ToString(Session["Product"]).ToUpper()))
                {
                    sessionType = (int)SessionType.WITHOUTODIN;
                }

                switch (sessionType)
                {
                    case (int)SessionType.ODINANDSTANDARD:
                        // With no logged-in user the session is invalid. A user who did not log in
                        // through Odin passes without further checks and without the form scripts.
                        objUser = SessionManager.GetLoggedinUser;
                        if (objUser == null)
                        {
                            isInvalidSession = true;
                        }
                        else if (objUser.LoginThroughOdin)
                        {
                            Tuple<Boolean, Int32> validateSession;
                            // Item1 reports whether the session is valid; Item2 is stored on the
                            // user as the expiry code.
                            validateSession = NetNetSession.ValidateSession(SessionManager.GetLoggedinUser, true);

                            isInvalidSession = !validateSession.Item1;
                            objUser.SessionExpiryCode = validateSession.Item2;
                            if (!isInvalidSession)
                            {
                                if (!Utility.IsMobileDevice())
                                {
                                    AddFormAttributes(objPage);
                                }
                            }
                        }
                        break;
                    case (int)SessionType.STANDARD:
                        // Mobile devices skip this branch completely, so they get neither a user
                        // check nor the scripts.
                        if (!Utility.IsMobileDevice())
                        {
                            objUser = SessionManager.GetLoggedinUser;
                            if (objUser != null)
                            {
                                AddFormAttributes(objPage);
                            }
                            else
                            {
                                isInvalidSession = true;
                            }
                        }
                        break;
                }
            }
            catch (Exception exc)
            {
                // A failed check is treated as an invalid session, which sends the request to the
                // expiry page.
                isInvalidSession = true;
                LogWriter.WriteLog("IPOBasePage", "ValidateSession", exc.Message);
            }
            return isInvalidSession;
        }
        /// <summary>
        /// Registers Global.js and sets the document's event handlers to functions that the file is
        /// expected to define; each block has its own key on this type, so it is added once per
        /// page.
        /// </summary>
        private void AddFormAttributes(System.Web.UI.Page objPage)
        {
            try
            {
                objPage.ClientScript.RegisterClientScriptBlock(GetType(), "js", "<script src='" + ConfigManager.JS_FOLDER_PATH + "Global.js'></script>");
                objPage.ClientScript.RegisterClientScriptBlock(GetType(), "ContextMenu", "document.oncontextmenu=DisableRightClick;", true);
                objPage.ClientScript.RegisterClientScriptBlock(GetType(), "HelpMenu", "document.onhelp=ReturnFalse;", true);
                // The master and allied frames do not get the key-press handler that closes
                // popups.
                if (objPage.Form.ID != "frmNetNetMaster" && objPage.Form.ID != "frmNetNetAllied")
                {
                    objPage.ClientScript.RegisterClientScriptBlock(GetType(), "KeyPress", "document.onkeypress=OnKeyPressClosePopup;", true);
                }
                // With console lock on, key-down uses the locking handler and mouse movement calls
                // UpdateSession. Otherwise only the plain key-down handler is set.
                if (ConfigManager.CONSOLE_LOCK_FLAG)
                {
                    objPage.ClientScript.RegisterClientScriptBlock(GetType(), "KeyDown", "document.onkeydown=OnKeyDownWithConsoleLock;", true);
                    objPage.ClientScript.RegisterClientScriptBlock(GetType(), "Mousemove", "document.onmousemove=UpdateSession;", true);
                }
                else
                {
                    objPage.ClientScript.RegisterClientScriptBlock(GetType(), "KeyDown", "document.onkeydown=OnKeyDown;", true);
                }
            }
            catch (Exception exc)
            {
                LogWriter.WriteLog("IPOBasePage", "AddFormAttributes", exc.Message);
            }
        }
        #endregion
        
        /// <summary>
        /// Static so that any page can show a modal error without inheriting from this class.
        /// </summary>
        public static void ShowCustomizedErrorMessage(string strErrorMessage, System.Web.UI.Page statusPage, Type statusType)
        {
            try
            {
                // ScriptManager registration also works during partial postbacks;
                // JavaScriptStringEncode escapes quotes so the message can't end the single-quoted
                // JavaScript literal.
                System.Web.UI.ScriptManager.RegisterClientScriptBlock(statusPage, statusType, "Error", "showCustomizedModalPopup('NetNetAdmin', '" + System.Web.HttpUtility.JavaScriptStringEncode(strErrorMessage) + "', window, false)", true);
            }
            catch (Exception exc)
            {
                ErrorLog.WriteLog(statusPage.Page.ToString(), "ShowCustomizedErrorMessage", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, exc);
            }
        }
    }
}
