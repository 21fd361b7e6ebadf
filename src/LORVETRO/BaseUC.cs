/*
 * Base user control that exposes folder paths, timer intervals and queue paths from configuration
 * as static properties, and picks image and CSS folders from the "Product" value in the current
 * session. It also carries an instance error flag and message that derived controls can set and
 * read. The product-dependent properties read HttpContext.Current.Session, so they need a request
 * with session state. The other static properties forward ConfigManager or AdminConfigManager
 * values.
 */
using System;
using System.Web.UI;
using LORVETRO.PG;
using LORVETRO.GenericBL;
using System.Web;

namespace LORVETRO
{
    /// <summary>
    /// Summary description for BaseUC
    /// </summary>
    public class BaseUC : System.Web.UI.UserControl
    {
        #region Constructor
        public BaseUC()
        {
        }
        #endregion
        /// <summary>
        /// Returns Javascript Folder Path
        /// </summary>
        public static string JSFolder
        {
            get { return ConfigManager.JS_FOLDER_PATH; }
        }
        /// <summary>
        /// Returns the images folder path depending on the Product. 
        /// </summary>
        public static string IMAGESFolder
        {
            get
            {
                // Convert.ToString turns a missing Product entry into an empty string, so an
                // absent value falls to the default folder instead of throwing. The first two
                // names are compared case-sensitively and the three NET.NET HT names after
                // ToUpper. For example, "Net.Net HT Tab" matches, but "netnetsl" matches nothing.
                if ((Convert.ToString(HttpContext.Current.Session["Product"]).Equals("NETNETSL")) || (Convert.ToString(HttpContext.Current.Session["Product"])).Equals("NETNETSLEXE") || (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT")) || (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT TAB")) || (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT MOBILE")))
                {
                    return ConfigManager.SL_IMAGES_FOLDER_PATH;
                }
                else if ((Convert.ToString(HttpContext.Current.Session["Product"])).ToUpper().Equals("DIET"))
                {
                    return ConfigManager.NETNET_IMAGES_FOLDER_PATH;
                }
                else
                {
                    return ConfigManager.NETNET_IMAGES_FOLDER_PATH;
                }
            }
        }
        /// <summary>
        /// Returns CSS Folder Path
        /// </summary>
        public static string CSSFolder
        {
            get
            {
                // Uses the same first group as IMAGESFolder, with the same mix of case-sensitive
                // and upper-cased comparisons. The chain is checked top to bottom and the first
                // match wins.
                if ((Convert.ToString(HttpContext.Current.Session["Product"]).Equals("NETNETSL")) || (Convert.ToString(HttpContext.Current.Session["Product"])).Equals("NETNETSLEXE") || (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT")) || (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT TAB")) || (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT MOBILE")))
                {
                    return ConfigManager.CSS_SL_FOLDER_PATH;
                }
                else if ((Convert.ToString(HttpContext.Current.Session["Product"])).ToUpper().Equals("DIET") || (Convert.ToString(HttpContext.Current.Session["Product"])).ToUpper().Equals("RIBBON") || (Convert.ToString(HttpContext.Current.Session["Product"])).ToUpper().Equals("TWS") || (Convert.ToString(HttpContext.Current.Session["Product"])).ToUpper().Equals("ADMIN"))
                {
                    return ConfigManager.CSS_DIET_FOLDER_PATH;
                }
                else if ((Convert.ToString(HttpContext.Current.Session["Product"])).ToUpper().Equals("IWIN"))
                {
                    return LORVETRO.GenericBL.ConfigManager.CSS_IWIN_FOLDER_PATH;
                }
                else if ((Convert.ToString(HttpContext.Current.Session["Product"])).ToUpper().Equals("WMS"))
                {
                    return LORVETRO.GenericBL.ConfigManager.CSS_IWIN_FOLDER_PATH;
                }
                else if ((Convert.ToString(HttpContext.Current.Session["Product"])).ToUpper().Equals("APIWEB") || (Convert.ToString(HttpContext.Current.Session["Product"])).ToUpper().Equals("APIMOBILE"))
                {
                    return LORVETRO.GenericBL.ConfigManager.CSS_API_FOLDER_PATH;
                }
                else
                {
                    return ConfigManager.CSS_NETNET_FOLDER_PATH;
                }
               
            }
        }
        /// <summary>
        /// The timer intervals and the socket flag forward ConfigManager values unchanged on each
        /// read.
        /// </summary>
        public static int MARKETSTATUS_TIMER_INTERVAL
        {
            get { return ConfigManager.MARKETSTATUS_TIMER_INTERVAL; }
        }
        public static int INDEXINFO_TIMER_INTERVAL
        {
            get { return ConfigManager.INDEXINFO_TIMER_INTERVAL; }
        }
        public static string ORDER_VIA_SOCKET
        {
            get { return ConfigManager.ORDER_VIA_SOCKET; }
        }

        #region Error Flag and Error Message
        /// <summary>
        /// Error Flag to Display Error on page load
        /// </summary>
        private bool bErrorFlag = false;
        /// <summary>
        /// Error message
        /// </summary>
        private string strErrorMsg = "";
        #endregion Error Flag and Error Message

        
        /// <summary>
        /// These are plain per-instance wrappers over the private fields. Nothing in this class
        /// reads them, so derived controls decide what they mean.
        /// </summary>
        public bool ErrorFlag
        {
            get { return bErrorFlag; }
            set { bErrorFlag = value; }
        }

        public string ErrorMsg
        {
            get { return strErrorMsg; }
            set { strErrorMsg = value; }
        }
        /// <summary>
        /// Returns ajax Folder Path
        /// </summary>
        public static string AJAXFolder
        {
            get { return ConfigManager.AJAX_FOLDER_PATH; }
        }
        /// <summary>
        /// Returns the configured net position switch count
        /// </summary>
        public static int NETPOSITION_SWITCH_COUNT
        {
            get { return ConfigManager.NETPOSITION_SWITCH_COUNT; }
        }

        /// <summary>
        /// Unlike the other paths here, the files folder comes from AdminConfigManager.
        /// </summary>
        public static string FILESFolder
        {
            get { return AdminConfigManager.FILES_FOLDER_PATH; }
        }
        public static string ALERT_MSMQ_PATH
        {
            get { return ConfigManager.ALERT_MSMQ_PATH; }
        }

        public static string NESPER_ALERT_MSMQ_PATH
        {
            get { return ConfigManager.NESPER_ALERT_MSMQ_PATH; }
        }

        public static string MUTIPLE_OC_ACTIVE_STATUS
        {

            get
            {
                // Reads the MultiOC value of the logged-in user from SessionManager on each call,
                // so it needs a user with UserInfo in session.
                return SessionManager.GetLoggedinUser.UserInfo.MultiOC;
            }
        }

    }
}
