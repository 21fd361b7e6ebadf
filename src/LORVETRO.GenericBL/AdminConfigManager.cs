namespace LORVETRO.GenericBL
{
    /// <summary>The web-admin settings of web.config, each read under the property's own name.</summary>
    public static class AdminConfigManager
    {
        public static string FILES_FOLDER_PATH { get { return ConfigManager.GetSetting("FILES_FOLDER_PATH"); } }
        public static string WebAdmin_ECIPHER_Status { get { return ConfigManager.GetSetting("WebAdmin_ECIPHER_Status"); } }
    }
}
