/*
 * Sets up each page that derives from BasePage: it fixes the session identity, product and culture
 * before the page runs, and picks the product-specific CSS and image folders. Page_PreInit fills
 * the session keys UserID, GroupId, Product, SessionID, DealerCode, GroupCode and ManagerId from
 * one of two sources: the plain query string, or user details looked up from an encrypted "param"
 * value. OnInit then uses the Product key to decide whether ValidateSession checks login state,
 * and sends expired sessions to SessionExpire.aspx. InitializeCulture loads the culture-filtered
 * dictionary and sets the thread cultures, with SetCulture storing them in the session so later
 * requests can reuse them.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.Configuration;
using System.Data;
using System.Threading;
using System.Globalization;
using System.Web.Caching;


namespace LORVETRO.DP 
{      
    //<summary> 
    // clsBasePage can be used as a base class to maintain Application specific
    // variables and maintains Session values across all pages (when all pages
    // derive from this base class Page)
    //</summary> 
	public class BasePage : System.Web.UI.Page
	{  
        /// <summary>
        /// Per-request copies of the identity values that Page_PreInit resolves from the query
        /// string, the encrypted param or the session; the session keys are what other code reads
        /// afterwards.
        /// </summary>
        private string strUserId = "";
        private string strGroupId = "";
        private string strUserCode = "";
        private string strGroupCode = "";
        private string strProduct = "";
        private string strQueryString = "";
        /// <summary>
        /// Holds the rows looked up from the encrypted param; Page_PreInit reads only Rows[0], and
        /// if no row comes back the exception is caught and logged there.
        /// </summary>
        private DataTable dtUserDetails = new DataTable();
        private string strEncryptedQueryString = "";

        /// <summary>
        /// Maps the session's Product to a CSS folder. The first two names are matched
        /// case-sensitively and the rest after ToUpper, so "diet" gets the DIET folder, while
        /// "netnetsl" falls through to the last branch. A missing Product becomes "" through
        /// Convert.ToString and also reaches the last branch.
        /// </summary>
        public static string CSSFolder
        {
            get
            {
                if ((Convert.ToString(HttpContext.Current.Session["Product"]).Equals("NETNETSL")) || (Convert.ToString(HttpContext.Current.Session["Product"]).Equals("NETNETSLEXE")) || (Convert.ToString( HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT")) || (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT TAB")) || (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT MOBILE")))
                {
                    return LORVETRO.GenericBL.ConfigManager.CSS_SL_FOLDER_PATH;
                }
                else if ((Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("DIET")) || (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("RIBBON")) || (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("CNT")) || (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("TWS")) || (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("ADMIN")))
                {
                    return LORVETRO.GenericBL.ConfigManager.CSS_DIET_FOLDER_PATH;
                }
                else if (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("IWIN"))
                {
                    return LORVETRO.GenericBL.ConfigManager.CSS_IWIN_FOLDER_PATH;
                }
                else if ((Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("APIWEB")) || (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("APIMOBILE")))
                {
                    return LORVETRO.GenericBL.ConfigManager.CSS_API_FOLDER_PATH;
                }
                else
                {
                    // Only the Hindi UI culture gets its own folder; every other culture,
                    // including ones SetCulture never sets, gets the default folder.
                    if (System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() == "hi-IN")
                        return LORVETRO.GenericBL.ConfigManager.CSS_HINDI_FOLDER_PATH;
                    else
                        return LORVETRO.GenericBL.ConfigManager.CSS_NETNET_FOLDER_PATH;
                }
            }
        }

        /// <summary>
        /// Uses the same first product set as CSSFolder with the same mixed case rules; every other
        /// product, or none, gets the default image folder.
        /// </summary>
        public static string IMAGESFolder
        {
            get
            {
                if ((Convert.ToString(HttpContext.Current.Session["Product"]).Equals("NETNETSL")) || (Convert.ToString(HttpContext.Current.Session["Product"]).Equals("NETNETSLEXE")) || (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT")) || (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT TAB")) || (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT MOBILE")))
                    return LORVETRO.GenericBL.ConfigManager.SL_IMAGES_FOLDER_PATH;
                return LORVETRO.GenericBL.ConfigManager.NETNET_IMAGES_FOLDER_PATH;
            }
        }

        protected void Page_PreInit(object sender, EventArgs e)
        {
            try
            {
                // When PMSDeployment is absent, MODE is forced to "Streaming" unless it already
                // holds "WebAdmin", which is kept as is.
                if (Session["PMSDeployment"] == null)
                {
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
                }
                // The query string is logged before any session value changes, with secret values
                // masked by WriteDIETLogs.
                WriteDIETLogs(this.Page, "1");
                // Without "param" the identity comes from plain query values; with it, the user is
                // looked up from the encrypted value and the session is rebuilt from that lookup.
                if (Request.QueryString["param"] == null)
                {
                    strUserId = Convert.ToString(Request.QueryString["UserID"]);
                    // a hand-off that changes the session's user names him with his WEBADMIN session (Key)
                    if ((Session["UserID"] == null || Request.QueryString["UserID"] != null && Convert.ToString(Session["UserID"]) != strUserId)
                        && !new iNetNetAUTH.ClsNetNetUtility(LORVETRO.GenericBL.GenericConfigManager.WEBADMIN_CONN_STRING).IsValidWebAdminSession(strUserId, Convert.ToString(Request.QueryString["Key"])))
                    {
                        // Leaves PreInit with the session unchanged when a new or different user
                        // fails the WEBADMIN check; OnInit and the rest of the page life cycle
                        // still run.
                        return;
                    }
                }
                else
                {
                    strEncryptedQueryString = Convert.ToString(Request.QueryString["param"]);
                    dtUserDetails = LORVETRO.TradingBL.User.GetUserDetailsDiet(strEncryptedQueryString);
                    // The lookup result decides the user; any UserID in the query string is not
                    // used on this path.
                    strUserId = dtUserDetails.Rows[0]["sUserId"].ToString();
                }
                // A stored user that differs from the query's UserID starts a switch. If the query
                // has no UserID, Convert.ToString yields null, so any stored user counts as
                // different.
                if (Session["UserID"] != null && Convert.ToString(Session["UserID"]) != Convert.ToString(Request.QueryString["UserID"]))
                {
                    // On a plain switch, only keys present in the query overwrite the session. For
                    // example, ?UserID=5&Product=DIET replaces UserID and Product and leaves
                    // GroupId and the other keys from the previous user.
                    if (Request.QueryString["param"] == null)
                    {
                        if (Request.QueryString["UserID"] != null)
                        {
                            Session["UserID"] = Convert.ToString(Request.QueryString["UserID"]);
                            strUserId = Convert.ToString(Session["UserID"]);
                        }
                        if (Request.QueryString["UserCode"] != null)
                        {
                            Session["UserCode"] = Convert.ToString(Request.QueryString["UserCode"]);
                        }
                        if (Request.QueryString["GroupId"] != null)
                        {
                            Session["GroupId"] = Convert.ToString(Request.QueryString["GroupId"]);
                            strGroupId = Convert.ToString(Session["GroupId"]);
                        }
                        if (Request.QueryString["Product"] != null)
                        {
                            Session["Product"] = Convert.ToString(Request.QueryString["Product"]);
                            strProduct = Convert.ToString(Session["Product"]);
                        }
                        if (Request.QueryString["Key"] != null)
                        {
                            Session["SessionID"] = Convert.ToString(Request.QueryString["Key"]);
                        }
                        if (Request.QueryString["DealerCode"] != null)
                        {
                            Session["DealerCode"] = Convert.ToString(Request.QueryString["DealerCode"]);
                            strUserCode = Convert.ToString(Session["DealerCode"]);
                        }
                        if (Request.QueryString["GroupCode"] != null)
                        {
                            Session["GroupCode"] = Convert.ToString(Request.QueryString["GroupCode"]);
                            strGroupCode = Convert.ToString(Session["GroupCode"]);
                        }
                        if (Request.QueryString["ManagerId"] != null)
                        {
                            Session["ManagerId"] = Convert.ToString(Request.QueryString["ManagerId"]);
                        }
                    }
                    else
                    {
                        // The encrypted path replaces all identity keys from the User object built
                        // for the looked-up user and group, and stores the encrypted string itself
                        // as SessionID.
                        strGroupId = dtUserDetails.Rows[0]["sGroupID"].ToString();
                        LORVETRO.TradingBL.User objLoginInfo = new LORVETRO.TradingBL.User(strUserId, strGroupId, false, true, "", "");
                        Session["UserID"] = strUserId;
                        Session["GroupId"] = strGroupId;
                        strUserCode = objLoginInfo.UserCode;
                        Session["UserCode"] = strUserCode;
                        strProduct = objLoginInfo.UserProduct;
                        Session["Product"] = strProduct;
                        Session["SessionID"] = strEncryptedQueryString;
                        strUserCode = objLoginInfo.UserCode;
                        Session["DealerCode"] = strUserCode;
                        strGroupCode = objLoginInfo.GroupCode;
                        Session["GroupCode"] = strGroupCode;
                        Session["ManagerId"] = objLoginInfo.UserInfo.PGOMIP;
                        // Product is first taken from the User object and then overwritten, so
                        // this path always leaves Product as "DIET".
                        strProduct = "DIET";
                        Session["Product"] = "DIET";
                    }
                }
                else
                {
                    // With no switch, values already in the session win; query values only fill
                    // keys that are still null, so later requests cannot change them without a
                    // different UserID.
                    if (Request.QueryString["param"] == null)
                    {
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
                        if (Session["Product"] == null)
                        {
                            Session["Product"] = Convert.ToString(Request.QueryString["Product"]);
                        }
                        strProduct = Convert.ToString(Session["Product"]);
                        if (Session["SessionID"] == null)
                        {
                            Session["SessionID"] = Convert.ToString(Request.QueryString["Key"]);
                        }
                        // OCSessionID is only ever filled here, from OCTokenID, and never
                        // overwritten on the switch paths.
                        if (Session["OCSessionID"] == null)
                        {
                            Session["OCSessionID"] = Convert.ToString(Request.QueryString["OCTokenID"]);
                        }
                        if (Session["DealerCode"] == null)
                        {
                            Session["DealerCode"] = Convert.ToString(Request.QueryString["DealerCode"]);
                        }
                        strUserCode = Convert.ToString(Session["DealerCode"]);
                        if (Session["GroupCode"] == null)
                        {
                            Session["GroupCode"] = Convert.ToString(Request.QueryString["GroupCode"]);
                        }
                        strGroupCode = Convert.ToString(Session["GroupCode"]);
                        if (Session["ManagerId"] == null)
                        {
                            Session["ManagerId"] = Convert.ToString(Request.QueryString["ManagerId"]);
                        }
                        // For products listed for single sign-on, a User object is built from the
                        // resolved codes and registered as "NetNetUser". OnInit then skips
                        // ValidateSession for these products.
                        if (LORVETRO.GenericBL.GenericConfigManager.SSO_PRODUCT_LIST.ContainsKey(strProduct.ToUpper()))
                        {
                            LORVETRO.TradingBL.User objUser = new LORVETRO.TradingBL.User(strUserId, strGroupId, strUserCode, strGroupCode, "", "", false);
                            SessionManager.AddSession("NetNetUser", objUser);
                        }
                    }
                    else
                    {
                        // Same rebuild as the encrypted switch path above; again Product ends as
                        // "DIET".
                        strGroupId = dtUserDetails.Rows[0]["sGroupID"].ToString();
                        LORVETRO.TradingBL.User objLoginInfo = new LORVETRO.TradingBL.User(strUserId, strGroupId, false, true, "", "");
                        Session["UserID"] = strUserId;
                        Session["GroupId"] = strGroupId;
                        strUserCode = objLoginInfo.UserCode;
                        Session["UserCode"] = strUserCode;
                        strProduct = objLoginInfo.UserProduct;
                        Session["Product"] = strProduct;
                        Session["SessionID"] = strEncryptedQueryString;
                        strUserCode = objLoginInfo.UserCode;
                        Session["DealerCode"] = strUserCode;
                        strGroupCode = objLoginInfo.GroupCode;
                        Session["GroupCode"] = strGroupCode;
                        Session["ManagerId"] = objLoginInfo.UserInfo.PGOMIP;
                        strProduct = "DIET";
                        Session["Product"] = "DIET";
                    }

                    // Session state is logged only on this non-switch path.
                    WriteSessionLogs(this.Page, "1");
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as an empty lookup table, is logged and swallowed, so the page
                // goes on with whatever session values were already set.
                LogWriter.WriteLog("DPBasePage", "Page_PreInit", ex.ToString());
            }
        }

        private void WriteDIETLogs(System.Web.UI.Page objPage, string strLogNumber)
        {
            // Parses a new collection from the encoded query so masking does not change
            // Request.QueryString itself.
            System.Collections.Specialized.NameValueCollection objQuery = HttpUtility.ParseQueryString(Convert.ToString(Request.QueryString));
            // Key, param and OCTokenID values are replaced by "***" before logging; other values
            // are written as they are.
            foreach (string strSecretKey in new string[] { "Key", "param", "OCTokenID" })
            {
                if (objQuery[strSecretKey] != null)
                    objQuery[strSecretKey] = "***";
            }
            LORVETRO.GenericBL.ErrorLog.WriteLog("DPBasePage.cs", "WriteDIETLogs", "LogNumber = " + strLogNumber + "QueryString = " + Convert.ToString(objQuery));
        }

        private void WriteSessionLogs(System.Web.UI.Page objPage, string strLogNumber)
        {
            // SessionID and OCSessionId are logged only as "***" when set and as empty when not,
            // so the log shows whether they exist without showing them.
            LORVETRO.GenericBL.ErrorLog.WriteLog("DPBasePage.cs", "WriteSessionLogs", "LogNumber = " + strLogNumber + "Product = " + Convert.ToString(Session["Product"]) + "UserId = " + Convert.ToString(Session["UserID"]) + ",UserCode = " + Convert.ToString(Session["UserCode"]) + ",GroupId = " + Convert.ToString(Session["GroupId"]) + ",SessionID = " + (string.IsNullOrEmpty(Convert.ToString(Session["SessionID"])) ? "" : "***") + ",OCSessionId = " + (string.IsNullOrEmpty(Convert.ToString(Session["OCSessionId"])) ? "" : "***") + ",DealerCode = " + Convert.ToString(Session["DealerCode"]) + ",GroupCode = " + Convert.ToString(Session["GroupCode"]) + ",ManagerId = " + Convert.ToString(Session["ManagerId"]));
        }

        protected override void OnInit(EventArgs e)
        {
            try
            {
                try
                {
                    // An HttpException from the base initialization is ignored so that headers,
                    // session checks and analytics still run.
                    base.OnInit(e);
                }
                catch (HttpException ex)
                {

                }

                Response.AddHeader("X-UA-Compatible", "IE=EmulateIE7");
                // NoCache plus SetNoStore stop browsers and proxies from keeping copies of these
                // pages.
                this.Page.Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);
                this.Page.Response.Cache.SetNoStore();
                WriteSessionLogs(this.Page, "2");

                Boolean blnIsRedirect = false;
                // Single sign-on products skip session validation entirely; pages without a server
                // form are not validated either.
                if (!LORVETRO.GenericBL.GenericConfigManager.SSO_PRODUCT_LIST.ContainsKey(Convert.ToString(Session["Product"]).ToUpper()))
                {
                    blnIsRedirect = false;
                    if (this.Page.Form != null)
                        blnIsRedirect = ValidateSession(this.Page);

                    if (blnIsRedirect)
                    {
                        LORVETRO.GenericBL.ErrorLog.WriteLog("DPBasePage", "ONInit", "Session Expires");
                        // ValidateSession returns true for an expired session, which sends the
                        // request to the expiry page with SessionExpired=1.
                        Server.Transfer("~/SessionExpire.aspx?SessionExpired=1");
                    }
                }
               
                //Server side code to validate and render GA
                string strScriptGA = LORVETRO.GenericBL.ConfigManager.GOOGLEANALYTIC_SCRIPT;
                // The analytics script is stored encoded in configuration; an empty setting
                // registers nothing.
                if(strScriptGA != string.Empty)
                    {
                    // Decodes the stored value with mode 'D' and the given key; the result is
                    // emitted once per page under the "AnalyticsScript" key.
                    strScriptGA = LORVETRO.GenericBL.GenericMethods.AESEncodeDecode(strScriptGA, 'D', "GA_SCRIPT_KEY_PLACEHOLDER");
                    this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "AnalyticsScript", strScriptGA);
                }


            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("DPBasePage", "OnInit", ex.Message, "PG");

            }
        }

        /// <summary>
        /// Returns true when the session is to be treated as expired, not when it is valid; the
        /// validation rule comes from the session type cached for the page's form ID.
        /// </summary>
        private bool ValidateSession(System.Web.UI.Page objPage)
        {
            Boolean blnSessionExpired = false;
            LORVETRO.TradingBL.User objLoginInfo = null;

            try
            {

                int intSessionType = 0; //default for all Appnames which is Timed out session and consoleLock
                intSessionType = LORVETRO.TradingBL.NetNetFormManager.GetSessionTypeFromCache(objPage.Form.ID);

                // Single sign-on products are forced to the type that does no check.
                if (LORVETRO.GenericBL.GenericConfigManager.SSO_PRODUCT_LIST.ContainsKey(Convert.ToString(Session["Product"]).ToUpper()))
                {
                    intSessionType = (int)SessionType.WITHOUTODIN;
                }
                // Product is reset to "DIET" after the product check, so the reset affects later
                // requests, not this one.
                if (Request.QueryString["param"] != null)
                {
                    Session["Product"] = "DIET";
                }

                switch (intSessionType)
                {
                    case (int)SessionType.ODINANDSTANDARD: // 0 -> consoleLock and TimeOut

                        // A missing logged-in user means expired. A user that did not log in
                        // through Odin passes without a check and without the client scripts.
                        objLoginInfo = SessionManager.GetLoggedinUser;

                        if (objLoginInfo == null)
                        {
                            blnSessionExpired = true;
                        }
                        else if (objLoginInfo.LoginThroughOdin)
                        {
                            // Item1 says whether the session is still valid and Item2 is an expiry
                            // code, which is stored on the user object for later use.
                            Tuple<bool, int> blResult = TradingBL.NetNetSession.ValidateSession(SessionManager.GetLoggedinUser, true);
                            blnSessionExpired = !blResult.Item1; //consolelock validation happens in ValidateLoginodin Webservice under Respective product
                            objLoginInfo.SessionExpiryCode = blResult.Item2;

                            if (!blnSessionExpired)
                            {
                                // The client-side handlers are added only for valid sessions on
                                // non-mobile devices.
                                if (!Utility.IsMobileDevice())
                                    AddFormAttributes(objPage);
                            }
                        }
                        break;

                    case (int)SessionType.WITHOUTODIN: // No validation at all 
                        break;

                    case (int)SessionType.STANDARD: // 2-> TimeOut Session

                        // On mobile devices this type does no check at all, so a missing user is
                        // not treated as expired there.
                        if (!Utility.IsMobileDevice())
                        {
                            objLoginInfo = SessionManager.GetLoggedinUser;
                            if (objLoginInfo != null)
                            {
                                AddFormAttributes(objPage);
                            }
                            else
                            {
                                blnSessionExpired = true;
                            }
                        }
                        break;

                }


            }
            catch (Exception ex)
            {
                // Any exception counts as expired, so a failed check sends the user to the expiry
                // page rather than letting the page load.
                blnSessionExpired = true;
                LogWriter.WriteLog("DPBasePage", "ValidateSession", ex.Message, "PG");

            }

            return blnSessionExpired;
        }

        private void AddFormAttributes(System.Web.UI.Page objPage)
        {
            try
            {
                // Each block is registered under a fixed key for this type, so a second call on
                // the same page adds nothing new.
                objPage.ClientScript.RegisterClientScriptBlock(this.GetType(), "js", "<script src='" + LORVETRO.GenericBL.ConfigManager.JS_FOLDER_PATH + "Global.js'></script>");
                objPage.ClientScript.RegisterClientScriptBlock(this.GetType(), "ContextMenu", "document.oncontextmenu=DisableRightClick;", true);
                objPage.ClientScript.RegisterClientScriptBlock(this.GetType(), "HelpMenu", "document.onhelp=ReturnFalse;", true);
                // The key-press handler is left off the two named master forms.
                if (objPage.Form.ID != "frmNetNetMaster" && objPage.Form.ID != "frmNetNetAllied")
                    objPage.ClientScript.RegisterClientScriptBlock(this.GetType(), "KeyPress", "document.onkeypress=OnKeyPressClosePopup;", true);

                // With console lock on, a different key-down handler is used and mouse movement
                // calls UpdateSession; otherwise only the plain key-down handler is set.
                if (LORVETRO.GenericBL.ConfigManager.CONSOLE_LOCK_FLAG == true)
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
                LogWriter.WriteLog("DPBasePage", "AddFormAttributes", ex.Message, "PG");

            }
        }

        //<summary> 
        //overriden from <code>System.Web.UI.Page.InitializeCulture</code>
        //to set culture for a Page. can be overridden in derived classes for
        //setting custom cultures for a Page but care should be taken to use the
        //same culture setting for a Session
        //</summary>        
		protected override void InitializeCulture()
		{
			// this logic takes the Language ID (2 character) from QueryString		
			string strCultureCode = string.Empty;
            // strLanguageID is declared but not read anywhere in this method.
            string strLanguageID = string.Empty;
            DataView myView = null;
            // When ValidateTime returns true the cached "Dictionary" is dropped first, so the
            // reload that follows builds it again; otherwise the cached copy is reused.
            if (LORVETRO.GenericBL.ResourceManager.ValidateTime())
            {
                CacheManager.RemoveCacheObject("Dictionary");
                myView = new DataView(CacheManager.GetDictionaryFromCache());
            }
            else
            {
                myView = new DataView(CacheManager.GetDictionaryFromCache());
            }
          
            // Hindi is chosen by ?Language=hi and then stays chosen, because the session already
            // holds "hi-IN" on later requests. The English default is not written to the session.
            if (Request.QueryString["Language"] == "hi" || Convert.ToString(Session["CULTURE"]) == "hi-IN")
            {
                strCultureCode = "hi-IN";
                Session["CULTURE"] = strCultureCode;
            }
            else
            {
                strCultureCode = "en-GB";
            }
           
            if (Session["CULTURE"] != null)
            {
                // Single quotes are doubled so the culture value stays inside the filter's string
                // literal; "hi-IN" gives the filter sCulture = 'hi-IN'.
                myView.RowFilter = "sCulture = '" + Convert.ToString(Session["CULTURE"]).Replace("'", "''") + "'";
                DataTable dtFilterTable = myView.ToTable();
                // Passes the rows for the session culture only to UpdateDictionary; with no
                // culture in the session, the dictionary is not updated.
                LORVETRO.GenericBL.ResourceManager.UpdateDictionary(dtFilterTable, Convert.ToString(Session["CULTURE"]));
            }

            if (Session["CULTURE"] != null)
            {
                // Any culture other than the two listed is treated as en-GB.
                switch (Session["CULTURE"].ToString())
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

            // Re-applies the cultures stored by an earlier SetCulture, which covers requests where
            // CULTURE is null but the cultures were saved before.
            if (Session["MyUICulture"] != null && Session["MyCulture"] != null)
            {
                Thread.CurrentThread.CurrentUICulture = (CultureInfo)Session["MyUICulture"];
                Thread.CurrentThread.CurrentCulture = (CultureInfo)Session["MyCulture"];
            }

			// The base call comes last, after the thread cultures have been set.
			base.InitializeCulture();
		}
    
        //<summary>
        // sets the UI culture and the culture of the current thread and
        // stores both in the Session
        //</summary>
        //<param name="name">name of the UI culture</param>
        //<param name="locale">name of the culture</param>
		protected void SetCulture(string name, string locale)
		{
			// new CultureInfo throws CultureNotFoundException for an unknown name, so callers pass
			// only known culture names.
			Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
            Thread.CurrentThread.CurrentCulture = new CultureInfo(locale);
            // The CultureInfo objects stored here are read back by InitializeCulture on later
            // requests.
            Session["MyUICulture"] = Thread.CurrentThread.CurrentUICulture;
            Session["MyCulture"] = Thread.CurrentThread.CurrentCulture;
		}
   } 
}
