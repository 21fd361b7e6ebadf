/*
 * Base page that fills session state from query-string hand-off values, checks the session before
 * the page runs and wires client scripts. Page_PreInit either picks a master page and checks the
 * session when MFDeployment is set, or copies empty session keys from a validated hand-off and
 * registers a user for listed products. OnInit then disables caching, runs ValidateSession for
 * products not in SSO_PRODUCT_LIST, transfers to an expiry page on failure and adds an analytics
 * script. The static folder properties read the same Session Product value.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using LORVETRO.TradingBL;
using LORVETRO.GenericBL;
using LORVETRO.iNetNet;
using System.Threading;

namespace LORVETRO.MutualFund
{
    public class BasePage : System.Web.UI.Page
    {
        public static string CSSFolder
        {
            get
            {
               // Unlike BaseUC, only NETNETSL and NETNETSLEXE get the SL folder here, compared
               // case-sensitively; the NET.NET HT names fall through to the later branches.
               if ((Convert.ToString(HttpContext.Current.Session["Product"])).Equals("NETNETSL") || (Convert.ToString(HttpContext.Current.Session["Product"])).Equals("NETNETSLEXE"))
                {
                    return GenericBL.ConfigManager.CSS_SL_FOLDER_PATH;
                }
               else if ((Convert.ToString(HttpContext.Current.Session["Product"])).ToUpper().Equals("DIET") || (Convert.ToString(HttpContext.Current.Session["Product"])).ToUpper().Equals("RIBBON") || (Convert.ToString(HttpContext.Current.Session["Product"])).ToUpper().Equals("TWS") || (Convert.ToString(HttpContext.Current.Session["Product"])).ToUpper().Equals("ADMIN"))
                {
                    return GenericBL.ConfigManager.CSS_DIET_FOLDER_PATH;
                }
               else if ((Thread.CurrentThread.CurrentUICulture.ToString()=="hi-IN"))
               {
                   return GenericBL.ConfigManager.CSS_HINDI_FOLDER_PATH;
               }
               else
                {
                    return GenericBL.ConfigManager.CSS_NETNET_FOLDER_PATH;
                }
            }
        }

        public static string IMAGESFolder
        {
            get
            {
                // Only the two SL products get the SL images folder; everything else, including a
                // missing Product, gets the NETNET one.
                if ((Convert.ToString(HttpContext.Current.Session["Product"]).Equals("NETNETSL")) || (Convert.ToString(HttpContext.Current.Session["Product"])).Equals("NETNETSLEXE"))
                    {
                        return GenericBL.ConfigManager.SL_IMAGES_FOLDER_PATH;
                    }
                    else
                    {
                        return GenericBL.ConfigManager.NETNET_IMAGES_FOLDER_PATH;
                    }
                    
             }
        }


        /// <summary>
        /// Runs before OnInit, and the session values it sets, chiefly Product, decide what OnInit
        /// and ValidateSession later do.
        /// </summary>
        protected void Page_PreInit(object sender, EventArgs e)
        {
            try
            {
                // When MFDeployment is set, nothing is copied from the query string; the page only
                // picks its master and checks the session.
                if (Session["MFDeployment"] != null)
                {
                    if (Session["MFDeployment"].ToString().Equals("iNetNet"))
                    {
                        // MasterPageFile can only be set during PreInit, which is why this is done
                        // here.
                        MasterPageFile = "MFMaster.master";
                    }

                    if (!LORVETRO.iNetNet.CommonMethods.CheckSession())
                    {
                        // Response.Redirect with the default endResponse raises
                        // ThreadAbortException, which the catch below swallows. The return is
                        // reached only if the redirect does not abort the thread.
                        Response.Redirect("~/SessionExpiryWebAdmin.aspx");
                        return;
                    }
                }
                else
                {
                    // Any MODE other than WebAdmin, including none, becomes Streaming; WebAdmin is
                    // kept as it is.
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

                    // a new session takes its user from a hand-off that names him with his WEBADMIN session (Key)
                    if (Session["UserID"] == null && !new iNetNetAUTH.ClsNetNetUtility(GenericConfigManager.WEBADMIN_CONN_STRING)
                        .IsValidWebAdminSession(Convert.ToString(Request.QueryString["UserID"]), Convert.ToString(Request.QueryString["Key"])))
                    {
                        // Without a valid hand-off, a session with no UserID keeps all its keys
                        // unset and the page carries on. OnInit then reads Product as an empty
                        // string.
                        return;
                    }
                    // Each local stays empty unless its session key was empty and was filled from
                    // the query string on this request.
                    string struserId = ""; string strgroupId = ""; string strDealerCode = ""; string strGroupCode = ""; string struserCode = "";
                    string strProduct = "";
                    if (Session["UserID"] == null)
                    {
                        Session["UserID"] = Convert.ToString(Request.QueryString["UserID"]);
                        struserId = Convert.ToString(Session["UserID"]);
                    }
                    if (Session["UserCode"] == null)
                    {
                        Session["UserCode"] = Convert.ToString(Request.QueryString["UserCode"]);
                    }
                    if (Session["GroupId"] == null)
                    {
                        Session["GroupId"] = Convert.ToString(Request.QueryString["GroupId"]);
                        strgroupId = Convert.ToString(Session["GroupId"]);
                    }
                    // Product is taken only once per session, so later query strings cannot change
                    // it, and every folder choice reads it.
                    if (Session["Product"] == null)
                    {
                        Session["Product"] = Convert.ToString(Request.QueryString["Product"]);
                        strProduct = Convert.ToString(Session["Product"]);
                    }
                    if (Session["SessionID"] == null)
                    {
                        // SessionID receives the same Key value that the hand-off was checked
                        // with.
                        Session["SessionID"] = Convert.ToString(Request.QueryString["Key"]);
                    }
                    if (Session["OCSessionId"] == null)
                    {
                        Session["OCSessionId"] = Convert.ToString(Request.QueryString["OCTokenID"]);
                    }
                    if (Session["DealerCode"] == null)
                    {
                        Session["DealerCode"] = Convert.ToString(Request.QueryString["DealerCode"]);
                        strDealerCode = Convert.ToString(Session["DealerCode"]);
                    }
                    if (Session["GroupCode"] == null)
                    {
                        Session["GroupCode"] = Convert.ToString(Request.QueryString["GroupCode"]);
                        strGroupCode = Convert.ToString(Session["GroupCode"]);
                    }
                    if (Session["ManagerId"] == null)
                    {
                        Session["ManagerId"] = Convert.ToString(Request.QueryString["ManagerId"]);
                    }

                    // Category defaults to 4 and is not read from the query string.
                    if (Session["Category"] == null)
                    {
                        Session["Category"] = "4";
                    }

                    if (Session["ChkSessionId"] == null)
                    {
                        // Records the ASP.NET session id only the first time.
                        Session["ChkSessionId"] = Session.SessionID; ;
                    }
                    // On requests after the first, strProduct is empty, so the lookup uses the
                    // empty key. The User gets the ids captured above, which are empty for any key
                    // that was already set.
                    if (LORVETRO.GenericBL.GenericConfigManager.SSO_PRODUCT_LIST.ContainsKey(strProduct.ToUpper()))
                    {
                        User objUser = new User(struserId, strgroupId, strDealerCode, strGroupCode, "", "", false);
                        SessionManager.AddSession("NetNetUser", objUser);

                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {               
                // Other errors are logged, and the page continues with whatever session values
                // were set before the failure.
                LogWriter.WriteLog("MFBasePage", "Page_PreInit", ex.Message);
            }
        }

        /// <summary>
        /// Overridden On Init.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            try
            {
                base.OnInit(e);
                // Tells the browser not to cache or store this response, before any session check
                // runs.
                this.Page.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                this.Page.Response.Cache.SetNoStore();

                bool bSessionExpired;
                // Products in SSO_PRODUCT_LIST skip the session check entirely; a missing Product
                // becomes an empty string through Convert.ToString.
                if (!LORVETRO.GenericBL.GenericConfigManager.SSO_PRODUCT_LIST.ContainsKey(Convert.ToString(Session["Product"]).ToUpper()))
                {
                    bSessionExpired = false;
                    // A page without a server form is never treated as expired, because
                    // ValidateSession looks up the session type by the form id.
                    if (this.Page.Form != null)
                        bSessionExpired = ValidateSession(this.Page);

                    if (bSessionExpired)
                        Server.Transfer("~/SessionExpire.aspx?SessionExpired=1");
                }
                string strGAScript = ConfigManager.GOOGLEANALYTIC_SCRIPT;
                // An empty configured value means no analytics. Otherwise the stored value is
                // passed through AESEncodeDecode with 'D' before it is registered.
                if (strGAScript != string.Empty)
                {
                    strGAScript = GenericMethods.AESEncodeDecode(strGAScript, 'D', "<GA_SCRIPT_KEY>");
                    // This overload adds no script tags, so the decoded text must carry its own.
                    this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "AnalyticsScript", strGAScript);
                }
            }
            catch (Exception ex)
            {                
                LogWriter.WriteLog("MFBasePage", "OnInit", ex.Message);
            }
        }

        /// <summary>
        /// Validates Session.
        /// </summary>
        /// <param name="objPage"></param>
        /// <returns></returns>
        private bool ValidateSession(Page objPage)
        {
            // Starts as not expired, so unmatched session types and the mobile STANDARD path leave
            // the page running. Any exception marks the page expired.
            bool bFormExpired = false;
            User objUser = null;
            try
            {
                int intSessionType = 0;
                // The session type comes from a cache keyed by the form id.
                intSessionType = NetNetFormManager.GetSessionTypeFromCache(objPage.Form.ID);
                if (LORVETRO.GenericBL.GenericConfigManager.SSO_PRODUCT_LIST.ContainsKey(Convert.ToString(Session["Product"]).ToUpper()))
                {
                    // Listed products are forced to WITHOUTODIN, which matches no case below and
                    // so is never expired.
                    intSessionType = (int)SessionType.WITHOUTODIN;
                }
                switch (intSessionType)
                {
                    case (int)SessionType.ODINANDSTANDARD:
                        objUser = SessionManager.GetLoggedinUser;
                        // With no logged-in user the page is expired. A user not logged in through
                        // Odin passes without a token check and without form scripts.
                        if (objUser == null)
                        {
                            bFormExpired = true;
                        }
                        else if (objUser.LoginThroughOdin)
                        {
                            // An Odin user's token must still be accepted by CheckAndUpdateSession
                            // against the profile database. Only then, and only on non-mobile
                            // devices, are form scripts added.
                            if (!NetNetSession.CheckAndUpdateSession(objUser.OCToken, objUser.UserInfo.OCProfileDBConString, "", false))
                            {
                                bFormExpired = true;
                            }
                            else if (!Utility.IsMobileDevice())
                            {
                                AddFormAttributes(objPage);
                            }
                        }                        
                        break;

                    case (int)SessionType.STANDARD:
                        // On mobile devices the STANDARD type is never expired here, even with no
                        // user in session.
                        if (!Utility.IsMobileDevice())
                        {
                            objUser = SessionManager.GetLoggedinUser;
                            if (objUser != null)
                            {
                                AddFormAttributes(objPage);
                            }
                            else
                            {
                                bFormExpired = true;
                            }
                        }
                       
                        break;
                }
            }
            catch (Exception ex)
            {
                bFormExpired = true;                
                LogWriter.WriteLog("MFBasePage", "ValidateSession", ex.Message);
            }
            return bFormExpired;
        }

        private void AddFormAttributes(Page objPage)
        {
            try
            {
                // The later blocks assign handlers by name, such as DisableRightClick and
                // OnKeyDown, so they rely on those functions being defined when the scripts run.
                objPage.ClientScript.RegisterClientScriptBlock(this.GetType(), "js", "<script src='" + ConfigManager.JS_FOLDER_PATH + "Global.js'></script>");
                objPage.ClientScript.RegisterClientScriptBlock(this.GetType(), "ContextMenu", "document.oncontextmenu=DisableRightClick;", true);
                objPage.ClientScript.RegisterClientScriptBlock(this.GetType(), "HelpMenu", "document.onhelp=ReturnFalse;", true);
                // The master and allied forms do not get the key-press handler.
                if (objPage.Form.ID != "frmNetNetMaster" && objPage.Form.ID != "frmNetNetAllied")
                {
                    objPage.ClientScript.RegisterClientScriptBlock(this.GetType(), "KeyPress", "document.onkeypress=OnKeyPressClosePopup;", true);
                }
                // With console lock on, key-down uses the lock variant and mouse moves call
                // UpdateSession; otherwise only the plain key-down handler is set. Both branches
                // use the key "KeyDown", so only one of them is registered.
                if (GenericBL.ConfigManager.CONSOLE_LOCK_FLAG)
                {
                    objPage.ClientScript.RegisterClientScriptBlock(this.GetType(), "KeyDown", "document.onkeydown=OnKeyDownWithConsoleLock;", true);
                    objPage.ClientScript.RegisterClientScriptBlock(this.GetType(), "Mousemove", "document.onmousemove=UpdateSession;", true);
                }
                else
                {
                    objPage.ClientScript.RegisterClientScriptBlock(this.GetType(), "KeyDown", "document.onkeydown=OnKeyDown;", true);
                }
            }
            catch (Exception ex)
            {                
                LogWriter.WriteLog("MFBasePage", "AddFormAttributes", ex.Message);
            }
        }

        #region Custom Error Message
        /// <summary>
        /// It is used to display customized message on the screen e.g 'Hello World' will be shown as NetNetAdmin and Hello World as message text.
        /// </summary>
        /// <param name="strErrorMessage">Message to be shown</param>
        /// <param name="statusPage">Page from which Failure needs to be display</param>
        /// <param name="statusType">Page Type</param>
        public static void ShowCustomizedErrorMessage(string strErrorMessage, Page statusPage, Type statusType)
        {
            try
            {
                // JavaScriptStringEncode escapes quotes and backslashes, so a message such as It's
                // done cannot end the quoted argument early. ScriptManager registration also
                // reaches the page during partial postbacks.
                ScriptManager.RegisterClientScriptBlock(statusPage, statusType, "Error", "showCustomizedModalPopup('NetNetAdmin', '" + HttpUtility.JavaScriptStringEncode(strErrorMessage) + "', window, false)", true);
            }
            catch (Exception ex)
            {
                // Failures are written to the error log under the page's name and are not
                // rethrown.
                ErrorLog.WriteLog(statusPage.Page.ToString(), "ShowCustomizedErrorMessage", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }

        #endregion Custom Error Message
    }
}
