using System.IO;
using LORVETRO.GenericBL;

namespace NetNet.Tests
{
    /// <summary>Where the web folder is, and the startup parameters loaded as the program loads them after a licence passes.</summary>
    public static class TestSettings
    {
        /// <summary>
        /// Four levels up from the test output folder is the repository root, which holds the web
        /// folder.
        /// </summary>
        public static readonly string WebFolder = Path.GetFullPath(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "../../../../web"));

        public static void LoadStartupParams()
        {
            // Reads the connection strings from SingleConStrings.DAT in the web folder. Each test
            // class calls this in its constructor.
            GenericConfigManager.LoadApplicationStartupParams(Path.Combine(WebFolder, "SingleConStrings.DAT"), new System.Collections.Generic.Dictionary<string, string>(), "1", "");
        }
    }
}
