/*
 * Appends timestamped lines to one text file per day, named yyyyMMdd.txt, in a folder set by the
 * constructor. The folder sits in a static field, so the static WriteLog overloads write under it
 * only after a LogWriter has been constructed; before that the path is null and the file name
 * alone is used. Each write opens the file in append mode, writes and closes it, and any failure
 * is silently ignored.
 */
using System;
using System.Runtime.CompilerServices;
namespace LORVETRO.PG
{
    using System.IO;

    public class LogWriter
    {
        private static string strLogPath;
        private static StreamWriter sw;

        public LogWriter(string strpFolderPath)
        {
            try
            {
                // Stored before the directory check, so if creating the folder fails, later writes
                // still aim at this path.
                strLogPath = strpFolderPath;
                if (!Directory.Exists(strLogPath))
                {
                    Directory.CreateDirectory(strLogPath);
                }

                // Adds a trailing backslash so the date file name can be appended directly, e.g.
                // C:\Logs becomes C:\Logs\.
                if (!strLogPath.EndsWith("\\"))
                {
                    strLogPath += "\\";
                }
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void WriteLog(string pageName, string MethodName, string message)
        {
            try
            {
                // The zero-padded year, month and day form the file name, and the true argument
                // appends to an existing file.
                sw = new StreamWriter(strLogPath + DateTime.Now.Year.ToString("0000") + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00") + ".txt", true);
                sw.WriteLine(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") +
                " :   Page Name: " + pageName + "  MethodName:  " + MethodName.ToString() + "  Error Message: " + message.ToString());
                sw.WriteLine(new string('*', 80));
                sw.Close();
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void WriteLog(string pageName, string MethodName, string message, string strProduct)
        {
            try
            {
                // Output from this overload goes to a PG subfolder, created on first use; the
                // strProduct value appears neither in the path nor in the line.
                string strActualLogPath = strLogPath + @"\" + "PG";
                if (!Directory.Exists(strActualLogPath))
                {
                    Directory.CreateDirectory(strActualLogPath);
                }

                if (!strActualLogPath.EndsWith("\\"))
                {
                    strActualLogPath += "\\";
                }

                sw = new StreamWriter(strActualLogPath + DateTime.Now.Year.ToString("0000") + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00") + ".txt", true);
                sw.WriteLine(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") +
                " :   Page Name: " + pageName + "  MethodName:  " + MethodName.ToString() + "  Error Message: " + message.ToString());
                sw.WriteLine(new string('*', 80));
                sw.Close();
            }
            catch
            {
            }
        }

        public void WriteLog(string strpMessage)
        {
            try
            {
                // The Synchronized static overloads lock on the LogWriter type, so this explicit
                // lock serializes this writer with them on the same shared stream field.
                lock (typeof(LogWriter))
                {
                sw = new StreamWriter(strLogPath + DateTime.Now.Year.ToString("0000") + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00") + ".txt", true);
                sw.WriteLine(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" +
                    DateTime.Now.Second.ToString("00") + " : " + strpMessage);
                // The separator is 20 asterisks here and 80 in the static overloads.
                sw.WriteLine(new string('*', 20));
                sw.Close();
                }
            }
            catch
            {
            }
        }
    }
}
