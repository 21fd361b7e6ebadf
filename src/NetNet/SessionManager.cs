/*
 * Static helpers over HttpContext.Current.Session, so every member needs a live request with
 * session state. The logged-in user is stored under "NetNetUser": GetLoggedinUser reads it as a
 * User, while UpdateMappedUsersSession reads it as an AdminUser. GetQueryString builds encrypted
 * query-string parameters from that user and the session's "Product" value. RemoveAllSession ends
 * the session and sends back an emptied session cookie.
 */
using System;
using System.Web;
using LORVETRO.TradingBL;
using LORVETRO.Constant;
using LORVETRO.GenericBL;


namespace LORVETRO
{
    public static class SessionManager
    {

        public static LORVETRO.TradingBL.User GetLoggedinUser
        {
            get
            {
                // A direct cast, so a missing key yields null and a different stored type throws
                // InvalidCastException.
                return ((LORVETRO.TradingBL.User)(HttpContext.Current.Session["NetNetUser"]));
            }
        }

        /// <summary>
        /// To add session value
        /// </summary>
        /// <param name="sessionName"></param>
        /// <param name="sessionValue"></param>
        public static void AddSession(string sessionName, object sessionValue)
        {
            HttpContext.Current.Session[sessionName] = sessionValue;
        }

        /// <summary>
        /// To remove session variable
        /// </summary>
        /// <param name="sessionName"></param>
        public static void RemoveSession(string sessionName)
        {
            if (HttpContext.Current.Session[sessionName] != null)
            {
                HttpContext.Current.Session.Remove(sessionName);
            }
        }

        /// <summary>
        /// To remove all the session variables
        /// This method is use while log-out
        /// </summary>
        public static void RemoveAllSession()
        {
            // Abandon discards the session state. Sending an empty "ASP.NET_SessionId" cookie
            // overwrites the browser's copy of the old id, marked HttpOnly, and Secure when the
            // request came over HTTPS.
            HttpContext.Current.Session.Abandon();
            HttpCookie co = new HttpCookie("ASP.NET_SessionId", "");
            co.HttpOnly = true;
            if (HttpContext.Current.Request.IsSecureConnection)
            {
                co.Secure = true;
            }
            HttpRequestManager.HttpResponseObj().Cookies.Add(co);
        }

        /// <summary>
        /// To get the session variable value
        /// </summary>
        /// <param name="sessionName"></param>
        /// <returns></returns>
        public static string GetSessionValue(string sessionName)
        {
            // A missing key returns "" rather than null; any other object is returned as its
            // ToString text.
            if (HttpContext.Current.Session[sessionName] == null)
            {
                return "";
            }

            return System.Convert.ToString(HttpContext.Current.Session[sessionName]);
        }

        public static object GetIsMobileDeviceSession
        {
            get
            {
                return HttpContext.Current.Session["IsMobileDevice"];

            }
        }

        public static object GetIsTabletDeviceSession
        {
            get
            {

                return HttpContext.Current.Session["IsTabDevice"];
            }
        }

        #region My Methods

        /// <summary>
        /// Validation always uses the user held in the session. objUser only receives the expiry
        /// code, and a null objUser is skipped. Any exception is logged and returns false.
        /// </summary>
        public static bool ValidateAJAXSession(bool bIsUpdateSession, LORVETRO.TradingBL.User objUser)
        {
            bool bStatus = false;
            try
            {
                var sessionCheck = NetNetSession.ValidateSession(SessionManager.GetLoggedinUser, bIsUpdateSession);
                bStatus = sessionCheck.Item1;
                if (objUser != null) objUser.SessionExpiryCode = sessionCheck.Item2;
            }
            catch (Exception ex)
            {
                bStatus = false;
                ErrorLog.WriteLog("SessionManager.cs", "ValidateAJAXSession", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }

            return bStatus;

        }


        #endregion

        #region Latest Developement
        public static object GetSessionObject(string sessionName)
        {
            return HttpContext.Current.Session[sessionName];
        }


        /// <summary>
        /// To update mapped retail users in case of manager and Group Admin so that it can be use for making HTTP calls
        /// </summary>
        public static void UpdateMappedUsersSession()
        {

            // A session user that is not an AdminUser makes the cast throw. Only the MANAGER and
            // GROUPADMIN categories refresh "MappedRetailUsers"; other categories leave any
            // earlier value in place.
            var objAdminUser = ((AdminUser)(HttpContext.Current.Session["NetNetUser"]));
            if ((objAdminUser.Category == (int)LoginType.MANAGER) || (objAdminUser.Category == (int)LoginType.GROUPADMIN))
            {
                HttpContext.Current.Session["MappedRetailUsers"] = AdminUser.GetAllMappedRetailUsersWithStatus(objAdminUser.UserId, objAdminUser.GroupId);
            }
        }

        #endregion

        /// <summary>
        /// Purpose: To Encript Data to prepare data for Query String in HTTP Request for PG.
        /// Functionality applied For All PG Applicaitons and Pages.
        /// </summary>
        /// <param name="oCollection"></param>
        /// <returns></returns>
        public static string GetQueryString(System.Collections.Specialized.NameValueCollection PageSpecificQueryString)
        {
            var objUser = GetLoggedinUser;
            var oCollection = new System.Collections.Specialized.NameValueCollection();
            // Values are URL-encoded with Encoding.Default, the system's ANSI code page, before
            // the whole collection is encrypted.
            oCollection.Add("UserID", HttpUtility.UrlEncode(objUser.UserId, System.Text.Encoding.Default));
            oCollection.Add("UserCode", HttpUtility.UrlEncode(objUser.UserCode, System.Text.Encoding.Default));
            oCollection.Add("GroupId", HttpUtility.UrlEncode(objUser.GroupId, System.Text.Encoding.Default));
            // Convert.ToString turns a missing value into "", so Product falls back to "NetNet".
            // Unlike the other values, the session's Product is added without URL-encoding.
            if (System.Convert.ToString(HttpContext.Current.Session["Product"]) == "") oCollection.Add("Product", "NetNet");
            else oCollection.Add("Product", System.Convert.ToString(HttpContext.Current.Session["Product"]));
            oCollection.Add("Key", HttpUtility.UrlEncode(iNetNet.CommonMethods.GetSessionId(objUser.UserId, objUser.GroupId, 0), System.Text.Encoding.Default));
            oCollection.Add("OCTokenID", HttpUtility.UrlEncode(objUser.OCToken, System.Text.Encoding.Default));
            oCollection.Add("DealerCode", HttpUtility.UrlEncode(objUser.UserCode, System.Text.Encoding.Default));
            oCollection.Add("GroupCode", HttpUtility.UrlEncode(objUser.GroupCode, System.Text.Encoding.Default));
            oCollection.Add("ManagerId", HttpUtility.UrlEncode(objUser.UserInfo.OMIP, System.Text.Encoding.Default));

            // The page-specific entries are added after the common ones. NameValueCollection.Add
            // appends to an existing key instead of replacing it, so a repeated key such as
            // "UserID" ends up holding both values.
            oCollection.Add(PageSpecificQueryString);
            // The combined collection is encrypted into a single string, which is returned for use
            // as the query string.
            var strQueryString = CryptoQueryStringHandler.EncryptQueryStrings(oCollection, "<QUERYSTRING_PASSWORD>");
            return strQueryString;

        }
    }

}
