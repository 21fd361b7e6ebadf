using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using LORVETRO.Constant;
using LORVETRO.GenericBL;
using LORVETRO.TradingBL;
using NetNetSL;
using Fields = LORVETRO.Constant.iMobileCommunication.RequestFields;
using Tags = LORVETRO.iNetNet.Constants;

namespace WEBBL
{
    /// <summary>
    /// The terminal's sign-in (NetNetWCF): login and log-off, the password checked again, password settings, forgotten
    /// passwords, and the reset and unlock that follow a passed second factor. The user is one WEBADMIN knows and holds
    /// active (LORVETRO.TradingBL.User); password, failed logins, lock and secret answer are kept in the OC-profile database
    /// of the user's manager, whose session the login opens. ResponseDictionary[C_V_TAG_LOGONSTATUS] carries the status
    /// code of src/Constants.cs (C_V_SUCCESSFUL_LOGON_NEW, C_V_INCORRECT_PASSWORD, ...).
    /// </summary>
    public static partial class DataFetcher
    {
        #region Declarations
        private const int C_V_MAX_FAILED_LOGINS = 3;
        // the platform's password rule (as LORVETRO.iNetNet.CommonMethods.GenerateRandomPassword makes them): 8 to 12 letters and digits, of both kinds
        private static readonly Regex rxPassword = new Regex("(?!^[0-9]*$)(?!^[a-zA-Z]*$)^([a-zA-Z0-9]{8,12})$");
        private static readonly Dictionary<int, string> dicLogonMessages = new Dictionary<int, string>
        {
            { Tags.C_V_INCORRECTID_PASSWORD_NEW, "Invalid user id" }, { Tags.C_V_INCORRECT_PASSWORD, "Invalid password" },
            { Tags.C_V_LOCK_STATUS, "Your account is locked" }, { Tags.C_V_INCORRECT_PASSWORD_LOCKED, "Invalid password; your account is now locked" },
            { Tags.C_V_LOGIN_USER_SUSPENDED, "Your account is suspended" }, { Tags.C_V_PASSWORD_INVALID, "The password must be 8 to 12 letters and digits, with both" },
            { Tags.C_V_LOGIN_NEWPASSWORD_SAMEAS_LASTN, "The new password is the one in use" }, { Tags.C_V_NEWPASSWORD_CHANGED_NEW, "Password changed" }
        };
        #endregion

        #region Login and log-off

        /// <summary>User id, password (and group) of the request; a right password opens a new OC session whose token is ResponseString.</summary>
        public static WebGenericResponse GetLoginResponse(string strRequest, bool bSL)
        {
            return ProcessWithoutSession("GetLoginResponse", strRequest, bSL ? Constants.RequestProduct.SL : Constants.RequestProduct.SingleLevel, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                User objUser = ActiveUser(Field(dicRequest, Tags.C_V_TAG_USERID), Field(dicRequest, Tags.C_V_TAG_GROUPID), oResponse);
                string strToken = Guid.NewGuid().ToString("N").ToUpperInvariant();
                DataRow drLogin;
                if (objUser == null || !CheckPassword(objUser.UserInfo.OCProfileDBConString, objUser.UserId, Field(dicRequest, Tags.C_V_TAG_PWD), strToken, oResponse, out drLogin)) return;
                oResponse.ResponseString = strToken;
                oResponse.ResponseDictionary[Tags.C_V_TAG_SESSIONID.ToString()] = strToken;
                oResponse.ResponseDictionary[Tags.C_V_TAG_USERID.ToString()] = objUser.UserId;
                oResponse.ResponseDictionary[Tags.C_V_TAG_GROUPID.ToString()] = objUser.GroupId;
                oResponse.ResponseDictionary[Tags.C_V_TAG_USERCODE.ToString()] = objUser.UserCode;
                oResponse.ResponseDictionary[Tags.C_V_TAG_SEGMENTSALLOWED.ToString()] = objUser.LoginAllowed;
                oResponse.ResponseDictionary[Tags.C_V_TAG_LASTLOGONDATETIME.ToString()] = drLogin["dtLastLogin"] is DateTime ? ((DateTime)drLogin["dtLastLogin"]).ToString("dd/MM/yyyy HH:mm:ss") : string.Empty;
            });
        }

        /// <summary>Ends the OC session the request names (C_V_TAG_SESSIONID) and tells the OC through the user's queue.</summary>
        public static WebGenericResponse GetLogOutResponse(string strRequest, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return ProcessRequestToken("GetLogOutResponse", strRequest, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                RunProcedure(oSession.Template.OCProfileDBConString, "stp_LogoutSession", oSession.Token);
                LORVETRO.iNetNet.CommonMethods.WriteInQueue(LORVETRO.iNetNet.CommonMethods.GetLogoutRequest(oSession.Token),
                    new iNetNetAUTH.UserInfo().GetUserDetails(oSession.UserId, oSession.GroupId).OCMsmqpath ?? string.Empty);
                oResponse.ResponseString = oSession.UserId;
            });
        }

        /// <summary>The session user's password checked again (a wrong one counts towards the lock as at login).</summary>
        public static WebGenericResponse AuthenticateUserPassword(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("AuthenticateUserPassword", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                DataRow drLogin;
                CheckPassword(oSession.Template.OCProfileDBConString, oSession.UserId, Field(dicRequest, Tags.C_V_TAG_PWD), string.Empty, oResponse, out drLogin);
            });
        }

        #endregion

        #region Password settings and forgotten passwords

        public static WebGenericResponse GetSecretQuestions()
        {
            return WebAdminRows("GetSecretQuestions", "stp_GetSecretQuestions", false);
        }

        /// <summary>
        /// The session user's secret question and answer; with the password in use (C_V_TAG_PWD) and a new one
        /// (C_V_TAG_NEWPWD) the password is changed too.
        /// </summary>
        public static WebGenericResponse SavePasswordSettings(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("SavePasswordSettings", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                string strConString = oSession.Template.OCProfileDBConString;
                DataRow drLogin;
                string strNewPassword = Field(dicRequest, Tags.C_V_TAG_NEWPWD);
                if (strNewPassword.Length > 0 && !(CheckPassword(strConString, oSession.UserId, Field(dicRequest, Tags.C_V_TAG_PWD), string.Empty, oResponse, out drLogin)
                    && SetPassword(strConString, oSession.UserId, strNewPassword, oResponse))) return;
                int intQuestion = IntField(dicRequest, (int)Fields.C_SECRETQUESTION);
                string strAnswer = Field(dicRequest, (int)Fields.C_SECRETANSWER).Trim();
                if (intQuestion > 0 && strAnswer.Length > 0)
                {
                    RunProcedure(strConString, "stp_SavePasswordSettings", oSession.UserId, intQuestion, strAnswer);
                    oResponse.ResponseStatus = true;
                    oResponse.ResponseString = "Password settings saved";
                }
                else if (strNewPassword.Length == 0)
                {
                    oResponse.ResponseStatus = false;
                    oResponse.ResponseString = "A secret question and its answer are needed";
                }
            });
        }

        /// <summary>Whether the session user has a secret question and answer (ResponseDictionary: the question, failed logins, last login).</summary>
        public static WebGenericResponse CheckPasswordSettings(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("CheckPasswordSettings", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillRecord(oResponse, RunProcedure(oSession.Template.OCProfileDBConString, "stp_GetPasswordSettings", oSession.UserId), "Password settings not saved");
            });
        }

        /// <summary>User id, secret question and answer, and a new password: a right answer sets the password and unlocks the user.</summary>
        public static WebGenericResponse SubmitForgotPwdRequest(string strRequest)
        {
            return ProcessWithoutSession("SubmitForgotPwdRequest", strRequest, Constants.RequestProduct.SingleLevel, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                User objUser = ActiveUser(Field(dicRequest, Tags.C_V_TAG_USERID), Field(dicRequest, Tags.C_V_TAG_GROUPID), oResponse);
                if (objUser == null) return;
                if (Scalar(RunProcedure(objUser.UserInfo.OCProfileDBConString, "stp_CheckSecretAnswer", objUser.UserId,
                    IntField(dicRequest, (int)Fields.C_SECRETQUESTION), Field(dicRequest, (int)Fields.C_SECRETANSWER))) == 0)
                {
                    oResponse.ResponseStatus = false;
                    oResponse.ResponseString = "Wrong answer to the secret question";
                    return;
                }
                SetPassword(objUser.UserInfo.OCProfileDBConString, objUser.UserId, Field(dicRequest, Tags.C_V_TAG_NEWPWD), oResponse);
            });
        }

        #endregion

        #region Second factor (2-step): cipher, reset and unlock

        public static WebGenericResponse GetCipherType()
        {
            return ProcessWithoutSession("GetCipherType", string.Empty, Constants.RequestProduct.SingleLevel, string.Empty, (oSession, dicRequest, oResponse) =>
                oResponse.ResponseString = Convert.ToString(RunProcedure(GenericConfigManager.WEBADMIN_CONN_STRING, "stp_GetCipherType").Tables[0].Rows[0][0]));
        }

        /// <summary>
        /// The values the user read off the card for the cipher asked (C_AUTHCIPHERDETAILS) under the access token: right, the
        /// second factor is passed; either way the cipher is spent.
        /// </summary>
        public static WebGenericResponse ValidateCipher(string strRequest)
        {
            return ProcessWithoutSession("ValidateCipher", strRequest, Constants.RequestProduct.SingleLevel, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                DataRow drState = SecondFactorState(dicRequest, SecondLevelAuth.Service.C_V_STATUS_STARTED);
                oResponse.ResponseStatus = drState != null && Convert.ToString(drState["sCipher"]).Length > 0
                    && string.Equals(Convert.ToString(drState["sExpected"]), Field(dicRequest, (int)Fields.C_AUTHCIPHERDETAILS).Trim(), StringComparison.OrdinalIgnoreCase);
                oResponse.ResponseString = oResponse.ResponseStatus ? "Authenticated" : "Invalid cipher";
                if (drState != null) SaveSecondFactor(drState, oResponse.ResponseStatus ? SecondLevelAuth.Service.C_V_STATUS_AUTHENTICATED : SecondLevelAuth.Service.C_V_STATUS_STARTED);
            });
        }

        /// <summary>A new password (C_V_TAG_NEWPWD) for the user who passed the second factor under the access token.</summary>
        public static WebGenericResponse ResetPassword(string strRequest)
        {
            return AfterSecondFactor("ResetPassword", strRequest, true);
        }

        /// <summary>Unlocks the user who passed the second factor under the access token; the password stays.</summary>
        public static WebGenericResponse UnlockAccount(string strRequest)
        {
            return AfterSecondFactor("UnlockAccount", strRequest, false);
        }

        #endregion

        #region Private helpers

        /// <summary>The active user of the id (and group); else null with the refusal in the answer.</summary>
        private static User ActiveUser(string strUserId, string strGroupId, WebGenericResponse oResponse)
        {
            User objUser = new User(strUserId.Trim(), strGroupId.Trim());
            int intStatus = string.IsNullOrEmpty(objUser.UserInfo.OCProfileDBConString) ? Tags.C_V_INCORRECTID_PASSWORD_NEW
                : objUser.IsInactiveUser() ? Tags.C_V_LOGIN_USER_SUSPENDED : Tags.C_V_SUCCESSFUL_LOGON_NEW;
            if (intStatus != Tags.C_V_SUCCESSFUL_LOGON_NEW) LogonStatus(oResponse, intStatus);
            return intStatus == Tags.C_V_SUCCESSFUL_LOGON_NEW ? objUser : null;
        }

        /// <summary>True for the right password; strSessionId, when given, becomes the user's OC session.</summary>
        private static bool CheckPassword(string strConString, string strUserId, string strPassword, string strSessionId, WebGenericResponse oResponse, out DataRow drLogin)
        {
            drLogin = RunProcedure(strConString, "stp_LoginUser", strUserId, strPassword, strSessionId, C_V_MAX_FAILED_LOGINS).Tables[0].Rows[0];
            LogonStatus(oResponse, Convert.ToInt32(drLogin["nStatus"]));
            return oResponse.ResponseStatus;
        }

        private static bool SetPassword(string strConString, string strUserId, string strPassword, WebGenericResponse oResponse)
        {
            LogonStatus(oResponse, strPassword != null && !rxPassword.IsMatch(strPassword) ? Tags.C_V_PASSWORD_INVALID
                : Scalar(RunProcedure(strConString, "stp_SetPassword", strUserId, strPassword)));
            return oResponse.ResponseStatus;
        }

        private static void LogonStatus(WebGenericResponse oResponse, int intStatus)
        {
            oResponse.ResponseStatus = intStatus == Tags.C_V_SUCCESSFUL_LOGON_NEW || intStatus == Tags.C_V_NEWPASSWORD_CHANGED_NEW;
            oResponse.ResponseDictionary = new Dictionary<string, string> { { Tags.C_V_TAG_LOGONSTATUS.ToString(), intStatus.ToString() } };
            string strMessage;
            oResponse.ResponseString = dicLogonMessages.TryGetValue(intStatus, out strMessage) ? strMessage : string.Empty;
        }

        /// <summary>The second-level authentication state of the request's user (C_USERNAME) when it has the status under the access token.</summary>
        private static DataRow SecondFactorState(Dictionary<string, string> dicRequest, int intStatus)
        {
            DataTable dtState = RunProcedure(GenericConfigManager.WEBADMIN_CONN_STRING, "stp_Get2FAState", Field(dicRequest, (int)Fields.C_USERNAME).Trim()).Tables[0];
            return dtState.Rows.Count > 0 && Convert.ToInt32(dtState.Rows[0]["nStatus"]) == intStatus && Field(dicRequest, (int)Fields.C_ACCESSTOKEN).Length > 0
                && Convert.ToString(dtState.Rows[0]["sAccessToken"]) == Field(dicRequest, (int)Fields.C_ACCESSTOKEN) ? dtState.Rows[0] : null;
        }

        /// <summary>The state with its cipher spent and the status given.</summary>
        private static void SaveSecondFactor(DataRow drState, int intStatus)
        {
            RunProcedure(GenericConfigManager.WEBADMIN_CONN_STRING, "stp_Save2FAState", drState["sUserId"], drState["sGroupId"], drState["sAccessToken"], drState["sCard"], "", "", intStatus);
        }

        /// <summary>A new password (bNewPassword) or an unlock for the user who passed the second factor; the authentication is spent.</summary>
        private static WebGenericResponse AfterSecondFactor(string strMethod, string strRequest, bool bNewPassword)
        {
            return ProcessWithoutSession(strMethod, strRequest, Constants.RequestProduct.SingleLevel, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                DataRow drState = SecondFactorState(dicRequest, SecondLevelAuth.Service.C_V_STATUS_AUTHENTICATED);
                User objUser = ActiveUser(Field(dicRequest, (int)Fields.C_USERNAME), string.Empty, oResponse);
                if (objUser == null) return;
                if (drState == null)
                {
                    oResponse.ResponseStatus = false;
                    oResponse.ResponseString = "Second factor not passed";
                    return;
                }
                if (!SetPassword(objUser.UserInfo.OCProfileDBConString, objUser.UserId, bNewPassword ? Field(dicRequest, Tags.C_V_TAG_NEWPWD) : null, oResponse)) return;
                SaveSecondFactor(drState, SecondLevelAuth.Service.C_V_STATUS_NONE);
                if (!bNewPassword) oResponse.ResponseString = "Account unlocked";
            });
        }

        #endregion
    }
}
