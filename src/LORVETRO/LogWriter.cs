/*
 * Writes timestamped entries to daily text log files and checks whether the current web session
 * belongs to a signed-in user. The static constructor resolves the log folder once; each of the
 * three writer methods then opens that day's file in append mode, writes one entry plus an
 * 80-asterisk separator line, and closes it. The writers share one static StreamWriter field and
 * are marked Synchronized so only one runs at a time. The IsValid methods read identifiers from
 * the ASP.NET session and ask ClsNetNetUtility to confirm the session against a database chosen
 * per user, returning false on any missing value or exception.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Web;
using LORVETRO.GenericBL;
using iNetNetAUTH;
using LORVETRO.iNetNet;

namespace LORVETRO
{
    public class LogWriter
    {
        /// <summary>
        /// Set once by the static constructor, and ends with a backslash whenever that constructor
        /// completes.
        /// </summary>
        static string FolderPath;
        /// <summary>
        /// Shared by all three writers; Synchronized keeps one writer from replacing the stream
        /// while another is using it.
        /// </summary>
        static StreamWriter sw;

        /// <summary>
        /// Errors while reading the setting or creating the folder are swallowed, so the type still
        /// initializes and the writers run with whatever FolderPath holds.
        /// </summary>
        static LogWriter()
        {
            try
            {
                FolderPath = ConfigManager.CONST_STR_LOG.ToString().Trim();
                if (!(Directory.Exists(FolderPath)))
                {
                    Directory.CreateDirectory(FolderPath);
                }

                // The trailing backslash lets file names be appended directly to FolderPath.
                if (!(FolderPath.EndsWith(@"\")))
                {
                    FolderPath += @"\";
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// On a static method, Synchronized locks on the LogWriter type, so this and the other
        /// writers never run concurrently within the process.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void WriteLog(string pageName, string MethodName, string message)
        {
            try
            {
                string strUserId = "";
                // Outside a request or without session state, HttpContext.Current or Session is
                // null; the exception is swallowed and nothing is written.
                if (HttpContext.Current.Session["UserID"] != null)
                {
                    strUserId = Convert.ToString(HttpContext.Current.Session["UserID"]);
                }
                // The file name is yyyyMMdd.txt with zero padding, so month 3 and day 7 give
                // "0307"; all of a day's entries share one file.
                sw = new StreamWriter(FolderPath + DateTime.Now.Year.ToString("0000") + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00") + ".txt", true);
                // Each entry is one line of HH:mm:ss, user id, page, method and message; the
                // "Error Message" label is written whatever the message is.
                sw.WriteLine(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : " + strUserId.Trim() + " :     Page Name: " + pageName + "  MethodName:  " + MethodName.ToString() + "  Error Message: " + message.ToString());
                sw.WriteLine(new string('*', 80));
                sw.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same format as WriteLog, but the user id comes from the argument rather than the
        /// session, so no HttpContext is needed; a null UserID throws on Trim and the entry is
        /// dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void WriteServiceLog(string pageName, string MethodName, string message,string UserID)
        {
            try
            {
                sw = new StreamWriter(FolderPath + DateTime.Now.Year.ToString("0000") + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00") + ".txt", true);
                sw.WriteLine(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : " + UserID.Trim() + " :     Page Name: " + pageName + "  MethodName:  " + MethodName.ToString() + "  Error Message: " + message.ToString());
                sw.WriteLine(new string('*', 80));
                sw.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Routes the entry to a per-product subfolder of FolderPath, creating it on first use.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void WriteLog(string pageName, string MethodName, string message, string strProduct)
        {
            try
            {
                string strUserId = "";
                if (HttpContext.Current.Session["UserID"] != null)
                {
                    strUserId = Convert.ToString(HttpContext.Current.Session["UserID"]);
                }
                string strLogFolderPathWithProduct = FolderPath;
                // Codes are matched after trimming and upper-casing, so " mf" goes to MutualFund;
                // an unrecognized code writes to the root log folder, and a null code throws and
                // the entry is dropped.
                switch (strProduct.Trim().ToUpper())
                {
                    case "MF":
                        strLogFolderPathWithProduct = FolderPath + @"MutualFund";
                        break;
                    case "PMS":
                        strLogFolderPathWithProduct = FolderPath + @"PMS";
                        break;
                    case "IPO":
                        strLogFolderPathWithProduct = FolderPath + @"IPO";
                        break;
                    case "IPOWEB":
                        strLogFolderPathWithProduct = FolderPath + @"IPOWEB";
                        break;
                    case "PG":
                        strLogFolderPathWithProduct = FolderPath + @"PG";
                        break;
                    case "CH":
                        strLogFolderPathWithProduct = FolderPath + @"Charts";
                        break;
                    case "EU":
                        strLogFolderPathWithProduct = FolderPath + @"EndUser";
                        break;
                    case "ALERT":
                        strLogFolderPathWithProduct = FolderPath + @"Alerts";
                        break;
                    case "DP":
                        strLogFolderPathWithProduct = FolderPath + @"DP";
                        break;
                    case "FE":
                        strLogFolderPathWithProduct = FolderPath + @"FE";
                        break;

                    default:
                        strLogFolderPathWithProduct = FolderPath;
                        break;
                }

                // Checked on every call, so a subfolder deleted while running is recreated.
                if (!(Directory.Exists(strLogFolderPathWithProduct)))
                {
                    Directory.CreateDirectory(strLogFolderPathWithProduct);
                }
                if (!(strLogFolderPathWithProduct.EndsWith(@"\")))
                {
                    strLogFolderPathWithProduct += @"\";
                }

                string strLogPath = strLogFolderPathWithProduct + DateTime.Now.Year.ToString("0000") + DateTime.Now.Month.ToString("00") + DateTime.Now.Day.ToString("00") + ".txt";
                sw = new StreamWriter(strLogPath, true);
                sw.WriteLine(DateTime.Now.Hour.ToString("00") + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00") + " : " + strUserId.Trim() + " :     Page Name: " + pageName + "  MethodName:  " + MethodName.ToString() + "  Error Message: " + message.ToString());
                sw.WriteLine(new string('*', 80));
                sw.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Requires a non-empty UserID and OCSessionId in the session; GroupID may be absent and is
        /// then passed on as null.
        /// </summary>
        public static bool IsValidUser()
        {
            try
            {

                // These casts throw if a session value is not a string, and the catch turns that
                // into false.
                string sUserId = (string)HttpContext.Current.Session["UserID"];
                string sSessionId = (string)HttpContext.Current.Session["OCSessionId"];
                string sGroupId = (string)HttpContext.Current.Session["GroupID"];              

                if (sUserId == null || sUserId == "")
                {
                    return false;
                }

                if (sSessionId == null || sSessionId == "")
                {
                    return false;
                }

                // The connection string comes from the profile looked up for UserID, so the check
                // runs against that user's profile database; any error there, including in the
                // lookup, yields false.
                ClsNetNetUtility objAuth = new ClsNetNetUtility(CommonMethods.SetUserInfo(Convert.ToString(HttpContext.Current.Session["UserID"])).OCProfileDBConString.ToString());

                if (objAuth.IsValidXPlazaSession(sUserId, sSessionId, sGroupId))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Differs from the parameterless overload by reading ChkSessionId instead of OCSessionId
        /// and passing "Y" as an extra argument to IsValidXPlazaSession.
        /// </summary>
        public static bool IsValidUser(string strBackOfficeCheck)
        {
            try
            {

                string sUserId = (string)HttpContext.Current.Session["UserID"];
                string sSessionId = (string)HttpContext.Current.Session["ChkSessionId"];
                string sGroupId = (string)HttpContext.Current.Session["GroupID"];

                if (sUserId == null || sUserId == "")
                {
                    return false;
                }

                if (sSessionId == null || sSessionId == "")
                {
                    return false;
                }
                ClsNetNetUtility objAuth = new ClsNetNetUtility(CommonMethods.SetUserInfo(Convert.ToString(HttpContext.Current.Session["UserID"])).OCProfileDBConString.ToString());

                if (objAuth.IsValidXPlazaSession(sUserId, sSessionId, "Y", sGroupId))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Checks UserID and ChkSessionId against the web-admin session store reached through the
        /// user's WEBADMINConString; no group id is involved.
        /// </summary>
        public static bool IsValidWebAdminUser()
        {
            try
            {
                string sUserId = (string)HttpContext.Current.Session["UserID"];
                string sSessionId = (string)HttpContext.Current.Session["ChkSessionId"];

                if (sUserId == null || sUserId == "")
                {
                    return false;
                }

                if (sSessionId == null || sSessionId == "")
                {
                    return false;
                }
                ClsNetNetUtility objAuth = new ClsNetNetUtility(CommonMethods.SetUserInfo(Convert.ToString(HttpContext.Current.Session["UserID"])).WEBADMINConString);

                if (objAuth.IsValidWebAdminSession(sUserId, sSessionId))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        public static bool IsValidIPOUser()
        {
            try
            {
                // The user id checked comes from IPO_USERID, while the connection string is still
                // resolved from the session's UserID.
                string sUserId = (string)HttpContext.Current.Session["IPO_USERID"];
                string sSessionId = (string)HttpContext.Current.Session["ChkSessionId"];

                if (sUserId == null || sUserId == "")
                {
                    return false;
                }

                if (sSessionId == null || sSessionId == "")
                {
                    return false;
                }

                ClsNetNetUtility objAuth = new ClsNetNetUtility(CommonMethods.SetUserInfo(Convert.ToString(HttpContext.Current.Session["UserID"])).EIPOConString);

                if (objAuth.IsValidIPOSession(sUserId, sSessionId))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Same pattern as IsValidUser, but uses OCSessionId with no group id and asks
        /// IsValidRetailSession.
        /// </summary>
        public static bool IsValidRetailUser()
        {
            try
            {

                string sUserId = (string)HttpContext.Current.Session["UserID"];
                string sSessionId = (string)HttpContext.Current.Session["OCSessionId"];

                if (sUserId == null || sUserId == "")
                {
                    return false;
                }

                if (sSessionId == null || sSessionId == "")
                {
                    return false;
                }

                ClsNetNetUtility objAuth = new ClsNetNetUtility(CommonMethods.SetUserInfo(Convert.ToString(HttpContext.Current.Session["UserID"])).OCProfileDBConString.ToString());

                if (objAuth.IsValidRetailSession(sUserId, sSessionId))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

        }


        /// <summary>
        /// All members are static, so an instance carries no state.
        /// </summary>
        public LogWriter()
        {
        }
    }
}
