/*
 * Appends timestamped messages to a text file per day inside a folder chosen at construction. The
 * constructor creates the folder if it is missing and makes sure the path ends with a backslash,
 * so WriteLog can build each file path by plain concatenation.
 */
using System;
using System.Web;
using System.IO;

namespace LORVETRO.PG.PaymentGatewayLog
{
    public class PaymentGatewayLogWriter
    {
        private StreamWriter swLog;
        private string strLogPath;
        public PaymentGatewayLogWriter(string strpFolderpath)
        {
            strLogPath = strpFolderpath;
            if (!Directory.Exists(strLogPath))
            {
                Directory.CreateDirectory(strLogPath);
            }
            // Without the trailing separator, the date-based file name would be joined directly
            // onto the folder name.
            if (!(strLogPath.EndsWith("\\")))
            {
                strLogPath = strLogPath + "\\";
            }
        }

        public void WriteLog(string strpMessage) 
        {
            try
            {
                // Append mode lets every call on the same day add to one file, named from a
                // four-digit year followed by a zero-padded month and day.
                swLog = new StreamWriter(strLogPath + DateTime.Now.Year.ToString("0000") + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00") + ".txt", true);
                swLog.WriteLine(System.DateTime.Now.Hour.ToString("00") + ":" + System.DateTime.Now.Minute.ToString("00") + ":" + System.DateTime.Now.Second.ToString("00") + " : " + strpMessage);
                // A line of 20 asterisks follows each entry to separate it from the next.
                swLog.WriteLine(new string('*', 20));
                swLog.Close();
            }
            catch
            {
            }
            finally
            {
                if (swLog != null) swLog.Close();
            }
        }
    }
}
