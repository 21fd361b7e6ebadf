/*
 * Exposes payment-gateway settings as read-only static string properties, each a getter that calls
 * ConfigManager.GetSetting with a key spelled exactly like the property. Nothing is cached or
 * converted here: every access makes a fresh GetSetting call and returns the raw string, so
 * callers parse numbers, flags, paths and dates. Adding a setting means writing a getter whose
 * literal key matches the configuration entry, because the property name alone does not choose the
 * key.
 */
namespace LORVETRO.GenericBL
{
    /// <summary>The payment-gateway settings of web.config, each read under the property's own name.</summary>
    public static class PGConfigManager
    {
        #region Settings

        /// <summary>
        /// This key and the next carry no PG_ prefix, as do PNB_NEW_PARAM_FLAG, SIB_BLKREASON_CODE
        /// and SIB_SERVER_NAME further down. The literal is the lookup key, so adding a prefix to
        /// match the others would read a different entry.
        /// </summary>
        public static string DP_ALLOCATION_NEW_STRUCTURE { get { return ConfigManager.GetSetting("DP_ALLOCATION_NEW_STRUCTURE"); } }
        /// <summary>
        /// Every value in this class, this one included, comes back as text. A caller that needs a
        /// number must convert it and decide how to handle a value that does not parse.
        /// </summary>
        public static string OTAC_FAILUREATTEMPTS { get { return ConfigManager.GetSetting("OTAC_FAILUREATTEMPTS"); } }
        public static string PG_ATOM_NEWREQUESTFORMAT { get { return ConfigManager.GetSetting("PG_ATOM_NEWREQUESTFORMAT"); } }
        public static string PG_ATOM_REQUESTMETHOD { get { return ConfigManager.GetSetting("PG_ATOM_REQUESTMETHOD"); } }
        /// <summary>
        /// The three AXIS request-id settings and their BOB counterparts below are separate keys,
        /// so the id for each operation is configured on its own.
        /// </summary>
        public static string PG_AXIS_BALANCE_INQUIRY_REQUEST_ID { get { return ConfigManager.GetSetting("PG_AXIS_BALANCE_INQUIRY_REQUEST_ID"); } }
        /// <summary>
        /// Key material reaches callers as a plain string straight from configuration, like the
        /// other ENCRYPTION_KEY, IV and SIGNING_KEY entries. Any encoding or length that the cipher
        /// needs is checked by the caller, not here.
        /// </summary>
        public static string PG_AXIS_ENCRYPTION_KEY { get { return ConfigManager.GetSetting("PG_AXIS_ENCRYPTION_KEY"); } }
        public static string PG_AXIS_FUND_HOLD_REQUEST_ID { get { return ConfigManager.GetSetting("PG_AXIS_FUND_HOLD_REQUEST_ID"); } }
        public static string PG_AXIS_FUND_RELEASE_REQUEST_ID { get { return ConfigManager.GetSetting("PG_AXIS_FUND_RELEASE_REQUEST_ID"); } }
        /// <summary>
        /// Queue paths (this one, PG_BOB_WRITE_QUEUEPATH and PG_MSMQ_PATH) are handed over
        /// unchanged; this getter does no separator or format normalising.
        /// </summary>
        public static string PG_AXIS_WRITE_QUEUEPATH { get { return ConfigManager.GetSetting("PG_AXIS_WRITE_QUEUEPATH"); } }
        public static string PG_BACKOFFICE_FLAG { get { return ConfigManager.GetSetting("PG_BACKOFFICE_FLAG"); } }
        public static string PG_BILLDESK_CHECKSUM_VIA_DLL { get { return ConfigManager.GetSetting("PG_BILLDESK_CHECKSUM_VIA_DLL"); } }
        public static string PG_BILLDESK_ENCRYPTION_KEY { get { return ConfigManager.GetSetting("PG_BILLDESK_ENCRYPTION_KEY"); } }
        public static string PG_BOB_BALANCE_INQUIRY_REQUEST_ID { get { return ConfigManager.GetSetting("PG_BOB_BALANCE_INQUIRY_REQUEST_ID"); } }
        public static string PG_BOB_FUND_HOLD_REQUEST_ID { get { return ConfigManager.GetSetting("PG_BOB_FUND_HOLD_REQUEST_ID"); } }
        public static string PG_BOB_FUND_RELEASE_REQUEST_ID { get { return ConfigManager.GetSetting("PG_BOB_FUND_RELEASE_REQUEST_ID"); } }
        public static string PG_BOB_WRITE_QUEUEPATH { get { return ConfigManager.GetSetting("PG_BOB_WRITE_QUEUEPATH"); } }
        public static string PG_CBI_ENCRYPTION_KEY { get { return ConfigManager.GetSetting("PG_CBI_ENCRYPTION_KEY"); } }
        public static string PG_CITI_ENCRYPTION_KEY { get { return ConfigManager.GetSetting("PG_CITI_ENCRYPTION_KEY"); } }
        public static string PG_CLIENTCODE_ENCRYPTION_FLAG { get { return ConfigManager.GetSetting("PG_CLIENTCODE_ENCRYPTION_FLAG"); } }
        public static string PG_CLIENT_ID_PARAM_ALLOWED { get { return ConfigManager.GetSetting("PG_CLIENT_ID_PARAM_ALLOWED"); } }
        public static string PG_DES_ENCRYPTION_KEY { get { return ConfigManager.GetSetting("PG_DES_ENCRYPTION_KEY"); } }
        public static string PG_FALOOPS_COUNTER { get { return ConfigManager.GetSetting("PG_FALOOPS_COUNTER"); } }
        public static string PG_FUNDALLOC_MSGCODE { get { return ConfigManager.GetSetting("PG_FUNDALLOC_MSGCODE"); } }
        public static string PG_HDFC_REQUEST_INCLUDERU { get { return ConfigManager.GetSetting("PG_HDFC_REQUEST_INCLUDERU"); } }
        /// <summary>
        /// The key keeps its mixed-case spelling. Whether a differently cased key would also match
        /// depends on ConfigManager.GetSetting.
        /// </summary>
        public static string PG_ICIPGRequestMethod { get { return ConfigManager.GetSetting("PG_ICIPGRequestMethod"); } }
        public static string PG_ING_HOLDCODE { get { return ConfigManager.GetSetting("PG_ING_HOLDCODE"); } }
        public static string PG_ING_OTAC_EXPIRY_TIME { get { return ConfigManager.GetSetting("PG_ING_OTAC_EXPIRY_TIME"); } }
        public static string PG_IOB_ENCRYPTION_IV { get { return ConfigManager.GetSetting("PG_IOB_ENCRYPTION_IV"); } }
        public static string PG_IOB_ENCRYPTION_KEY { get { return ConfigManager.GetSetting("PG_IOB_ENCRYPTION_KEY"); } }
        public static string PG_IOB_FEETYPE_CODE { get { return ConfigManager.GetSetting("PG_IOB_FEETYPE_CODE"); } }
        public static string PG_IOB_FUND_TRANSFER_REQUEST_ACTIONCODE { get { return ConfigManager.GetSetting("PG_IOB_FUND_TRANSFER_REQUEST_ACTIONCODE"); } }
        public static string PG_IOB_SIGNING_KEY { get { return ConfigManager.GetSetting("PG_IOB_SIGNING_KEY"); } }
        public static string PG_IOB_TOKEN_GENERATION_URL { get { return ConfigManager.GetSetting("PG_IOB_TOKEN_GENERATION_URL"); } }
        public static string PG_IOB_TOKEN_REQUEST_ACTIONCODE { get { return ConfigManager.GetSetting("PG_IOB_TOKEN_REQUEST_ACTIONCODE"); } }
        public static string PG_KOTAK_ENCRYPTION_KEY { get { return ConfigManager.GetSetting("PG_KOTAK_ENCRYPTION_KEY"); } }
        public static string PG_KOTAK_FUNDTRANS_CHECKSUMCODE { get { return ConfigManager.GetSetting("PG_KOTAK_FUNDTRANS_CHECKSUMCODE"); } }
        public static string PG_LIMITS_FLAG { get { return ConfigManager.GetSetting("PG_LIMITS_FLAG"); } }
        public static string PG_LIMITUPDATE_RESPONSECHECK_FROM_ODIN { get { return ConfigManager.GetSetting("PG_LIMITUPDATE_RESPONSECHECK_FROM_ODIN"); } }
        /// <summary>
        /// The log path and the log flag are separate keys. The flag is text, so what counts as on
        /// depends on how callers compare it.
        /// </summary>
        public static string PG_LOGFILE_PATH { get { return ConfigManager.GetSetting("PG_LOGFILE_PATH"); } }
        public static string PG_LOGFLAG_STATUS { get { return ConfigManager.GetSetting("PG_LOGFLAG_STATUS"); } }
        public static string PG_MSG_CODE { get { return ConfigManager.GetSetting("PG_MSG_CODE"); } }
        public static string PG_MSMQ_PATH { get { return ConfigManager.GetSetting("PG_MSMQ_PATH"); } }
        public static string PG_ODIN_FUNDINTIMATION_ALLOWED { get { return ConfigManager.GetSetting("PG_ODIN_FUNDINTIMATION_ALLOWED"); } }
        /// <summary>
        /// The four proxy settings are read independently. PG_PROXY_PORT arrives as text and must
        /// be converted before it is used as a port number.
        /// </summary>
        public static string PG_PROXY_IP { get { return ConfigManager.GetSetting("PG_PROXY_IP"); } }
        public static string PG_PROXY_PORT { get { return ConfigManager.GetSetting("PG_PROXY_PORT"); } }
        public static string PG_PROXY_PWD { get { return ConfigManager.GetSetting("PG_PROXY_PWD"); } }
        public static string PG_PROXY_USERNAME { get { return ConfigManager.GetSetting("PG_PROXY_USERNAME"); } }
        /// <summary>
        /// A date-valued setting kept as a string. Its format is whatever the configuration holds,
        /// and parsing it is the caller's job.
        /// </summary>
        public static string PG_SIB_BLOCKED_EXPIRY_DATE { get { return ConfigManager.GetSetting("PG_SIB_BLOCKED_EXPIRY_DATE"); } }
        public static string PG_UAT { get { return ConfigManager.GetSetting("PG_UAT"); } }
        public static string PG_UBIHOLD_SERVERNAME { get { return ConfigManager.GetSetting("PG_UBIHOLD_SERVERNAME"); } }
        /// <summary>
        /// Each of the four UPIHDFC keys is fetched by its own GetSetting call when accessed, so
        /// reading the whole group makes four separate lookups.
        /// </summary>
        public static string PG_UPIHDFC_MERCHANT_CATEGORY_CODE { get { return ConfigManager.GetSetting("PG_UPIHDFC_MERCHANT_CATEGORY_CODE"); } }
        public static string PG_UPIHDFC_MERCHANT_REQUEST_TYPE { get { return ConfigManager.GetSetting("PG_UPIHDFC_MERCHANT_REQUEST_TYPE"); } }
        public static string PG_UPIHDFC_REMARK { get { return ConfigManager.GetSetting("PG_UPIHDFC_REMARK"); } }
        public static string PG_UPIHDFC_TRANS_EXPIRY_VALUE { get { return ConfigManager.GetSetting("PG_UPIHDFC_TRANS_EXPIRY_VALUE"); } }
        public static string PNB_NEW_PARAM_FLAG { get { return ConfigManager.GetSetting("PNB_NEW_PARAM_FLAG"); } }
        public static string SIB_BLKREASON_CODE { get { return ConfigManager.GetSetting("SIB_BLKREASON_CODE"); } }
        public static string SIB_SERVER_NAME { get { return ConfigManager.GetSetting("SIB_SERVER_NAME"); } }

        #endregion
    }
}
