/*
 * A master page base that adds a browser compatibility header to every response and exposes static
 * folder paths for scripts, styles, images and files, read from ConfigManager. The style and image
 * paths depend on the "Product" value kept in the current session. The style and file paths depend
 * on the current thread's UI culture. So CSSFolder and IMAGESFolder must be read while a request
 * with session state is being handled.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using LORVETRO.GenericBL;
namespace LORVETRO
{
    public class BaseMaster : System.Web.UI.MasterPage
    {
        public BaseMaster() { }
        /// <summary>
        /// Calls the base first so the normal init sequence runs. It then adds the header, which
        /// asks browsers that honour X-UA-Compatible to emulate an older document mode for every
        /// page built on this master.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Response.AddHeader("X-UA-Compatible", "IE=EmulateIE7");
        }
        public static string LoginPageTitle
        {
            get
            {                
                return ConfigManager.LOGIN_PAGE_TITLE;                       
            }
        }
        public static string JSFolder
        {
            get
            {
                  return ConfigManager.JS_FOLDER_PATH;
            }
        }

        /// <summary>
        /// The session value goes through Convert.ToString, so a missing key becomes an empty
        /// string and falls through to the culture check instead of throwing. A missing request or
        /// session context still throws. The first two product values are compared case-sensitively
        /// and the others after ToUpper. Product checks come first, so the "hi-IN" culture folder
        /// is used only when no product value matches. The "IWIN" and "WMS" branches return the
        /// same folder.
        /// </summary>
        public static string CSSFolder
        {
            get
            {
                if (Convert.ToString(HttpContext.Current.Session["Product"]).Equals("NETNETSL") || Convert.ToString(HttpContext.Current.Session["Product"]).Equals("NETNETSLEXE") || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT")|| Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT TAB") || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT MOBILE"))
                {
                    return ConfigManager.CSS_SL_FOLDER_PATH; 
                }
                else if (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("DIET")|| Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("RIBBON")|| Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("TWS")|| Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("ADMIN"))
                {
                    return ConfigManager.CSS_DIET_FOLDER_PATH;
                }
                else if (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("IWIN"))
                {
                    return ConfigManager.CSS_IWIN_FOLDER_PATH;
                }
                else if (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("WMS"))
                {
                    return ConfigManager.CSS_IWIN_FOLDER_PATH;
                }
                else if (Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("APIWEB") || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("APIMOBILE"))
                {
                    return ConfigManager.CSS_API_FOLDER_PATH;
                }
                else if (System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() == "hi-IN")
                {
                    return ConfigManager.CSS_HINDI_FOLDER_PATH;
                }
                else
                {
                    return ConfigManager.CSS_NETNET_FOLDER_PATH;
                }
            }
        }
        /// <summary>
        /// Uses the same first product group as CSSFolder. Every other product, including an absent
        /// one, gets the default image folder, with no culture check.
        /// </summary>
        public static string IMAGESFolder
        {
            get
            {
                if (Convert.ToString(HttpContext.Current.Session["Product"]).Equals("NETNETSL") || Convert.ToString(HttpContext.Current.Session["Product"]).Equals("NETNETSLEXE") || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT") || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT TAB") || Convert.ToString(HttpContext.Current.Session["Product"]).ToUpper().Equals("NET.NET HT MOBILE"))
                {
                    return ConfigManager.SL_IMAGES_FOLDER_PATH;
                }
                return ConfigManager.NETNET_IMAGES_FOLDER_PATH;
            }
        }
        /// <summary>
        /// Depends only on the UI culture and not on the session, so it can be read where session
        /// state is unavailable.
        /// </summary>
        public static string FILESFolder
        {
            get
            {
                if (System.Threading.Thread.CurrentThread.CurrentUICulture.ToString() == "hi-IN")
                {
                    return ConfigManager.FILES_HI_FOLDER_PATH;
                }
                return ConfigManager.FILES_FOLDER_PATH;
            }
        }


    }
}
