/*
 * Appends timestamped messages to one text file per day, named yyyyMMdd.txt, in a folder the
 * constructor creates when it is missing.
 */
using System;

namespace LORVETRO.PG.OMSDepositStruct
{
    public class DepositLogWriter
    {
        System.IO.StreamWriter swLog;
        string strLogPath = String.Empty;
        public DepositLogWriter(string strpFolderPath)
        {
            strLogPath = strpFolderPath;
            if (!System.IO.Directory.Exists(strLogPath))
            {
                System.IO.Directory.CreateDirectory(strLogPath);
            }
            // The trailing backslash lets WriteLog join folder and file name by plain
            // concatenation.
            if (!strLogPath.EndsWith("\\"))
            {
                strLogPath += "\\";
            }
        }

        public void WriteLog(string strpMessage)
        {
            try
            {
                // The file is opened in append mode for each call and closed after writing. Any
                // failure is swallowed, so logging never throws to the caller.
                swLog = new System.IO.StreamWriter(strLogPath + DateTime.Now.Year.ToString("0000") + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00") + ".txt", true);
                swLog.WriteLine(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : " + strpMessage);
                // A line of 20 asterisks separates entries.
                swLog.WriteLine(new string('*', 20));
                swLog.Close();
            }
            catch { }
        }
    }
}
