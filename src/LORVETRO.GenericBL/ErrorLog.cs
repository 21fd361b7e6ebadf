/*
 * Appends error entries to a daily text file in the CONST_STR_LOG folder and swallows every
 * failure, so logging never throws.
 */
using System;
using System.IO;

namespace LORVETRO.GenericBL
{
    /// <summary>The application's error log: one file a day in the log folder (CONST_STR_LOG), as LogWriter writes.</summary>
    public static class ErrorLog
    {
        private static readonly object objLock = new object();

        public static void WriteLog(string strPageName, string strMethodName, string strMessage)
        {
            try
            {
                // A null setting gives "Logs", backslashes become the platform separator, and a
                // relative path goes under the application base; for example, "Logs\Err" becomes
                // <base>/Logs/Err.
                string strFolder = (ConfigManager.CONST_STR_LOG ?? "Logs").Trim().Replace('\\', Path.DirectorySeparatorChar);
                if (!Path.IsPathRooted(strFolder))
                    strFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strFolder);
                Directory.CreateDirectory(strFolder);
                // The lock stops concurrent appends in this process from interleaving; the file is
                // named yyyyMMdd.txt in local time.
                lock (objLock)
                {
                    File.AppendAllText(Path.Combine(strFolder, DateTime.Now.ToString("yyyyMMdd") + ".txt"),
                        DateTime.Now.ToString("HH:mm:ss") + " :     Page Name: " + strPageName + "  MethodName:  " + strMethodName +
                        "  Error Message: " + strMessage + Environment.NewLine + new string('*', 80) + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// ex must not be null, because it is read outside any try; bStackTrace picks ToString over
        /// Message.
        /// </summary>
        public static void WriteLog(string strPageName, string strMethodName, bool bStackTrace, Exception ex)
        {
            WriteLog(strPageName, strMethodName, bStackTrace ? ex.ToString() : ex.Message);
        }
    }
}
