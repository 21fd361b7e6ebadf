using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.IO;

using System.Net;
using System.Text;
using BouncyCastleAESEncryption;
using System.Security.Cryptography;
using System.Web.Configuration;
using LORVETRO.PG.SendRequest;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web.Script.Serialization;
using System.Collections;
using System.Xml;

namespace LORVETRO.iNetNet
{
    /// <summary>
    /// Common methods
    /// </summary>
    public class CommonMethods
    {
        static DataRow drCommon;
        public CommonMethods()
        {
        }

        /// <summary>
        ///  Get Index info
        /// </summary>
        public static DataSet GetIndexInfo()
        {
            try
            {
                string strSQL;
                string sMessage = "";
                Int32 iRetVal = 0;
                DataSet ds = null;

                // The connection string comes from the details SetUserInfo loads for the session's
                // UserID. If that lookup fails, SetUserInfo returns a blank UserInfo, and any
                // exception from here on lands in the catch, which returns null.
                GenericDBManipulation.DataFetcher dbCommon = new GenericDBManipulation.DataFetcher(SetUserInfo(Convert.ToString(HttpContext.Current.Session["UserID"])).OFConString.ToString());
                
                strSQL = "Exec stp_GetIndexData";

                // A nonzero iRetVal is only logged. The DataSet is still returned, so callers must
                // cope with a failed or empty result as well as with null.
                ds = dbCommon.ExecuteDataSet(strSQL, ref iRetVal, ref sMessage);
                if (iRetVal != 0)
                {
                    LogWriter.WriteLog("CommonMethods", "GetIndexInfo", sMessage.Trim());
                }
                dbCommon.CloseConnection();

                return ds;
            }
            catch (Exception Ex)
            {
                LogWriter.WriteLog("CommonMethods", "GetIndexInfo", Ex.ToString());
                // Returning null rather than a DataSet is how a thrown error differs from a
                // procedure that merely reported failure.
                return null;

            }
        }

        /// <summary>
        /// Get Market Status
        /// </summary>
        public static System.Collections.Hashtable GetMarketStatus()
        {
            try
            {
                string strSQL;
                string sMessage = "";
                Int32 iRetVal = 0;
                DataSet ds;

                GenericDBManipulation.DataFetcher dbCommon = new GenericDBManipulation.DataFetcher(SetUserInfo(Convert.ToString(HttpContext.Current.Session["UserID"])).OFConString.ToString());

                strSQL = " Exec stp_GetMarketStatus ";
                ds = dbCommon.ExecuteDataSet(strSQL, ref iRetVal, ref sMessage);
                // The table is seeded with a fixed set of segment ids as string keys, each mapped
                // to an empty string. Rows for any other segment are ignored by the null check
                // below, and a seeded segment with no row stays empty in the result.
                System.Collections.Hashtable htMarketStatus = new System.Collections.Hashtable();
                htMarketStatus[(1).ToString()] = "";
                htMarketStatus[(2).ToString()] = "";
                htMarketStatus[(8).ToString()] = "";
                htMarketStatus[(16).ToString()] = "";
                htMarketStatus[(64).ToString()] = "";
                htMarketStatus[(256).ToString()] = "";
                htMarketStatus[(1024).ToString()] = "";
                htMarketStatus[(7003).ToString()] = "";
                htMarketStatus[(7001).ToString()] = "";

                if (iRetVal == 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        // Each row supplies a segment, a status and a type. The Convert calls
                        // throw on a missing or non-numeric value, which sends control to the
                        // catch and yields null.
                        short iMSSegment = Convert.ToInt16(dr["nMarketSegmentId"].ToString());
                        short iMSStatus = Convert.ToInt16(dr["nMarketStatus"].ToString());
                        short iMSType = Convert.ToInt16(dr["nMarketType"].ToString());
                        string sMSStatus = "";
                        if (htMarketStatus[iMSSegment.ToString()] != null)
                        {
                            sMSStatus = htMarketStatus[iMSSegment.ToString()].ToString();
                            // Several rows can feed one segment. The first row writes a
                            // description from scratch; a later row turns the earlier text back
                            // into a code with GetMSStatus and merges it. Example: a type 1 row
                            // with status 1 gives GetMSDesc(1,0) = Open; a second row with status
                            // 1 then gives GetMSDesc(1,1) = AMO, because the second argument is
                            // checked first. If a row produced an empty string, the next row is
                            // treated as a first row again.
                            if (sMSStatus != "")
                            {
                                htMarketStatus[iMSSegment.ToString()] = GetMSDesc(GetMSStatus(sMSStatus), iMSStatus);
                            }
                            else
                            {
                                // Type 1 puts the status in the first (normal) slot of GetMSDesc;
                                // every other type puts it in the second slot.
                                if (iMSType == 1)
                                {
                                    htMarketStatus[iMSSegment.ToString()] = GetMSDesc(iMSStatus, 0);
                                }
                                else
                                {
                                    htMarketStatus[iMSSegment.ToString()] = GetMSDesc(0, iMSStatus);
                                }
                            }
                        }
                    }
                    // After all rows are merged, segment 16 is overwritten with Open whatever its
                    // rows produced. This happens only when the query succeeded; on failure every
                    // seeded key is left empty.
                    htMarketStatus[(16).ToString()] = "Open";
                }
                else
                {
                    LogWriter.WriteLog("CommonMethods", "GetMarketStatus", sMessage.Trim());
                }

                dbCommon.CloseConnection();

                return htMarketStatus;
            }
            catch (Exception Ex)
            {
                LogWriter.WriteLog("CommonMethods", "GetMarketStatus", Ex.ToString());
                // An exception anywhere, including one from a bad row value, discards the partly
                // built table and returns null.
                return null;
            }
        }

        /// <summary>
        /// Turns a stored description back into a normal-market code for merging: Open gives 1,
        /// Close gives 2, and anything else (AMO or empty included) gives -1. GetMSDesc matches -1
        /// to no branch, so the other argument decides the result.
        /// </summary>
        private static short GetMSStatus(string sMktStatus)
        {
            if (sMktStatus == "Open")
            {
                return 1;
            }
            else if (sMktStatus == "Close")
            {
                return 2;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Priority order: an AMO value of 1 wins, then a normal value of 1, then a 2 in either
        /// slot; all other combinations give an empty string. Example: (2, 1) gives AMO, (1, 2)
        /// gives Open, (-1, 2) gives Close and (0, 0) gives empty.
        /// </summary>
        private static string GetMSDesc(short iNormalMarketValue, short iAMOMarketValue)
        {
            if (iAMOMarketValue == 1)
            {
                return "AMO";
            }
            else if (iNormalMarketValue == 1)
            {
                return "Open";
            }
            else if (iNormalMarketValue == 2 || iAMOMarketValue == 2)
            {
                return "Close";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Sends a request string as raw ASCII bytes to the message queue at sQueuePath. It returns
        /// 0 when the write returns normally and -1 when anything throws, with nothing logged. A
        /// caller that ignores the result cannot tell that the write failed.
        /// </summary>
        public static int WriteInQueue(string strRequest, string sQueuePath)
        {
            try
            {
                int iLen = strRequest.Length;

                // ASCII encoding yields exactly one byte per character, and non-ASCII characters
                // become '?'. The byte array therefore has the same length as the string, and the
                // copy below moves the whole request.
                byte[] btRequest = System.Text.Encoding.ASCII.GetBytes(strRequest);
                byte[] btMessage = new byte[iLen];

                System.Buffer.BlockCopy(btRequest, 0, btMessage, 0, iLen);
                // A new queue writer is created on every call. A null request already throws on
                // Length above and is reported as -1.
                MSMQHandler.OrdrEQueuewriter MSMQWriteRef = new MSMQHandler.OrdrEQueuewriter(sQueuePath);
                MSMQWriteRef.WriteMessage(btMessage);
                return 0;
            }
            catch (Exception localException)
            {
                return -1;
            }

        }

        /// <summary>
        /// Encrypts a UTF-8 string with DES and returns it as Base64. Decrypting uses the same key
        /// and IV arrays, so output from here round-trips only through Decrypting. Changing the
        /// arrays in one method without the other breaks decryption of anything produced earlier.
        /// No exception is caught, so a null input throws to the caller.
        /// </summary>
        public static string Encrypting(string sDatatoEncrypt)
        {
            byte[] bIV = new byte[] { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 }; // placeholder
            byte[] bKey = new byte[] { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 }; // placeholder
            //declare the objects

            System.Security.Cryptography.SymmetricAlgorithm cryptoProvider;
            System.Security.Cryptography.ICryptoTransform cryptoTransform;
            System.IO.MemoryStream memstream;
            System.Security.Cryptography.CryptoStream cryptoStream;

            // The provider's defaults apply: CBC mode with PKCS7 padding, so the output is a
            // multiple of 8 bytes. Example: a 5-byte input becomes one 8-byte block and a
            // 12-character Base64 string; an 8-byte input becomes 16 bytes, because a full padding
            // block is added.
            cryptoProvider = new DESCryptoServiceProvider(); //DES
            cryptoTransform = cryptoProvider.CreateEncryptor(bKey, bIV);
            byte[] inputByte = System.Text.Encoding.UTF8.GetBytes(sDatatoEncrypt);
            memstream = new MemoryStream();
            cryptoStream = new CryptoStream(memstream, cryptoTransform, CryptoStreamMode.Write);

            cryptoStream.Write(inputByte, 0, inputByte.Length);
            // FlushFinalBlock writes the padded last block. The memory stream is read after Close,
            // which MemoryStream.ToArray still allows.
            cryptoStream.FlushFinalBlock();
            cryptoStream.Close();
            return Convert.ToBase64String(memstream.ToArray());
        }

        /// <summary>
        /// Reverses Encrypting: it Base64-decodes, DES-decrypts with the same key and IV, and reads
        /// the bytes as UTF-8. Malformed Base64 throws FormatException, and a wrong key or damaged
        /// data usually throws a padding CryptographicException. Neither is caught here, so callers
        /// such as the member-password step in ReconcileBankResponse receive the exception.
        /// </summary>
        public static string Decrypting(string sDatatoDecrypt)
        {
            byte[] bIV = new byte[] { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 }; // placeholder
            byte[] bKey = new byte[] { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 }; // placeholder
            //declare the objects

            System.Security.Cryptography.SymmetricAlgorithm cryptoProvider;
            System.Security.Cryptography.ICryptoTransform cryptoTransform;
            System.IO.MemoryStream memstream;
            System.Security.Cryptography.CryptoStream cryptoStream;
            cryptoProvider = new DESCryptoServiceProvider(); //DES
            cryptoTransform = cryptoProvider.CreateDecryptor(bKey, bIV);

            byte[] inputByte = Convert.FromBase64String(sDatatoDecrypt);

            memstream = new MemoryStream();
            // Decryption also writes through the CryptoStream into a MemoryStream, so the
            // plaintext is collected in memstream rather than read from the crypto stream.
            cryptoStream = new CryptoStream(memstream, cryptoTransform, CryptoStreamMode.Write);

            cryptoStream.Write(inputByte, 0, inputByte.Length);
            cryptoStream.FlushFinalBlock();
            cryptoStream.Close();


            return System.Text.Encoding.UTF8.GetString(memstream.ToArray());

        }

        /// <summary>
        ///  Deletion of session
        /// </summary>
        public static void DeleteSession(string strUserId, int intVal, string strGroupID)
        {
            // Declared outside the try so the finally block can close the connection when a step
            // throws partway through.
            GenericDBManipulation.DataFetcher dbCommon = null;
            try
            {
                int iRetVal = 0;
                string strSQL = "";
                string sMessage = "";
                string strSessionId = "";
                // MODE is blanked before any database or queue work, so it is cleared even if a
                // later step fails.
                HttpContext.Current.Session["MODE"] = "";
                dbCommon = new GenericDBManipulation.DataFetcher(SetUserInfo(strUserId).OCProfileDBConString.ToString());
                // GetLogoutRequest receives the session id stored under OCSessionId, not the user
                // id, and places it in its tag 4 field.
                strSessionId = Convert.ToString(HttpContext.Current.Session["OCSessionId"]);

                // The logout message goes to the queue path found for the user and group passed
                // in. The database connection above instead uses the one-argument SetUserInfo,
                // which takes the group from the session. WriteInQueue's 0 or -1 result is not
                // checked.
                WriteInQueue(GetLogoutRequest(strSessionId), SetUserInfo(strUserId, strGroupID).OCMsmqpath.Trim());

                if (iRetVal != 0)
                {
                    LogWriter.WriteLog("CommonFunctions.aspx", "DeleteSession", sMessage.Trim());
                }
                // Blanks this user's stored SessionId in tbl_RetailUserMaster. The user id is
                // trimmed and its quotes are doubled before it is placed inside the quoted
                // literal.
                strSQL = " update tbl_RetailUserMaster set SessionId='' where UserId='" + EscapeSqlValue(strUserId.Trim()) + "' ";
                dbCommon.ExecuteQuery(strSQL, ref iRetVal, ref sMessage);
                if (iRetVal != 0)
                {
                    LogWriter.WriteLog("CommonFunctions.aspx", "DeleteSession", sMessage.Trim());

                }
                dbCommon.CloseConnection();
                // Runs after the connection above is closed and opens its own connection. It
                // catches and logs its own errors, so a failure there does not stop the session
                // clearing below.
                DeleteStreamingSession(strUserId, strGroupID);
                // An intVal of 1 also wipes and abandons the ASP.NET session; any other value
                // keeps it and does only the database and queue cleanup.
                if (intVal == 1)
                {
                    HttpContext.Current.Session.Clear();
                    HttpContext.Current.Session.Abandon();
                }
            }
            catch (Exception ex)
            {
                // A failure in any step is logged, and every later step is skipped, including the
                // session abandon.
                LogWriter.WriteLog("CommonFunctions.aspx", "DeleteSession", ex.ToString().Trim());
            }
            finally
            {
                // Closes the connection only when the catch path left it open; on the normal path
                // CloseConnection has already run.
                if (dbCommon != null && dbCommon.IsConnected)
                {
                    dbCommon.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Calls stp_ODINXPlazaDelete on the profile database for the user and group through a
        /// plain SqlConnection. Errors are logged and swallowed, so callers never see a failure.
        /// </summary>
        public static void DeleteStreamingSession(string strUserId, string strGroupID)
        {
            try
            {
                string strSQL = "";
                HttpContext.Current.Session["MODE"] = "";
                SqlConnection var_Conn = new SqlConnection(SetUserInfo(strUserId).OCProfileDBConString.ToString());
                var_Conn.Open();
                // Both values are spliced into the Exec text with their single quotes doubled. A
                // null group id stays null and concatenates as empty text.
                strSQL = "Exec stp_ODINXPlazaDelete '" + EscapeSqlValue(strUserId.Trim()) + "','" + EscapeSqlValue(strGroupID) + "'";
                SqlCommand XPlazaDelete = new SqlCommand(strSQL, var_Conn);
                XPlazaDelete.ExecuteNonQuery();
                XPlazaDelete.Dispose();

                if (var_Conn.State != ConnectionState.Closed)
                {
                    var_Conn.Close();
                    var_Conn.Dispose();
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("CommonFunctions.aspx", "DeleteStreamingSession", ex.ToString());
            }
        }
        public static void UpdateRefeshSession(string strUserId)
        {
        }

        #region Generates Random Password
        //Generates Random Password 
        public static string GenerateRandomPassword()
        {
            // A pool of upper-case letters, lower-case letters and digits. Some characters appear
            // more than once, so they are more likely to be picked.
            string allowedChars = "A1a2B3b41C5c6D7d82E9e0F1f24G3g4H5h65I7i8J9j06K1k2L3l47M5m6N7n8OoP1p2Q3q9R4r5Ss6Tt7Uu8V9v0W1w2X3x4Y5y6Z7z0";
            char[] chars = new char[8];
            RandomNumberGenerator rd = RandomNumberGenerator.Create();
            byte[] bRandom = new byte[4];
            int allowedCharCount = allowedChars.Length;
            // Each of the eight characters takes four fresh bytes from the cryptographic
            // generator, reads them as an unsigned 32-bit number and takes it modulo the pool
            // length to get an index.
            for (int i = 0; i < 8; i++)
            {
                rd.GetBytes(bRandom);
                chars[i] = allowedChars[(int)(BitConverter.ToUInt32(bRandom, 0) % (uint)allowedChars.Length)];
            }
            string mpassword = new string(chars);

            // Accepts 8 to 12 letters or digits that are neither all digits nor all letters; the
            // two lookaheads reject those two cases. Because the draw is always eight pool
            // characters, only the mix rule can fail.
            System.Text.RegularExpressions.Regex PasswordchkRgex = new System.Text.RegularExpressions.Regex("(?!^[0-9]*$)(?!^[a-zA-Z]*$)^([a-zA-Z0-9]{8,12})$");
            bool bIsPasswordValidate = PasswordchkRgex.IsMatch(mpassword);

            if (bIsPasswordValidate == false)
            {
                // A failed check draws a whole new password by recursion. Each attempt is
                // independent, and an all-letter or all-digit draw is uncommon, so repeats are
                // rare.
                mpassword = GenerateRandomPassword();
            }
            return mpassword;
        }
        #endregion

        /// <summary>
        ///  Deletion of session for WebAdmin
        /// </summary> 
        public static void DeleteSessionWebAdmin(string strUserId, int intVal, string strCategory, string strClientIPAddress)
        {
            try
            {
                // The delete runs only when LoginThroughOdin is false. Otherwise the method does
                // nothing at all, and the ASP.NET session is left intact too. A null logged-in
                // user throws here, and the catch logs it.
                LORVETRO.TradingBL.User oLoginUser = SessionManager.GetLoggedinUser;
                if (oLoginUser.LoginThroughOdin == false)
                {
                    int iRetVal = 0;
                    string sMessage = "";
                    GenericDBManipulation.DataFetcher dbCommon = new GenericDBManipulation.DataFetcher(LORVETRO.GenericBL.GenericConfigManager.WEBADMIN_CONN_STRING);
                    // stp_DeleteSession receives the user id, an empty second argument and the
                    // client IP, each trimmed and with its quotes escaped.
                    string strSQL = "Exec stp_DeleteSession '" + EscapeSqlValue(strUserId.Trim()) + "','','" + EscapeSqlValue(strClientIPAddress.Trim()) + "' ";
                    dbCommon.ExecuteQuery(strSQL, ref iRetVal, ref sMessage);
                    if (iRetVal != 0)
                    {
                        LogWriter.WriteLog("CommonMethods.cs", "DeleteSessionWebAdmin", sMessage.Trim());
                    }
                    dbCommon.CloseConnection();
                    // As in DeleteSession, an intVal of 1 also clears and abandons the ASP.NET
                    // session.
                    if (intVal == 1)
                    {
                        HttpContext.Current.Session.Clear();
                        HttpContext.Current.Session.Abandon();
                    }
                }

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("CommonMethods.cs", "DeleteSessionWebAdmin", ex.ToString().Trim());
            }

        }
        /// <summary>
        /// Decides whether the current session is still valid. A missing Product entry makes
        /// ToString throw, and the catch turns that into false. Products found in SSO_PRODUCT_LIST
        /// skip every check and pass. Otherwise, non-Odin logins are checked with
        /// IsValidWebAdminUser. Odin logins with Category 4 use IsValidUser, other categories use
        /// IsValidRetailUser, and a missing Category fails.
        /// </summary>
        public static bool CheckSession()
        {
            try
            {
                string strProduct = HttpContext.Current.Session["Product"].ToString().Trim();
                if (strProduct != null)
                {
                    // The lookup uses the upper-cased product name, so a key stored in the list
                    // with lower-case letters never matches.
                    if (!LORVETRO.GenericBL.GenericConfigManager.SSO_PRODUCT_LIST.ContainsKey(strProduct.ToUpper()))
                    {
                        LORVETRO.TradingBL.User oLoginUser = SessionManager.GetLoggedinUser;
                        if (oLoginUser.LoginThroughOdin == false)
                        {
                            if (LogWriter.IsValidWebAdminUser() == false)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (HttpContext.Current.Session["Category"] != null)
                            {
                                if (HttpContext.Current.Session["Category"].ToString() == "4")
                                {
                                    if (LogWriter.IsValidUser() == false)
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    if (LogWriter.IsValidRetailUser() == false)
                                    {
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("CommonMethods.cs", "CheckSession", ex.ToString().Trim());
                return false;
            }
        }

        #region "Encoding Decoding"
        /// <summary>
        /// Shifts each character's ASCII code up by the last digit of iKey, then moves the first
        /// output character to the end. Example: "AB" with key 12 uses a shift of 2, giving "CD",
        /// which rotates to "DC". A negative key keeps its sign after the remainder, so -13 shifts
        /// down by 3. Blank or whitespace-only input returns an empty string. A code pushed past
        /// 255 makes Convert.ToByte throw, and the catch returns the input unchanged.
        /// </summary>
        public static string Encode(string sText, int iKey)
        {
            string sEncodedstr = "";
            int sCount = 0;
            try
            {

                if (sText.Trim() == "")
                {
                    return "";
                }

                iKey = iKey % 10;

                for (sCount = 0; sCount < sText.Length; sCount++)
                {
                    sEncodedstr = sEncodedstr + Get_Char(Convert.ToString(Get_Code(sText[sCount].ToString(), 0) + iKey));
                }
                // Substring(1) followed by the first character moves the leading character to the
                // end. For a one-character input the result is just that shifted character.
                return sEncodedstr.Substring(1, sEncodedstr.Length - 1) + sEncodedstr[0];

            }
            catch
            {
            }
            return sText;
        }

        /// <summary>
        /// Returns the ASCII byte of the character at iIndex; a character outside ASCII encodes as
        /// '?' and gives 63. The byte is turned into a string and back into an int before it is
        /// returned.
        /// </summary>
        public static int Get_Code(string sText, int iIndex)
        {
            char[] sValue = { sText[iIndex] };
            string sCode = System.Text.Encoding.ASCII.GetBytes(sValue)[0].ToString();
            return Convert.ToInt32(sCode);
        }

        /// <summary>
        /// Parses sCode as a byte, which throws outside 0 to 255, and decodes it with ASCII. Values
        /// above 127 decode to '?' rather than to a distinct character.
        /// </summary>
        public static string Get_Char(string sCode)
        {
            byte[] byt = new byte[1];
            byt[0] = Convert.ToByte(sCode);
            return System.Text.Encoding.ASCII.GetChars(byt)[0].ToString();
        }

        #endregion

        /// <summary>
        /// Loads user details for the id, using the session's GroupId or, when that is blank or
        /// missing, tmpMemberID. Convert.ToString turns a missing session entry into an empty
        /// string. Any exception is logged and an empty UserInfo is returned, so callers get an
        /// object whose fields were never filled rather than null.
        /// </summary>
        public static iNetNetAUTH.UserInfo SetUserInfo(string strUserId)
        {
            iNetNetAUTH.UserInfo objUserInfo = new iNetNetAUTH.UserInfo();
            try
            {
                string strGroupId = Convert.ToString(HttpContext.Current.Session["GroupId"]);

                if (strGroupId.Trim() == "")
                {
                    strGroupId = Convert.ToString(HttpContext.Current.Session["tmpMemberID"]);
                }
                return objUserInfo.GetUserDetails(strUserId, strGroupId);
            }
            catch (Exception ex)
            {

                LogWriter.WriteLog("CommonMethods.cs", "SetUserInfo", ex.ToString());
                return objUserInfo;
            }
        }
        /// <summary>
        /// Same lookup with an explicit group id, bypassing the session. DeleteSession uses it for
        /// the queue path, whose group comes from its caller rather than from the session.
        /// </summary>
        public static iNetNetAUTH.UserInfo SetUserInfo(string strUserId, string strGroupId)
        {
            iNetNetAUTH.UserInfo objUserInfo = new iNetNetAUTH.UserInfo();
            try
            {
                return objUserInfo.GetUserDetails(strUserId, strGroupId);
            }
            catch (Exception ex)
            {

                LogWriter.WriteLog("CommonMethods.cs", "SetUserInfo", ex.ToString());
                return objUserInfo;
            }
        }

        /// <summary>
        /// Reads SessionId from the first row of stp_WAGetSessionId on the web admin database for
        /// the user, group and product code (0 by default). A failed call, no rows, a blank value
        /// or any exception all give an empty string; otherwise the trimmed value is returned.
        /// </summary>
        public static string GetSessionId(string strUserId, string strGroupID, int nProductCode = 0)
        {
            string sSQL;
            string sMessage = "";

            string sSessionId = "";
            Int32 iRetVal = 0;
            DataTable dtClient = new DataTable();
            try
            {
                GenericDBManipulation.DataFetcher dbCommon = new GenericDBManipulation.DataFetcher(LORVETRO.GenericBL.GenericConfigManager.WEBADMIN_CONN_STRING);

                // nProductCode is an int and is appended without quotes; the two strings are
                // escaped and wrapped in single quotes.
                sSQL = "Exec stp_WAGetSessionId '" + EscapeSqlValue(strUserId) + "','" + EscapeSqlValue(strGroupID) + "'," + nProductCode;

                dtClient = dbCommon.ExecuteTable(sSQL, ref iRetVal, ref sMessage, 0);
                if (iRetVal == 0)
                {
                    if (dtClient.Rows.Count > 0)
                    {
                        if (dtClient.Rows[0]["SessionId"].ToString().Trim() == "")
                        {
                            sSessionId = "";
                        }
                        else
                        {
                            sSessionId = dtClient.Rows[0]["SessionId"].ToString().Trim();
                        }
                    }
                    else
                    {
                        sSessionId = "";
                    }
                }
                else
                {
                    sSessionId = "";
                }
                dbCommon.CloseConnection();
                return sSessionId;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("CommonMethods.cs", "GetSessionId", ex.ToString().Trim());
                return "";
            }
        }

        /// <summary>
        /// Asks stp_GetSessionId on the profile database about the supplied session id and reads
        /// the SessionId column as a flag. Empty or "0" gives an empty string, and "1" echoes back
        /// strSessionId. Any other value, no rows, a failed call or an exception also give an empty
        /// string. Example: strSessionId "abc" with a returned "1" yields "abc".
        /// </summary>
        public static string GetOCBackOfficeSessionId(string strUserId, string strGroupID, string strSessionId = "")
        {
            string sSQL;
            string sMessage = "";

            string sSessionId = "";
            Int32 iRetVal = 0;
            DataTable dtClient = new DataTable();
            try
            {
                GenericDBManipulation.DataFetcher dbCommon = new GenericDBManipulation.DataFetcher(SetUserInfo(strUserId).OCProfileDBConString.ToString());

                sSQL = "Exec stp_GetSessionId '" + EscapeSqlValue(strUserId) + "','" + EscapeSqlValue(strGroupID) + "','" + EscapeSqlValue(strSessionId) + "'";

                dtClient = dbCommon.ExecuteTable(sSQL, ref iRetVal, ref sMessage, 0);
                if (iRetVal == 0)
                {
                    if (dtClient.Rows.Count > 0)
                    {
                        if (dtClient.Rows[0]["SessionId"].ToString().Trim() == "" || dtClient.Rows[0]["SessionId"].ToString().Trim() == "0")
                        {
                            sSessionId = "";
                        }
                        else if (dtClient.Rows[0]["SessionId"].ToString().Trim() == "1")
                        {
                            sSessionId = strSessionId;
                        }
                    }
                    else
                    {
                        sSessionId = "";
                    }
                }
                dbCommon.CloseConnection();
                return sSessionId;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("CommonMethods.cs", "GetOCBackOfficeSessionId", ex.ToString().Trim());
                return "";
            }
        }

        /// <summary>
        /// Update password in web admin
        /// </summary>
        public static void UpdatePasswordinWebAdmin(string strUserId, string strGroupId, string strPassword)
        {
            string sSQL;
            string sMessage = "";

            Int32 iRetVal = 0;
            try
            {
                // Passes the user, group and new password to stp_UpdatePasswordFromNetNetLite on
                // the web admin database, each with its single quotes doubled.
                GenericDBManipulation.DataFetcher dbCommon = new GenericDBManipulation.DataFetcher(LORVETRO.GenericBL.GenericConfigManager.WEBADMIN_CONN_STRING);

                sSQL = "Exec stp_UpdatePasswordFromNetNetLite '" + EscapeSqlValue(strUserId) + "','" + EscapeSqlValue(strGroupId) + "','" + EscapeSqlValue(strPassword) + "'";

                dbCommon.ExecuteQuery(sSQL, ref iRetVal, ref sMessage);
                // The connection is closed before the return code is inspected, so the throw below
                // does not leave it open.
                dbCommon.CloseConnection();
                if (iRetVal != 0)
                {
                    LogWriter.WriteLog("CommonMethods.cs", "UpdatePasswordinWebAdmin", sMessage);
                    // Unlike the other helpers, this one reports failure by throwing. A nonzero
                    // return code becomes an exception carrying the database message; the catch
                    // logs it a second time and rethrows it to the caller.
                    throw new Exception(sMessage);
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("CommonMethods.cs", "UpdatePasswordinWebAdmin", ex.ToString().Trim());
                throw;
            }
        }

        /// <summary>
        /// Parses month-day-year text that uses either slashes or hyphens. Example: "12/25/2020"
        /// becomes "12-25-2020" and splits into month 12, day 25 and year 2020. On any failure (too
        /// few parts, non-numeric or out-of-range fields) the error is logged and 1 January 1980 is
        /// returned.
        /// </summary>
        public static DateTime ConvertToDateTime(string strSource)
        {
            // Fallback value for a failed parse. Month and day are both 01, so the culture's field
            // order does not change it.
            DateTime dtConverted = Convert.ToDateTime("01/01/1980");
            try
            {
                strSource = strSource.Replace("/", "-");
                String[] sDate = strSource.Split('-');
                dtConverted = new DateTime(Convert.ToInt16(sDate[2]), Convert.ToInt16(sDate[0]), Convert.ToInt16(sDate[1]));

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("CommonMethods.cs", "ConvertToDateTime()", ex.Message);
            }
            return dtConverted;
        }

        /// <summary>
        /// Swaps the first two hyphen-separated fields, zero-pads them to two digits and keeps the
        /// last field as is. Example: "5-3-2021" gives day "5", month "3" and year "2021", and
        /// returns "03-05-2021". With fewer than two hyphens a Substring call throws, and an empty
        /// string is returned.
        /// </summary>
        public static string ConvertToNormalDate(string strInputDate)
        {
            string strConvertedDate = "";
            try
            {
                string strDay = strInputDate.Substring(0, strInputDate.IndexOf("-"));
                string strMonth = strInputDate.Substring(strInputDate.IndexOf("-") + 1, strInputDate.LastIndexOf("-") - strInputDate.IndexOf("-") - 1);
                string strYear = strInputDate.Substring(strInputDate.LastIndexOf("-") + 1);
                strConvertedDate = strMonth.PadLeft(2, '0').Trim() + "-" + strDay.PadLeft(2, '0').Trim() + "-" + strYear.Trim();

            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("CommonMethods.cs", "ConvertToNormalDate", ex.Message.ToString());
            }
            return strConvertedDate;
        }
        /// <summary>
        /// Deletes the user's rows from tbl_SessionMaster on the database named by EIPOConString.
        /// When intVal is 1 it also clears and abandons the ASP.NET session. Errors are logged and
        /// swallowed.
        /// </summary>
        public static void DeleteSessionIPO(string strUserId, int intVal)
        {
            try
            {
                int iRetVal = 0;
                string strSQL = "";
                string sMessage = "";
                GenericDBManipulation.DataFetcher dbCommon = new GenericDBManipulation.DataFetcher(SetUserInfo(strUserId).EIPOConString);

                strSQL = " Delete from tbl_SessionMaster where sUserId= '" + EscapeSqlValue(strUserId.Trim()) + "' ";
                dbCommon.ExecuteQuery(strSQL, ref iRetVal, ref sMessage);
                if (iRetVal != 0)
                {
                    LogWriter.WriteLog("CommonMethods.cs", "DeleteSessionWebAdmin", sMessage.Trim());
                }
                dbCommon.CloseConnection();
                if (intVal == 1)
                {
                    HttpContext.Current.Session.Clear();
                    HttpContext.Current.Session.Abandon();
                }
            }

            catch (Exception ex)
            {
                LogWriter.WriteLog("CommonMethods.cs", "DeleteSessionIPO", ex.ToString().Trim());
            }
        }
        /// <summary>
        /// To get Logout Request
        /// </summary> 
        /// <returns></returns>
        public static string GetLogoutRequest(string strUserId)
        {
            try
            {
                // Builds a pipe-delimited tag=value message, with the int literals concatenated as
                // text. Example: an argument of "S1" gives "|64=108|4=S1|1=", and the trailing tag
                // 1 has an empty value.
                string sRequest = "";
                sRequest = "|" + 64 + "=" + 108 + "|";
                sRequest = sRequest + 4 + "=" + strUserId + "|";
                sRequest = sRequest + 1 + "=";
                // A log line is written on every build, not only on error.
                LogWriter.WriteLog("", "GetLogoutRequest", "Logout request Build");
                return sRequest;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("CommonMethods.cs", "GetLogoutRequest", ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// Reads a combined value from stp_GetAllExchangeCombinedPeriodicity for the manager
        /// version on the payment gateway database. The method returns 4095 when the procedure
        /// reports failure or when the call or conversion throws, for example on a DBNull or
        /// non-numeric scalar. A null scalar converts to 0.
        /// </summary>
        public static long GetAllExchangeCombinedPeriodicity(string strUserId, string strManagerVersion)
        {
            string sSQL;
            string sMessage = "";

            Int32 iRetVal = 0;
            long iCombinedPeriodicity = 4095;
            try
            {
                GenericDBManipulation.DataFetcher dbCommon = new GenericDBManipulation.DataFetcher(LORVETRO.GenericBL.GenericConfigManager.PG_CONN_STRING);

                sSQL = "Exec stp_GetAllExchangeCombinedPeriodicity '" + EscapeSqlValue(strManagerVersion) + "'";
                iCombinedPeriodicity = Convert.ToInt64(dbCommon.ExecuteScalar(sSQL, ref iRetVal, ref sMessage));
                if (iRetVal != 0)
                {
                    LogWriter.WriteLog("CommonMethods.cs", "GetAllExchangeCombinedPeriodicity", sMessage);
                    iCombinedPeriodicity = 4095;
                }
                dbCommon.CloseConnection();
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("CommonMethods.cs", "GetAllExchangeCombinedPeriodicity", ex.ToString());
            }
            return iCombinedPeriodicity;
        }

        /// <summary>
        /// Looks up the stored transaction row for the bank and the session's PGTxnRefNo via
        /// stp_GetUrlReferrer. Its first row supplies both the expected referrer for
        /// ProcessBankResponse and every field ReconcileBankResponse reads. Exceptions are logged
        /// and yield an empty table.
        /// </summary>
        public static DataTable GetUrlReferrer(string strBankId)
        {
            DataTable dtGetUrlReferrer = new DataTable();
            try
            {

                string strSQL;
                string sMessage = "";
                Int32 iRetVal = 0;

                GenericDBManipulation.DataFetcher dbCommon = new GenericDBManipulation.DataFetcher(LORVETRO.GenericBL.GenericConfigManager.PG_CONN_STRING);
                strSQL = "Exec stp_GetUrlReferrer '" + EscapeSqlValue(strBankId) + "','" + EscapeSqlValue(Convert.ToString(HttpContext.Current.Session["PGTxnRefNo"])) + "'";
                dtGetUrlReferrer = dbCommon.ExecuteTable(strSQL, ref iRetVal, ref sMessage, 0);
                dbCommon.CloseConnection();
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("CommonMethods.cs", "GetUrlReferrer", ex.ToString());

            }
            return dtGetUrlReferrer;
        }

        /// <summary>
        /// Entry point for a bank's return post. It compares the request's referrer with the one
        /// stored for the transaction. On a match, certain banks are first checked server to server
        /// by ReconcileBankResponse, and then AllBankResponse processes fr. A stored row without a
        /// referrer, or no row at all, goes straight to processing. A referrer mismatch is only
        /// logged and returns an empty string.
        /// </summary>
        public static string ProcessBankResponse(string strPageSource, string strBankId, System.Collections.Specialized.NameValueCollection fr, string strUrlReferrer)
        {
            // Tracks whether processing has been attempted. Every path clears it just before
            // calling ProcessAllBankResponse, so the catch runs processing only when the exception
            // came before that point, and processing runs at most once.
            bool isReturningFromBank = true;
            string strRetMessage = string.Empty;
            AllBankResponse objBankResponse = new AllBankResponse();
            try
            {
                DataTable dtGetUrlReferrer = GetUrlReferrer(strBankId);
                if (dtGetUrlReferrer.Rows.Count > 0)
                {
                    string strUrlReferrerFromDb = Convert.ToString(dtGetUrlReferrer.Rows[0]["sUrlReferrer"]);
                    string sReconciliationURL = Convert.ToString(dtGetUrlReferrer.Rows[0]["sReconciliationURL"]);

                    if (!string.IsNullOrEmpty(strUrlReferrerFromDb))
                    {
                        // The comparison is case-insensitive because both sides go through
                        // ToLower. Example: a referrer of "Pay/Return" matches a stored
                        // "pay/return".
                        if (Convert.ToString(strUrlReferrer).ToLower().Equals(strUrlReferrerFromDb.ToLower()))
                        {
                            isReturningFromBank = false;
                            // Only these bank ids are checked with the bank before processing. The
                            // bool result is ignored here; what reaches processing is any failure
                            // marker ReconcileBankResponse wrote into fr. An exception thrown
                            // there ends up in the catch with the flag already cleared, so the
                            // method returns an empty string.
                            if (strBankId == "CBIHOLD" || strBankId == "ICI" || strBankId == "ATOMPG" || strBankId == "TMB" || strBankId == "HDFCS2S" || strBankId == "TechView1" || strBankId == "CITI" || strBankId == "YES" || strBankId == "ATOMPGDC")
                            {
                                ReconcileBankResponse(strBankId, sReconciliationURL, dtGetUrlReferrer.Rows[0], ref fr);
                                strRetMessage = objBankResponse.ProcessAllBankResponse(strPageSource, strBankId, fr);
                            }
                            else
                            {
                                strRetMessage = objBankResponse.ProcessAllBankResponse(strPageSource, strBankId, fr);
                            }
                        }
                        else
                        {
                            // On a mismatch nothing is processed, and strRetMessage stays empty.
                            LogWriter.WriteLog(strPageSource, "Page_Load", "UrlReferrer Mismatch", "PG");
                        }

                    }
                    else
                    {
                        isReturningFromBank = false;
                        strRetMessage = objBankResponse.ProcessAllBankResponse(strPageSource, strBankId, fr);
                    }
                }
                else
                {
                    isReturningFromBank = false;
                    strRetMessage = objBankResponse.ProcessAllBankResponse(strPageSource, strBankId, fr);
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("CommonMethods.cs", "ProcessBankResponse", ex.ToString());
                if (isReturningFromBank)
                    strRetMessage = objBankResponse.ProcessAllBankResponse(strPageSource, strBankId, fr);
            }
            return strRetMessage;
        }

        /// <summary>
        /// Wraps Base64Decoder.GetDecodedString and turns any exception into an empty string. When
        /// QS cannot be decoded, ReconcileBankResponse's QS rewrite therefore appends to empty
        /// text.
        /// </summary>
        public static string DecodeFromBase64(string strData)
        {
            string strConvertedData = "";

            try
            {

                LORVETRO.iNetNet.Base64Decoder objReqBase64Decoder = new Base64Decoder();
                strConvertedData = objReqBase64Decoder.GetDecodedString(strData);
            }
            catch
            {
                strConvertedData = "";
            }

            return strConvertedData;
        }

        #region Reconciling Bank Response
        /* 
     * Reconciles the bank response with the bank before it is processed
     * 
     * For CBIHOLD, used POST HTTP 
     * 
     * For ICI, POST or GET HTTP as configured
     */

        private static bool ReconcileBankResponse(string strBankId, string strURL, DataRow dr, ref System.Collections.Specialized.NameValueCollection nvc)
        {
            // Starts false and becomes true only when the bank confirms success. When the bank's
            // reply reports failure, the method writes a bank-specific failure marker into nvc
            // before returning false. No exception is caught here; anything thrown propagates to
            // ProcessBankResponse.
            bool bRetVal = false;

            string strClientId = "";
            string strClientCode = "";
            string strClientAcctNo = "";
            string strTxnRefNo = "";
            double dAmount = 0;
            string strCurrency = "";
            string nProductId = "";
            string strGroupId = "";
            string dttmTxnDateTime = "";
            string strTxnType = "";
            string strMerchantId = "";
            string strMemberLoginId = string.Empty;
            string strMemberPassword = string.Empty;

            // Fetcher on the payment gateway database used for the inbound reference lookup and
            // the member lookup; the CITI branch replaces it with a new one.
            GenericDBManipulation.DataFetcher Db = new GenericDBManipulation.DataFetcher(LORVETRO.GenericBL.GenericConfigManager.PG_CONN_STRING);
            // Every transaction field comes from the row found by GetUrlReferrer. A missing column
            // throws ArgumentException before any bank is contacted.
            strMerchantId = Convert.ToString(dr["sMerchantId"]).Trim();
            strClientCode = Convert.ToString(dr["sFromCustId"]).Trim();
            strClientAcctNo = Convert.ToString(dr["sFromAccNo"]).Trim();
            strTxnRefNo = Convert.ToString(dr["nTxnRefNo"]).Trim();
            // A blank amount becomes 0 instead of failing conversion.
            dAmount = Convert.ToDouble(Convert.ToString(dr["nAmount"]).Trim() != "" ? Convert.ToString(dr["nAmount"]).Trim() : "0");
            strCurrency = Convert.ToString(dr["sCurrency"]).Trim();
            nProductId = Convert.ToString(dr["sProductId"]).Trim();
            strGroupId = Convert.ToString(dr["sGroupId"]).Trim();
            dttmTxnDateTime = Convert.ToString(dr["sDateTime"]).Trim();
            strTxnType = Convert.ToString(dr["TransType"]).Trim();                  /* Auth - H, Reversal - R */
            string strReturnURL = Convert.ToString(dr["sReturnURL"]).Trim();
            string sGroupID = Convert.ToString(dr["nGroupId"]).Trim();
            DateTime dtTxnDateTime;
            // Convert.ToDateTime parses with the current culture. strTxnDate then holds only the
            // date as yyyy-MM-dd, for example 2021-03-15, and most branches send that to the bank.
            dtTxnDateTime = Convert.ToDateTime(dttmTxnDateTime);
            string strTxnDate = dtTxnDateTime.ToString("yyyy-MM-dd");
            int iRetStatus = 0;
            string sRetMessage = "";
            // This branch posts an AES-encrypted, pipe-delimited request and reads back an
            // encrypted reply.
            if (strBankId == "CBIHOLD")
            {
                System.Net.HttpWebRequest request = null;
                request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(strURL);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; CK={CVxk71YSfgiE6+6P6ftT7lWzblrdvMbRqavYf/6OcMIH8wfE6iK7TNkcwFAsxeChX7qRAlQhvPWso3KI6Jthvnvls9scl+OnAEhsgv+tuvs=}; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
                string strRequestBody = string.Empty;
                // Fetches the inter-bank reference number for the client, group and bank, using
                // today's date in MM/dd/yyyy form. A null result becomes an empty string through
                // Convert.ToString.
                string strSQL = "Exec stp_PGGetINBRefNo '" + EscapeSqlValue(strClientCode) + "','" + EscapeSqlValue(strGroupId) + "','" + EscapeSqlValue(strBankId) + "','" + DateTime.Now.ToString("MM/dd/yyyy") + "'";
                object objDBRefNo = Db.ExecuteScalar(strSQL, ref iRetStatus, ref sRetMessage);
                string sFetchInterbankrefNo = Convert.ToString(objDBRefNo);

                // Account numbers shorter than 17 characters and client codes shorter than 20 are
                // left-padded with zeros via FormFiller. Example: a 12-digit account gets 5 zeros,
                // making 17 characters; longer values are sent unpadded.
                int iLenCBIAccNo = strClientAcctNo.Trim().Length;
                int iTrimCBIAccNo = 0;
                if (iLenCBIAccNo < 17)
                {
                    iTrimCBIAccNo = 17 - iLenCBIAccNo;
                }
                int iLenCBIClntID = strClientCode.Trim().Length;
                int iTrimCBIClntID = 0;
                if (iLenCBIClntID < 20)
                {
                    iTrimCBIClntID = 20 - iLenCBIClntID;
                }

                // Removes hyphens and reorders the first eight characters from yyyyMMdd to
                // MMddyyyy. Example: "2021-03-15 10:00" becomes "20210315 10:00" and then
                // "03152021". Text shorter than eight characters makes Substring throw.
                dttmTxnDateTime = dttmTxnDateTime.Replace("-", "");
                dttmTxnDateTime = dttmTxnDateTime.Substring(4, 2) + dttmTxnDateTime.Substring(6, 2) + dttmTxnDateTime.Substring(0, 4);

                // Type H sends the base request; type R also sends the amount and cat=unmark. Any
                // other type leaves the body empty before encryption.
                if (strTxnType == "H")
                {
                    strRequestBody = "acct_no=" + FormFiller(iTrimCBIAccNo) + strClientAcctNo + "|id=" + strMerchantId + "|inbrefno=" + sFetchInterbankrefNo + "|cust_id=" + FormFiller(iTrimCBIClntID) + strClientCode + "|lien_dt=" + strTxnDate.Replace("-", "") + "|req_id=" + strTxnRefNo + "|Retry=1";
                }
                else if (strTxnType == "R")
                {
                    strRequestBody = "acct_no=" + FormFiller(iTrimCBIAccNo) + strClientAcctNo + "|unlien_amt=" + dAmount + "|id=" + strMerchantId + "|inbrefno=" + sFetchInterbankrefNo + "|cust_id=" + FormFiller(iTrimCBIClntID) + strClientCode + "|lien_dt=" + strTxnDate.Replace("-", "") + "|req_id=" + strTxnRefNo + "|cat=unmark" + "|Retry=1";
                }

                // The pipe-delimited body is AES-encrypted with the configured key, URL-encoded,
                // and posted as the single form field param.
                strRequestBody = "param=" + System.Web.HttpUtility.UrlEncode(BouncyCastleAESEncryptDecrypt.Encrypt(strRequestBody, LORVETRO.GenericBL.PGConfigManager.PG_CBI_ENCRYPTION_KEY));
                byte[] RequestBodybyte = Encoding.UTF8.GetBytes(strRequestBody);

                request.ContentLength = RequestBodybyte.Length;
                request.AllowAutoRedirect = true;
                Stream RequestStreamcbi = request.GetRequestStream();
                RequestStreamcbi.Write(RequestBodybyte, 0, RequestBodybyte.Length);
                RequestStreamcbi.Close();

                System.Net.HttpWebResponse  response = (System.Net.HttpWebResponse)request.GetResponse();
                System.IO.BinaryReader readStream = new System.IO.BinaryReader(response.GetResponseStream());
                string strBankResponse = "";

                byte[] ReadBytes1;
                // Reads the reply in 4096-byte chunks until ReadBytes returns an empty array at
                // end of stream, and appends each chunk as ASCII text.
                while (true)
                {
                    ReadBytes1 = readStream.ReadBytes(4096);
                    if (ReadBytes1.Length == 0)
                    {
                        break;
                    }
                    strBankResponse += Encoding.ASCII.GetString(ReadBytes1);
                }
                readStream.Close();
                response.Close();

                if (strBankResponse.Trim().Length > 0)
                {
                    // The reply is decrypted with the same key and URL-decoded, and everything
                    // before the first acct_no is dropped. If acct_no is absent, IndexOf returns
                    // -1 and Substring throws.
                    strBankResponse = System.Web.HttpUtility.UrlDecode(BouncyCastleAESEncryption.BouncyCastleAESEncryptDecrypt.Decrypt(strBankResponse, LORVETRO.GenericBL.PGConfigManager.PG_CBI_ENCRYPTION_KEY));

                    strBankResponse = strBankResponse.Substring(strBankResponse.IndexOf("acct_no"), strBankResponse.Length - strBankResponse.IndexOf("acct_no"));
                    string[] strBankData = strBankResponse.Split('|');

                    System.Collections.Specialized.NameValueCollection nvc1 = new System.Collections.Specialized.NameValueCollection();
                    // Each non-empty pair containing '=' becomes an entry. Only the text between
                    // the first and second '=' is kept as the value, and NameValueCollection
                    // combines repeated names.
                    for (int i = 0; i < strBankData.Length; i++)
                    {
                        string[] strBankSubData = null;
                        if (strBankData[i] != string.Empty && strBankData[i].Contains("="))
                        {
                            strBankSubData = strBankData[i].Split('=');
                            nvc1.Add(strBankSubData[0], strBankSubData[1]);
                        }
                    }
                    LORVETRO.PG.SendRequest.StructGen objStructGen = new LORVETRO.PG.SendRequest.StructGen();

                    string strCBIStatus = objStructGen.GetValue(nvc1, "status");
                    if (strCBIStatus == "Y")
                    {
                        bRetVal = true;
                        return bRetVal;
                    }
                    else
                    {
                        // For any status other than Y, the posted param is decrypted, given a
                        // trailing |status=N and re-encrypted with the same key. The message
                        // handed to processing then ends with status=N.
                        nvc["param"] = BouncyCastleAESEncryptDecrypt.Encrypt(BouncyCastleAESEncryptDecrypt.Decrypt(nvc["param"], LORVETRO.GenericBL.PGConfigManager.PG_CBI_ENCRYPTION_KEY) + "|status=N", LORVETRO.GenericBL.PGConfigManager.PG_CBI_ENCRYPTION_KEY);
                        return bRetVal;
                    }

                }
                else
                {
                    return bRetVal;
                }
            }
            else if (strBankId == "ICI")
            {
                System.Net.HttpWebRequest request = null;
                // The verification fields are the same for POST and GET; the configured method
                // only decides whether they travel in the body or in the query string.
                if (LORVETRO.GenericBL.PGConfigManager.PG_ICIPGRequestMethod.ToUpper().Trim() == "POST")
                {
                    request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(strURL);
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";
                    request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; CK={CVxk71YSfgiE6+6P6ftT7lWzblrdvMbRqavYf/6OcMIH8wfE6iK7TNkcwFAsxeChX7qRAlQhvPWso3KI6Jthvnvls9scl+OnAEhsgv+tuvs=}; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
                    string strRequestBody = "IWQRYTASKOBJNAME=bay_mc_login&BAY_BANKID=" + strBankId.Trim() + "&MD=V";
                    strRequestBody = strRequestBody + "&PID=" + strMerchantId + "&PRN=" + strTxnRefNo;
                    strRequestBody = strRequestBody + "&ITC=" + strTxnRefNo + "&AMT=" + dAmount;
                    strRequestBody = strRequestBody + "&CRN=" + strCurrency + "&Pmt_Date=" + strTxnDate;
                    byte[] RequestBodybyte = Encoding.UTF8.GetBytes(strRequestBody);
                    request.ContentLength = RequestBodybyte.Length;
                    request.AllowAutoRedirect = true;
                    Stream RequestStreamici = request.GetRequestStream();
                    RequestStreamici.Write(RequestBodybyte, 0, RequestBodybyte.Length);
                    RequestStreamici.Close();
                }
                else
                {
                    string strQueryString = "IWQRYTASKOBJNAME=bay_mc_login&BAY_BANKID=" + strBankId.Trim() + "&MD=V";
                    strQueryString = strQueryString + "&PID=" + strMerchantId + "&PRN=" + strTxnRefNo;
                    strQueryString = strQueryString + "&ITC=" + strTxnRefNo + "&AMT=" + dAmount;
                    strQueryString = strQueryString + "&CRN=" + strCurrency + "&Pmt_Date=" + strTxnDate;
                    Uri uriRequest = new Uri(strURL + "?" + strQueryString);
                    request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(uriRequest);
                    request.Method = "GET";
                    request.ContentType = "application/x-www-form-urlencoded";
                    request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; CK={CVxk71YSfgiE6+6P6ftT7lWzblrdvMbRqavYf/6OcMIH8wfE6iK7TNkcwFAsxeChX7qRAlQhvPWso3KI6Jthvnvls9scl+OnAEhsgv+tuvs=}; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
                }

                // The reply is read with the same chunked ASCII loop as above.
                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();
                System.IO.BinaryReader readStream = new System.IO.BinaryReader(response.GetResponseStream());
                string strBankResponse = "";

                byte[] ReadBytes1;
                while (true)
                {
                    ReadBytes1 = readStream.ReadBytes(4096);
                    if (ReadBytes1.Length == 0)
                    {
                        break;
                    }
                    strBankResponse += Encoding.ASCII.GetString(ReadBytes1);
                }
                readStream.Close();
                response.Close();

                if (strBankResponse != "")
                {
                    string strStatus = "";
                    XmlDocument xmlBankResponse = new XmlDocument();
                    // With XmlResolver set to null, the parser does not resolve external resources
                    // such as DTDs while loading the reply.
                    xmlBankResponse.XmlResolver = null;
                    xmlBankResponse.LoadXml(strBankResponse.Trim());
                    // Success means the STATUS attribute of the root VerifyOutput element is
                    // exactly SUCCESS. If the attribute is absent, SelectSingleNode returns null
                    // and reading Value throws.
                    XmlNode xnStatus = xmlBankResponse.SelectSingleNode("/VerifyOutput/@STATUS");
                    strStatus = xnStatus.Value;
                    if (strStatus == "SUCCESS")
                    {
                        bRetVal = true;
                        return bRetVal;
                    }
                    // Failure is recorded by Base64-decoding the posted QS field, appending
                    // |PAID=N, and re-encoding the result as ASCII Base64.
                    nvc["QS"] = Convert.ToBase64String(Encoding.ASCII.GetBytes(DecodeFromBase64(Convert.ToString(nvc["QS"])) + "|PAID=N"));
                    return bRetVal;
                }
                return bRetVal;
            }
            else if (strBankId == "ATOMPG" || strBankId == "ATOMPGDC")
            {
                // This branch needs the member login id from stp_GetBankMerchantAndGroupId; when
                // XPLAZA_ACTIVE_STATUS is ON, the lookup is also narrowed by group id. If the
                // lookup fails or returns no row, the bank is not contacted and false is returned
                // with nvc unchanged.
                string strSQL = string.Empty;
                DataSet dsMember = new DataSet();
                if (LORVETRO.GenericBL.ConfigManager.XPLAZA_ACTIVE_STATUS.Trim().ToUpper().Equals("ON"))
                {
                    strSQL = "Exec stp_GetBankMerchantAndGroupId '" + EscapeSqlValue(strBankId.ToUpper().Trim()) + "', ";
                    strSQL = strSQL + "'" + EscapeSqlValue(nProductId) + "', '" + EscapeSqlValue(strGroupId.Trim()) + "'";
                }
                else
                {
                    strSQL = "Exec stp_GetBankMerchantAndGroupId '" + EscapeSqlValue(strBankId.ToUpper().Trim()) + "', ";
                    strSQL = strSQL + "'" + EscapeSqlValue(nProductId) + "', ''";
                }
                dsMember = Db.ExecuteDataSet(strSQL, ref iRetStatus, ref sRetMessage);
                if (iRetStatus == 0 && dsMember.Tables.Count > 0 && dsMember.Tables[0].Rows.Count > 0)
                {
                    strMemberLoginId = Convert.ToString(dsMember.Tables[0].Rows[0]["sMemberLoginId"]);
                    System.Net.HttpWebRequest request = null;
                    request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(strURL);
                    // The method comes from configuration; anything other than POST means GET.
                    request.Method = LORVETRO.GenericBL.PGConfigManager.PG_ATOM_REQUESTMETHOD.ToUpper().Trim() == "POST" ? "POST" : "GET";
                    request.ContentType = "application/x-www-form-urlencoded";
                    request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; CK={CVxk71YSfgiE6+6P6ftT7lWzblrdvMbRqavYf/6OcMIH8wfE6iK7TNkcwFAsxeChX7qRAlQhvPWso3KI6Jthvnvls9scl+OnAEhsgv+tuvs=}; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
                    string strRequestBody = "merchantid=" + strMemberLoginId + "&merchanttxnid=" + strTxnRefNo + "&amt=" + dAmount + "&tdate=" + strTxnDate + "&RU=" + strReturnURL;
                    if (LORVETRO.GenericBL.PGConfigManager.PG_ATOM_REQUESTMETHOD.ToUpper().Trim() == "POST")
                    {
                        byte[] RequestBodybyte = Encoding.UTF8.GetBytes(strRequestBody);
                        request.ContentLength = RequestBodybyte.Length;
                        request.AllowAutoRedirect = true;
                        Stream RequestStreamatom = request.GetRequestStream();
                        RequestStreamatom.Write(RequestBodybyte, 0, RequestBodybyte.Length);
                        RequestStreamatom.Close();
                    }
                    else
                    {
                        // For GET, a new request is created from the URL with the fields as a
                        // query string. It replaces the one set up above and so uses
                        // HttpWebRequest's default GET method.
                        Uri uriRequest = new Uri(strURL + "?" + strRequestBody);
                        request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(uriRequest);
                    }

                    System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();
                    System.IO.BinaryReader readStream = new System.IO.BinaryReader(response.GetResponseStream());
                    string strBankResponse = "";

                    byte[] ReadBytes1;
                    while (true)
                    {
                        ReadBytes1 = readStream.ReadBytes(4096);
                        if (ReadBytes1.Length == 0)
                        {
                            break;
                        }
                        strBankResponse += Encoding.ASCII.GetString(ReadBytes1);
                    }
                    readStream.Close();
                    response.Close();

                    if (strBankResponse != "")
                    {
                        XmlDocument xmlBankResponse = new XmlDocument();
                        xmlBankResponse.XmlResolver = null;
                        xmlBankResponse.LoadXml(strBankResponse.Trim());
                        XmlNode xnVerified = xmlBankResponse.SelectSingleNode("/VerifyOutput/@VERIFIED");
                        // The VERIFIED attribute is compared after upper-casing and trimming, so
                        // success, Success and SUCCESS all count.
                        string strVerified = xnVerified.Value.ToUpper().Trim();
                        if (strVerified == "SUCCESS")
                        {
                            bRetVal = true;
                            return bRetVal;
                        }
                        // Failure is marked by setting f_code in the posted collection.
                        nvc["f_code"] = "Transaction Failed";
                        return bRetVal;
                    }
                    return bRetVal;
                }
            }
            else if (strBankId == "TMB")
            {
                // This branch posts a form whose body starts with '&' and expects a reply shaped
                // like name=value.
                System.Net.HttpWebRequest request = null;
                request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(strURL);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; CK={CVxk71YSfgiE6+6P6ftT7lWzblrdvMbRqavYf/6OcMIH8wfE6iK7TNkcwFAsxeChX7qRAlQhvPWso3KI6Jthvnvls9scl+OnAEhsgv+tuvs=}; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
                string strRequestBody = "&BankId=" + strBankId + "&MD=P&PID=" + strMerchantId + "&AMT=" + dAmount + "&ITC=" + strClientCode + "&CRN=" + strCurrency + "&PRN=" + strTxnRefNo + "&CG=Y&USER_LANG_ID=001&UserType=1&AppType=Corporate&RU=" + strReturnURL;
                byte[] RequestBodybyte = Encoding.UTF8.GetBytes(strRequestBody);
                request.ContentLength = RequestBodybyte.Length;
                request.AllowAutoRedirect = true;
                Stream RequestStreamtmb = request.GetRequestStream();
                RequestStreamtmb.Write(RequestBodybyte, 0, RequestBodybyte.Length);
                RequestStreamtmb.Close();

                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)request.GetResponse();
                System.IO.BinaryReader readStream = new System.IO.BinaryReader(response.GetResponseStream());
                string strBankResponse = "";

                byte[] ReadBytes1;
                while (true)
                {
                    ReadBytes1 = readStream.ReadBytes(4096);
                    if (ReadBytes1.Length == 0)
                    {
                        break;
                    }
                    strBankResponse += Encoding.ASCII.GetString(ReadBytes1);
                }
                readStream.Close();
                response.Close();

                if (strBankResponse.Trim().Length > 0)
                {
                    // The status is the text between the first and second '='; a reply without '='
                    // makes the index throw. Example: "STATUS=Y" gives Y and success; any other
                    // value sets STATUS to N in nvc.
                    string[] strValue = strBankResponse.Split('=');
                    string strStatus = strValue[1];
                    if (strStatus == "Y")
                    {
                        bRetVal = true;
                        return bRetVal;
                    }
                    nvc["STATUS"] = "N";
                    return bRetVal;
                }
            }
            else if (strBankId == "HDFCS2S")
            {
                // This branch fills a request object, has it render XML using the group id from
                // the nGroupId column, and posts that XML through XMLGenerator.
                BankRequest brHDFCRequest = new BankRequest();

                brHDFCRequest.AgencyId = strMerchantId;
                brHDFCRequest.TransactionRefNo = strTxnRefNo;
                brHDFCRequest.AccountCustId = strClientCode;
                brHDFCRequest.FromAccountNo = strClientAcctNo;
                brHDFCRequest.Amount = dAmount;
                brHDFCRequest.Currency = strCurrency;
                brHDFCRequest.DateTime = dttmTxnDateTime;
                brHDFCRequest.FlagRepeat = 'Y';
                // Transaction type H maps to 1, and every other type maps to 2.
                brHDFCRequest.TransactionId = (strTxnType == "H") ? 1 : 2;


                string strXML = brHDFCRequest.FormXMLString(sGroupID);

                XMLGenerator xmlGen = new XMLGenerator();
                string bankResponse = xmlGen.CreateHTTPRequest(strURL, strXML);

                if (bankResponse.Length > 0)
                {
                    BankResponse brHDFCResponse = new BankResponse();

                    brHDFCResponse.FromXML(bankResponse, sGroupID, strBankId);

                    // Any nonzero ResponseCode in the parsed reply counts as failure and sets
                    // RESPCODE to 1 and RESPMSG in nvc. An empty reply returns false without
                    // touching nvc.
                    if (brHDFCResponse.ResponseCode != 0)
                    {
                        nvc["RESPCODE"] = "1";
                        nvc["RESPMSG"] = "Transaction Failed";
                        return bRetVal;
                    }
                    else
                    {
                        bRetVal = true;
                        return bRetVal;
                    }

                }
                else
                {
                    return bRetVal;
                }
            }
            else if (strBankId == "TechView1")
            {
                // Member credentials come from GetMemberDetails; when it returns no row, both stay
                // empty and are still sent. A non-empty stored password is passed through
                // Decrypting first.
                DataSet dsData = new DataSet();
                dsData = GetMemberDetails(strBankId, nProductId, strGroupId);
                if (dsData.Tables.Count > 0 && dsData.Tables[0].Rows.Count > 0)
                {
                    strMemberLoginId = Convert.ToString(dsData.Tables[0].Rows[0]["sMemberLoginId"]);
                    strMemberPassword = Convert.ToString(dsData.Tables[0].Rows[0]["sMemberPassword"]) != string.Empty ? Decrypting(Convert.ToString(dsData.Tables[0].Rows[0]["sMemberPassword"])) : string.Empty;
                }

                TPSLAPI.ReconGlobalClient objRecon = new TPSLAPI.ReconGlobalClient();

                // The service client's endpoint address is replaced with the reconciliation URL
                // from the transaction row before the call.
                System.ServiceModel.EndpointAddress objEndPoint = new System.ServiceModel.EndpointAddress(strURL);
                objRecon.Endpoint.Address = objEndPoint;

                string strTechviewBankResponse = objRecon.validateMerchantDetails(strMemberLoginId, strMemberPassword, strMerchantId, strTxnRefNo, "", "", dttmTxnDateTime);
                BankResponse brBankResponse = new BankResponse();
                brBankResponse.FromXML(strTechviewBankResponse, sGroupID, strBankId);
                // A nonzero ResponseCode sets PAID to N in nvc.
                if (brBankResponse.ResponseCode != 0)
                {
                    nvc["PAID"] = "N";
                    return bRetVal;
                }
                else
                {
                    bRetVal = true;
                    return bRetVal;
                }
            }
            else if (strBankId == "CITI")
            {
                System.Net.HttpWebRequest request = null;
                request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(strURL);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; CK={CVxk71YSfgiE6+6P6ftT7lWzblrdvMbRqavYf/6OcMIH8wfE6iK7TNkcwFAsxeChX7qRAlQhvPWso3KI6Jthvnvls9scl+OnAEhsgv+tuvs=}; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
                string strTraceNumber = string.Empty;
                string strSQL = string.Empty;

                Db = new GenericDBManipulation.DataFetcher(LORVETRO.GenericBL.GenericConfigManager.PG_CONN_STRING);

                // The trace number is fetched on a fresh fetcher that is closed right afterwards.
                // A null scalar makes the ToString below throw.
                strSQL = "EXEC stp_PGFetchCITITraceNumber '" + EscapeSqlValue(strTxnRefNo) + "','" + EscapeSqlValue(strBankId) + "'";
                object objCITIRefNo = Db.ExecuteScalar(strSQL, ref iRetStatus, ref sRetMessage);

                Db.CloseConnection();

                strTraceNumber = objCITIRefNo.ToString();

                // The checksum is computed over the whole message, and the hash is then inserted
                // after the three-field header. Example: with a return URL of "r", the header is
                // "0120|r|1|" and the body becomes
                // MalltoCiti=0120|r|1|hash|timestamp|merchant|ref|trace|amount|.
                string strCITIResponse = "0120|" + strReturnURL.Trim() + "|1|" + DateTime.UtcNow.ToString("ddMMyyyyHHmmss") + "|" + strMerchantId + "|" + strTxnRefNo + "|" + strTraceNumber + "|" + dAmount + "|";

                string strHash = GenerateCheckSumCitiBank(strCITIResponse, LORVETRO.GenericBL.PGConfigManager.PG_CITI_ENCRYPTION_KEY);

                string MsgHeader = "0120|" + strReturnURL.Trim() + "|1|";

                // Substring skips the header's length, so everything after the header keeps its
                // original order behind the hash.
                strCITIResponse = "MalltoCiti=" + MsgHeader + strHash + "|" + strCITIResponse.Substring(MsgHeader.Length, strCITIResponse.Length - MsgHeader.Length);
                byte[] RequestBodybyte = Encoding.UTF8.GetBytes(strCITIResponse);
                request.ContentLength = RequestBodybyte.Length;
                request.AllowAutoRedirect = true;
                Stream RequestStreamciti = request.GetRequestStream();
                RequestStreamciti.Write(RequestBodybyte, 0, RequestBodybyte.Length);
                RequestStreamciti.Close();

                System.Net.HttpWebResponse  response = (System.Net.HttpWebResponse)request.GetResponse();
                System.IO.BinaryReader readStream = new System.IO.BinaryReader(response.GetResponseStream());
                string strBankResponse = "";

                byte[] ReadBytes1;
                while (true)
                {
                    ReadBytes1 = readStream.ReadBytes(4096);
                    if (ReadBytes1.Length == 0)
                    {
                        break;
                    }
                    strBankResponse += Encoding.ASCII.GetString(ReadBytes1);
                }
                readStream.Close();
                response.Close();

                if (strBankResponse.Trim().Length > 0)
                {
                    // The status code is the first pipe field after the first '='. A code of 0130
                    // means success; anything else sets CititoMall to Transaction Failed.
                    string[] strValue = strBankResponse.Split('=');
                    string[] strTransactionStatus = strValue[1].Split('|');

                    if (strTransactionStatus[0] == "0130")
                    {
                        bRetVal = true;
                        return bRetVal;
                    }
                    else
                    {
                        nvc["CititoMall"] = "Transaction Failed";
                        return bRetVal;
                    }

                }
                else
                {
                    return bRetVal;
                }

            }
            else if (strBankId == "YES")
            {
                bRetVal = false;
                System.Net.HttpWebRequest request = null;
                request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(strURL);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; CK={CVxk71YSfgiE6+6P6ftT7lWzblrdvMbRqavYf/6OcMIH8wfE6iK7TNkcwFAsxeChX7qRAlQhvPWso3KI6Jthvnvls9scl+OnAEhsgv+tuvs=}; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";


                string yesrequest = "fldClientCode=" + strClientCode + "&fldMerchCode=" + strMerchantId
                 + "&fldClientAcctNo=" + strClientAcctNo + "&fldTxnCurr=" + strCurrency + "&fldTxnAmt=" + dAmount
                 + "&fldTxnScAmt=0&fldMerchRefNbr=" + strTxnRefNo + "&fldDatTimeTxn=" + dttmTxnDateTime
                 + "&MD=P&RU=" + strReturnURL;

                // The full request, URL included, is written to the PG log before it is sent.
                LogWriter.WriteLog("frmPGUpdateTransaction.cs", "btnCompletetrans_Click", "YES URL[POST] - " + strURL + "?" + yesrequest, "PG");
                byte[] byteRequestBody = Encoding.UTF8.GetBytes(yesrequest);
                request.ContentLength = byteRequestBody.Length;
                request.AllowAutoRedirect = true;
                Stream RequestStreamyes = request.GetRequestStream();
                RequestStreamyes.Write(byteRequestBody, 0, byteRequestBody.Length);
                RequestStreamyes.Close();

                System.Net.HttpWebResponse  response = (System.Net.HttpWebResponse)request.GetResponse();
                System.IO.BinaryReader readStream = new System.IO.BinaryReader(response.GetResponseStream());
                string strBankResponse = string.Empty;

                byte[] ReadBytes1;
                while (true)
                {
                    ReadBytes1 = readStream.ReadBytes(4096);
                    if (ReadBytes1.Length == 0)
                    {
                        break;
                    }
                    strBankResponse += Encoding.ASCII.GetString(ReadBytes1);
                }
                readStream.Close();
                response.Close();

                if (strBankResponse != string.Empty)
                {
                    // The reply is parsed as &-separated name=value pairs into a dictionary. A
                    // duplicate name makes ToDictionary throw, and a pair without '=' fails on
                    // y[1]. A reply lacking flgSuccess throws KeyNotFoundException at the lookup.
                    // Each of these propagates to ProcessBankResponse.
                    Dictionary<string, string> resSplit = strBankResponse.Split('&')
                      .Select(x => x.Split('='))
                      .ToDictionary(y => y[0], y => y[1]);
                    if (resSplit["flgSuccess"] != null && resSplit["flgSuccess"] == "S")
                    {
                        bRetVal = true;
                        return bRetVal;
                    }
                    else
                    {
                        // Failure is marked by setting BankRefNo to 0.
                        nvc["BankRefNo"] = "0";
                        return bRetVal;
                    }
                }

            }
            // Reached by bank ids with no branch here and by branches that fall through without
            // returning, such as an ATOM lookup with no row or an empty TMB or YES reply; these
            // all give false.
            return bRetVal;
        }



        /// <summary>
        /// The first argument is the text being summed and the second is the key. A blank value in
        /// either returns an empty string, and so does an exception from CHECKSUMLib; the CITI
        /// message is then built with an empty hash. A null argument throws at Trim, before the
        /// try.
        /// </summary>
        private static string GenerateCheckSumCitiBank(string fsChecksumKey, string fsPGCitiEncryptionKey)
        {
            string sResult = "";
            if (fsPGCitiEncryptionKey.Trim() == "" || fsChecksumKey.Trim() == "")
            {
                return "";
            }
            try
            {
                sResult = "";
                CHECKSUMLib.ChecksumObjClass objCheckSumClass = new CHECKSUMLib.ChecksumObjClass();

                sResult = objCheckSumClass.CallChecksum(fsChecksumKey, fsPGCitiEncryptionKey);

            }
            catch (Exception ex)
            {
                sResult = "";
            }
            return sResult;
        }

        /// <summary>
        /// Runs stp_GetBankMerchantAndGroupId for the bank and product, adding the group id only
        /// when XPLAZA_ACTIVE_STATUS is ON. The id TechView1 keeps its case, while other ids are
        /// upper-cased. Exceptions are swallowed and an empty DataSet is returned, which the caller
        /// treats as having no credentials.
        /// </summary>
        private static DataSet GetMemberDetails(string strBankId, string strProductId, string strGroupId)
        {
            DataSet dsData = new DataSet();
            GenericDBManipulation.DataFetcher dtFetcher = new GenericDBManipulation.DataFetcher(LORVETRO.GenericBL.GenericConfigManager.PG_CONN_STRING);
            try
            {
                string strSQL = string.Empty;
                int iRetStatus = 0;
                string sRetMessage = string.Empty;
                if (strBankId == "TechView1")
                {
                    strBankId = strBankId.Trim();
                }
                else
                {
                    strBankId = strBankId.ToUpper().Trim();
                }


                if (LORVETRO.GenericBL.ConfigManager.XPLAZA_ACTIVE_STATUS.Trim().ToUpper().Equals("ON"))
                {
                    strSQL = "Exec stp_GetBankMerchantAndGroupId '" + EscapeSqlValue(strBankId) + "', ";
                    strSQL = strSQL + "'" + EscapeSqlValue(strProductId) + "', '" + EscapeSqlValue(strGroupId.Trim()) + "'";
                }
                else
                {
                    strSQL = "Exec stp_GetBankMerchantAndGroupId '" + EscapeSqlValue(strBankId) + "', ";
                    strSQL = strSQL + "'" + EscapeSqlValue(strProductId) + "', ''";
                }
                dsData = dtFetcher.ExecuteDataSet(strSQL, ref iRetStatus, ref sRetMessage);

            }
            catch (Exception ex)
            {

            }
            return dsData;
        }

        /// <summary>
        /// Returns nSpaceCnt zeros; for example 3 gives "000", and zero or a negative count gives
        /// an empty string.
        /// </summary>
        private static string FormFiller(int nSpaceCnt)
        {
            StringBuilder sb = new StringBuilder();
            for (int j = 0; j < nSpaceCnt; j++)
            {
                sb.Append("0");
            }
            return Convert.ToString(sb);
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside the single-quoted literal it is
        /// spliced into; for example it's becomes it''s. Null is returned as null and concatenates
        /// as empty text.
        /// </summary>
        private static string EscapeSqlValue(string strValue)
        {
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        #endregion

        #region "Bank & Product Details"
        /// <summary>
        /// Returns sBankName from stp_GetBankDetails, or an empty string when there is no row or
        /// the name is blank. A nonzero return code returns the database message itself in place of
        /// a name. Exceptions are logged and give an empty string.
        /// </summary>
        public static string GetBankName(string sBankId)
        {
            string strBankName = string.Empty;
            try
            {
                int iRetStatus = 0;
                GenericDBManipulation.DataFetcher Db = new GenericDBManipulation.DataFetcher(LORVETRO.GenericBL.GenericConfigManager.PG_CONN_STRING);
                string strSQL;
                string sMessage = "";
                DataSet dsData = new DataSet();
                strSQL = "Exec stp_GetBankDetails '" + EscapeSqlValue(sBankId) + "'";
                dsData = Db.ExecuteDataSet(strSQL, ref iRetStatus, ref sMessage);
                Db.CloseConnection();
                if (iRetStatus != 0)
                {
                    LORVETRO.PG.LogWriter.WriteLog("CommonMethods.cs", "GetBankName", sMessage);
                    return sMessage.ToString();
                }
                else
                {
                    if (dsData != null && dsData.Tables[0].Rows.Count > 0 && Convert.ToString(dsData.Tables[0].Rows[0]["sBankName"]) != string.Empty)
                    {
                        strBankName = Convert.ToString(dsData.Tables[0].Rows[0]["sBankName"]);
                    }
                }
            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog("CommonMethods.cs", "GetBankName", ex.Message);
            }
            return strBankName;
        }



        /// <summary>
        /// Same pattern as GetBankName, for stp_GetProductName with the product id and manager
        /// version. It returns the product name, an empty string, or the database message on a
        /// nonzero return code.
        /// </summary>
        public static string GetProductName(string sProductId, string sMgrVersion)
        {
            string strProductName = string.Empty;
            try
            {
                int iRetStatus = 0;
                GenericDBManipulation.DataFetcher Db = new GenericDBManipulation.DataFetcher(LORVETRO.GenericBL.GenericConfigManager.PG_CONN_STRING);
                string strSQL;
                string sMessage = "";
                DataSet dsData = new DataSet();
                strSQL = "Exec stp_GetProductName '" + EscapeSqlValue(sProductId) + "', '" + EscapeSqlValue(sMgrVersion) + "'";
                dsData = Db.ExecuteDataSet(strSQL, ref iRetStatus, ref sMessage);
                Db.CloseConnection();
                if (iRetStatus != 0)
                {
                    LORVETRO.PG.LogWriter.WriteLog("CommonMethods.cs", "GetProductName", sMessage);
                    return sMessage.ToString();
                }
                else
                {
                    if (dsData != null && dsData.Tables[0].Rows.Count > 0 && Convert.ToString(dsData.Tables[0].Rows[0]["sProductName"]) != string.Empty)
                    {
                        strProductName = Convert.ToString(dsData.Tables[0].Rows[0]["sProductName"]);
                    }
                }
            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog("CommonMethods.cs", "GetProductName", ex.Message);
            }
            return strProductName;
        }
        #endregion
        /// <summary>
        /// Gets Price Formatter
        /// </summary>
        /// <param name="strDecLoc"></param>
        /// <returns></returns>
        public static string GetPriceFormatter(string strDecLoc, int iMktSegId)
        {
            try
            {
                int i = 0;
                // strDecLoc is parsed as a double and then rounded to an int, so "99.6" gives 100;
                // blank text gives 0. A null or non-numeric value throws, and the catch returns
                // 0.00.
                if (strDecLoc.Trim().Length == 0)
                    i = 0;
                else
                    i = Convert.ToInt32(Convert.ToDouble(strDecLoc));
                switch (iMktSegId)
                {
                    // For these segment ids a value of 0 is treated as 10000. A value of 10000
                    // gives four decimals and every other value gives two. Example: blank text
                    // becomes 0, then 10000, which returns "0.0000".
                    case 1024:
                    case 2048:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 7003:
                    case 7004:
                    case 7001:
                    case 7002:
                        if (i == 0)
                            i = 10000;
                        if (i == 100)
                            return "0.00";
                        else if (i == 10000)
                            return "0.0000";
                        else
                            return "0.00";
                    default:
                        // The segments mfNSEMFII and mfBSEMFII also allow three decimals for 1000
                        // and four for 10000; every other segment gets two decimals.
                        if (iMktSegId == (int)LORVETRO.MF.MFMarketSegment.mfNSEMFII || iMktSegId == (int)LORVETRO.MF.MFMarketSegment.mfBSEMFII)
                        {
                            if (i == 1000)
                                return "0.000";
                            else if (i == 10000)
                                return "0.0000";
                            else
                                return "0.00";
                        }
                        return "0.00";
                }
            }
            catch
            {
                return "0.00";
            }
        }

        /// <summary>
        /// To get checksum value for hdfc bank through checksum algorithm
        /// </summary>  
        /// <returns></returns>
        public static string GenerateCheckSumForHDFCBank(string strInputVal)
        {
            string strCheckSumValue = "";
            try
            {
                // Returns the CRC32 of the input's ASCII bytes as decimal text, or an empty string
                // for empty input. A null input throws inside GetBytes, and the catch also yields
                // an empty string.
                if (strInputVal != "")
                {

                    CRC32 crc32 = new CRC32();
                    CRC32HASH hash = new CRC32HASH();
                    byte[] bArray = System.Text.Encoding.ASCII.GetBytes(strInputVal);
                    System.IO.MemoryStream ms = new System.IO.MemoryStream(bArray);
                    strCheckSumValue = crc32.GetCrc32(ms).ToString();
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("BankRequest.cs", "GenerateCheckSumForHDFCBank", ex.ToString(), "PG");
            }
            return strCheckSumValue;
        }


        /// <summary>
        /// Static, so one value is shared by every request in the application domain; it starts
        /// false.
        /// </summary>
        public static bool bStream = false;
    }
}
