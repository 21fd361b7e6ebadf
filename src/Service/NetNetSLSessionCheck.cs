/*
 * Exposes a WCF operation that reports whether a session token is still valid for a given
 * template. CheckSession resolves the template to get its connection string. CheckAndUpdateSession
 * then runs a stored procedure against that database and treats a scalar result of 0 as success.
 * Any exception in either step is logged and becomes false, so callers only ever see true or
 * false.
 */
using System;
using LORVETRO.GenericBL;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace NetNetSL.Web
{
    [ServiceContract]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class NetNetSLSessionCheck
    {
        [OperationContract]
        public bool CheckSession(string strOCToken, string strSITemplate)
        {
            try
            {
                SITemplate SiTmp = WEBBL.GenericMethods.GetSITemplateObject(strSITemplate);
                // A null template short-circuits to false before any database call is made.
                if (SiTmp != null && CheckAndUpdateSession(strOCToken, SiTmp.OCProfileDBConString))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                WEBBL.ErrorLogInfo.WriteWCFErrorLog("DataFetcher.cs", "CheckSession", ex);
                return false;
            }
        }

        public static bool CheckAndUpdateSession(string sSessionId, string sOCConString)
        {
            int iResult = -1;
            bool bStatus = false;
            try
            {
                Database db1 = DatabaseFactory.CreateDatabase(sOCConString, true);
                // The token is trimmed before the lookup. A null sSessionId throws here and is
                // handled by the catch below.
                object objResult = db1.ExecuteScalar("stp_CheckAndUpdateSessionId", new object[] { sSessionId.Trim(), "N", "N" });
                iResult = Convert.ToInt32(objResult);
            }
            catch (Exception ex)
            {
                bStatus = false;
                ErrorLog.WriteLog("NetNetSession.cs", "CheckAndUpdateSession", GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
            }
            // iResult starts at -1, so a failed call or any nonzero result leaves bStatus false.
            if (iResult == 0)
            {
                bStatus = true;
            }
            return bStatus;
        }
    }
}
