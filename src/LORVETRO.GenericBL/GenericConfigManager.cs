/*
 * Loads connection strings from a key=value parameter file into static properties, and builds
 * web.config flags and comma lists on demand. LoadApplicationStartupParams must run before the
 * connection-string properties are read, since they are null until then. PopulateConfigParamsForSL
 * reads the same file format on its own and leaves those properties alone.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;

namespace LORVETRO.GenericBL
{
    /// <summary>
    /// Startup parameters: the connection strings and SL settings of SingleConStrings.DAT (loaded once a licence
    /// passes) and the lists and switches of web.config.
    /// </summary>
    public static class GenericConfigManager
    {
        #region Startup parameters (SingleConStrings.DAT)

        public static string PG_CONN_STRING { get; private set; }
        public static string DPGATEWAY_CONN_STRING { get; private set; }
        public static string WEBADMIN_CONN_STRING { get; private set; }
        public static Dictionary<string, string> LICENSE_FEATURE_LIST { get; private set; }

        public static void LoadApplicationStartupParams(string strConPath, Dictionary<string, string> dictFeatureList, string strProductId, string strReserved)
        {
            // The file is read first, so a missing file throws here before any property changes,
            // and earlier values stay in place.
            Dictionary<string, string> dictParams = ReadParamFile(strConPath);
            // A key absent from the file sets its property to null rather than keeping an earlier
            // value.
            PG_CONN_STRING = GetValue(dictParams, "PG_CONN_STRING");
            DPGATEWAY_CONN_STRING = GetValue(dictParams, "DPGATEWAY_CONN_STRING");
            WEBADMIN_CONN_STRING = GetValue(dictParams, "WEBADMIN_CONN_STRING");
            LICENSE_FEATURE_LIST = dictFeatureList;
        }

        /// <summary>The SL application settings of the file; connection strings only when asked for.</summary>
        public static Dictionary<string, string> PopulateConfigParamsForSL(string strConPath, bool bIncludeConStrings)
        {
            Dictionary<string, string> dictParams = ReadParamFile(strConPath);
            if (!bIncludeConStrings)
            {
                // The keys are copied to a list because removing from the dictionary while
                // enumerating its Keys would throw; for example, PG_CONN_STRING is dropped while
                // PG_CONN_STRING_OLD is kept.
                foreach (string strKey in new List<string>(dictParams.Keys))
                {
                    if (strKey.EndsWith("CONN_STRING")) dictParams.Remove(strKey);
                }
            }
            return dictParams;
        }

        private static Dictionary<string, string> ReadParamFile(string strPath)
        {
            Dictionary<string, string> dictParams = new Dictionary<string, string>();
            foreach (string strLine in File.ReadAllLines(strPath.Replace('\\', Path.DirectorySeparatorChar)))
            {
                int iPos = strLine.IndexOf('=');
                // Skips lines with no '=', with '=' first (iPos 0), or starting with '#' after
                // spaces. Only the first '=' splits, so "PG_CONN_STRING = Server=a;Database=b"
                // gives the value "Server=a;Database=b", and a later duplicate key overwrites an
                // earlier one.
                if (iPos > 0 && !strLine.TrimStart().StartsWith("#"))
                    dictParams[strLine.Substring(0, iPos).Trim()] = strLine.Substring(iPos + 1).Trim();
            }
            return dictParams;
        }

        private static string GetValue(Dictionary<string, string> dictParams, string strKey)
        {
            string strValue;
            return dictParams.TryGetValue(strKey, out strValue) ? strValue : null;
        }

        #endregion

        #region web.config settings

        /// <summary>
        /// Only the exact text "ON" enables these switches.
        /// </summary>
        public static bool EXCEPTION_STACKTRACE_STATUS { get { return ConfigManager.GetSetting("EXCEPTION_STACKTRACE_STATUS") == "ON"; } }
        public static bool IS_SSO_ENABLED { get { return ConfigManager.GetSetting("IS_SSO_ENABLED") == "ON"; } }
        public static string SINGLEINTERFACE_ACTIVE_STATUS { get { return ConfigManager.GetSetting("SINGLEINTERFACE_ACTIVE_STATUS"); } }
        public static Dictionary<string, string> SSO_PRODUCT_LIST { get { return GetList("SSO_PRODUCT_LIST"); } }
        public static Dictionary<string, string> MANAGER_VERSION_10XPLUS_LIST { get { return GetList("MANAGER_VERSION_10XPLUS_LIST"); } }
        public static Dictionary<string, string> MANAGER_VERSION_10XPLUS_SSO_LIST { get { return GetList("MANAGER_VERSION_10XPLUS_SSO_LIST"); } }
        public static Dictionary<string, string> MANAGER_VERSION_INTEGRATED_10X_LIST { get { return GetList("MANAGER_VERSION_INTEGRATED_10X_LIST"); } }

        /// <summary>A comma-separated setting as a set of upper-case keys.</summary>
        private static Dictionary<string, string> GetList(string strName)
        {
            Dictionary<string, string> dictList = new Dictionary<string, string>();
            // For example, "abc, Def,,x" yields the keys ABC, DEF and X mapped to abc, Def and x.
            // A missing setting gives an empty set, and a new dictionary is built on every read.
            foreach (string strItem in (ConfigManager.GetSetting(strName) ?? "").Split(','))
            {
                if (strItem.Trim().Length > 0) dictList[strItem.Trim().ToUpper()] = strItem.Trim();
            }
            return dictList;
        }

        #endregion
    }
}
