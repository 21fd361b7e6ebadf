/*
 * Reads IPO user, client, broker, margin, discount and listing data from a database for the web
 * application. Most methods build their connection string from the user ID in the current HTTP
 * session. They send a stored-procedure call as command text, passing string arguments through
 * EscapeSql, and then either copy columns of the first result row into ref parameters or return
 * the table. Nine methods reuse the shared DF field and close it in a finally block. Apart from
 * DeleteIPOUser, each method logs and swallows exceptions, so callers detect failure through null
 * results, blanked outputs or unchanged outputs. GetClientDPNo gets its data from
 * GetClientMultiDPNos.
 */
namespace LORVETRO.IPO
{
    using System;
    using System.Data;
    using System.Collections;
    using GenericDBManipulation;
    using LORVETRO.iNetNet;
    using System.Data.Common;

    public class CommonIPOMethods
    {
        // connects to the database and fetches data. Also is provided by the GenericDBManipulation namespace
        private DataFetcher DF;
        #region Constructor

        public CommonIPOMethods()
        {
        }

        #endregion Constructor

        #region General Methods
        /// <summary>
        /// Doubles every single quote so a value placed between quotes in the command text stays
        /// one SQL literal, e.g. O'Neil becomes O''Neil; null passes through, and string
        /// concatenation then renders it as an empty literal ''.
        /// </summary>
        private static string EscapeSql(string strValue)
        {
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        /// <summary>
        /// IND maps to Individual and every other listed code maps to BCC; codes not listed are
        /// absent, so a lookup through the indexer returns null. A new table is built on every
        /// call.
        /// </summary>
        public Hashtable GetClientCode()
        {
            Hashtable hashClientCode = new Hashtable();

            try
            {
                hashClientCode.Add("BC", "BCC");
                hashClientCode.Add("BNK", "BCC");
                hashClientCode.Add("CO", "BCC");
                hashClientCode.Add("EMP", "BCC");
                hashClientCode.Add("FI", "BCC");
                hashClientCode.Add("FII", "BCC");
                hashClientCode.Add("FVC", "BCC");
                hashClientCode.Add("NIB", "BCC");
                hashClientCode.Add("HUF", "BCC");
                hashClientCode.Add("IC", "BCC");
                hashClientCode.Add("ICMLA", "BCC");
                hashClientCode.Add("IND", "Individual");
                hashClientCode.Add("INS", "BCC");
                hashClientCode.Add("MF", "BCC");
                hashClientCode.Add("NBF", "BCC");
                hashClientCode.Add("NRI", "BCC");
                hashClientCode.Add("OCB", "BCC");
                hashClientCode.Add("OTH", "BCC");
                hashClientCode.Add("PF", "BCC");
                hashClientCode.Add("RMP", "BCC");
                hashClientCode.Add("SIDHI", "BCC");
                hashClientCode.Add("SM", "BCC");
                hashClientCode.Add("SOC", "BCC");
                hashClientCode.Add("TST", "BCC");
                hashClientCode.Add("VC", "BCC");
            }

            catch (Exception ErrorMsg)
            {
                LogWriter.WriteLog("CommonIPOMethods", "GetClientCode", ErrorMsg.Message);
            }
            return hashClientCode;
        }

        // gets the broker name, syndicate manager name and FMC name
        public void GetBrokerDetails(ref string sBroker, ref string sSyndicate, ref string sFMC, ref string sRegNo, ref string sErr)
        {
            try
            {
                int iRetVal = 0;

                // Session["UserID"] must be set; if it is missing, ToString throws, the catch only
                // logs, and every output keeps the value the caller passed in.
                DF = new DataFetcher(CommonMethods.SetUserInfo(System.Web.HttpContext.Current.Session["UserID"].ToString()).EIPOConString);
                DataTable dt = new DataTable();
                // Only the first row returned by this call is read below.
                string sCommand = "Exec stp_MemberRetrieve null";

                dt = DF.ExecuteTable(sCommand, ref iRetVal, ref sErr, 0);
                // With a nonzero return code, sErr keeps whatever ExecuteTable wrote and no other
                // output changes.
                if (iRetVal == 0)
                {
                    if (dt.Rows.Count > 0)
                    {
                        sErr = "";
                        // Columns are read by position (2, 7, 9 and 10), so a change in the
                        // procedure's column order changes what lands in each output; a blank
                        // column leaves that output as the caller passed it.
                        if (dt.Rows[0][2].ToString().Trim() != "")
                            sBroker = dt.Rows[0][2].ToString().Trim();
                        if (dt.Rows[0][7].ToString().Trim() != "")
                            sSyndicate = dt.Rows[0][7].ToString().Trim();
                        if (dt.Rows[0][9].ToString().Trim() != "")
                            sFMC = dt.Rows[0][9].ToString().Trim();
                        if (dt.Rows[0][10].ToString().Trim() != "")
                            sRegNo = dt.Rows[0][10].ToString().Trim();
                    }
                    else
                        sErr = "No Records found";
                }

            }
            catch (Exception ErrorMsg)
            {
                LogWriter.WriteLog("CommonIPOMethods", "GetBrokerDetails", ErrorMsg.Message);
            }
            finally
            {
                if (DF != null && DF.IsConnected)
                {
                    DF.CloseConnection();
                }
            }
        }

        // gets the client's DP number as well as UCC from the database using the UserID as key
        public void GetClientDPNo(ref string sClientDPNo, string sUserId)
        {
            // The second column is read into this local and then dropped, so only the client DP
            // value reaches the caller.
            string sDPNo = "";
            GetClientDPNo(ref sClientDPNo, ref sDPNo, sUserId);
        }

        public void GetClientDPNo(ref string sClientDPNo, ref string sDPNo, string sUserId)
        {
            try
            {
                DataTable dt = new DataTable();
                // GetClientMultiDPNos returns null on failure, so dt.Rows then throws and the
                // catch sets both outputs to null; an empty table fails the same way at Rows[0].
                dt = GetClientMultiDPNos(sUserId);

                sClientDPNo = dt.Rows[0].ItemArray[0].ToString();
                sDPNo = dt.Rows[0].ItemArray[1].ToString();
            }
            catch (Exception ErrorMsg)
            {
                sClientDPNo = null;
                sDPNo = null;
                LogWriter.WriteLog("CommonIPOMethods", "GetClientDPNo", ErrorMsg.Message);
            }
            finally
            {
                // DF is the instance GetClientMultiDPNos created, and its own finally has already
                // closed it when connected, so this IsConnected test keeps the close from
                // repeating.
                if (DF != null && DF.IsConnected)
                {
                    DF.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Returns every row of the first result table, so callers can see several DP numbers for
        /// one user. It returns null on any exception, including a missing session user or a
        /// DataSet with no tables.
        /// </summary>
        public DataTable GetClientMultiDPNos(string sUserId)
        {
            try
            {
                int iRetVal = 0;
                // iRetVal and sErr stay local, so callers see only the table or null, never the
                // procedure's return code.
                string sErr = "";

                DF = new DataFetcher(CommonMethods.SetUserInfo(System.Web.HttpContext.Current.Session["UserID"].ToString()).EIPOConString);

                DataSet dsClientDetails = new DataSet();

                // For example, sUserId AB'C produces Exec stp_GetClientDP 'AB''C'.
                string strQuery = "Exec stp_GetClientDP '" + EscapeSql(sUserId) + "'";
                dsClientDetails = DF.ExecuteDataSet(strQuery, ref iRetVal, ref sErr);

                return dsClientDetails.Tables[0];
            }
            catch (Exception ErrorMsg)
            {
                LogWriter.WriteLog("CommonIPOMethods", "GetClientMultiDPNos", ErrorMsg.Message);
                return null;
            }
            finally
            {
                if (DF != null && DF.IsConnected)
                {
                    DF.CloseConnection();
                }
            }
        }

        // gets user code and branch number
        public void GetUserBranchNo(ref string sUserCodeNo, ref string sBranchNo, string sUserId)
        {
            try
            {
                int iRetVal = 0;
                string sErr = "";

                DF = new DataFetcher(CommonMethods.SetUserInfo(System.Web.HttpContext.Current.Session["UserID"].ToString()).EIPOConString);

                DataSet dsClientDetails = new DataSet();

                // The first result row's first two columns become the user code and the branch
                // number.
                string strQuery = "stp_GetUserCodeBranchNo '" + EscapeSql(sUserId) + "'";
                dsClientDetails = DF.ExecuteDataSet(strQuery, ref iRetVal, ref sErr);

                sUserCodeNo = dsClientDetails.Tables[0].Rows[0].ItemArray[0].ToString();
                sBranchNo = dsClientDetails.Tables[0].Rows[0].ItemArray[1].ToString();
            }
            catch (Exception ErrorMsg)
            {
                // Any failure, including an empty result, sets both outputs to null rather than
                // leaving the caller's earlier values.
                sUserCodeNo = null;
                sBranchNo = null;
                LogWriter.WriteLog("CommonIPOMethods", "GetUserBranchNo", ErrorMsg.Message);
            }
            finally
            {
                if (DF != null && DF.IsConnected)
                {
                    DF.CloseConnection();
                }
            }
        }

        // gets the list of IPO/OFS from the database based on the from date and to date
        public void GetIPOs(ref int iRetVal, ref string sErr, ref string sIPOFromDate, ref string sIPOToDate, ref int iIPO, ref DataSet DS)
        {
            try
            {
                // Slashes become dashes, so a dd/MM/yyyy input takes the same dd-MM-yyyy form used
                // for today's date below; the caller's ref strings themselves are not modified.
                string sFromDate = sIPOFromDate.Replace("/", "-");
                string sToDate = sIPOToDate.Replace("/", "-");

                // For any iIPO other than 2 or 4, the caller's from-date is replaced by today's
                // date, so only the caller's to-date filters the query.
                if (iIPO != 2 && iIPO != 4) // because either an IPO or an OFS is currently on offer
                {
                    DateTime oDateTime = new DateTime();
                    oDateTime = System.DateTime.Now;
                    sFromDate = oDateTime.ToString("dd-MM-yyyy");
                }

                DF = new DataFetcher(CommonMethods.SetUserInfo(System.Web.HttpContext.Current.Session["UserID"].ToString()).EIPOConString);
                // Cleared first so that a failure from here on leaves the caller with null instead
                // of a DataSet from an earlier call.
                DS = null;
                // iIPO is appended as an unquoted number, so with iIPO 2 the text ends in
                // '<from>', '<to>', 2 and the dates go in as quoted text.
                string strQuery = "Exec stp_RetrieveIPOMaster 0, 'Y', '" + EscapeSql(sFromDate.Trim()) + "', '" + EscapeSql(sToDate.Trim()) + "', " + iIPO + " ";
                DS = DF.ExecuteDataSet(strQuery, ref iRetVal, ref sErr);
            }
            catch (Exception ErrorMsg)
            {
                LogWriter.WriteLog("CommonIPOMethods", "GetIPOs", ErrorMsg.Message);
            }
            finally
            {
                if (DF != null && DF.IsConnected)
                {
                    DF.CloseConnection();
                }
            }
        }

        // If the User ID and Password are not found in the database then the User is not authenticated by the system
        public DataSet IPOLoginAuthenticate(string sUserID, string sPassword, string sNewPassword)
        {
            // Uses its own local DataFetcher rather than the shared DF field, returns the
            // procedure's DataSet unchanged, and returns null after logging any exception.
            try
            {
                int iRetVal = 0;
                string sErr = "";

                DataFetcher df = new DataFetcher(CommonMethods.SetUserInfo(System.Web.HttpContext.Current.Session["UserID"].ToString()).EIPOConString);

                string sCommand = "";

                // All three values are escaped and quoted, so a null new password is sent as the
                // empty literal ''.
                sCommand = "EXEC stp_UserAuthenticate '" + EscapeSql(sUserID) + "', '" + EscapeSql(sPassword) + "', '" + EscapeSql(sNewPassword) + "'";

                DataSet ds = df.ExecuteDataSet(sCommand, ref iRetVal, ref sErr);
                return ds;
            }

            catch (Exception ErrorMsg)
            {
                LogWriter.WriteLog("CommonIPOMethods", "IPOLoginAuthenticate", ErrorMsg.Message);
            }

            return null;
        }

        // Authenticates a UserID and its Password
        public void LoginIPODB(string sUserId, string sPassword, ref string sLoginResponse, ref string sErr)
        {
            try
            {
                // Starts at -1, so unless ExecuteDataSet sets it to 0 the method reports "-1" and
                // returns early.
                int iRetVal = -1;
                DF = new DataFetcher(CommonMethods.SetUserInfo(System.Web.HttpContext.Current.Session["UserID"].ToString()).EIPOConString);
                DataSet DS = new DataSet();
                // The batch declares two output variables, runs stp_Login with the escaped user
                // ID, password and flag 'N', and then selects the status and the day count, with 0
                // used when the count is null. The result is one row, which the switch below
                // reads.
                string sCommand = "declare @output int declare @Days int Execute stp_Login " + "'" + EscapeSql(sUserId.Trim()) + "'" + ",'" + EscapeSql(sPassword) + "', @output output ,@Days output , 'N' select @output,isnull(@Days,0)";
                DS = DF.ExecuteDataSet(sCommand, ref iRetVal, ref sErr);

                if (iRetVal != 0)
                {
                    // A failed command is reported to the caller as the string "-1", kept apart
                    // from the text messages set below.
                    sLoginResponse = "-1";
                    LogWriter.WriteLog("CommonIPOMethods.aspx", "LoginIPODB", sErr.ToString());
                    return;
                }
                if (DS != null)
                {
                    // Status 1 sets an empty response, statuses 2, 3 and 6 set and log a message,
                    // and any other status leaves sLoginResponse as the caller passed it. An empty
                    // result table makes Rows[0] throw, and the catch only logs it.
                    switch (Convert.ToInt16(DS.Tables[0].Rows[0][0]))
                    {
                        case 1:
                            sLoginResponse = "";
                            Convert.ToInt16(DS.Tables[0].Rows[0][1]);//days
                            break;
                        case 2:
                            sLoginResponse = "The User ID is not a NetNet User Id. Please try again!";
                            LogWriter.WriteLog("CommonIPOMethods.aspx", "LoginIPODB", sLoginResponse);
                            break;
                        case 3:
                            sLoginResponse = "Invalid Password";
                            LogWriter.WriteLog("CommonIPOMethods.aspx", "LoginIPODB", sLoginResponse);
                            break;
                        case 6:
                            sLoginResponse = "Branch is not active";
                            LogWriter.WriteLog("CommonIPOMethods.aspx", "LoginIPODB", sLoginResponse);
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ErrorMsg)
            {
                LogWriter.WriteLog("CommonIPOMethods", "LoginIPODB", ErrorMsg.Message);
            }
            finally
            {
                if (DF != null && DF.IsConnected)
                {
                    DF.CloseConnection();
                }
            }
        }

        // gets the details of the client from the client master table using the client code and the client name.
        // The search is made using LIKE and the first matching ClientCode and ClientName is returned scanning from the top of the table
        public void GetClientDPMaster(ref int iClientNo, ref int iClientType, ref string sClientTypeCode, ref string sClientCode, ref string sClientName)
        {
            try
            {
                int iRetVal = 0;
                string sErr = "";
                DF = new DataFetcher(CommonMethods.SetUserInfo(System.Web.HttpContext.Current.Session["UserID"].ToString()).EIPOConString);
                DataSet dsClientDetails = new DataSet();
                // Both values are quoted literals. On success, all five outputs are overwritten
                // from the first row, including sClientCode and sClientName, so the caller's
                // search inputs are replaced with the stored values.
                string strQuery = "stp_RetrieveClientDPMaster '" + EscapeSql(sClientCode) + "' , '" + EscapeSql(sClientName) + "'";
                dsClientDetails = DF.ExecuteDataSet(strQuery, ref iRetVal, ref sErr);
                // A nonzero return code or an empty result leaves every output with its incoming
                // value.
                if (iRetVal == 0 && dsClientDetails.Tables[0].Rows.Count > 0)
                {
                    iClientNo = Convert.ToInt32(dsClientDetails.Tables[0].Rows[0]["n_ClientNO"]);
                    iClientType = Convert.ToInt32(dsClientDetails.Tables[0].Rows[0]["n_ClientTypeNo"]);
                    sClientTypeCode = Convert.ToString(dsClientDetails.Tables[0].Rows[0]["ClientTypeCode"]);
                    sClientCode = Convert.ToString(dsClientDetails.Tables[0].Rows[0]["ClientCode"]);
                    sClientName = Convert.ToString(dsClientDetails.Tables[0].Rows[0]["ClientName"]);
                }
            }
            catch (Exception ErrorMsg)
            {
                LogWriter.WriteLog("CommonIPOMethods", "GetClientDPMaster", ErrorMsg.Message);
            }
            finally
            {
                if (DF != null && DF.IsConnected)
                {
                    DF.CloseConnection();
                }
            }
        }

        // gets the complete details of the client from the database.
        public void GetClientDetails(int iClientNo, int iClientType, string sUserCodeNo, string sBranchNo,
            ref string sAddr1, ref string sAddr2, ref string sAddr3, ref string sAddr4, ref string sEmail,
            ref string sPanNo, ref string sCity, ref string sMobile, ref string sTelNo, ref string sFax, ref string sMapInID,
            ref string sBank, ref string sSEBI, string sUserId, string sClientName)
        {
            try
            {
                int iRetVal = 0;
                string sErr = "";
                DF = new DataFetcher(CommonMethods.SetUserInfo(System.Web.HttpContext.Current.Session["UserID"].ToString()).EIPOConString);
                DataSet dsClientDetails = new DataSet();
                // iClientNo and iClientType are numbers but are sent in quotes too, e.g.
                // sp_MasterClientRetrieve '12','name','3', 'U1', 'B2'.
                string strQuery = "sp_MasterClientRetrieve '" + iClientNo +
                    "','" + EscapeSql(sClientName) + "','" + iClientType + "', '" + EscapeSql(sUserCodeNo) + "', '" + EscapeSql(sBranchNo) + "'";
                dsClientDetails = DF.ExecuteDataSet(strQuery, ref iRetVal, ref sErr);
                // A zero return code with no rows leaves every output unchanged. A nonzero code
                // becomes an exception, so the catch blanks all thirteen outputs.
                if (iRetVal == 0)
                {
                    if (dsClientDetails.Tables[0].Rows.Count > 0)
                    {
                        // Columns are read by name, so a missing column throws and the catch
                        // blanks every output, including those already filled.
                        sAddr1 = Convert.ToString(dsClientDetails.Tables[0].Rows[0]["s_Address1"]);
                        sAddr2 = Convert.ToString(dsClientDetails.Tables[0].Rows[0]["s_Address2"]);
                        sAddr3 = Convert.ToString(dsClientDetails.Tables[0].Rows[0]["s_Address3"]);
                        sAddr4 = Convert.ToString(dsClientDetails.Tables[0].Rows[0]["s_Address4"]);
                        sEmail = Convert.ToString(dsClientDetails.Tables[0].Rows[0]["s_EMailAddress"]);
                        sPanNo = Convert.ToString(dsClientDetails.Tables[0].Rows[0]["PanNo"]);
                        sMobile = Convert.ToString(dsClientDetails.Tables[0].Rows[0]["MobileNo"]);
                        sCity = Convert.ToString(dsClientDetails.Tables[0].Rows[0]["City"]);
                        sTelNo = Convert.ToString(dsClientDetails.Tables[0].Rows[0]["TelNo"]);
                        sFax = Convert.ToString(dsClientDetails.Tables[0].Rows[0]["FaxNo"]);
                        sMapInID = Convert.ToString(dsClientDetails.Tables[0].Rows[0]["s_MapInID"]);
                        sBank = Convert.ToString(dsClientDetails.Tables[0].Rows[0]["BankAndBranch"]);
                        sSEBI = Convert.ToString(dsClientDetails.Tables[0].Rows[0]["SEBIRegNo"]);
                    }
                }
                else
                    throw new Exception("No Records found for " + sUserId);
            }
            catch (Exception ErrorMsg)
            {
                sAddr1 = "";
                sAddr2 = "";
                sAddr3 = "";
                sAddr4 = "";
                sEmail = "";
                sPanNo = "";
                sCity = "";
                sMobile = "";
                sTelNo = "";
                sFax = "";
                sMapInID = "";
                sBank = "";
                sSEBI = "";
                LogWriter.WriteLog("CommonIPOMethods.aspx", "GetClientDetails", ErrorMsg.Message);
            }
            finally
            {
                if (DF != null && DF.IsConnected)
                {
                    DF.CloseConnection();
                }
            }
        }

        // deletes an IPO User from the database.
        public void DeleteIPOUser(string sUserId, string sSessionId)
        {
            // Has no try/catch, so a missing session user or a failing command throws to the
            // caller; it uses a local DataFetcher, not the DF field.
            string strQuery = "stp_KillUserThis '" + EscapeSql(sUserId) + "','" + EscapeSql(sSessionId) + "'";
            int iRetVal = 0;
            string sErr = "";
            DataFetcher DF = new DataFetcher(CommonMethods.SetUserInfo(System.Web.HttpContext.Current.Session["UserID"].ToString()).EIPOConString);
            DF.ExecuteQuery(strQuery, ref iRetVal, ref sErr);
        }

        // get values of Margins
        public void GetMarginValues(ref int iMarginRetailRs, ref int iMarginHNIRs, ref int iMarginQIBRs, int iIPONo)
        {
            try
            {
                int iRetVal = 0;
                string sErr = "";
                DF = new DataFetcher(CommonMethods.SetUserInfo(System.Web.HttpContext.Current.Session["UserID"].ToString()).EIPOConString);
                DataSet dsClientDetails = new DataSet();

                // The IPO number is appended unquoted. The first row's first three columns become
                // the retail, HNI and QIB values, in that order.
                string strQuery = "stp_GetMarginDetails " + iIPONo.ToString();
                dsClientDetails = DF.ExecuteDataSet(strQuery, ref iRetVal, ref sErr);

                // Each value passes through ToString and then Convert.ToInt32, so a DBNull becomes
                // an empty string and throws FormatException. Outputs assigned before the throw
                // keep their new values and the later ones keep the caller's.
                iMarginRetailRs = Convert.ToInt32(dsClientDetails.Tables[0].Rows[0].ItemArray[0].ToString());
                iMarginHNIRs = Convert.ToInt32(dsClientDetails.Tables[0].Rows[0].ItemArray[1].ToString());
                iMarginQIBRs = Convert.ToInt32(dsClientDetails.Tables[0].Rows[0].ItemArray[2].ToString());
            }
            catch (Exception ErrorMsg)
            {
                LogWriter.WriteLog("CommonIPOMethods", "GetMarginValues", ErrorMsg.Message);
            }
            finally
            {
                if (DF != null && DF.IsConnected)
                {
                    DF.CloseConnection();
                }
            }
        }

        // gets values of Discounts
        public void GetDiscountValues(ref int iDiscountRetailRs, ref int iDiscountHNIRs, ref int iDiscountQIBRs, int iIPONo)
        {
            try
            {
                int iRetVal = 0;
                string sErr = "";
                DF = new DataFetcher(CommonMethods.SetUserInfo(System.Web.HttpContext.Current.Session["UserID"].ToString()).EIPOConString);
                DataSet dsClientDetails = new DataSet();

                // Same shape as GetMarginValues: the IPO number is appended unquoted and three
                // integer columns are read from the first row.
                string strQuery = "stp_GetDicountDetails " + iIPONo.ToString();
                dsClientDetails = DF.ExecuteDataSet(strQuery, ref iRetVal, ref sErr);

                // A conversion failure partway through leaves the earlier outputs updated and the
                // later ones unchanged.
                iDiscountRetailRs = Convert.ToInt32(dsClientDetails.Tables[0].Rows[0].ItemArray[0].ToString());
                iDiscountHNIRs = Convert.ToInt32(dsClientDetails.Tables[0].Rows[0].ItemArray[1].ToString());
                iDiscountQIBRs = Convert.ToInt32(dsClientDetails.Tables[0].Rows[0].ItemArray[2].ToString());
            }
            catch (Exception ErrorMsg)
            {
                LogWriter.WriteLog("CommonIPOMethods", "GetDiscountValues", ErrorMsg.Message);
            }
            finally
            {
                if (DF != null && DF.IsConnected)
                {
                    DF.CloseConnection();
                }
            }
        }

       /// <summary>
       /// Static, so it cannot touch the DF field; it opens its own DataFetcher on the connection
       /// string the caller supplies instead of the session user's.
       /// </summary>
       public static DataTable GetUserMappingDetails(string strWAConnString, string strClientId)
        {
            try
            {
                int iRetVal = 0;
                string strErr = "";
                string strCommand = string.Empty;
                DataTable dtbl = new DataTable();
                DataFetcher df = new DataFetcher(strWAConnString);
                strCommand = "Exec stp_GetUserMappingDetails '" + EscapeSql(strClientId) + "'";

                // The inner finally closes the connection before the return code is checked,
                // including when ExecuteTable throws to the outer catch.
                try
                {
                    dtbl = df.ExecuteTable(strCommand, ref iRetVal, ref strErr, 0);
                }
                finally
                {
                    if (df != null && df.IsConnected)
                    {
                        df.CloseConnection();
                    }
                }
                // A nonzero return code is only logged, and the table is still returned.
                if (iRetVal != 0)
                {
                    LogWriter.WriteLog("CommonIPOMethods", "GetUserDetails", strErr);
                }
                return dtbl;
            }
            catch (Exception Ex)
            {
                // Logs the full exception text, stack trace included, and returns null.
                LogWriter.WriteLog("CommonIPOMethods.cs", "GetUserDetails", Ex.ToString());
                return null;
            }
        }
        #endregion General Methods
    }
}
