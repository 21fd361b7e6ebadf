/*
 * Serves as the base for the console's web pages. During page initialization it refuses service
 * when the license or start-up flags are set, resolves the product from the query string into
 * session, and builds session state from hand-off parameters for DIET, listed SSO products and
 * SSO. It then validates the logged-in user's session and transfers to an expiry page when
 * validation fails. InitializeCulture runs before OnInit in the ASP.NET page lifecycle; it picks
 * the UI language from a posted dropdown, the session or a cookie, loads the matching dictionary
 * rows and keeps the cultures in session. Most of the properties pass ConfigManager values or the
 * logged-in user's connection details through to pages, and view state is persisted or dropped per
 * form ID. The session entry "Product" is state shared between these parts: ValidateSession writes
 * it, and CSSFolder and IMAGESFolder read it to choose asset folders.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using LORVETRO.GenericBL;
using System.Threading;
using System.Globalization;
using LORVETRO.TradingBL;
using System.Data;
using System.Web.UI.WebControls;

namespace LORVETRO
{
    /// <summary>
    /// Base class for all front end pages.
    /// </summary>
    public class BasePage : Page
    {
        /// <summary>
        /// Name of the hidden field ASP.NET fills with the ID of the control that raised a
        /// postback; InitializeCulture reads it to detect a change made in the ddlLanguage
        /// dropdown.
        /// </summary>
        public const string PostBackEventTarget = "__EVENTTARGET";

        /// <summary>
        /// Language code for the current request, set in InitializeCulture from the posted
        /// dropdown, the session or the Language cookie, with en-GB as the fallback.
        /// </summary>
        private string strLanguage = string.Empty;

        public BasePage()
        {

        }

        /// <summary>
        /// To find the login mode(OC /DIET Login mode)
        /// </summary>
        public int LoginMode
        {
            get
            {
                // Precondition shared by every property that reads SessionManager.GetLoggedinUser:
                // a user must be in session. ValidateSession shows that GetLoggedinUser can return
                // null, and dereferencing null here throws NullReferenceException.
                return SessionManager.GetLoggedinUser.LoginMode;
            }
        }


        /// <summary>
        /// To get the title name for netnet login page
        /// </summary>
        public static string LoginPageTitle
        {
            get
            {
                return ConfigManager.LOGIN_PAGE_TITLE;
            }
        }

        /// <summary>
        /// to get the files path
        /// </summary>
        public static string FILESFolder
        {
            get
            {
                // The culture test compares the name as a string, so only exactly hi-IN selects
                // the Hindi files folder. Every other culture gets the default folder. The result
                // depends on InitializeCulture having already set the thread's UI culture for this
                // request.
                string strFolder = string.Empty;
                if (Thread.CurrentThread.CurrentUICulture.ToString() == "hi-IN")
                    strFolder = ConfigManager.FILES_HI_FOLDER_PATH;
                else
                    strFolder = ConfigManager.FILES_FOLDER_PATH;
                return strFolder;
            }
        }

        /// <summary>
        /// to find the streaming allowed status
        /// </summary>
        public int StreamingAllowed
        {
            get
            {
                // Turns the user's boolean flag into 1 for true and 0 for false.
                if (SessionManager.GetLoggedinUser.StreamingAllowed)
                    return 1;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Configured socket reconnection time, read from ConfigManager on each access and the same
        /// for every user; no range or zero check is made here.
        /// </summary>
        public int SocketReconnectionTimeValue
        {
            get
            {
                return ConfigManager.SOCKET_RECONNECTION_TIME_VALUE;
            }
        }


        /// <summary>
        /// Configured number of socket reconnection retries, returned unchanged.
        /// </summary>
        public int SocketReconnectionRetryCount
        {
            get
            {
                return ConfigManager.SOCKET_RECONNECTION_RETRY_COUNT;
            }
        }

        /// <summary>
        /// To find the compression on/off status
        /// </summary>
        public string CompressionOnOff
        {
            get
            {
                return ConfigManager.COMPRESSION_ONOFF_STATUS;
            }
        }


        /// <summary>
        /// To get the timer time from web.config file
        /// </summary>
        public static int MarketwatchTimerInterval
        {
            get
            {
                // Static, so it can be read without a page instance; the value comes from
                // configuration and does not depend on the user.
                return ConfigManager.MARKETWATCH_TIMER_VALUE;
            }
        }

        /// <summary>
        /// To get the console session timeout from web.config file
        /// </summary>
        public static int ConsoleSessionTimeout
        {
            get
            {
                // Static configuration value; it does not affect Session.Timeout, which OnInit
                // sets only for mobile devices.
                return ConfigManager.CONSOLE_SESSION_TIMEOUT;
            }
        }

        /// <summary>
        /// To get the timer time from web.config file
        /// </summary>
        public int BestFiveTimerInterval
        {
            get
            {
                return ConfigManager.BESTFIVE_TIMER_VALUE;
            }
        }



        /// <summary>
        /// to get the script files path
        /// </summary>
        public static string JSFolder
        {
            get
            {
                return ConfigManager.JS_FOLDER_PATH;
            }
        }

        /// <summary>
        /// to get the css files path
        /// </summary>
        public static string CSSFolder
        {
            get
            {
                // Product groups are tested in order and the first match wins. The first two SL
                // names are compared case-sensitively, while the rest are compared after ToUpper.
                // For example, "tws" upper-cases to TWS and gets the DIET CSS folder, but
                // "netnetsl" fails the exact NETNETSL test, matches no later group, and reaches
                // the culture test. A missing Product becomes an empty string through
                // Convert.ToString, so it also reaches that test: hi-IN gives the Hindi folder,
                // and anything else the default folder.
                if (Convert.ToString(HttpContext.Current.Session["Product"]).Equals("NETNETSL") || Convert.ToString(HttpContext.Current.Session["Product"]).Equals("NETNETSLEXE") || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT") || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT TAB") || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT MOBILE"))
                    return ConfigManager.CSS_SL_FOLDER_PATH;
                else if (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("DIET") || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("RIBBON") || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("TWS") || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("ADMIN"))
                    return ConfigManager.CSS_DIET_FOLDER_PATH;
                else if (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("IWIN"))
                    return ConfigManager.CSS_IWIN_FOLDER_PATH;
                else if (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("WMS"))
                {
                    // WMS shares the IWIN CSS folder.
                    return ConfigManager.CSS_IWIN_FOLDER_PATH;
                }
                else if (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("APIWEB")
                      || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("APIMOBILE"))
                    return ConfigManager.CSS_API_FOLDER_PATH;
                else if (Thread.CurrentThread.CurrentUICulture.ToString() == "hi-IN")
                    return ConfigManager.CSS_HINDI_FOLDER_PATH;
                else
                    return ConfigManager.CSS_NETNET_FOLDER_PATH;
            }
        }

        /// <summary>
        /// to get the images path
        /// </summary>
        public static string IMAGESFolder
        {
            get
            {
                // Same SL product test as CSSFolder, including the case-sensitive first two names;
                // every other product, and a missing one, gets the default images folder, whatever
                // the culture.
                if (Convert.ToString(HttpContext.Current.Session["Product"]).Equals("NETNETSL") || Convert.ToString(HttpContext.Current.Session["Product"]).Equals("NETNETSLEXE") || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT") || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT TAB") || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT MOBILE"))
                    return ConfigManager.SL_IMAGES_FOLDER_PATH;
                else
                    return ConfigManager.NETNET_IMAGES_FOLDER_PATH;
            }
        }

        /// <summary>
        /// To get the ODIN Version
        /// </summary>
        public static string OCVersion
        {
            get
            {
                return ConfigManager.ODIN_CONN_VERSION;
            }
        }


        /// <summary>
        /// To get the OCInteractive IPAddress of the logged in user
        /// </summary>
        public static string OCInteractiveIPAddress
        {
            get
            {
                // Reads the address stored on the logged-in user's UserInfo; same precondition as
                // LoginMode.
                return SessionManager.GetLoggedinUser.UserInfo.OCInteractiveIPAddress;
            }
        }

        /// <summary>
        /// To get the OCInteractive Port of the logged in user
        /// </summary>
        public static int OCInteractivePort
        {
            get
            {
                // Convert.ToInt32 turns a null stored port into 0, so a missing port reads as 0
                // instead of failing here.
                return Convert.ToInt32(SessionManager.GetLoggedinUser.UserInfo.OCInteractivePort);
            }
        }

        /// <summary>
        /// To get the OCBroadcast IPAddress of the logged in user
        /// </summary>
        public static string OCBroadCastIPAddress
        {
            get
            {
                return SessionManager.GetLoggedinUser.UserInfo.OCBroadcastIPAddress;
            }
        }

        /// <summary>
        /// To get the OCBroadcast Port of the logged in user
        /// </summary>
        public static int OCBroadCastPort
        {
            get
            {
                // Same conversion as OCInteractivePort: a null broadcast port reads as 0.
                return Convert.ToInt32(SessionManager.GetLoggedinUser.UserInfo.OCBroadcastPort);
            }
        }

        /// <summary>
        /// To get the OC Policy IPAddress of the logged in user
        /// </summary>
        public static string PolicyIPAddress
        {
            get
            {
                return SessionManager.GetLoggedinUser.UserInfo.OCPolicyIPAddress;
            }
        }


        /// <summary>
        /// To get the OC Policy Port of the logged in user
        /// </summary>
        public static int PolicyPort
        {
            get
            {
                // Same conversion as OCInteractivePort, applied to the policy port.
                return Convert.ToInt32(SessionManager.GetLoggedinUser.UserInfo.OCPolicyPort);
            }
        }

        /// <summary>
        /// To find the Multiple OC status 
        /// </summary>
        public static string MUTIPLE_OC_ACTIVE_STATUS
        {
            get
            {
                // Returns the user's MultiOC value as text, without conversion.
                return SessionManager.GetLoggedinUser.UserInfo.MultiOC;
            }
        }

        /// <summary>
        /// To find the Encryption on/off status
        /// </summary>
        public static string EncryptionOnOff
        {
            get
            {
                return ConfigManager.ENCRYPTION_ONOFF_STATUS;
            }
        }

        /// <summary>
        /// To find the Autorefresh on/off status
        /// </summary>
        public static string AutoRefreshOnOff
        {
            get
            {
                return ConfigManager.AUTOREFRESH_ONOFF_STATUS;
            }
        }

        /// <summary>
        /// To get the timer time from web.config file
        /// </summary>
        public static int IndexTimerInterval
        {
            get
            {
                return ConfigManager.INDEXSUBSCRIPTION_TIMER_VALUE;
            }
        }

        /// <summary>
        /// To get the timer time from web.config file
        /// </summary>
        public static int KeepAliveTimerInterval
        {
            get
            {
                return ConfigManager.KEEPALIVE_TIMER_VALUE;
            }
        }

        /// <summary>
        /// To get the lock console timeout from web.config file
        /// </summary>
        public static int ConsoleLockTimeOut
        {
            get
            {
                return ConfigManager.CONSOLELOCK_TIMEOUT_VALUE;
            }
        }

        /// <summary>
        /// To get the swf file path
        /// </summary>
        public static string SWFPath
        {
            get
            {
                return ConfigManager.SWF_FOLDER_PATH;
            }
        }

        /// <summary>
        /// To get the SOR allowed status
        /// </summary>
        public static string SORAllowed
        {
            get
            {
                return ConfigManager.CONST_SOR_ALLOWED;
            }
        }
        /// <summary>
        /// To get the alert allowed status
        /// </summary>
        public static string AlertAllowed
        {
            get
            {
                return ConfigManager.CONST_ALERT_ALLOWED;
            }
        }

        /// <summary>
        /// To get the OC Broadcast Policy IPAddress of the logged in user
        /// </summary>
        public static string BroadCastPolicyIPAddress
        {
            get
            {
                return SessionManager.GetLoggedinUser.UserInfo.OCBcastPolicyIPAddress;
            }
        }

        /// <summary>
        /// To get the OC Broadcast Policy Port of the logged in user
        /// </summary>
        public static int BroadCastPolicyPort
        {
            get
            {
                // Same conversion as OCInteractivePort, applied to the broadcast policy port.
                return Convert.ToInt32(SessionManager.GetLoggedinUser.UserInfo.OCBcastPolicyPort);
            }
        }

        /// <summary>
        /// To find whether the logged in user is inactive
        /// </summary>
        public bool IsInactiveUser
        {
            get
            {
                // Delegates to the logged-in user's own IsInactiveUser check; same precondition as
                // LoginMode.
                return SessionManager.GetLoggedinUser.IsInactiveUser();
            }
        }

        /// <summary>
        /// Online-message mode held on the logged-in user; needs a user in session like the other
        /// user-backed properties.
        /// </summary>
        public int UserOnlineMsgMode
        {
            get
            {
                return SessionManager.GetLoggedinUser.UserOnlineMsgMode;
            }
        }

        #region Pre Init and Init Events

        /// <summary>
        /// Empty and virtual, so derived pages can override it; when AutoEventWireup is on, the
        /// name Page_PreInit binds it to the PreInit event.
        /// </summary>
        protected virtual void Page_PreInit(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Checks the license and start up state, validates the session and switches off the page caching
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            
            // Asks Internet Explorer to render in IE7 emulation mode; other browsers ignore this
            // header.
            Response.AddHeader("X-UA-Compatible", "IE=EmulateIE7");
            // Binds view state to this session's ID, so view state posted back under a different
            // session fails validation.
            ViewStateUserKey = Session.SessionID;
            // Logs only whether a session ID exists, never the ID itself.
            ErrorLog.WriteLog("BasePage", " OnInit", " SessionID available: " + !string.IsNullOrEmpty(Session.SessionID));
            bool bInvalidSession = false;
            // Repeats the checks that InitializeCulture already made. Server.Transfer ends the
            // current request by raising ThreadAbortException, so nothing below runs after a
            // transfer to the error page with type L or A.
            if (GenericMethods.LicenseFlag == 1)
            {
                Server.Transfer("~/ApplicationError.aspx?Type=L");
            }
            else if (GenericMethods.StartUpFlag == 1)
            {
                Server.Transfer("~/ApplicationError.aspx?Type=A");
            }
            // Mobile devices get the session timeout configured for the mobile site, which applies
            // to this session from now on.
            if (Utility.IsMobileDevice())
            {
                Session.Timeout = ConfigManager.MOBILESITE_SESSION_TIMEOUT;
            }
            // Validation runs only for pages with a server form, because ValidateSession and the
            // view-state handlers key on Form.ID; a page without a form is treated as having a
            // valid session.
            if (this.Page.Form != null)
            {
                ErrorLog.WriteLog("BasePage", " ValidateSession ", " Start ");
                bInvalidSession = ValidateSession(this.Page);
            }

            // Marks the response as uncacheable in several ways together: no-cache, no-store, an
            // absolute expiry one day in the past, and Expires set to 0. Browsers and proxies
            // therefore request the page again instead of showing a stored copy.
            this.Page.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            this.Page.Response.Cache.SetNoStore();
            this.Page.Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1d);
            this.Page.Response.Expires = 0;
            Response.CacheControl = "no-cache";

            // Tablet devices go to the tablet expiry page with SessionExpired=2, and all other
            // devices to the standard page with SessionExpired=1; either transfer ends the
            // request.
            if (bInvalidSession)
            {
                if (Utility.IsTabletDevice())
                {
                    ErrorLog.WriteLog("BasePage:Tablet", "ONInit", "Session Expires");
                    Server.Transfer("~/Tablet/SessionExpireTablet.aspx?SessionExpired=2");
                }
                else
                {
                    ErrorLog.WriteLog("BasePage", "ONInit", "Session Expires");
                    Server.Transfer("~/SessionExpire.aspx?SessionExpired=1");
                }
            }
            // When the configured analytics script is non-empty, it passes through
            // GenericMethods.AESEncodeDecode and is registered once per page type under the key
            // AnalyticsScript. This RegisterClientScriptBlock overload adds no script tags, so the
            // resulting text must carry its own.
            string strScript = ConfigManager.GOOGLEANALYTIC_SCRIPT;
            if (strScript != string.Empty)
            {
                strScript = GenericMethods.AESEncodeDecode(strScript, 'D', "<GA_SCRIPT_KEY>");
                Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "AnalyticsScript", strScript);
            }
        }

        /// <summary>
        /// To Save the Viewstate to Server Level
        /// </summary>
        /// <param name="viewState"></param>
        protected override void SavePageStateToPersistenceMedium(object viewState)
        {
            // The view-state type cached per form ID decides persistence. Type 1 keeps the
            // standard page-state storage, while any other value saves nothing for that form.
            // LoadPageStateFromPersistenceMedium must apply the same rule.
            int iViewStateType = 1;
            iViewStateType = NetNetFormManager.GetViewStateTypeFromCache(this.Page.Form.ID);
            if (iViewStateType == 1)
            {
                base.SavePageStateToPersistenceMedium(viewState);
            }
        }

        /// <summary>
        /// To load the ViewState from Server Level
        /// </summary>
        /// <returns></returns>
        protected override object LoadPageStateFromPersistenceMedium()
        {
            // Mirrors the save rule: for a form whose type is not 1, nothing was saved, so null is
            // returned and controls start from their declared state on postback.
            int iViewStateType = 1;
            iViewStateType = NetNetFormManager.GetViewStateTypeFromCache(this.Page.Form.ID);
            if (iViewStateType == 1)
            {
                return base.LoadPageStateFromPersistenceMedium();
            }
            else
            {
                return null;
            }
        }

        #endregion

        #region Session and Form Attributes

        /// <summary>
        /// To validate the user session
        /// </summary>
        /// <returns></returns>
        private bool ValidateSession(Page objPage)
        {
            // The result is true when the session must be treated as expired, which makes OnInit
            // transfer to an expiry page; false lets the page run. As a side effect, the method
            // sets Session["Product"] from the query string.
            bool bInvalidSession = false;
            User objUser = null;
            try
            {
                int iSessionType = 0;
                // Starts from the session type cached for this form ID. The checks below can raise
                // it to VALIDATE_SESSION_DIET_YES, which skips every check in the switch.
                iSessionType = NetNetFormManager.GetSessionTypeFromCache(objPage.Form.ID);
                // These four forms skip validation whenever any query string is present. For
                // example, frmFundsView?x=1 gets VALIDATE_SESSION_DIET_YES whatever its cached
                // type is.
                if (objPage.Form.ID == "frmFundsView" || objPage.Form.ID == "frmUserPreferences" || objPage.Form.ID == "frmFundsViewAdv" || objPage.Form.ID == "frmConsolidatedNetPosition")
                {
                    if (Request.QueryString.Count > 0)
                        iSessionType = (Int32)SessionType.VALIDATE_SESSION_DIET_YES;
                }

                // A param value marks a compressed DIET hand-off and forces the product to DIET.
                // Otherwise a Product parameter, if present, replaces the session product, with
                // CNT in any casing mapped to DIET and any casing of ribbon normalised to RIBBON;
                // for example, ?Product=cnt stores DIET.
                if (Request.QueryString["param"] != null)
                {
                    Session["Product"] = "DIET";
                }
                else
                {
                    if (Request.QueryString["Product"] != null)
                    {
                        Session["Product"] = Convert.ToString(Request.QueryString["Product"]);
                        if (Convert.ToString(Session["Product"]).ToUpper() == "CNT")
                        {
                            Session["Product"] = "DIET";
                        }
                        if (Convert.ToString(Session["Product"]).ToUpper() == "RIBBON")
                        {
                            Session["Product"] = "RIBBON";
                        }
                    }
                }
                ErrorLog.WriteLog("BasePage", " ValidateSession ", " Session id available: " + !string.IsNullOrEmpty(Session.SessionID));
                // Stays true unless a listed product's hand-off fails. A DIET request whose
                // product is not in SSO_PRODUCT_LIST therefore still skips validation below.
                bool bHandOffTaken = true;
                // For a product found in SSO_PRODUCT_LIST, the hand-off builds the session. Only a
                // successful hand-off skips validation; a failed one leaves the cached session
                // type in force.
                if (GenericConfigManager.SSO_PRODUCT_LIST.ContainsKey(Convert.ToString(Session["Product"]).ToUpper()))
                {
                    bHandOffTaken = CreateDietSessions(objPage);
                    if (bHandOffTaken)
                        iSessionType = (Int32)SessionType.VALIDATE_SESSION_DIET_YES;
                }
                // CreateSSOSessions returns nothing and logs its own exceptions, so product SSO
                // skips validation whatever happens inside it.
                if (Convert.ToString(Session["Product"]).ToUpper() == "SSO")
                {
                    CreateSSOSessions(objPage);
                    iSessionType = (Int32)SessionType.VALIDATE_SESSION_DIET_YES;
                }
                if (Convert.ToString(Session["Product"]).ToUpper() == "DIET" && bHandOffTaken)
                {
                    iSessionType = (Int32)SessionType.VALIDATE_SESSION_DIET_YES;
                }
                ErrorLog.WriteLog("BasePage", " ValidateSession ", " iSessionType " + iSessionType);
                switch (iSessionType)
                {
                    // With no user in session, the page counts as valid. An ODIN login is checked
                    // by NetNetSession.ValidateSession and, when valid on a non-mobile device,
                    // gets the client scripts. Other users get the same check except on the login,
                    // change-password and forgot-password forms, and never get the scripts.
                    case (int)SessionType.VALIDATE_SESSION_NO:
                        {
                            objUser = SessionManager.GetLoggedinUser;
                            if (objUser == null)
                            {
                                bInvalidSession = false;
                                ErrorLog.WriteLog("BasePage", " ValidateSession ", " objUser is null ");
                            }
                            else if (objUser.LoginThroughOdin)
                            {
                                Tuple<bool, int> objResult = NetNetSession.ValidateSession(SessionManager.GetLoggedinUser, true);
                                // Item1 is the validity flag, inverted into this method's invalid
                                // result; Item2 is an expiry code stored on the user object.
                                bInvalidSession = !objResult.Item1;
                                objUser.SessionExpiryCode = objResult.Item2;
                                if (!bInvalidSession && !Utility.IsMobileDevice())
                                {
                                    AddFormAttributes(objPage);
                                }
                            }
                            else if (objPage.Form.ID != "frmLogin" && objPage.Form.ID != "frmChangePassword" && objPage.Form.ID != "frmForgotPwd" && SessionManager.GetLoggedinUser != null)
                            {
                                objUser = SessionManager.GetLoggedinUser;
                                Tuple<bool, int> objResult = NetNetSession.ValidateSession(SessionManager.GetLoggedinUser, true);
                                bInvalidSession = !objResult.Item1;
                                objUser.SessionExpiryCode = objResult.Item2;
                            }
                            break;
                        }
                    // Non-mobile devices must have a logged-in user, and none means expired;
                    // mobile devices skip this check and are always treated as valid.
                    case (int)SessionType.VALIDATE_SESSION_YES:
                        {
                            if (!Utility.IsMobileDevice())
                            {
                                objUser = SessionManager.GetLoggedinUser;
                                if (objUser != null)
                                {
                                    AddFormAttributes(objPage);
                                }
                                else
                                {
                                    bInvalidSession = true;
                                }
                            }
                            break;
                        }
                    // DIET hand-off type: no check is made here, because the hand-off methods
                    // above have already filled the session.
                    case (int)SessionType.VALIDATE_SESSION_DIET_YES:
                        {
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                // Any exception during validation is logged and treated as an expired session, so
                // the caller transfers to the expiry page.
                bInvalidSession = true;
                ErrorLog.WriteLog("BasePage.cs", "ValidateSession", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            return bInvalidSession;
        }

        /// <summary>
        /// Logs the keys of the query string, never their values.
        /// </summary>
        private void WriteDIETLogs(Page objPage, string strLogNumber)
        {
            LORVETRO.GenericBL.ErrorLog.WriteLog("MainBasePage.cs", "WriteDIETLogs",
                   "LogNumber = " + strLogNumber + ", " +
                   "QueryString = " + string.Join(",", Request.QueryString.AllKeys));
        }

        private void WriteSSOLogs(Page objPage, string strLogNumber)
        {
            ErrorLog.WriteLog("MainBasePage.cs", "WriteSSOLogs",
                   "LogNumber = " + strLogNumber + ", QueryString = " + string.Join(",", Request.QueryString.AllKeys));
        }
        /// <summary>
        /// Records the identity entries left in session after a hand-off; a missing entry appears
        /// as an empty string through Convert.ToString.
        /// </summary>
        private void WriteSessionLogs(Page objPage, string strLogNumber)
        {
            ErrorLog.WriteLog("MainBasePage.cs", "WriteSessionLogs",
                   "LogNumber = " + strLogNumber + ", " +
                   "Product = " + Convert.ToString(Session["Product"]) + ", " +
                   "UserId = " + Convert.ToString(Session["UserID"]) + ", " +
                   "UserCode = " + Convert.ToString(Session["UserCode"]) + ", " +
                   "GroupId = " + Convert.ToString(Session["GroupId"]) + ", " +
                   "DealerCode = " + Convert.ToString(Session["DealerCode"]) + ", " +
                   "GroupCode = " + Convert.ToString(Session["GroupCode"]) + ", " +
                   "ManagerId = " + Convert.ToString(Session["ManagerId"]));
        }

        /// <summary>
        /// To register the client scripts and event handlers for the page.
        /// </summary>
        /// <param name="objPage"></param>
        private void AddFormAttributes(Page objPage)
        {
            // Registered before the handler assignments that follow; blocks are emitted in
            // registration order, so the script include comes ahead of the lines that reference
            // its functions. Each key registers at most once per type.
            objPage.ClientScript.RegisterClientScriptBlock(this.GetType(), "js", "<script src='" + JSFolder + "Global.js'></script>");
            objPage.ClientScript.RegisterClientScriptBlock(GetType(), "ContextMenu", "document.oncontextmenu=DisableRightClick;", true);
            objPage.ClientScript.RegisterClientScriptBlock(GetType(), "HelpMenu", "document.onhelp=ReturnFalse;", true);
            // The master form does not get the keypress handler.
            if (objPage.Form.ID != "frmNetNetMaster")
            {
                objPage.ClientScript.RegisterClientScriptBlock(GetType(), "KeyPress", "document.onkeypress=OnKeyPressClosePopup;", true);
            }
            // With console lock on, only ODIN logins get the lock-aware keydown handler,
            // mouse-move session update and mousedown handler, and other users get no keydown or
            // mousedown handler at all. With it off, every user gets the plain OnKeyDown handler.
            // frmMarketWatch never gets the mousedown handler.
            if (ConfigManager.CONSOLE_LOCK_FLAG)
            {
                if (SessionManager.GetLoggedinUser.LoginThroughOdin)
                {
                    objPage.ClientScript.RegisterClientScriptBlock(GetType(), "KeyDown", "document.onkeydown=OnKeyDownWithConsoleLock;", true);
                    objPage.ClientScript.RegisterClientScriptBlock(GetType(), "Mousemove", "document.onmousemove=UpdateSession;", true);
                    if (objPage.Form.ID != "frmMarketWatch")
                    {
                        objPage.ClientScript.RegisterClientScriptBlock(GetType(), "Mousedown", "document.onmousedown=RemoveRightClick;", true);
                    }
                }
            }
            else
            {
                objPage.ClientScript.RegisterClientScriptBlock(GetType(), "KeyDown", "document.onkeydown=OnKeyDown;", true);
                if (objPage.Form.ID != "frmMarketWatch")
                {
                    objPage.ClientScript.RegisterClientScriptBlock(GetType(), "Mousedown", "document.onmousedown=RemoveRightClick;", true);
                }
            }
        }

        /// <summary>Fills the session from a DIET or single sign-on hand-off; false when the hand-off signs no one on.</summary>
        private bool CreateDietSessions(Page objPage)
        {
            // Handles two hand-off forms. One is a param value holding compressed data that names
            // a DIET session, resolved through User.GetUserDetailsDiet. The other is plain
            // query-string fields: UserID, UserCode, GroupId, Key, OCTokenID, DealerCode,
            // GroupCode and ManagerId. The param path always stores a User as NetNetUser, while
            // the plain path stores one only for listed products and, when the user changes, for
            // SSO.
            try
            {
                string strUserId = string.Empty;
                string strGroupId = string.Empty;
                string strDealerCode = string.Empty;
                string strGroupCode = string.Empty;
                string strProduct = string.Empty;
                DataTable dtUserDetails = null;
                string strParam = "";
                string strChkSessionId = "";
                WriteDIETLogs(objPage, "1");
                dtUserDetails = new DataTable();
                if (Request.QueryString["param"] == null)
                {
                    // UserID is taken from the query string; the test below decides whether it may
                    // be used.
                    strUserId = Convert.ToString(Request.QueryString["UserID"]);
                    // a hand-off that changes the session's user names him with his WEBADMIN session (Key)
                    if ((Session["UserID"] == null || Request.QueryString["UserID"] != null && Convert.ToString(Session["UserID"]) != strUserId)
                        && !new iNetNetAUTH.ClsNetNetUtility(GenericConfigManager.WEBADMIN_CONN_STRING).IsValidWebAdminSession(strUserId, Convert.ToString(Request.QueryString["Key"])))
                    {
                        // The rejection happens before any session entry is written, so a refused
                        // hand-off leaves the old session unchanged. For example, session user A
                        // with query UserID=B and a Key that IsValidWebAdminSession refuses
                        // returns false, while a request with no UserID at all passes this test.
                        return false;
                    }
                }
                else
                {
                    string strUncompressedParam = "";
                    strParam = Convert.ToString(Request.QueryString["param"]);
                    // param is decompressed with jZlib and its trailing NUL characters are
                    // trimmed, giving the session ID that GetUserDetailsDiet looks up. The first
                    // row's sUserId becomes the user. An empty result table makes Rows[0] throw,
                    // which the catch turns into false.
                    strUncompressedParam = jZlib.UnCompressDataJZLib(strParam);
                    strChkSessionId = strUncompressedParam.TrimEnd('\x00');
                    dtUserDetails = LORVETRO.TradingBL.User.GetUserDetailsDiet(strChkSessionId);
                    strUserId = dtUserDetails.Rows[0]["sUserId"].ToString();
                }
                // If the session already holds a different user, supplied values overwrite the
                // session. Otherwise, when there is no user yet or the same one, plain hand-off
                // values only fill entries that are still null, and a param hand-off rewrites all
                // entries from the user record.
                if (Session["UserID"] != null && Convert.ToString(Session["UserID"]) != strUserId)
                {
                    if (Request.QueryString["param"] == null)
                    {
                        if (Request.QueryString["UserID"] != null)
                        {
                            // Each entry is overwritten only when its parameter is present; an
                            // absent parameter leaves the value already in session.
                            Session["UserID"] = Convert.ToString(Request.QueryString["UserID"]);
                        }
                        strUserId = Convert.ToString(Session["UserID"]);

                        if (Request.QueryString["UserCode"] != null)
                        {
                            Session["UserCode"] = Convert.ToString(Request.QueryString["UserCode"]);
                        }
                        if (Request.QueryString["GroupId"] != null)
                        {
                            Session["GroupId"] = Convert.ToString(Request.QueryString["GroupId"]);
                        }
                        strGroupId = Convert.ToString(Session["GroupId"]);
                        if (Request.QueryString["Key"] != null)
                        {
                            Session["SessionID"] = Convert.ToString(Request.QueryString["Key"]);
                        }
                        if (Request.QueryString["OCTokenID"] != null)
                        {
                            Session["OCSessionId"] = Convert.ToString(Request.QueryString["OCTokenID"]);
                        }
                        if (Request.QueryString["DealerCode"] != null)
                        {
                            Session["DealerCode"] = Convert.ToString(Request.QueryString["DealerCode"]);
                        }
                        strDealerCode = Convert.ToString(Session["DealerCode"]);

                        if (Request.QueryString["GroupCode"] != null)
                        {
                            Session["GroupCode"] = Convert.ToString(Request.QueryString["GroupCode"]);
                        }
                        strGroupCode = Convert.ToString(Session["GroupCode"]);

                        if (Request.QueryString["ManagerId"] != null)
                        {
                            Session["ManagerId"] = Convert.ToString(Request.QueryString["ManagerId"]);
                        }
                        strProduct = Convert.ToString(Session["Product"]);

                        // Listed products and SSO both store a fresh User built from the collected
                        // IDs; for any other product, no user object is replaced here.
                        if (GenericConfigManager.SSO_PRODUCT_LIST.ContainsKey(strProduct.ToUpper()))
                        {
                            User objDietUser = new User(strUserId, strGroupId, strDealerCode, strGroupCode, "", "", false);
                            SessionManager.AddSession("NetNetUser", objDietUser);
                        }
                        if (strProduct.ToUpper() == "SSO")
                        {
                            User objSSOUser = new User(strUserId, strGroupId, strDealerCode, strGroupCode, "", "", false);
                            SessionManager.AddSession("NetNetUser", objSSOUser);
                        }
                    }
                    else
                    {
                        // The group comes from the looked-up row. The first User is built only to
                        // read UserCode, OCToken, GroupCode and UserInfo.PGOMIP into session, and
                        // a second User built from those values is the one stored.
                        strGroupId = dtUserDetails.Rows[0]["sGroupID"].ToString().Trim();
                        Session["UserID"] = strUserId;
                        User objDietUser = new User(strUserId, strGroupId, false, true, "", "");
                        Session["UserID"] = strUserId;
                        Session["GroupId"] = strGroupId;
                        strDealerCode = objDietUser.UserCode;
                        Session["UserCode"] = strDealerCode;
                        Session["SessionID"] = strParam;
                        Session["OCSessionId"] = objDietUser.OCToken;
                        Session["DealerCode"] = objDietUser.UserCode;
                        strDealerCode = objDietUser.UserCode;
                        Session["GroupCode"] = objDietUser.GroupCode;
                        strGroupCode = objDietUser.GroupCode;
                        // Category is set to the string "4" on every param hand-off; the plain
                        // path sets it only when it is missing.
                        Session["Category"] = "4";
                        Session["ChkSessionId"] = strChkSessionId;
                        // Replaces the raw param stored a few lines above, so SessionID ends up as
                        // the decompressed session ID.
                        Session["SessionID"] = strChkSessionId;
                        strProduct = Session["Product"].ToString();

                        Session["ManagerId"] = objDietUser.UserInfo.PGOMIP;
                        objDietUser = new User(strUserId, strGroupId, strDealerCode, strGroupCode, "", "", false);
                        SessionManager.AddSession("NetNetUser", objDietUser);

                    }
                }
                else
                {
                    if (Request.QueryString["param"] == null)
                    {
                        // Plain hand-off for the same user or none: each entry comes from the
                        // query string only when the session lacks it. For example, a first
                        // request with UserCode=X followed by one with UserCode=Y keeps X.
                        if (Session["UserID"] == null)
                        {
                            Session["UserID"] = Convert.ToString(Request.QueryString["UserID"]);
                        }
                        strUserId = Convert.ToString(Session["UserID"]);
                        if (Session["UserCode"] == null)
                        {
                            Session["UserCode"] = Convert.ToString(Request.QueryString["UserCode"]);
                        }
                        if (Session["GroupId"] == null)
                        {
                            Session["GroupId"] = Convert.ToString(Request.QueryString["GroupId"]);
                        }
                        strGroupId = Convert.ToString(Session["GroupId"]);
                        strProduct = Convert.ToString(Session["Product"]);
                        if (Session["SessionID"] == null)
                        {
                            Session["SessionID"] = Convert.ToString(Request.QueryString["Key"]);
                        }
                        if (Session["OCSessionId"] == null)
                        {
                            Session["OCSessionId"] = Convert.ToString(Request.QueryString["OCTokenID"]);
                        }
                        if (Session["DealerCode"] == null)
                        {
                            Session["DealerCode"] = Convert.ToString(Request.QueryString["DealerCode"]);
                        }
                        strDealerCode = Convert.ToString(Session["DealerCode"]);
                        if (Session["GroupCode"] == null)
                        {
                            Session["GroupCode"] = Convert.ToString(Request.QueryString["GroupCode"]);
                        }
                        strGroupCode = Convert.ToString(Session["GroupCode"]);
                        if (Session["ManagerId"] == null)
                        {
                            Session["ManagerId"] = Convert.ToString(Request.QueryString["ManagerId"]);
                        }

                        if (Session["Category"] == null)
                        {
                            Session["Category"] = "4";
                        }
                        // With no session ID supplied by a hand-off, the ASP.NET session's own ID
                        // is recorded as ChkSessionId.
                        if (Session["ChkSessionId"] == null)
                        {
                            Session["ChkSessionId"] = Session.SessionID;
                        }
                        if (GenericConfigManager.SSO_PRODUCT_LIST.ContainsKey(strProduct.ToUpper()))
                        {

                            User objDietUser = new User(strUserId, strGroupId, strDealerCode, strGroupCode, "", "", false);
                            SessionManager.AddSession("NetNetUser", objDietUser);
                        }
                    }
                    else
                    {
                        strGroupId = dtUserDetails.Rows[0]["sGroupID"].ToString().Trim();
                        Session["UserID"] = strUserId;
                        User objDietUser = new User(strUserId, strGroupId, false, true, "", "");
                        Session["UserID"] = strUserId;
                        Session["GroupId"] = strGroupId;
                        strDealerCode = objDietUser.UserCode;
                        Session["UserCode"] = strDealerCode;
                        Session["SessionID"] = strParam;
                        Session["OCSessionId"] = objDietUser.OCToken;
                        Session["DealerCode"] = objDietUser.UserCode;
                        strDealerCode = objDietUser.UserCode;
                        Session["GroupCode"] = objDietUser.GroupCode;
                        strGroupCode = objDietUser.GroupCode;
                        Session["Category"] = "4";
                        Session["ChkSessionId"] = strChkSessionId;
                        Session["SessionID"] = strChkSessionId;
                        Session["ManagerId"] = objDietUser.UserInfo.PGOMIP;
                        strProduct = "DIET";
                        Session["Product"] = strProduct;
                        objDietUser = new User(strUserId, strGroupId, strDealerCode, strGroupCode, "", "", false);
                        SessionManager.AddSession("NetNetUser", objDietUser);
                    }
                }
                // Logs the resulting session entries before reporting success.
                WriteSessionLogs(objPage, "1");
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, such as an empty lookup or a failing call, is logged and reported
                // as false, which makes ValidateSession keep the cached session type.
                ErrorLog.WriteLog("BasePage.cs", "FormDietSessions", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
                return false;
            }
        }

        /// <summary>
        /// Builds the session for product SSO from the UserId and GroupId already in session. A
        /// first User supplies codes, token and PGOMIP for the session entries, and a second User
        /// built from those codes is stored as NetNetUser. If either entry is missing, ToString on
        /// null throws before anything is written, and the catch only logs it.
        /// </summary>
        private void CreateSSOSessions(Page objPage)
        {
            try
            {
                string strUserId = string.Empty;
                string strGroupId = string.Empty;
                string strDealerCode = string.Empty;
                string strGroupCode = string.Empty;
                string strProduct = string.Empty;
                WriteSSOLogs(objPage, "1");
                strUserId = Session["UserId"].ToString();
                strGroupId = Session["GroupId"].ToString();
                User objSSOUser = new User(strUserId, strGroupId, false, true, "", "");
                Session["UserID"] = strUserId;
                Session["GroupId"] = strGroupId;
                strDealerCode = objSSOUser.UserCode;
                Session["UserCode"] = strDealerCode;
                Session["OCSessionId"] = objSSOUser.OCToken;
                Session["DealerCode"] = objSSOUser.UserCode;
                strDealerCode = objSSOUser.UserCode;
                Session["GroupCode"] = objSSOUser.GroupCode;
                strGroupCode = objSSOUser.GroupCode;
                Session["ManagerId"] = objSSOUser.UserInfo.PGOMIP;
                // The product is rewritten as SSO, the value ValidateSession tested before calling
                // this method.
                strProduct = "SSO";
                Session["Product"] = strProduct;
                objSSOUser = new User(strUserId, strGroupId, strDealerCode, strGroupCode, "", "", false);
                SessionManager.AddSession("NetNetUser", objSSOUser);

                WriteSessionLogs(objPage, "1");

            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog("BasePage.cs", "CreateSSOSessions", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }
        #endregion

        #region Language Selection
        /// <summary>
        /// To Set the Language
        /// </summary>
        protected override void InitializeCulture()
        {

            // Same checks as OnInit, made here because InitializeCulture runs earlier in the
            // lifecycle; a transfer stops the request before the dictionary is loaded.
            if (GenericMethods.LicenseFlag == 1)
            {
                Server.Transfer("~/ApplicationError.aspx?Type=L");
            }
            else if (GenericMethods.StartUpFlag == 1)
            {
                Server.Transfer("~/ApplicationError.aspx?Type=A");
            }

            DataView dvDictionary = null;

            // When ResourceManager.ValidateTime returns true, the cached dictionary is removed and
            // then read again through GetDictionaryFromCache; either way the view wraps the table
            // that call returns.
            if (ResourceManager.ValidateTime())
            {
                CacheManager.RemoveCacheObject("Dictionary");
                dvDictionary = new DataView(CacheManager.GetDictionaryFromCache());
            }
            else
            {
                dvDictionary = new DataView(CacheManager.GetDictionaryFromCache());
            }

            string postBackElementId = string.Empty;
            // A postback raised by ddlLanguage carries the new culture in that control's posted
            // value; storing it in session makes it take precedence over the cookie below.
            if (Request[PostBackEventTarget] != null)
            {
                postBackElementId = Request[PostBackEventTarget];
                if (postBackElementId.Equals("ddlLanguage"))
                {
                    strLanguage = Request.Form[Request[PostBackEventTarget]].ToString();
                    Session["CULTURE"] = strLanguage;
                }
            }

            // Precedence is the session culture (including one just posted), then the Language
            // cookie, then en-GB. The cookie is copied only when the session has no culture, so a
            // later cookie change is ignored while the session holds one.
            HttpCookie language = HttpRequestManager.getCookie("Language");

            if (Session["CULTURE"] != null)
                strLanguage = Session["CULTURE"].ToString();

            if (language != null && Session["CULTURE"] == null)
            {
                strLanguage = language.Value.ToString();
                Session["CULTURE"] = strLanguage;
            }
            if (language == null && Session["CULTURE"] == null)
            {
                strLanguage = "en-GB";
                Session["CULTURE"] = strLanguage;
            }

            // By this point Session["CULTURE"] is always set by one of the three steps above, so
            // this test and the next one pass.
            if ((Session["CULTURE"] != null || language != null))
            {
                // Single quotes in the language value are doubled so it stays inside the RowFilter
                // string literal; the rows for that culture are copied to a table and passed to
                // ResourceManager.UpdateDictionary.
                dvDictionary.RowFilter = "sCulture = '" + strLanguage.Replace("'", "''") + "'";
                DataTable dtDictionary = dvDictionary.ToTable();
                ResourceManager.UpdateDictionary(dtDictionary, strLanguage);
            }

            if ((Session["CULTURE"] != null || language != null))
            {
                // Only en-GB and hi-IN are recognised; any other value, for example fr-FR from a
                // cookie, runs as en-GB, while strLanguage and the dictionary filter keep fr-FR.
                switch (strLanguage)
                {
                    case "en-GB":
                        SetCulture("en-GB", "en-GB");
                        break;
                    case "hi-IN":
                        SetCulture("hi-IN", "hi-IN");
                        break;
                    default:
                        SetCulture("en-GB", "en-GB");
                        break;
                }
            }
            // SetCulture has just stored both cultures, so this applies the same values again from
            // session.
            if (Session["MyUICulture"] != null && Session["MyCulture"] != null)
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = (System.Globalization.CultureInfo)
                    Session["MyUICulture"];
                System.Threading.Thread.CurrentThread.CurrentCulture = (System.Globalization.CultureInfo)
                    Session["MyCulture"];
            }

            base.InitializeCulture();
        }

        /// <summary>
        /// To Set the Language
        /// </summary>
        /// <param name="name"></param>
        /// <param name="locale"></param>
        protected void SetCulture(string name, string locale)
        {
            // name sets the UI culture used for resource lookup, and locale the culture used for
            // formatting; both are kept in session for later requests.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(name);
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(locale);
            Session["MyUICulture"] = System.Threading.Thread.CurrentThread.CurrentUICulture;
            Session["MyCulture"] = System.Threading.Thread.CurrentThread.CurrentCulture;

        }

        #endregion

        #region Error Handling

        /// <summary>
        /// To show the message in modal popup
        /// </summary>
        /// <param name="strErrorMessage"></param>
        /// <param name="statusPage"></param>
        /// <param name="statusType"></param>
        public static void ShowCustomizedErrorMessage(String strErrorMessage, Page statusPage, Type statusType)
        {
            try
            {
                // The message is JavaScript-string-encoded before being placed inside the single
                // quotes of the showCustomizedModalPopup call, so quotes and line breaks in it
                // stay inside the literal. Registering through ScriptManager also works during
                // partial postbacks, and the key Error allows one such block per type.
                ScriptManager.RegisterClientScriptBlock(statusPage, statusType, "Error", "showCustomizedModalPopup('NetNetAdmin', '" + HttpUtility.JavaScriptStringEncode(strErrorMessage) + "', window, false)", true);
            }
            catch (Exception ex)
            {
                ErrorLog.WriteLog(statusPage.Page.ToString(), "ShowCustomizedErrorMessage", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
        }
        /// <summary>
        /// To display the message
        /// </summary>
        /// <param name="strMessage"></param>
        /// <param name="bSuccess"></param>
        /// <param name="objLabel"></param>
        public static void DisplayMessage(string strMessage, bool bSuccess, Label objLabel)
        {
            string strCssClass;
            // Success gives the label the classes txtbd tcB, and failure gives txtbd tcR; the text
            // is set either way.
            if (bSuccess)
            {
                strCssClass = "txtbd tcB";
            }
            else
            {
                strCssClass = "txtbd tcR";
            }
            objLabel.CssClass = strCssClass;
            objLabel.Text = strMessage;
        }
        #endregion


    }
}
