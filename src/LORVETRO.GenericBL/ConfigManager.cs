/*
 * Exposes the web.config appSettings as typed static properties, each read under a key spelled
 * exactly like the property name. GetSetting is the single lookup and is also used internally by
 * the other config classes of this assembly. Every property reads on each access and nothing is
 * cached, so callers get whatever ConfigurationManager returns at that moment. String settings
 * come back null when absent, integer settings 0, and the ON flag false.
 */
using System;
using System.Configuration;

namespace LORVETRO.GenericBL
{
    /// <summary>The application settings of web.config, each read under the property's own name.</summary>
    public static class ConfigManager
    {
        /// <summary>
        /// Returns null for a missing key, because the AppSettings indexer does not throw; the ??
        /// "0" and == "ON" patterns below rely on this.
        /// </summary>
        internal static string GetSetting(string strName)
        {
            return ConfigurationManager.AppSettings[strName];
        }

        #region Settings

        /// <summary>
        /// Path settings are returned as stored; no separator is added, trimmed or checked.
        /// </summary>
        public static string AJAX_FOLDER_PATH { get { return GetSetting("AJAX_FOLDER_PATH"); } }
        public static string ALERT_MSMQ_PATH { get { return GetSetting("ALERT_MSMQ_PATH"); } }
        /// <summary>
        /// This is the pattern of every int setting: a missing key becomes "0" and so 0, and "250"
        /// gives 250. An empty or non-numeric value such as "" or "5s" makes Convert.ToInt32 throw
        /// FormatException on read.
        /// </summary>
        public static int API_REQUEST_DELAY { get { return Convert.ToInt32(GetSetting("API_REQUEST_DELAY") ?? "0"); } }
        public static string AUTOREFRESH_ONOFF_STATUS { get { return GetSetting("AUTOREFRESH_ONOFF_STATUS"); } }
        public static string BANKTXNIDASREFID { get { return GetSetting("BANKTXNIDASREFID"); } }
        public static int BESTFIVE_TIMER_VALUE { get { return Convert.ToInt32(GetSetting("BESTFIVE_TIMER_VALUE") ?? "0"); } }
        public static string COMPRESSION_ONOFF_STATUS { get { return GetSetting("COMPRESSION_ONOFF_STATUS"); } }
        public static int CONSOLELOCK_TIMEOUT_VALUE { get { return Convert.ToInt32(GetSetting("CONSOLELOCK_TIMEOUT_VALUE") ?? "0"); } }
        /// <summary>
        /// This is the flag pattern: only the exact text "ON" gives true, while "on", " ON", "OFF"
        /// or a missing key all give false.
        /// </summary>
        public static bool CONSOLE_LOCK_FLAG { get { return GetSetting("CONSOLE_LOCK_FLAG") == "ON"; } }
        public static int CONSOLE_SESSION_TIMEOUT { get { return Convert.ToInt32(GetSetting("CONSOLE_SESSION_TIMEOUT") ?? "0"); } }
        public static string CONST_ALERT_ALLOWED { get { return GetSetting("CONST_ALERT_ALLOWED"); } }
        public static string CONST_NEWS_ALLOWED { get { return GetSetting("CONST_NEWS_ALLOWED"); } }
        public static string CONST_NEWS_DEFAULT_INDICATOR_COLOUR { get { return GetSetting("CONST_NEWS_DEFAULT_INDICATOR_COLOUR"); } }
        public static string CONST_NEWS_HOT_INDICATOR_COLOUR { get { return GetSetting("CONST_NEWS_HOT_INDICATOR_COLOUR"); } }
        public static string CONST_NEWS_READ_INDICATOR_COLOUR { get { return GetSetting("CONST_NEWS_READ_INDICATOR_COLOUR"); } }
        public static string CONST_NEWS_UNREAD_INDICATOR_COLOUR { get { return GetSetting("CONST_NEWS_UNREAD_INDICATOR_COLOUR"); } }
        public static string CONST_SOR_ALLOWED { get { return GetSetting("CONST_SOR_ALLOWED"); } }
        /// <summary>
        /// ErrorLog uses this setting as its log folder and falls back to "Logs" when it is null.
        /// </summary>
        public static string CONST_STR_LOG { get { return GetSetting("CONST_STR_LOG"); } }
        public static string CSS_API_FOLDER_PATH { get { return GetSetting("CSS_API_FOLDER_PATH"); } }
        public static string CSS_DIET_FOLDER_PATH { get { return GetSetting("CSS_DIET_FOLDER_PATH"); } }
        public static string CSS_HINDI_FOLDER_PATH { get { return GetSetting("CSS_HINDI_FOLDER_PATH"); } }
        public static string CSS_IWIN_FOLDER_PATH { get { return GetSetting("CSS_IWIN_FOLDER_PATH"); } }
        public static string CSS_NETNET_FOLDER_PATH { get { return GetSetting("CSS_NETNET_FOLDER_PATH"); } }
        public static string CSS_SL_FOLDER_PATH { get { return GetSetting("CSS_SL_FOLDER_PATH"); } }
        /// <summary>
        /// Kept as text, unlike CONSOLE_LOCK_FLAG, so callers compare it themselves and a missing
        /// key gives null rather than false.
        /// </summary>
        public static string DISALLOW_WITHDRAWAL_FROM_ODIN { get { return GetSetting("DISALLOW_WITHDRAWAL_FROM_ODIN"); } }
        public static string DP_ALLOCATION_MSGCODE { get { return GetSetting("DP_ALLOCATION_MSGCODE"); } }
        public static string ENCRYPTION_ONOFF_STATUS { get { return GetSetting("ENCRYPTION_ONOFF_STATUS"); } }
        /// <summary>
        /// Reads the same key as AdminConfigManager.FILES_FOLDER_PATH, so both always return the
        /// same value.
        /// </summary>
        public static string FILES_FOLDER_PATH { get { return GetSetting("FILES_FOLDER_PATH"); } }
        public static string FILES_HI_FOLDER_PATH { get { return GetSetting("FILES_HI_FOLDER_PATH"); } }
        public static string FUND_ALLOCATION_INTIMATION_API_URL { get { return GetSetting("FUND_ALLOCATION_INTIMATION_API_URL"); } }
        public static string GOOGLEANALYTIC_SCRIPT { get { return GetSetting("GOOGLEANALYTIC_SCRIPT"); } }
        /// <summary>
        /// INDEXINFO_TIMER_INTERVAL and the other timer values carry no unit here; the number is
        /// passed through as configured.
        /// </summary>
        public static int INDEXINFO_TIMER_INTERVAL { get { return Convert.ToInt32(GetSetting("INDEXINFO_TIMER_INTERVAL") ?? "0"); } }
        public static int INDEXSUBSCRIPTION_TIMER_VALUE { get { return Convert.ToInt32(GetSetting("INDEXSUBSCRIPTION_TIMER_VALUE") ?? "0"); } }
        public static string JS_FOLDER_PATH { get { return GetSetting("JS_FOLDER_PATH"); } }
        public static int KEEPALIVE_TIMER_VALUE { get { return Convert.ToInt32(GetSetting("KEEPALIVE_TIMER_VALUE") ?? "0"); } }
        public static string LBS_BSE_ON { get { return GetSetting("LBS_BSE_ON"); } }
        public static string LBS_NSE_ON { get { return GetSetting("LBS_NSE_ON"); } }
        public static string LIMITUPDATE_AFTER_FUND_INTIMATION_RESPONSE { get { return GetSetting("LIMITUPDATE_AFTER_FUND_INTIMATION_RESPONSE"); } }
        public static string LOGIN_PAGE_TITLE { get { return GetSetting("LOGIN_PAGE_TITLE"); } }
        public static int MARKETSTATUS_TIMER_INTERVAL { get { return Convert.ToInt32(GetSetting("MARKETSTATUS_TIMER_INTERVAL") ?? "0"); } }
        public static int MARKETWATCH_TIMER_VALUE { get { return Convert.ToInt32(GetSetting("MARKETWATCH_TIMER_VALUE") ?? "0"); } }
        public static int MOBILESITE_SESSION_TIMEOUT { get { return Convert.ToInt32(GetSetting("MOBILESITE_SESSION_TIMEOUT") ?? "0"); } }
        public static string NESPER_ALERT_MSMQ_PATH { get { return GetSetting("NESPER_ALERT_MSMQ_PATH"); } }
        public static string NETNET_IMAGES_FOLDER_PATH { get { return GetSetting("NETNET_IMAGES_FOLDER_PATH"); } }
        public static int NETPOSITION_SWITCH_COUNT { get { return Convert.ToInt32(GetSetting("NETPOSITION_SWITCH_COUNT") ?? "0"); } }
        public static string ODIN_CONN_VERSION { get { return GetSetting("ODIN_CONN_VERSION"); } }
        public static string ORDER_VIA_SOCKET { get { return GetSetting("ORDER_VIA_SOCKET"); } }
        /// <summary>
        /// Both PG fund-transfer settings follow the int pattern, so an absent key yields 0 for the
        /// loop count and for the sleep interval alike.
        /// </summary>
        public static int PG_FUNDTRANSFER_LOOPS { get { return Convert.ToInt32(GetSetting("PG_FUNDTRANSFER_LOOPS") ?? "0"); } }
        public static int PG_FUNDTRANSFER_RESPONSE_SLEEP_INTERVAL { get { return Convert.ToInt32(GetSetting("PG_FUNDTRANSFER_RESPONSE_SLEEP_INTERVAL") ?? "0"); } }
        /// <summary>
        /// The key is read letter for letter as the property is spelled, so web.config must carry
        /// SEONDLEVELAUTH_VENDOR_LIST under exactly that name.
        /// </summary>
        public static string SEONDLEVELAUTH_VENDOR_LIST { get { return GetSetting("SEONDLEVELAUTH_VENDOR_LIST"); } }
        public static string SL_IMAGES_FOLDER_PATH { get { return GetSetting("SL_IMAGES_FOLDER_PATH"); } }
        public static int SOCKET_RECONNECTION_RETRY_COUNT { get { return Convert.ToInt32(GetSetting("SOCKET_RECONNECTION_RETRY_COUNT") ?? "0"); } }
        public static int SOCKET_RECONNECTION_TIME_VALUE { get { return Convert.ToInt32(GetSetting("SOCKET_RECONNECTION_TIME_VALUE") ?? "0"); } }
        public static string SWF_FOLDER_PATH { get { return GetSetting("SWF_FOLDER_PATH"); } }
        /// <summary>
        /// Read anew on each access, so a cache time taken from here is only as current as the
        /// configuration at the moment of that read.
        /// </summary>
        public static int TEMPLATEMASTER_CACHETIME { get { return Convert.ToInt32(GetSetting("TEMPLATEMASTER_CACHETIME") ?? "0"); } }
        public static string VERSION_IS_SP16B { get { return GetSetting("VERSION_IS_SP16B"); } }
        /// <summary>
        /// New settings follow the same one-line shape, choosing the string, int or ON-flag pattern
        /// shown above.
        /// </summary>
        public static string XPLAZA_ACTIVE_STATUS { get { return GetSetting("XPLAZA_ACTIVE_STATUS"); } }

        #endregion
    }
}
