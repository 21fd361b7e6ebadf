/*
 * Checks the licence gate and the start-up parameter load. The refusal test runs
 * License.LoadLicenseDetails inside a separate AppDomain so its static state stays apart from
 * other tests. It returns the flags and the connection string as strings across the boundary,
 * unloads the domain, then looks for the failure line in today's log file.
 */
using System;
using System.IO;
using LORVETRO;
using LORVETRO.GenericBL;
using Xunit;

namespace NetNet.Tests
{
    public class LicenseTests
    {
        /// <summary>Runs the licence check in a domain of its own, so that no other test's startup parameters are seen.</summary>
        public class LicenseProbe : MarshalByRefObject
        {
            public string[] Verify(string strWebFolder)
            {
                License.sConfigPath = strWebFolder;
                bool bPassed = License.LoadLicenseDetails();
                // Strings cross the domain boundary by value; a null connection string is returned
                // as an empty one.
                return new[] { bPassed.ToString(), GenericMethods.LicenseFlag.ToString(), GenericMethods.StartUpFlag.ToString(),
                               GenericConfigManager.PG_CONN_STRING ?? "" };
            }
        }

        [Fact]
        public void NoVerifiableLicenceIsRefusedAndLeavesStartupParametersUnloaded()
        {
            // Copies the current domain's setup so the new domain resolves the same assemblies and
            // base directory.
            AppDomain domain = AppDomain.CreateDomain("licence", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var probe = (LicenseProbe)domain.CreateInstanceAndUnwrap(typeof(LicenseProbe).Assembly.FullName, typeof(LicenseProbe).FullName);
                string[] result = probe.Verify(TestSettings.WebFolder);
                Assert.Equal(new[] { "False", "1", "1", "" }, result);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
            // The log file is named by today's date as yyyyMMdd, under Logs in the base directory.
            string strLog = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", DateTime.Now.ToString("yyyyMMdd") + ".txt"));
            Assert.Contains("License verification failed", strLog);
        }

        [Fact]
        public void LoadedStartupParametersReachGenericConfigManager()
        {
            TestSettings.LoadStartupParams();
            Assert.Contains("netnet_pg", GenericConfigManager.PG_CONN_STRING);
            Assert.Contains("netnet_webadmin", GenericConfigManager.WEBADMIN_CONN_STRING);
        }
    }
}
