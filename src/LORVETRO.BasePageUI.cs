/*
 * Base page that other pages can derive from. It sends headers that stop the browser and proxies
 * from caching each response, and it injects an analytics script when one is configured.
 */
using System;
using LORVETRO.GenericBL;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using GenericDBManipulation;

namespace LORVETRO
{
    //A common class is maintained to store the common properties
    public class BasePageUI : System.Web.UI.Page
    {
        public BasePageUI()
        {
        }
        public static string JSFolder
        {
            get
            {
                return ConfigManager.JS_FOLDER_PATH;
            }
        }
        protected override void OnInit(System.EventArgs e)
        {
            base.OnInit(e);


            //To remove the caching
            Page.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            Page.Response.Cache.SetNoStore();
            // An expiry time in the past, together with Expires = 0, marks the response as already
            // stale.
            Page.Response.ExpiresAbsolute = DateTime.Now.AddDays(-1);
            Page.Response.Expires = 0;

            Response.CacheControl = "no-cache";

            string sScript = ConfigManager.GOOGLEANALYTIC_SCRIPT;
            // An empty setting skips the script injection entirely.
            if (sScript != string.Empty)
            {
                // The configured value goes through AESEncodeDecode with 'D' before it is
                // registered. The fixed key "AnalyticsScript" keeps the block from being
                // registered twice on one page.
                sScript = GenericMethods.AESEncodeDecode(sScript, 'D', "<GA_AES_KEY>");
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "AnalyticsScript", sScript);
            }
        }
    }
}
