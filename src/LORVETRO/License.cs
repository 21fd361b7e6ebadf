/*
 * Loads and checks the application license at startup and reloads it when its cache entry is
 * removed. LoadConfigParam must run first, since the license file and connection-string file paths
 * are built from the application root it stores. A passing check caches the feature list, hooks
 * cache expiry back to a reload and loads startup parameters; a failing check sets the global
 * startup and license flags instead.
 */
using System;
using System.Configuration;
using System.Web;
using LORVETRO.NetNetLicenseBL;
using LORVETRO.GenericBL;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace LORVETRO
{
    public static class License
    {
        public static string sConfigPath = string.Empty;

        public static void LoadConfigParam()
        {
            sConfigPath = HttpRuntime.AppDomainAppPath;
        }

        public static void VerifyLicense()
        {
            try
            {
                // The result is not used; failures show through the flags LoadLicenseDetails sets,
                // and its rethrown exceptions are caught and logged here.
                bool ret = LoadLicenseDetails();
            }
            catch (Exception Ex)
            {
                GenericMethods.StartUpFlag = 1;
                ErrorLog.WriteLog("License.cs", "VerifyLicense", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, Ex);
            }

        }

        public static bool LoadLicenseDetails()
        {
            bool bReturn = false;
            try
            {
                string strExpiryDays = Convert.ToString(ConfigurationManager.AppSettings["LicenseExpiryMessageDays"]);
                // A missing or empty setting falls back to 5 days; a non-numeric value makes
                // Convert.ToInt32 below throw.
                strExpiryDays = string.IsNullOrEmpty(strExpiryDays) ? "5" : strExpiryDays;

                LicenseVerifier OpLicense = new LicenseVerifier(Convert.ToString(sConfigPath + "\\NetNetLic.bin"), Convert.ToInt32(strExpiryDays), "1", "");
                string strConPath = sConfigPath + "\\SingleConStrings.DAT";
                // With licensing set to OFF, verification is skipped and a feature list is built
                // without reading the license.
                if (ConfigurationManager.AppSettings["LicensingStatus"] == "OFF")
                {
                    bReturn = true;
                    OpLicense.CreateLicesningOffFeatureList();
                }
                else
                {
                    bool bErrorMessage = true;
                    if (OpLicense.VerifyLicense(bErrorMessage))
                    {
                        // Caching.Inserttocache makes the entry expire at the next midnight; its
                        // removal raises CacheExpired, routed here to OnCacheExpire.
                        Caching.Inserttocache("LicenseDetails", OpLicense.LicenseFeatureList);
                        Caching.CacheExpired += new Caching.IODelegate(OnCacheExpire);
                        bReturn = true;
                        if (OpLicense.LicenseExpiryMessage.Length > 0)
                        {
                            ErrorLog.WriteLog("License.cs", "LoadLicenseDetails", OpLicense.LicenseExpiryMessage);
                        }
                    }
                    else
                    {
                        bReturn = false;
                        GenericMethods.StartUpFlag = 1;
                        GenericMethods.LicenseFlag = 1;
                        ErrorLog.WriteLog("License.cs", "LoadLicenseDetails", OpLicense.ErrorMessage);
                    }
                }
                if (bReturn)
                {
                    GenericConfigManager.LoadApplicationStartupParams(strConPath, OpLicense.LicenseFeatureList, "1", "");
                }

            }
            catch (Exception Ex)
            {
                GenericMethods.StartUpFlag = 1;
                ErrorLog.WriteLog("License.cs", "LoadLicenseDetails", Ex.ToString());
                // The flag is set and the error logged before the exception is passed on to the
                // caller.
                throw;
            }

            return bReturn;
        }

        #region Cache Expired..

        private static void OnCacheExpire()
        {
            // Re-runs the full load, so the cache entry and startup parameters are set again.
            LoadLicenseDetails();
        }

        #endregion
    }
}
