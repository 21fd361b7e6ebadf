/*
 * Keeps each terminal user's market-watch profiles, grid column templates and preference sets in
 * the OC-profile database of the session's template. Every public method hands a lambda to
 * Process, which supplies the session and the parsed request dictionary. The lambdas pass the
 * session's user id to the procedures that read or change the user's rows. Most writes report
 * through one value the procedure returns: SaveMWProfile reads it as a new id or a refusal, and
 * RowsChanged reads it as a count of changed rows. The preference operations share SavePreferences
 * and RestorePreferences, which store all request fields as one delimited string per user and kind
 * code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using LORVETRO.Constant;
using NetNetSL;
using Tags = LORVETRO.iNetNet.Constants;

namespace WEBBL
{
    /// <summary>
    /// The terminal user's own market-watch profiles, grid column templates and preferences, kept in the OC-profile database of
    /// the session's template. A profile or template is named by its id (C_V_TAG_PROFILEID) and name (C_V_TAG_PROFILENAME);
    /// every job works on the session user's rows only.
    /// </summary>
    public static partial class DataFetcher
    {
        #region Declarations
        /// <summary>
        /// These are the failure texts put in ResponseString. Not-found also answers a row that is
        /// not the user's, exists answers a taken name when saving a profile, and no-preferences
        /// answers an empty restore.
        /// </summary>
        public const string C_S_PROFILE_NOT_FOUND = "Profile not found";
        public const string C_S_PROFILE_EXISTS = "A profile of this name exists";
        public const string C_S_NO_PREFERENCES = "No preferences saved";
        #endregion

        #region Market-watch profiles

        /// <summary>The user's profiles in their order, each with its number of scrips.</summary>
        public static WebGenericResponse GetProfileList(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // Rows are answered as the procedure returns them. SaveProfileSequence reads the same
            // procedure to learn which profile ids the user owns.
            return Process("GetProfileList", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillResponse(oResponse, RunProcedure(oSession.Template.OCProfileDBConString, "stp_GetProfileList", oSession.UserId));
            });
        }

        /// <summary>The scrips (segment, token) of one of the user's profiles in their order.</summary>
        public static WebGenericResponse GetProfileScrips(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetProfileScrips", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillResponse(oResponse, RunProcedure(oSession.Template.OCProfileDBConString, "stp_GetProfileScrips", oSession.UserId, IntField(dicRequest, Tags.C_V_TAG_PROFILEID)));
            });
        }

        /// <summary>
        /// Saves a profile: a new one (no id) is placed last, the user's own one is renamed and its scrips replaced. The scrips come in
        /// C_V_TAG_SCRIPTOKEN as segment,token pairs split by C_S_RECORD_DELIMITER; C_V_TAG_DEFAULTPROFILE=1 makes it the default.
        /// The profile id is answered in ResponseString.
        /// </summary>
        public static WebGenericResponse SaveMWProfile(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("SaveMWProfile", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                string strName = Field(dicRequest, Tags.C_V_TAG_PROFILENAME).Trim();
                // A blank or whitespace-only name throws before anything is written, so no profile
                // row or scrip is saved.
                if (strName.Length == 0) throw new ArgumentException("Profile without a name");
                // The procedure's single value decides the outcome: a positive number is the saved
                // profile's id, a negative one means the name is taken, and zero means not found.
                // Only the exact text "1" in C_V_TAG_DEFAULTPROFILE sets the default flag; "true"
                // or " 1" give 0.
                int intProfileId = Scalar(RunProcedure(oSession.Template.OCProfileDBConString, "stp_SaveMWProfile", oSession.UserId,
                    IntField(dicRequest, Tags.C_V_TAG_PROFILEID), strName, Field(dicRequest, Tags.C_V_TAG_DEFAULTPROFILE) == "1" ? 1 : 0));
                oResponse.ResponseStatus = intProfileId > 0;
                // On a refusal no scrip is written.
                if (!oResponse.ResponseStatus)
                {
                    oResponse.ResponseString = intProfileId < 0 ? C_S_PROFILE_EXISTS : C_S_PROFILE_NOT_FOUND;
                    return;
                }
                // Scrips are added only after the profile id is known, numbered from 1 in request
                // order. Two records give rows 1 and 2; empty records between delimiters are
                // skipped and get no number.
                int intRowNo = 0;
                foreach (string strScrip in Field(dicRequest, Tags.C_V_TAG_SCRIPTOKEN).Split(new[] { Tags.C_S_RECORD_DELIMITER }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // A record's first part is the segment and its second the token, both read
                    // with Convert.ToInt32. A record with one part, or a part that is not a
                    // number, throws; parts after the second are ignored.
                    string[] arrScrip = strScrip.Split(new[] { Tags.C_S_MARKET_DELIMITER }, StringSplitOptions.None);
                    RunProcedure(oSession.Template.OCProfileDBConString, "stp_AddMWProfileScrip", intProfileId, ++intRowNo, Convert.ToInt32(arrScrip[0]), Convert.ToInt32(arrScrip[1]));
                }
                // The id is answered only after every scrip has been added.
                oResponse.ResponseString = intProfileId.ToString();
            });
        }

        public static WebGenericResponse RenameMWProfile(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("RenameMWProfile", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                string strName = Field(dicRequest, Tags.C_V_TAG_PROFILENAME).Trim();
                // Follows the same blank-name rule as SaveMWProfile; the procedure's count then
                // goes through RowsChanged.
                if (strName.Length == 0) throw new ArgumentException("Profile without a name");
                RowsChanged(oResponse, RunProcedure(oSession.Template.OCProfileDBConString, "stp_RenameMWProfile", oSession.UserId, IntField(dicRequest, Tags.C_V_TAG_PROFILEID), strName));
            });
        }

        public static WebGenericResponse RemoveMWProfile(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("RemoveMWProfile", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                // The user id is passed along with the profile id, and RowsChanged reads the
                // procedure's count to decide success.
                RowsChanged(oResponse, RunProcedure(oSession.Template.OCProfileDBConString, "stp_RemoveMWProfile", oSession.UserId, IntField(dicRequest, Tags.C_V_TAG_PROFILEID)));
            });
        }

        /// <summary>The user's profile ids in their new order (C_V_TAG_PROFILEID, comma separated); refused unchanged when one is not the user's.</summary>
        public static WebGenericResponse SaveProfileSequence(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("SaveProfileSequence", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                string strConString = oSession.Template.OCProfileDBConString;
                // The user's own ids are collected as text, so the request's ids are compared as
                // strings after trimming: " 12" and "7 " become "12" and "7" and are matched
                // against the text of each nProfileId.
                HashSet<string> hsOwnIds = new HashSet<string>(RunProcedure(strConString, "stp_GetProfileList", oSession.UserId).Tables[0]
                    .AsEnumerable().Select(drRow => Convert.ToString(drRow["nProfileId"])));
                string[] arrIds = Field(dicRequest, Tags.C_V_TAG_PROFILEID).Split(new[] { Tags.C_S_MARKET_DELIMITER }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(strId => strId.Trim()).ToArray();
                // An empty list, or any id the user does not own, refuses the whole request before
                // any write, so the stored order stays as it was.
                if (arrIds.Length == 0 || !arrIds.All(hsOwnIds.Contains))
                {
                    oResponse.ResponseStatus = false;
                    oResponse.ResponseString = C_S_PROFILE_NOT_FOUND;
                    return;
                }
                // Positions start at 1 in request order, so for ids 12 then 7, profile 12 gets 1
                // and 7 gets 2. A repeated id passes the check and is written once for each time
                // it appears.
                for (int intIndex = 0; intIndex < arrIds.Length; intIndex++)
                    RunProcedure(strConString, "stp_SaveProfileSequence", oSession.UserId, Convert.ToInt32(arrIds[intIndex]), intIndex + 1);
            });
        }

        #endregion

        #region Column templates

        /// <summary>The broker's and the user's column templates of a grid (C_V_TAG_PAGENO: C_V_COLUMN_PROFILE_*_PAGENO).</summary>
        public static WebGenericResponse GetTemplateList(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetTemplateList", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillResponse(oResponse, RunProcedure(oSession.Template.OCProfileDBConString, "stp_GetTemplateList", oSession.UserId, IntField(dicRequest, Tags.C_V_TAG_PAGENO)));
            });
        }

        /// <summary>A template's columns (their tags, comma separated) in ResponseString.</summary>
        public static WebGenericResponse GetColumnTemplateDetails(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetColumnTemplateDetails", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillResponse(oResponse, RunProcedure(oSession.Template.OCProfileDBConString, "stp_GetColumnTemplateDetails", oSession.UserId, IntField(dicRequest, Tags.C_V_TAG_PROFILEID)));
                // C_V_TAG_PROFILEID carries the template's id here. FillResponse keeps all rows,
                // and FirstValue answers sColumns of the first one, with C_S_PROFILE_NOT_FOUND as
                // its message.
                FirstValue(oResponse, "sColumns", C_S_PROFILE_NOT_FOUND);
            });
        }

        /// <summary>Creates the user's template of the page and name, or replaces its columns (C_V_TAG_VALUE); its id in ResponseString.</summary>
        public static WebGenericResponse SaveColumnTemplateDetails(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("SaveColumnTemplateDetails", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                string strName = Field(dicRequest, Tags.C_V_TAG_PROFILENAME).Trim();
                string strColumns = Field(dicRequest, Tags.C_V_TAG_VALUE).Trim();
                // Both name and columns must be non-blank after trimming, or it throws before the
                // database is touched.
                if (strName.Length == 0 || strColumns.Length == 0) throw new ArgumentException("Template without a name or columns");
                // The template's id is the first cell of the first row of the first table, so the
                // procedure must return a row; an empty result throws at Rows[0].
                oResponse.ResponseString = Convert.ToString(RunProcedure(oSession.Template.OCProfileDBConString, "stp_SaveColumnTemplateDetails", oSession.UserId,
                    IntField(dicRequest, Tags.C_V_TAG_PAGENO), strName, strColumns).Tables[0].Rows[0][0]);
            });
        }

        /// <summary>Deletes one of the user's own templates (the broker's stay).</summary>
        public static WebGenericResponse DeleteColumnTemplateDetails(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("DeleteColumnTemplateDetails", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                // C_V_TAG_PROFILEID carries the template id here too. RowsChanged decides from the
                // count, so a template the procedure leaves in place answers
                // C_S_PROFILE_NOT_FOUND.
                RowsChanged(oResponse, RunProcedure(oSession.Template.OCProfileDBConString, "stp_DeleteColumnTemplateDetails", oSession.UserId, IntField(dicRequest, Tags.C_V_TAG_PROFILEID)));
            });
        }

        #endregion

        #region Preferences

        /// <summary>The market-watch preferences; the operation has no token argument, the session comes in the request (C_V_TAG_SESSIONID).</summary>
        public static WebGenericResponse SaveUserMWPreferences(string strRequest, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // SessionOf finds the session in the request itself, and the token is taken as not
            // encrypted. The "MW" kind code must match RestoreUserMWPreferences.
            return SavePreferences("SaveUserMWPreferences", "MW", strRequest, SessionOf(strRequest), false, eProduct, strOCTransactionId);
        }

        public static WebGenericResponse RestoreUserMWPreferences(string strRequest, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return RestorePreferences("RestoreUserMWPreferences", "MW", strRequest, SessionOf(strRequest), false, eProduct, strOCTransactionId);
        }

        public static WebGenericResponse SaveUserOrderPreferences(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            // Each kind code ("MW", "ORDER", "PIVOT", "OPTCHAIN") keys a separate stored set for
            // the user, so a Save and its Restore must pass the same code.
            return SavePreferences("SaveUserOrderPreferences", "ORDER", strRequest, strOCToken, bEncOCToken, eProduct, strOCTransactionId);
        }

        public static WebGenericResponse RestoreUserOrderPreferences(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return RestorePreferences("RestoreUserOrderPreferences", "ORDER", strRequest, strOCToken, bEncOCToken, eProduct, strOCTransactionId);
        }

        public static WebGenericResponse SaveUserPivotPointPreferences(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return SavePreferences("SaveUserPivotPointPreferences", "PIVOT", strRequest, strOCToken, bEncOCToken, eProduct, strOCTransactionId);
        }

        public static WebGenericResponse RestoreUserPivotPointPreferences(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return RestorePreferences("RestoreUserPivotPointPreferences", "PIVOT", strRequest, strOCToken, bEncOCToken, eProduct, strOCTransactionId);
        }

        public static WebGenericResponse SaveUserOptionsChainPreferences(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return SavePreferences("SaveUserOptionsChainPreferences", "OPTCHAIN", strRequest, strOCToken, bEncOCToken, eProduct, strOCTransactionId);
        }

        public static WebGenericResponse RestoreUserOptionsChainPreferences(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return RestorePreferences("RestoreUserOptionsChainPreferences", "OPTCHAIN", strRequest, strOCToken, bEncOCToken, eProduct, strOCTransactionId);
        }

        #endregion

        #region Private helpers

        /// <summary>Keeps the request's fields (all but the session) as the user's preferences of the kind, replacing the ones before.</summary>
        private static WebGenericResponse SavePreferences(string strMethod, string strType, string strRequest, string strOCToken, bool bEncOCToken,
            Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process(strMethod, strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                // The session tag is removed first so it is neither stored nor counted. A request
                // holding only the session tag then throws as empty.
                dicRequest.Remove(Tags.C_V_TAG_SESSIONID.ToString());
                if (dicRequest.Count == 0) throw new ArgumentException("Preferences without fields");
                // Pairs are joined in the dictionary's enumeration order: key, name-value
                // delimiter, value, with the field delimiter between pairs. Fields A=x and B=y
                // become one string reading A, delimiter, x, field delimiter, B, delimiter, y.
                string strPreferences = string.Join(Tags.C_S_FIELD_DELIMITER, dicRequest.Select(kvField => kvField.Key + Tags.C_S_NAMEVALUE_DELIMITER + kvField.Value));
                RunProcedure(oSession.Template.OCProfileDBConString, "stp_SaveUserSLPreferences", oSession.UserId, strType, strPreferences);
            });
        }

        /// <summary>The user's saved preferences of the kind: as saved in ResponseString, field by field in ResponseDictionary.</summary>
        private static WebGenericResponse RestorePreferences(string strMethod, string strType, string strRequest, string strOCToken, bool bEncOCToken,
            Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process(strMethod, strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                // Only the first cell of the first row of the first table is read, holding the
                // string as it was saved.
                DataTable dtPreferences = RunProcedure(oSession.Template.OCProfileDBConString, "stp_RestoreUserSLPreferences", oSession.UserId, strType).Tables[0];
                // No row means nothing has been saved for this kind. The answer fails with
                // C_S_NO_PREFERENCES and leaves ResponseDictionary untouched.
                oResponse.ResponseStatus = dtPreferences.Rows.Count > 0;
                oResponse.ResponseString = oResponse.ResponseStatus ? Convert.ToString(dtPreferences.Rows[0][0]) : C_S_NO_PREFERENCES;
                // ParseRequest rebuilds the fields from the stored string, so SavePreferences must
                // keep writing the delimiters that ParseRequest splits on.
                if (oResponse.ResponseStatus) oResponse.ResponseDictionary = ParseRequest(oResponse.ResponseString);
            });
        }

        /// <summary>Done when the procedure changed a row of the user's; else the row was not the user's (or the name was taken).</summary>
        private static void RowsChanged(WebGenericResponse oResponse, DataSet dsResult)
        {
            // Any positive count is success, so 1 changed row passes and 0 fails. A failure sets
            // only C_S_PROFILE_NOT_FOUND, so that text covers every refusal the procedure reports
            // as zero.
            oResponse.ResponseStatus = Scalar(dsResult) > 0;
            if (!oResponse.ResponseStatus) oResponse.ResponseString = C_S_PROFILE_NOT_FOUND;
        }

        #endregion
    }
}
