using System;
using System.Collections.Generic;
using System.IO;

namespace LORVETRO.NetNetLicenseBL
{
    /// <summary>
    /// Verifies the NetNet licence file. No licence key ships with this build, so no licence can be verified:
    /// the verifier refuses, and ErrorMessage says why.
    /// </summary>
    public class LicenseVerifier
    {
        private readonly string strLicenseFile;
        private readonly int iExpiryMessageDays;

        public Dictionary<string, string> LicenseFeatureList { get; private set; }
        public string LicenseExpiryMessage { get; private set; }
        public string ErrorMessage { get; private set; }

        public LicenseVerifier(string strLicenseFile, int iExpiryMessageDays, string strProductId, string strReserved)
        {
            this.strLicenseFile = strLicenseFile.Replace('\\', Path.DirectorySeparatorChar);
            this.iExpiryMessageDays = iExpiryMessageDays;
            LicenseFeatureList = new Dictionary<string, string>();
            LicenseExpiryMessage = string.Empty;
            ErrorMessage = string.Empty;
        }

        public bool VerifyLicense(bool bErrorMessage)
        {
            if (!File.Exists(strLicenseFile))
                ErrorMessage = "License verification failed: the license file " + strLicenseFile + " was not found.";
            else
                ErrorMessage = "License verification failed: the license file " + strLicenseFile + " could not be verified (no license key is installed).";
            return false;
        }

        /// <summary>The feature list used when licensing is switched off: no licensed features.</summary>
        public void CreateLicesningOffFeatureList()
        {
            LicenseFeatureList = new Dictionary<string, string>();
        }
    }
}
