/*
 * Sets the PMS master page and session mode in PreInit. With PMSDeployment in the session, the
 * master page is set only for "iNetNet", and the session is checked unless LOGIN_THROUGH_ODIN is
 * Y. Without PMSDeployment, MODE becomes Streaming unless it is already WebAdmin, and the master
 * page is set.
 */
using System;
using System.Configuration;
using LORVETRO.iNetNet;
using System.Web.UI;

namespace LORVETRO.PMS
{
    public class BasePage:LORVETRO.BasePage
    {
        public BasePage() : base()
        {
        }

        protected override void Page_PreInit(object sender, EventArgs e)
        {
            try
            {
                if (Session["PMSDeployment"] != null)
                {
                    if (Session["PMSDeployment"].ToString().Equals("iNetNet"))
                    {
                        this.MasterPageFile = "PMSMaster.master";
                    }
                    // A missing LOGIN_THROUGH_ODIN setting makes Trim throw; the general catch
                    // logs it and the session check is skipped.
                    if (ConfigurationManager.AppSettings["LOGIN_THROUGH_ODIN"].Trim() != "Y")
                    {
                        bool bSession = CommonMethods.CheckSession();
                        if (!bSession)
                        {
                            // Redirect ends the response by throwing ThreadAbortException, and the
                            // empty catch below keeps that from being logged as an error.
                            Response.Redirect("~/SessionExpiryWebAdmin.aspx");
                        }
                    }
                }
                else
                {
                    if (Session["MODE"] != null)
                    {
                        if (Session["MODE"].ToString() != "WebAdmin")
                            Session["MODE"] = "Streaming";
                    }
                    else Session["MODE"] = "Streaming";

                    this.MasterPageFile = "PMSMaster.master";
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("PMSBasePage", "Page_PreInit", ex.ToString());
            }
        }
    }
}
