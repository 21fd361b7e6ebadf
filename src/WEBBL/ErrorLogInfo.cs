using System;
using LORVETRO.GenericBL;

namespace WEBBL
{
    /// <summary>The log of the terminal services: errors of the WCF operations and the info/exception lines the client sends.</summary>
    public static class ErrorLogInfo
    {
        public static void WriteWCFErrorLog(string strPageName, string strMethodName, Exception ex)
        {
            ErrorLog.WriteLog(strPageName, strMethodName, GenericConfigManager.EXCEPTION_STACKTRACE_STATUS, ex);
        }

        public static void WriteWCFErrorLog(string strPageName, string strMethodName, string strMessage)
        {
            ErrorLog.WriteLog(strPageName, strMethodName, strMessage);
        }

        public static void WriteInfoLog(string strMessage)
        {
            ErrorLog.WriteLog("Info", "WriteInfoLog", strMessage);
        }

        public static void WriteExceptionLog(string strMessage)
        {
            ErrorLog.WriteLog("Client", "WriteExceptionLog", strMessage);
        }
    }
}
