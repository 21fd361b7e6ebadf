/*
 * Runs a shared start-up sequence for pages that inherit it, turning request data into session
 * state. Page_PreInit takes the caller's identity from an encrypted or plain query string, or from
 * a compressed "param" session id resolved through User.GetUserDetailsDiet, and writes UserID,
 * GroupId, Product and related Session keys. OnInit disables caching, validates the session for
 * products outside the SSO list and transfers to SessionExpire.aspx on failure, fills the session
 * for three fund forms and registers the analytics script. InitializeCulture sets hi-IN or en-GB,
 * and CSSFolder reads the Product key and UI culture those steps leave to pick a stylesheet
 * folder.
 */
namespace LORVETRO.PaymentGateway
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using System.Globalization;
    using System.Threading;
    using LORVETRO.TradingBL;
    using LORVETRO.GenericBL;
    using System.Web.Configuration;

    /// <summary>
    /// Page class to be inherited by all aspx pages
    /// default page header and other methods.
    /// </summary>
    public class BasePage : System.Web.UI.Page
    {
        public bool IsInactiveUser
        {
            get
            {
                return SessionManager.GetLoggedinUser.IsInactiveUser();
            }
        }

        /// <summary>
        /// Reads Product from the current HTTP session. The first two names are compared
        /// case-sensitively, the rest after ToUpper. A product match wins over culture, so the
        /// Hindi folder is used only when no product matched and the UI culture is exactly hi-IN.
        /// For example, "wms" becomes "WMS" and returns the IWIN folder, while "NetNet", written by
        /// SetSessionForPG, matches nothing and falls through to the culture check.
        /// </summary>
        public static string CSSFolder
        {
            get
            {
                if (Convert.ToString(HttpContext.Current.Session["Product"]).Equals("NETNETSL")
                      || Convert.ToString(HttpContext.Current.Session["Product"]).Equals("NETNETSLEXE")
                      || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT")
                      || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT TAB")
                      || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT MOBILE"))
                    return ConfigManager.CSS_SL_FOLDER_PATH;
                else if (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("DIET")
                      || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("RIBBON")
                      || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("TWS") 
                      || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("ADMIN"))
                    return ConfigManager.CSS_DIET_FOLDER_PATH;
                else if (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("IWIN"))
                    return ConfigManager.CSS_IWIN_FOLDER_PATH;
                else if (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("WMS"))
                    return ConfigManager.CSS_IWIN_FOLDER_PATH;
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
        /// This and ErrorMessageTitle pass the raw URL, query string included, to the same lookup.
        /// Only the selector differs: 1 here and 2 there.
        /// </summary>
        public string PageHeaderTitle
        {
            get
            {
                return GenericMethods.GetTitleHeaderAndErrorMsgForNetNet(this.Page.Request.RawUrl, 1);
            }
        }
        public string ErrorMessageTitle
        {
            get
            {
                return GenericMethods.GetTitleHeaderAndErrorMsgForNetNet(this.Page.Request.RawUrl, 2);
            }
        }

        /// <summary>
        /// Everything runs inside one try, so a failure such as an empty user-details table is
        /// logged and swallowed. Session keys written before the failure stay as they are, and the
        /// page goes on to OnInit.
        /// </summary>
        protected void Page_PreInit(object sender, EventArgs e)
        {
            try
            {
                // Without a PGDeployment flag, MODE is forced to "Streaming", except that an
                // existing "WebAdmin" is kept. A null MODE becomes "Streaming", and any other
                // value is overwritten.
                if (Session["PGDeployment"] == null)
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

                DataTable dtblUserDetails;
                string strParam = string.Empty;
                string strUserId = string.Empty;
                string strUserCode = string.Empty;
                string strGroupId = string.Empty;
                string strProduct = string.Empty;
                string strSessionId = string.Empty;
                string strParamData = string.Empty;
                string strGroupCode = string.Empty;
                string strManagerId = string.Empty;

                dtblUserDetails = new DataTable();
                // Log number 1 here and at the end of this method, and number 2 in OnInit, show
                // how far a request got.
                WriteDIETLogs(this.Page, "1");

                string strDecyptedValues = string.Empty;
                string[] arrEncryptedKeysAndValues = null;
                string strSeperator = "&";

                // The whole query string is treated as one cipher text. AES.Decrypt is tried
                // first, then AES.Decrypt16. If both throw, the text stays empty and the array
                // stays null, so every later lookup reads the plain query string.
                try
                {
                    strDecyptedValues = AES.Decrypt(Convert.ToString(Request.QueryString));
                }
                catch
                {
                    try
                    {
                        strDecyptedValues = AES.Decrypt16(Convert.ToString(Request.QueryString));
                    }
                    catch
                    {
                        strDecyptedValues = string.Empty;
                    }
                }

                if (strDecyptedValues != string.Empty)
                {
                    // Pairs are split on "|" when one is present, otherwise on "&". For example,
                    // "UserID=U1|Product=DIET" yields two entries.
                    if (strDecyptedValues.IndexOf("|") == -1)
                    {
                        arrEncryptedKeysAndValues = strDecyptedValues.Split(strSeperator.ToCharArray());
                    }
                    else
                    {
                        arrEncryptedKeysAndValues = strDecyptedValues.Split("|".ToCharArray());
                    }
                }

                strParam = GetQueryStringValues(arrEncryptedKeysAndValues, "param");

                if (string.IsNullOrEmpty(strParam))
                {
                    strUserId = GetQueryStringValues(arrEncryptedKeysAndValues, "UserID");
                    strUserCode = GetQueryStringValues(arrEncryptedKeysAndValues, "UserCode");
                    strGroupCode = GetQueryStringValues(arrEncryptedKeysAndValues, "GroupCode");
                    strGroupId = GetQueryStringValues(arrEncryptedKeysAndValues, "GroupId");
                    strProduct = GetQueryStringValues(arrEncryptedKeysAndValues, "Product");
                    // "Key" is read first; "SessionId" is used only when "Key" is empty.
                    strSessionId = GetQueryStringValues(arrEncryptedKeysAndValues, "Key");
                    if (string.IsNullOrEmpty(strSessionId))
                    {
                        strSessionId = GetQueryStringValues(arrEncryptedKeysAndValues, "SessionId");
                    }
                    string strDealerCode = GetQueryStringValues(arrEncryptedKeysAndValues, "DealerCode");
                    strGroupCode = GetQueryStringValues(arrEncryptedKeysAndValues, "GroupCode");
                    strManagerId = GetQueryStringValues(arrEncryptedKeysAndValues, "ManagerId");
                    // a plain query string names its user with that user's WEBADMIN session (Key), as the site's hand-off does
                    if (arrEncryptedKeysAndValues == null && strUserId != string.Empty
                        && !new iNetNetAUTH.ClsNetNetUtility(GenericConfigManager.WEBADMIN_CONN_STRING).IsValidWebAdminSession(strUserId, strSessionId))
                    {
                        // Returning here writes no session keys, creates no SSO user and skips the
                        // closing log, so the session keeps whatever it already held.
                        return;
                    }
                }
                else
                {
                    // The decompressed text, with trailing NUL characters trimmed, is the session
                    // id. Rows[0] needs the lookup to find a row; an empty result throws into the
                    // outer catch before any session key is written.
                    strParamData = jZlib.UnCompressDataJZLib(strParam);
                    strSessionId = strParamData.TrimEnd(new Char[] { '\0' });
                    dtblUserDetails = LORVETRO.TradingBL.User.GetUserDetailsDiet(strSessionId);
                    strUserId = Convert.ToString(dtblUserDetails.Rows[0]["sUserId"]);
                }

                // A product containing "+HT", such as "NET.NET+HT", becomes "NET.NET HT", the
                // spelling CSSFolder compares against.
                if (!string.IsNullOrEmpty(strProduct) && strProduct.ToUpper().Contains("+HT"))
                {
                    strProduct = strProduct.Replace("+", " ");
                }

                // Both branches rewrite the session, whether the user changed or not. On the plain
                // path, DealerCode copies the UserCode value.
                if (Session["UserID"] != null && Convert.ToString(Session["UserID"]) != strUserId)
                {
                    if (string.IsNullOrEmpty(strParam))
                    {
                        Session["UserID"] = strUserId;
                        Session["UserCode"] = strUserCode;
                        Session["GroupId"] = strGroupId;
                        Session["Product"] = strProduct;
                        Session["SessionID"] = strSessionId;
                        Session["DealerCode"] = strUserCode;
                        Session["GroupCode"] = strGroupCode;
                        Session["ManagerId"] = strManagerId;
                    }
                    else
                    {
                        // On the param path, the group id comes from the looked-up row and the
                        // other fields from a User built for it. Product is set to "DIET", and
                        // UserCode and GroupCode are copied back into locals for the SSO check
                        // below.
                        strGroupId = Convert.ToString(dtblUserDetails.Rows[0]["sGroupID"]).Trim();
                        User ObjUser = new User(strUserId, strGroupId, false, true, "", "");
                        Session["UserID"] = strUserId;
                        Session["GroupId"] = strGroupId;
                        Session["UserCode"] = strUserCode = ObjUser.UserCode;
                        Session["SessionID"] = strSessionId;
                        Session["OCSessionId"] = ObjUser.OCToken;
                        Session["DealerCode"] = ObjUser.UserCode;
                        Session["GroupCode"] = strGroupCode = ObjUser.GroupCode;
                        Session["Product"] = strProduct = "DIET";
                        Session["ManagerId"] = ObjUser.UserInfo.PGOMIP;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(strParam))
                    {
                        Session["UserID"] = strUserId;
                        Session["UserCode"] = strUserCode;
                        Session["GroupId"] = strGroupId;
                        Session["Product"] = strProduct;
                        Session["SessionID"] = strSessionId;
                        Session["DealerCode"] = strUserCode;
                        Session["GroupCode"] = strGroupCode;
                        Session["ManagerId"] = strManagerId;
                    }
                    else
                    {
                        strGroupId = Convert.ToString(dtblUserDetails.Rows[0]["sGroupID"]).Trim();
                        User ObjUser = new User(strUserId, strGroupId, false, true, "", "");
                        Session["UserID"] = strUserId;
                        Session["GroupId"] = strGroupId;
                        Session["UserCode"] = strUserCode = ObjUser.UserCode;
                        Session["SessionID"] = strSessionId;
                        Session["OCSessionId"] = ObjUser.OCToken;
                        Session["DealerCode"] = ObjUser.UserCode;
                        Session["GroupCode"] = strGroupCode = ObjUser.GroupCode;
                        Session["Product"] = strProduct = "DIET";
                        Session["ManagerId"] = ObjUser.UserInfo.PGOMIP;
                    }
                }

                // The product is compared in upper case against the SSO list. A match stores a
                // User under "NetNetUser", and OnInit skips session validation for those same
                // products.
                if (GenericConfigManager.SSO_PRODUCT_LIST.ContainsKey(strProduct.ToUpper()))
                {
                    User ObjUserInfo = new User(strUserId, strGroupId, strUserCode, strGroupCode,
                               "",
                               "", true);
                    SessionManager.AddSession("NetNetUser", ObjUserInfo);
                }

                WriteSessionLogs(this.Page, "1");
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("PGBasePage", "Page_PreInit", ex.Message);
            }

        }

        /// <summary>
        /// Logs only the query string's length, never its contents.
        /// </summary>
        private void WriteDIETLogs(Page objPage, string strLogNumber)
        {
            ErrorLog.WriteLog("PGBasePage.cs", "WriteDIETLogs", "LogNumber = " + strLogNumber + ", QueryStringLength = " + Convert.ToString(Request.QueryString).Length);
        }

        private void WriteSessionLogs(Page objPage, string strLogNumber)
        {
            ErrorLog.WriteLog("PGBasePage.cs", "WriteSessionLogs", "LogNumber = " + strLogNumber + ", Product = " + Convert.ToString(Session["Product"]) + ", UserId = "
                      + Convert.ToString(Session["UserID"]) + ", UserCode = " + Convert.ToString(Session["UserCode"]) + ", GroupId = " + Convert.ToString(Session["GroupId"])
                      + ", DealerCode = " + Convert.ToString(Session["DealerCode"]) + ", GroupCode = "
                      + Convert.ToString(Session["GroupCode"]) + ", ManagerId = " + Convert.ToString(Session["ManagerId"])
                     );
        }

        /// <summary>
        /// An HttpException from base.OnInit is swallowed, so the caching headers and the session
        /// check still run.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            try
            {
                try
                {
                    ErrorLog.WriteLog("BasePage", " OnInit", " SessionID available " +
                     !string.IsNullOrEmpty(Session.SessionID));

                    base.OnInit(e);
                }
                catch (HttpException)
                {
                }
                //Added this line to fix slider functionality at the bottom of the client profile and downloads tabs in IE11
                Response.AddHeader("X-UA-Compatible", "IE=EmulateIE7");
                // Stops browsers and proxies from keeping a copy of the page.
                Page.Response.Cache.SetCacheability(HttpCacheability.NoCache);
                Page.Response.Cache.SetNoStore();

                WriteSessionLogs(this.Page, "2");

                // Pages without a server form are never checked, because ValidateSession reads
                // Form.ID. A true result means the session is invalid.
                if (!GenericConfigManager.SSO_PRODUCT_LIST.ContainsKey(Convert.ToString(Session["Product"]).ToUpper()))
                {
                    bool bSessionInValid = false;
                    if (this.Page.Form != null)
                    {
                        bSessionInValid = ValidateSession(this.Page);
                    }
                    if (bSessionInValid)
                    {
                        ErrorLog.WriteLog("PGBasePage", "ONInit", "Session Expires");
                        // Server.Transfer ends the request by throwing ThreadAbortException, which
                        // the empty catch below absorbs. SetSessionForPG and the analytics script
                        // are therefore skipped for an expired session.
                        Server.Transfer("~/SessionExpire.aspx?SessionExpired=1");
                    }
                }
                SetSessionForPG(this.Page);
                string strScriptAnalytic = ConfigManager.GOOGLEANALYTIC_SCRIPT;
                if (strScriptAnalytic != string.Empty)
                {
                    // The script is stored encoded in configuration and decoded with mode 'D'. An
                    // empty setting registers nothing, and a given type and key are registered
                    // only once per page.
                    strScriptAnalytic = GenericMethods.AESEncodeDecode(strScriptAnalytic, 'D', "<GA_SCRIPT_KEY>");
                    this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "AnalyticsScript", strScriptAnalytic);
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (HttpException)
            {
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("PGBasePage", "OnInit", ex.Message, "PG");
            }
        }

        
        /// <summary>
        /// Acts only when the request has no query string, the form is frmPGFundAllocation,
        /// frmFundsTransferReport or FundAllocationSettings, and UserID is still missing. It then
        /// copies the logged-in user into the session with Product "NetNet".
        /// </summary>
        private void SetSessionForPG(Page objPage)
        {
            if (Request.QueryString.Count == 0)
            {
                if (objPage.Form.ID == "frmPGFundAllocation" || objPage.Form.ID == "frmFundsTransferReport" || objPage.Form.ID == "FundAllocationSettings")
                {
                    if (Session["UserID"] == null)
                    {
                        User ObjUser = SessionManager.GetLoggedinUser;
                        Session["UserID"] = ObjUser.UserId;
                        Session["GroupId"] = ObjUser.GroupId;
                        Session["UserCode"] = ObjUser.UserCode;
                        Session["Product"] = "NetNet";
                        Session["DealerCode"] = ObjUser.UserCode;
                        Session["GroupCode"] = ObjUser.GroupCode;
                        Session["ManagerId"] = ObjUser.UserInfo.PGOMIP;
                    }
                }
            }
        }

        /// <summary>
        /// Validate user session.
        /// </summary>
        /// <returns>Validate flag session</returns>
        private bool ValidateSession(Page objPage)
        {
            bool blnSessionInValid = false;
            User objUserInfo = null;

            try
            {
                int intSessionType = 0;
                // The form id selects the check. Type 0 checks every page; type 2 only checks for
                // a user on non-mobile devices. Any other type, including the 1 forced for SSO
                // products, leaves the result false, meaning valid.
                intSessionType = NetNetFormManager.GetSessionTypeFromCache(objPage.Form.ID);

                if (GenericConfigManager.SSO_PRODUCT_LIST.ContainsKey(Convert.ToString(Session["Product"]).ToUpper()))
                {
                    intSessionType = 1;
                }
                switch (intSessionType)
                {
                    // Check session on all pages
                    case 0:
                            objUserInfo = SessionManager.GetLoggedinUser;

                            if (objUserInfo == null)
                            {
                                // terminate session.
                                blnSessionInValid = true;
                            }
                            else if (objUserInfo.LoginThroughOdin)
                            {
                                // no need to validate session if user has logged in only via NetNet format.
                                Tuple<bool, int> objResult = NetNetSession.ValidateSession(SessionManager.GetLoggedinUser, true);
                                // Item1 true means valid, so it is inverted. Item2 is kept on the
                                // user as SessionExpiryCode.
                                blnSessionInValid = !objResult.Item1;
                                objUserInfo.SessionExpiryCode = objResult.Item2;

                                if (!blnSessionInValid && !Utility.IsMobileDevice())
                                {
                                    AddFormAttributes(objPage);
                                }
                            }
                        break;
                    // Check session on only validate pages & DIET is session flag is on.
                    case 2:
                        // On mobile devices, case 2 checks nothing, so the session counts as
                        // valid.
                        if (!Utility.IsMobileDevice())
                        {
                            objUserInfo = SessionManager.GetLoggedinUser;

                            if (objUserInfo != null)
                            {
                                AddFormAttributes(objPage);
                            }
                            else
                            {
                                blnSessionInValid = true;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any error counts as an invalid session, which sends the user to the expiry page.
                blnSessionInValid = true;
                LogWriter.WriteLog("PGBasePage", "ValidateSession", ex.Message, "PG");
            }

            return blnSessionInValid;
        }

        /// <summary>
        /// Registers Global.js first, then the inline handlers. Each registration is keyed on this
        /// page type, so a repeat call adds nothing. With CONSOLE_LOCK_FLAG set, key down uses
        /// OnKeyDownWithConsoleLock and mouse movement calls UpdateSession.
        /// </summary>
        private void AddFormAttributes(Page objPage)
        {
            try
            {
                objPage.ClientScript.RegisterClientScriptBlock(this.GetType(), "js", "<script src='" + ConfigManager.JS_FOLDER_PATH + "Global.js'></script>");
                objPage.ClientScript.RegisterClientScriptBlock(this.GetType(), "ContextMenu", "document.oncontextmenu=DisableRightClick;", true);
                objPage.ClientScript.RegisterClientScriptBlock(this.GetType(), "HelpMenu", "document.onhelp=ReturnFalse;", true);

                //for mobile NetNet - MA/MT pages does not require ClosePopUp Window.
                if (objPage.Form.ID != "frmNetNetMaster" && objPage.Form.ID != "frmNetNetAllied")
                {
                    objPage.ClientScript.RegisterClientScriptBlock(this.GetType(), "KeyPress", "document.onkeypress=OnKeyPressClosePopup;", true);
                }
                if (ConfigManager.CONSOLE_LOCK_FLAG)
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
                LogWriter.WriteLog("PGBasePage", "AddFormAttributes", ex.Message, "PG");
            }
        }

        protected override void InitializeCulture()
        {
            string strCulture = String.Empty;
            string strCultureLanguage = String.Empty;
            DataView dvDictionary = null;
            // When ValidateTime returns true, the cached "Dictionary" is dropped before being read
            // again.
            if (ResourceManager.ValidateTime())
            {
                CacheManager.RemoveCacheObject("Dictionary");
                dvDictionary = new DataView(CacheManager.GetDictionaryFromCache());
            }
            else
            {
                dvDictionary = new DataView(CacheManager.GetDictionaryFromCache());
            }
            // Hindi comes from ?Language=hi or an earlier hi-IN value and is stored in CULTURE, so
            // later requests stay Hindi. The en-GB choice is not stored, so for a new English
            // session CULTURE stays null and both blocks below are skipped.
            if (Request.QueryString["Language"] == "hi" || Convert.ToString(Session["CULTURE"]) == "hi-IN")
            {
                strCulture = "hi-IN";
                Session["CULTURE"] = strCulture;
            }
            else
            {
                strCulture = "en-GB";
            }
            if (Session["CULTURE"] != null)
            {
                // Keeps rows whose sCulture equals the session culture, such as "sCulture =
                // 'hi-IN'", and passes only those rows to UpdateDictionary.
                dvDictionary.RowFilter = "sCulture = '" + Convert.ToString(Session["CULTURE"]) + "'";
                DataTable dtDictionary = dvDictionary.ToTable();
                ResourceManager.UpdateDictionary(dtDictionary, Convert.ToString(Session["CULTURE"]));
            }
            if (Session["CULTURE"] != null)
            {
                // Any value other than en-GB or hi-IN falls back to en-GB.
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
            // Reapplies the cultures SetCulture saved. CSSFolder later reads this UI culture when
            // choosing the Hindi folder.
            if (Session["MyUICulture"] != null && Session["MyCulture"] != null)
            {
                Thread.CurrentThread.CurrentUICulture = (CultureInfo)Session["MyUICulture"];
                Thread.CurrentThread.CurrentCulture = (CultureInfo)Session["MyCulture"];
            }
            base.InitializeCulture();
        }


        /// <summary>
        /// Saves both CultureInfo objects in the session so that InitializeCulture can restore them
        /// on later requests.
        /// </summary>
        protected void SetCulture(string name, string locale)
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(name);
            Thread.CurrentThread.CurrentCulture = new CultureInfo(locale);
            Session["MyUICulture"] = Thread.CurrentThread.CurrentUICulture;
            Session["MyCulture"] = Thread.CurrentThread.CurrentCulture;
        }

        /// <summary>
        /// A null array, meaning nothing decrypted, makes this read the plain query string.
        /// Otherwise CommonMethods.FindValue searches the decrypted pairs. A failing lookup is
        /// logged and returns an empty string.
        /// </summary>
        private string GetQueryStringValues(string[] strEncryptedParams, string strKeyName)
        {
            string strKeyValue = string.Empty;
            try
            {
                if (strEncryptedParams == null)
                {
                    strKeyValue = Convert.ToString(Request.QueryString[strKeyName]);
                }
                else
                {
                    strKeyValue = LORVETRO.TradingBL.CommonMethods.FindValue(strEncryptedParams, strKeyName);
                }
            }
            catch (Exception Ex)
            {
                LogWriter.WriteLog("PGBasePage", "GetQueryStringValues", Ex.ToString(), "PG");
            }

            return strKeyValue;
        }
    }

}
