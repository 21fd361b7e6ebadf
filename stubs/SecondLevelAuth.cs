// Stand-in for the second-level (two-factor) authentication service of the sign-in server, SecondLevelAuth.Service,
// that NetNetWCF asks for the terminal's second factor (an outside service, not to be had here). Only the members
// NetNetWCF calls. It keeps its state per client in the WEBADMIN table tbl_SecondLevelAuth, where the platform's own
// cipher check (WEBBL.DataFetcher.ValidateCipher) reads it: the client's cipher card (25 values, rows A-E by columns
// 1-5, registered by Synchronize), the cipher asked (cells such as "B3,E1,A5") with the values that answer it, and the
// status of the authentication under the client's access token (0 none, 1 started, 2 authenticated).
// Answers: "1" done, else "-1=reason" (StatusCode.C_FAILURE); a cipher is answered as the cells it asks.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LORVETRO.Constant;
using LORVETRO.GenericBL;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace SecondLevelAuth
{
    public class Service
    {
        #region Declarations
        public const int C_V_CARD_SIZE = 25;
        public const int C_V_STATUS_NONE = 0, C_V_STATUS_STARTED = 1, C_V_STATUS_AUTHENTICATED = 2;
        private const int C_V_COOLING_SECONDS = 30;
        private static readonly Random rndCells = new Random();
        #endregion

        #region Members NetNetWCF calls

        /// <summary>The status of the client's authentication under this access token (0 under another one).</summary>
        public string CheckTokenAndAuthStatus(string strClientCode, string strAccessToken, int intClickSource)
        {
            DataRow drState = GetState(strClientCode);
            return drState != null && Convert.ToString(drState["sAccessToken"]) == strAccessToken ? Convert.ToString(drState["nStatus"]) : C_V_STATUS_NONE.ToString();
        }

        /// <summary>Starts the authentication of a client with a registered card under the access token; a cipher is asked next.</summary>
        public string AuthenticateWithSSOParams(string strClientCode, string strAccessToken, string strGroupId, bool bIsPasswordFlow, bool bSSOEnabled,
            string strOdinAPPId, string strInstanceId)
        {
            DataRow drState = GetState(strClientCode);
            if (drState == null || Convert.ToString(drState["sCard"]).Length != C_V_CARD_SIZE) return Failure("No cipher card registered");
            if (string.IsNullOrEmpty(strAccessToken) || (bSSOEnabled && string.IsNullOrEmpty(strInstanceId))) return Failure("No session to authenticate");
            SaveState(strClientCode, strGroupId, strAccessToken, drState["sCard"], "", "", C_V_STATUS_STARTED);
            return "1";
        }

        /// <summary>Registers the client's cipher card (its 25 values, row by row); an authentication under way ends.</summary>
        public string Synchronize(string strClientCode, string strAccessToken, string strGroupId, string strCipherDetails)
        {
            string strCard = (strCipherDetails ?? string.Empty).Trim().ToUpperInvariant();
            if (strCard.Length != C_V_CARD_SIZE || !strCard.All(char.IsLetterOrDigit)) return Failure("Cipher details must be 25 letters or digits");
            SaveState(strClientCode, strGroupId, strAccessToken, strCard, "", "", C_V_STATUS_NONE);
            return "1";
        }

        /// <summary>Asks intCount (1 to 5) cells of the card of a client whose authentication has started under the token.</summary>
        public string GenerateValidCipher(string strClientCode, string strAccessToken, int intCount)
        {
            DataRow drState = GetState(strClientCode);
            if (!IsStarted(drState, strAccessToken)) return Failure("Authentication not started");
            if (intCount < 1 || intCount > 5) return Failure("A cipher asks 1 to 5 cells");
            return AskCells(drState, intCount);
        }

        /// <summary>Another cipher of as many cells in place of the one asked, once the cooling period since it has passed.</summary>
        public string ReGenerateCipher(string strClientCode, string strAccessToken, string strOldCipher)
        {
            DataRow drState = GetState(strClientCode);
            if (!IsStarted(drState, strAccessToken) || Convert.ToString(drState["sCipher"]) == string.Empty || Convert.ToString(drState["sCipher"]) != strOldCipher)
                return Failure("Not the cipher asked");
            if (Convert.ToInt32(drState["nCipherAge"]) < C_V_COOLING_SECONDS) return Failure("A new cipher can be had " + C_V_COOLING_SECONDS + " seconds after the last");
            return AskCells(drState, strOldCipher.Split(',').Length);
        }

        /// <summary>The seconds that must pass before a cipher is made anew.</summary>
        public string GetRegenerateCoolingPeriod()
        {
            return C_V_COOLING_SECONDS.ToString();
        }

        #endregion

        #region State

        private static string AskCells(DataRow drState, int intCount)
        {
            string strCard = Convert.ToString(drState["sCard"]);
            List<int> lstCells;
            lock (rndCells) lstCells = Enumerable.Range(0, C_V_CARD_SIZE).OrderBy(i => rndCells.Next()).Take(intCount).ToList();
            string strCipher = string.Join(",", lstCells.Select(i => (char)('A' + i / 5) + (i % 5 + 1).ToString()));
            SaveState(Convert.ToString(drState["sUserId"]), drState["sGroupId"], drState["sAccessToken"], strCard, strCipher,
                new string(lstCells.Select(i => strCard[i]).ToArray()), C_V_STATUS_STARTED);
            return strCipher;
        }

        private static bool IsStarted(DataRow drState, string strAccessToken)
        {
            return drState != null && Convert.ToString(drState["sAccessToken"]) == strAccessToken && Convert.ToInt32(drState["nStatus"]) == C_V_STATUS_STARTED;
        }

        private static DataRow GetState(string strClientCode)
        {
            DataTable dtState = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true).ExecuteDataSet("stp_Get2FAState", strClientCode ?? "").Tables[0];
            return dtState.Rows.Count > 0 ? dtState.Rows[0] : null;
        }

        private static void SaveState(string strClientCode, object objGroupId, object objAccessToken, object objCard, string strCipher, string strExpected, int intStatus)
        {
            DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING, true)
                .ExecuteNonQuery("stp_Save2FAState", strClientCode, objGroupId, objAccessToken, objCard, strCipher, strExpected, intStatus);
        }

        private static string Failure(string strReason)
        {
            return ((int)StatusCode.C_FAILURE).ToString() + "=" + strReason;
        }

        #endregion
    }
}
