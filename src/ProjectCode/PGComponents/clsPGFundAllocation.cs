using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading;

namespace PGRMS
{
    /// <summary>
    /// It stores the data entered by user and call to stored procedure to store transaction detail in database.
    /// </summary>
    public class clsPGFundAllocation
    {
        /// <summary>
        /// This and the following backing fields hold the message record; GenerateBytes reads the
        /// strings through the properties and passes them to Encoding.ASCII.GetBytes, which throws
        /// on null, so every string property must be set, even to "", before a send.
        /// </summary>
        private string sDealerId;
        private string sGroupId;
        private double dblCash;
        private double dblUtilizedAmount;
        /// <summary>
        /// Stored as a long here, but GenerateBytes narrows it to 2, 4 or 8 bytes depending on the
        /// manager version, so the usable range depends on the layout chosen.
        /// </summary>
        private long iPeriodicity;
        private string strManagerId;
        private string strClientRmsNo;
        private string strGWRmsNo;
        private string strDealercode;
        /// <summary>
        /// Copied raw as the last field of the message; every layout leaves exactly 257 bytes after
        /// its error offset (439 minus 182, 443 minus 186, 447 minus 190, 441 minus 184), so longer
        /// text makes the block copy throw.
        /// </summary>
        private string strErrMessage;
        /// <summary>
        /// Scratch return code filled by the DataFetcher calls through ref; the FundWithdrawal,
        /// CheckResponse, request-list, update and delete methods declare locals of the same name
        /// that shadow it, so only the balance, priority, manager-status and reference-number
        /// methods overwrite this field.
        /// </summary>
        private int intRetVal;
        /// <summary>
        /// Read from configuration once, when the object is constructed; GenerateBytes converts it
        /// with Convert.ToInt32, so non-numeric text raises a FormatException that SendDataToOMS
        /// catches and reports as false.
        /// </summary>
        private string strAllocationMssgCode = LORVETRO.GenericBL.PGConfigManager.PG_FUNDALLOC_MSGCODE;
        /// <summary>
        /// Shared query text, overwritten by each method that uses it; it is not read after the
        /// call that builds it returns, so it carries no state between calls.
        /// </summary>
        private string strQuery = "";
        private string strErrMsg = "";

        /// <summary>
        /// Constructor with no parameter. Basically creates the object.
        /// </summary>
        public clsPGFundAllocation()
        {
        }

        /// <summary>
        /// Gets or sets the Manager Id (IP address of the manager).
        /// </summary>
        public string ManagerId
        {
            get
            {
                return strManagerId;
            }
            set
            {
                strManagerId = value;
            }
        }

        /// <summary>
        /// Gets or sets the Dealer Id of the client.
        /// </summary>
        public string DealerId
        {
            get
            {
                return sDealerId;
            }
            set
            {
                sDealerId = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the Group Id of the client.
        /// </summary>
        public string GroupId
        {
            get
            {
                return sGroupId;
            }
            set
            {
                sGroupId = value;
            }
        }

        /// <summary>
        /// Gets or sets the Dealer Code that maps with client.
        /// </summary>
        public string DealerCode
        {
            get
            {
                return strDealercode;
            }
            set
            {
                strDealercode = value;
            }
        }

        /// <summary>
        /// Gets or sets the error message description.
        /// </summary>
        public string ErrMessage
        {
            get
            {
                return strErrMessage;
            }
            set
            {
                strErrMessage = value;
            }
        }

        /// <summary>
        /// Gets or sets the periodicity of the product.
        /// </summary>
        public long Periodicity
        {
            get
            {
                return iPeriodicity;
            }
            set
            {
                iPeriodicity = value;
            }
        }

        /// <summary>
        /// Gets or sets the amount to be allocated to product.
        /// </summary>
        public double Amount
        {
            get
            {
                return dblCash;
            }
            set
            {
                dblCash = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the utilized amount by the product.
        /// </summary>
        public double UtilizedAmount
        {
            get
            {
                return dblUtilizedAmount;
            }
            set
            {
                dblUtilizedAmount = value;
            }
        }

        /// <summary>
        /// Gets or sets the Client RMS No.
        /// </summary>
        public string ClientRmsNo
        {
            get
            {
                return strClientRmsNo;
            }
            set
            {
                strClientRmsNo = value;
            }
        }

        /// <summary>
        /// Gets or sets the Gateway RMS No.
        /// </summary>
        public string GWRmsNo
        {
            get
            {
                return strGWRmsNo;
            }
            set
            {
                strGWRmsNo = value;
            }
        }

        /// <summary>
        /// Escapes a value for use inside a quoted SQL string literal.
        /// </summary>
        private static string SqlText(string strValue)
        {
            // Doubles every single quote so the value stays inside the quoted literal it is
            // concatenated into, for example O'Neil becomes O''Neil; null is returned unchanged,
            // and concatenating null yields nothing, so '...' around it becomes the empty literal
            // ''.
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        /// <summary>
        /// Builds the binary message for one record; the exact manager version string picks one of
        /// four layouts, all zero-filled by new byte[] so text shorter than its slot is padded with
        /// zero bytes, and all start with ManagerId at offset 0, the seconds value at 50 and the
        /// message code at 57.
        /// </summary>
        private byte[] GenerateBytes(string strManagerVersion)
        {
            // Whole seconds from a fixed epoch to the current local time; the cast truncates, so
            // 12.9 seconds becomes 12, and the value is written as 8 bytes.
            TimeSpan duration = DateTime.Now.Subtract(new DateTime(1980, 1, 1, 0, 0, 0));
            Int64 iSeconds = (Int64)duration.TotalSeconds;
            byte[] TxnBytes = null;

            // Plain string equality, so only the exact text matches; any other spelling, including
            // trailing spaces, falls through to the later branches.
            if (strManagerVersion == "9.1.0.5")
            {
                //Handle pre 10.0 code
                byte[] bytManagerId = System.Text.Encoding.ASCII.GetBytes(ManagerId);
                byte[] bytDurationSeconds = BitConverter.GetBytes(iSeconds);
                // The numeric values are encoded by BitConverter in the machine's byte order, here
                // a 4-byte Int32 for the message code.
                byte[] bytMessageCode = BitConverter.GetBytes(Convert.ToInt32(strAllocationMssgCode));
                byte[] bytDealerId = System.Text.Encoding.ASCII.GetBytes(DealerId);
                byte[] bytGroupId = System.Text.Encoding.ASCII.GetBytes(GroupId);
                byte[] bytDealerCode = System.Text.Encoding.ASCII.GetBytes(DealerCode);
                // This oldest layout writes periodicity as a 2-byte Int16; a value above 32767 or
                // below -32768 makes Convert.ToInt16 throw an OverflowException, which surfaces as
                // false from SendDataToOMS.
                byte[] bytPeriodicity = BitConverter.GetBytes(Convert.ToInt16(Periodicity));
                byte[] bytClientRMSOrderNo = System.Text.Encoding.ASCII.GetBytes(ClientRmsNo);
                byte[] bytGWRMSOrderNo = System.Text.Encoding.ASCII.GetBytes(GWRmsNo);
                byte[] bytCash = BitConverter.GetBytes(Amount);
                byte[] bytUtilizedAmt = BitConverter.GetBytes(UtilizedAmount);
                byte[] bytErrorDescription = System.Text.Encoding.ASCII.GetBytes(strErrMessage);
                // Layout of 439 bytes: DealerId at 74, GroupId at 90, DealerCode at 106, 2-byte
                // periodicity at 112, client reference at 114, gateway reference at 140, the two
                // 8-byte doubles at 166 and 174, and error text from 182.
                TxnBytes = new byte[439];
                System.Buffer.BlockCopy(bytManagerId, 0, TxnBytes, 0, bytManagerId.Length);
                System.Buffer.BlockCopy(bytDurationSeconds, 0, TxnBytes, 50, bytDurationSeconds.Length);
                System.Buffer.BlockCopy(bytMessageCode, 0, TxnBytes, 57, bytMessageCode.Length);
                // Each copy uses the value's own length, so nothing is truncated; slots here are
                // 16 bytes for DealerId (74 to 90), 16 for GroupId (90 to 106) and 6 for
                // DealerCode (106 to 112), and callers must keep values within them because later
                // copies overwrite anything that spills over.
                System.Buffer.BlockCopy(bytDealerId, 0, TxnBytes, 74, bytDealerId.Length);
                System.Buffer.BlockCopy(bytGroupId, 0, TxnBytes, 90, bytGroupId.Length);
                System.Buffer.BlockCopy(bytDealerCode, 0, TxnBytes, 106, bytDealerCode.Length);
                System.Buffer.BlockCopy(bytPeriodicity, 0, TxnBytes, 112, bytPeriodicity.Length);
                // The client and gateway references each get 26 bytes (114 to 140 and 140 to 166),
                // which bounds GWRmsNo as FundWithdrawal builds it from the dealer id, an
                // underscore and the reference number.
                System.Buffer.BlockCopy(bytClientRMSOrderNo, 0, TxnBytes, 114, bytClientRMSOrderNo.Length);
                System.Buffer.BlockCopy(bytGWRMSOrderNo, 0, TxnBytes, 140, bytGWRMSOrderNo.Length);
                System.Buffer.BlockCopy(bytCash, 0, TxnBytes, 166, bytCash.Length);
                System.Buffer.BlockCopy(bytUtilizedAmt, 0, TxnBytes, 174, bytUtilizedAmt.Length);
                System.Buffer.BlockCopy(bytErrorDescription, 0, TxnBytes, 182, bytErrorDescription.Length);
            }
            else if (strManagerVersion == "9.1.0.5++" || strManagerVersion == "10.0.0.2")
            {
                #region Pre - Generic Structure
                byte[] bytManagerId = System.Text.Encoding.ASCII.GetBytes(ManagerId);
                byte[] bytDurationSeconds = BitConverter.GetBytes(iSeconds);
                byte[] bytMessageCode = BitConverter.GetBytes(Convert.ToInt32(strAllocationMssgCode));
                byte[] bytDealerId = System.Text.Encoding.ASCII.GetBytes(DealerId);
                byte[] bytGroupId = System.Text.Encoding.ASCII.GetBytes(GroupId);
                byte[] bytDealerCode = System.Text.Encoding.ASCII.GetBytes(DealerCode);
                byte[] bytPeriodicity = BitConverter.GetBytes(Convert.ToInt32(Periodicity));
                byte[] bytClientRMSOrderNo = System.Text.Encoding.ASCII.GetBytes(ClientRmsNo);
                byte[] bytGWRMSOrderNo = System.Text.Encoding.ASCII.GetBytes(GWRmsNo);
                byte[] bytCash = BitConverter.GetBytes(Amount);
                byte[] bytUtilizedAmt = BitConverter.GetBytes(UtilizedAmount);
                byte[] bytErrorDescription = System.Text.Encoding.ASCII.GetBytes(strErrMessage);

                TxnBytes = new byte[443];
                System.Buffer.BlockCopy(bytManagerId, 0, TxnBytes, 0, bytManagerId.Length);
                System.Buffer.BlockCopy(bytDurationSeconds, 0, TxnBytes, 50, bytDurationSeconds.Length);
                System.Buffer.BlockCopy(bytMessageCode, 0, TxnBytes, 57, bytMessageCode.Length);
                System.Buffer.BlockCopy(bytDealerId, 0, TxnBytes, 76, bytDealerId.Length);
                System.Buffer.BlockCopy(bytGroupId, 0, TxnBytes, 92, bytGroupId.Length);
                System.Buffer.BlockCopy(bytDealerCode, 0, TxnBytes, 108, bytDealerCode.Length);
                System.Buffer.BlockCopy(bytPeriodicity, 0, TxnBytes, 114, bytPeriodicity.Length);
                System.Buffer.BlockCopy(bytClientRMSOrderNo, 0, TxnBytes, 118, bytClientRMSOrderNo.Length);
                System.Buffer.BlockCopy(bytGWRMSOrderNo, 0, TxnBytes, 144, bytGWRMSOrderNo.Length);
                System.Buffer.BlockCopy(bytCash, 0, TxnBytes, 170, bytCash.Length);
                System.Buffer.BlockCopy(bytUtilizedAmt, 0, TxnBytes, 178, bytUtilizedAmt.Length);
                System.Buffer.BlockCopy(bytErrorDescription, 0, TxnBytes, 186, bytErrorDescription.Length);
                #endregion
            }
            else if (LORVETRO.GenericBL.GenericConfigManager.MANAGER_VERSION_10XPLUS_LIST.ContainsKey(strManagerVersion))
            {
                #region Generic Structure
                // Used for any version present as a key in MANAGER_VERSION_10XPLUS_LIST; because
                // the two explicit string checks run first, a listed version equal to one of them
                // still gets the earlier layout. Periodicity becomes an 8-byte Int64 at 114,
                // moving the references to 122 and 148, the doubles to 174 and 182 and the error
                // text to 190, so the buffer is 447 bytes, four more than the previous layout.
                byte[] bytManagerId = System.Text.Encoding.ASCII.GetBytes(ManagerId);
                byte[] bytDurationSeconds = BitConverter.GetBytes(iSeconds);
                byte[] bytMessageCode = BitConverter.GetBytes(Convert.ToInt32(strAllocationMssgCode));
                byte[] bytDealerId = System.Text.Encoding.ASCII.GetBytes(DealerId);
                byte[] bytGroupId = System.Text.Encoding.ASCII.GetBytes(GroupId);
                byte[] bytDealerCode = System.Text.Encoding.ASCII.GetBytes(DealerCode);
                byte[] bytPeriodicity = BitConverter.GetBytes(Convert.ToInt64(Periodicity));
                byte[] bytClientRMSOrderNo = System.Text.Encoding.ASCII.GetBytes(ClientRmsNo);
                byte[] bytGWRMSOrderNo = System.Text.Encoding.ASCII.GetBytes(GWRmsNo);
                byte[] bytCash = BitConverter.GetBytes(Amount);
                byte[] bytUtilizedAmt = BitConverter.GetBytes(UtilizedAmount);
                byte[] bytErrorDescription = System.Text.Encoding.ASCII.GetBytes(strErrMessage);

                TxnBytes = new byte[447];
                System.Buffer.BlockCopy(bytManagerId, 0, TxnBytes, 0, bytManagerId.Length);
                System.Buffer.BlockCopy(bytDurationSeconds, 0, TxnBytes, 50, bytDurationSeconds.Length);
                System.Buffer.BlockCopy(bytMessageCode, 0, TxnBytes, 57, bytMessageCode.Length);
                System.Buffer.BlockCopy(bytDealerId, 0, TxnBytes, 76, bytDealerId.Length);
                System.Buffer.BlockCopy(bytGroupId, 0, TxnBytes, 92, bytGroupId.Length);
                System.Buffer.BlockCopy(bytDealerCode, 0, TxnBytes, 108, bytDealerCode.Length);
                System.Buffer.BlockCopy(bytPeriodicity, 0, TxnBytes, 114, bytPeriodicity.Length);
                System.Buffer.BlockCopy(bytClientRMSOrderNo, 0, TxnBytes, 122, bytClientRMSOrderNo.Length);
                System.Buffer.BlockCopy(bytGWRMSOrderNo, 0, TxnBytes, 148, bytGWRMSOrderNo.Length);
                System.Buffer.BlockCopy(bytCash, 0, TxnBytes, 174, bytCash.Length);
                System.Buffer.BlockCopy(bytUtilizedAmt, 0, TxnBytes, 182, bytUtilizedAmt.Length);
                System.Buffer.BlockCopy(bytErrorDescription, 0, TxnBytes, 190, bytErrorDescription.Length);
                #endregion
            }
            else
            {
                #region Generic Structure
                // Fallback for every other version string: it keeps the dealer offsets of the
                // oldest layout (74, 90, 106) but writes a 4-byte Int32 periodicity at 112, so the
                // references move to 116 and 142, the doubles to 168 and 176 and the error text to
                // 184, in 441 bytes, two more than 439.
                byte[] bytManagerId = System.Text.Encoding.ASCII.GetBytes(ManagerId);
                byte[] bytDurationSeconds = BitConverter.GetBytes(iSeconds);
                byte[] bytMessageCode = BitConverter.GetBytes(Convert.ToInt32(strAllocationMssgCode));
                byte[] bytDealerId = System.Text.Encoding.ASCII.GetBytes(DealerId);
                byte[] bytGroupId = System.Text.Encoding.ASCII.GetBytes(GroupId);
                byte[] bytDealerCode = System.Text.Encoding.ASCII.GetBytes(DealerCode);
                byte[] bytPeriodicity = BitConverter.GetBytes(Convert.ToInt32(Periodicity));
                byte[] bytClientRMSOrderNo = System.Text.Encoding.ASCII.GetBytes(ClientRmsNo);
                byte[] bytGWRMSOrderNo = System.Text.Encoding.ASCII.GetBytes(GWRmsNo);
                byte[] bytCash = BitConverter.GetBytes(Amount);
                byte[] bytUtilizedAmt = BitConverter.GetBytes(UtilizedAmount);
                byte[] bytErrorDescription = System.Text.Encoding.ASCII.GetBytes(strErrMessage);

                TxnBytes = new byte[441];
                System.Buffer.BlockCopy(bytManagerId, 0, TxnBytes, 0, bytManagerId.Length);
                System.Buffer.BlockCopy(bytDurationSeconds, 0, TxnBytes, 50, bytDurationSeconds.Length);
                System.Buffer.BlockCopy(bytMessageCode, 0, TxnBytes, 57, bytMessageCode.Length);
                System.Buffer.BlockCopy(bytDealerId, 0, TxnBytes, 74, bytDealerId.Length);
                System.Buffer.BlockCopy(bytGroupId, 0, TxnBytes, 90, bytGroupId.Length);
                System.Buffer.BlockCopy(bytDealerCode, 0, TxnBytes, 106, bytDealerCode.Length);
                System.Buffer.BlockCopy(bytPeriodicity, 0, TxnBytes, 112, bytPeriodicity.Length);
                System.Buffer.BlockCopy(bytClientRMSOrderNo, 0, TxnBytes, 116, bytClientRMSOrderNo.Length);
                System.Buffer.BlockCopy(bytGWRMSOrderNo, 0, TxnBytes, 142, bytGWRMSOrderNo.Length);
                System.Buffer.BlockCopy(bytCash, 0, TxnBytes, 168, bytCash.Length);
                System.Buffer.BlockCopy(bytUtilizedAmt, 0, TxnBytes, 176, bytUtilizedAmt.Length);
                System.Buffer.BlockCopy(bytErrorDescription, 0, TxnBytes, 184, bytErrorDescription.Length);
                #endregion
            }
            // Exceptions from any branch, such as a null string or an overflow, are not caught
            // here and propagate to SendDataToOMS.
            return TxnBytes;
        }

        /// <summary>
        /// Sends the fund allocation data to the OMS.
        /// </summary>
        /// <param name="strManagerVersion">Current version of OMS on which the data is to be sent.</param>
        /// <returns>True when successfully send to OMS. False when the process fails</returns>
        public bool SendDataToOMS(string strManagerVersion)
        {
            try
            {
                // The buffer is built before the queue is touched, so a layout failure stops the
                // send without writing anything.
                byte[] bytTxnBufferL = GenerateBytes(strManagerVersion);
                // The queue path is read from the logged-in session user at send time rather than
                // stored on this object, so clones sent later in the same request use the same
                // queue.
                LORVETRO.TradingBL.User objUser = LORVETRO.SessionManager.GetLoggedinUser;
                string strQueueWritePath = objUser.UserInfo.PGMsmqpath;
                MSMQHandler.OrdrEQueuewriter objQueueWriter = new MSMQHandler.OrdrEQueuewriter(strQueueWritePath, MSMQHandler.MessageFormat.Binary, 0);
                // One message is written per call; true only means the write returned without an
                // exception, while confirmation from the other side is what CheckResponse polls
                // for.
                objQueueWriter.WriteMessage(bytTxnBufferL);
                return true;
            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "SendDataToOMS", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns the balance available in Product for the particular client which is used while calculating the amount to be withdrawn from the product
        /// </summary>
        /// <param name="strOdinConnection">Database Connection of Odin</param>
        /// <param name="iProductCode">Code of product which user selected</param>
        /// <returns>amount available in the product for failover management as double</returns>
        public double ProductBalance(string strOdinConnection, string strUserId, int iProductCode)
        {
            try
            {
                // Product code 0 sends the flag 'A' and any other code sends 'S', for example code
                // 0 and user u1 give "Exec stp_PGGetAvailableBalance 0,'u1', 'A'".
                double dblBalance = 0;
                GenericDBManipulation.DataFetcher objDataFetcher = new GenericDBManipulation.DataFetcher(strOdinConnection);
                DataTable dtbl = new DataTable();

                if (iProductCode == 0)
                {
                    strQuery = "Exec stp_PGGetAvailableBalance " + iProductCode + ",'" + SqlText(strUserId) + "', 'A'";
                }
                else
                {
                    strQuery = "Exec stp_PGGetAvailableBalance " + iProductCode + ",'" + SqlText(strUserId) + "', 'S'";
                }
                dtbl = objDataFetcher.ExecuteTable(strQuery, ref intRetVal, ref strErrMsg);
                // The connection is closed before the table is read, which works because
                // ExecuteTable has already returned the rows in a DataTable.
                objDataFetcher.CloseConnection();
                if (intRetVal == 0)
                {
                    // Only the nAmount column of the first row is used, converted through its
                    // string form; an empty table throws here and the catch turns it into -1.
                    dblBalance = Convert.ToDouble(dtbl.Rows[0]["nAmount"].ToString());
                }
                else
                {
                    LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "ProductBalance", strErrMsg);
                    // -1 is the failure value for both a nonzero return code and an exception, so
                    // callers must treat a negative result as no balance read.
                    dblBalance = -1;
                }
                return dblBalance;
            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "ProductBalance", ex.ToString());
                return -1;
            }
        }

        /// <summary>
        /// Same as the three-argument overload, with the group id appended as a fourth argument
        /// after the 'A' or 'S' flag, and with the same -1 results on failure.
        /// </summary>
        public double ProductBalance(string strOdinConnection, string strUserId, int iProductCode, string strGroupId)
        {
            try
            {
                double dblBalance = 0;
                GenericDBManipulation.DataFetcher objDataFetcher = new GenericDBManipulation.DataFetcher(strOdinConnection);
                DataTable dtbl = new DataTable();

                if (iProductCode == 0)
                {
                    strQuery = "Exec stp_PGGetAvailableBalance " + iProductCode + ", '" + SqlText(strUserId) + "', ";
                    strQuery = strQuery+ "'A', '" + SqlText(strGroupId) + "'";
                }
                else
                {
                    strQuery = "Exec stp_PGGetAvailableBalance " + iProductCode + ", '" + SqlText(strUserId) + "', ";
                    strQuery = strQuery+ "'S', '" + SqlText(strGroupId) + "'";
                }
                dtbl = objDataFetcher.ExecuteTable(strQuery, ref intRetVal, ref strErrMsg);
                objDataFetcher.CloseConnection();
                if (intRetVal == 0)
                {
                    dblBalance = Convert.ToDouble(dtbl.Rows[0]["nAmount"].ToString());
                }
                else
                {
                    LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "ProductBalance", strErrMsg);
                    dblBalance = -1;
                }
                return dblBalance;
            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "ProductBalance", ex.ToString());
                return -1;
            }
        }

        /// <summary>
        /// Records a withdrawal inside transactions on the Odin and PG databases; for product code
        /// 1 it also fills this object's properties and queues one message after both commits, for
        /// other codes it runs the withdrawal insert and stp_PGMoveFunds. It returns "Y" on success
        /// and "N" on any failure, with the transactions rolled back when the failure happens
        /// before commit.
        /// </summary>
        public string FundWithdrawal(string strTxnRefNo, string strManagerIp, string strOdinConnection, string strPGConnection, string strWAConnection, string strUserId, string strGroupId, string strFromProductCode, string strToProductCode, double dblAmount, bool bOdinUser, string strManagerVersion)
        {
            string strResult = "";
            string strQuery;
            int intRetVal = 0;
            string strErrMsg = "";

            try
            {
                SqlConnection objSqlConOdin = new SqlConnection();
                SqlCommand objSqlCmdOdin = new SqlCommand();
                SqlTransaction objSQLTransOdin;

                string[] strArr = null;
                // When the first element returned by SharedConnStrModifier is not empty, the
                // connection is opened with the second element and then switched to the database
                // named by the first; otherwise the original string is used unchanged.
                strArr = GenericDBManipulation.DataFetcher.SharedConnStrModifier(strOdinConnection);
                if (strArr[0] != "") //Will be empty in case of /p switch.
                {
                    objSqlConOdin.ConnectionString = strArr[1];
                    objSqlConOdin.Open();
                    objSqlConOdin.ChangeDatabase(strArr[0]);
                }
                else
                {
                    objSqlConOdin.ConnectionString = strOdinConnection;
                    objSqlConOdin.Open();
                }
                // Each transaction is begun right after its connection opens and bound to that
                // connection's command, so every later ExecuteNonQuery on that command joins it; a
                // CommandTimeout of 0 means no time limit.
                objSQLTransOdin = objSqlConOdin.BeginTransaction();
                objSqlCmdOdin.Connection = objSqlConOdin;
                objSqlCmdOdin.CommandTimeout = 0;
                objSqlCmdOdin.Transaction = objSQLTransOdin;

                SqlConnection objSqlConPG = new SqlConnection();
                SqlCommand objSqlCmdPG = new SqlCommand();
                SqlTransaction objSQLTransPG;
                strArr = null;
                strArr = GenericDBManipulation.DataFetcher.SharedConnStrModifier(strPGConnection);
                if (strArr[0] != "") //Will be empty in case of /p switch.
                {
                    objSqlConPG.ConnectionString = strArr[1];
                    objSqlConPG.Open();
                    objSqlConPG.ChangeDatabase(strArr[0]);
                }
                else
                {
                    objSqlConPG.ConnectionString = strPGConnection;
                    objSqlConPG.Open();
                }
                objSQLTransPG = objSqlConPG.BeginTransaction();
                objSqlCmdPG.Connection = objSqlConPG;
                objSqlCmdPG.CommandTimeout = 0;
                objSqlCmdPG.Transaction = objSQLTransPG;

                // Scales the amount once, for example 250.75 becomes 25075; this scaled value goes
                // into both procedures and, on the product 1 path, into Amount for the queued
                // message.
                dblAmount = dblAmount * 100;//Convert to DB unit.
                try
                {
                    // Product code 1 is the only path that sends a message to the queue; all other
                    // codes only touch the databases.
                    if (strFromProductCode == "1")
                    {
                        LORVETRO.PG.LogWriter.WriteLog("ProcessSendData.aspx", "Page_Load", "Step 9: " + strManagerIp, "PG");
                        string strQuery1 = "Exec stp_GetManagerDealerID '" + SqlText(strManagerIp) + "' ";
                        GenericDBManipulation.DataFetcher objDataFetcher = new GenericDBManipulation.DataFetcher(strWAConnection);
                        // The manager dealer id is read with its own DataFetcher on the WA
                        // connection, outside both transactions; a null result makes ToString
                        // throw, which rolls back and returns "N".
                        object objManagerDealerId = objDataFetcher.ExecuteScalar(strQuery1, ref intRetVal, ref strErrMsg);
                        string strManagerDealerId = objManagerDealerId.ToString();
                        int intFromProductCode = Convert.ToInt32(strFromProductCode);
                        int intToProductCode = Convert.ToInt32(strToProductCode);
                        double dblConvertedAmount = dblAmount;

                        // The properties are filled before the inserts so that the message built
                        // later matches the stored request; DealerCode and ErrMessage are set to
                        // "" because GenerateBytes cannot encode null.
                        DealerId = strUserId;
                        GroupId = strGroupId;
                        ClientRmsNo = strTxnRefNo.Trim();
                        GWRmsNo = strManagerDealerId + "_" + strTxnRefNo;
                        Amount = dblConvertedAmount;
                        UtilizedAmount = 0;
                        // Periodicity here is the combined value for all exchanges of this user
                        // under the given manager version, converted to long and later narrowed by
                        // the layout.
                        Periodicity = Convert.ToInt64(LORVETRO.iNetNet.CommonMethods.GetAllExchangeCombinedPeriodicity(strUserId, strManagerVersion));
                        ManagerId = strManagerIp.Trim();
                        DealerCode = "";
                        ErrMessage = "";
                        // The same query text is run on both databases, so the two request rows
                        // carry identical values.
                        strQuery = "Exec stp_PGInsertFundWithdrawalRequest " + intFromProductCode + ", " + intToProductCode + ", ";
                        strQuery = strQuery + "'" + SqlText(strUserId) + "', " + dblAmount + ", '" + SqlText(strTxnRefNo) + "', ";
                        strQuery = strQuery + "'" + SqlText(strUserId) + "', '" + SqlText(strGroupId) + "'";
                        LORVETRO.PG.LogWriter.WriteLog("ProcessSendData.aspx", "Page_Load", "Step 11: Amount - "+dblAmount.ToString(), "PG");
                        objSqlCmdPG.CommandText = strQuery;
                        objSqlCmdPG.ExecuteNonQuery();
                        // On this path the Odin insert runs whether or not bOdinUser is set.
                        objSqlCmdOdin.CommandText = strQuery;
                        objSqlCmdOdin.ExecuteNonQuery();
                        // Odin commits before PG, and the message is sent only after both commits,
                        // so an "N" from the send that follows leaves both request rows in place.
                        objSQLTransOdin.Commit();
                        objSQLTransPG.Commit();
                        LORVETRO.PG.LogWriter.WriteLog("ProcessSendData.aspx", "Page_Load", "Step 12: Before sending data to OMS", "PG");
                        // The assignment inside the return sets strResult before the finally block
                        // runs, so its log line shows "N"; on success "Y" is assigned only after
                        // the finally block, so that log line shows an empty result.
                        if (!SendDataToOMS(strManagerVersion))
                            return strResult = "N";
                        LORVETRO.PG.LogWriter.WriteLog("ProcessSendData.aspx", "Page_Load", "Step 13: After sending data to OMS", "PG");
                    }
                    else
                    {
                        //other products
                        string strProductType = "";
                        // The product type is used only in the log line; codes other than 2, 3, 7
                        // and 8 log an empty type.
                        if (strFromProductCode == "2" || strFromProductCode == "8")
                        {
                            strProductType = "MF";
                        }
                        else if (strFromProductCode == "3" || strFromProductCode == "7")
                        {
                            strProductType = "IPO";
                        }
                        LORVETRO.PG.LogWriter.WriteLog("ProcessSendData.aspx", "Page_Load", "Step 12: Other Product - " + strProductType, "PG");

                        // int.Parse throws a FormatException for non-numeric product codes, which
                        // rolls back both transactions and returns "N".
                        strQuery = "Exec stp_PGInsertFundWithdrawalRequest " + int.Parse(strFromProductCode) + ", " + int.Parse(strToProductCode) + ", ";
                        strQuery = strQuery + "'" + SqlText(strUserId.Trim()) + "', " + dblAmount + ", '" + SqlText(strTxnRefNo) + "', ";
                        strQuery = strQuery + "'" + SqlText(strUserId) + "', '" + SqlText(strGroupId) + "'";

                        //Insert in PG DB.
                        objSqlCmdPG.CommandType = CommandType.Text;
                        objSqlCmdPG.CommandText = strQuery;
                        objSqlCmdPG.ExecuteNonQuery();

                        //Insert in Client OdinDB if user is OdinUser
                        if (bOdinUser)
                        {
                            objSqlCmdOdin.CommandText = strQuery;
                            objSqlCmdOdin.ExecuteNonQuery();
                        }

                        // The fund move runs in the same transactions as the request insert, so
                        // both rows commit together or are rolled back together.
                        strQuery = "Exec stp_PGMoveFunds " + int.Parse(strFromProductCode) + ", " + int.Parse(strToProductCode) + ", ";
                        strQuery = strQuery + "'" + SqlText(strUserId.Trim()) + "', " + dblAmount + ", '" + SqlText(strTxnRefNo) + "', ";
                        strQuery = strQuery + "'FA', '" + SqlText(strUserId.Trim()) + "', '" + SqlText(strGroupId) + "'";

                        //Insert in PG DB.
                        objSqlCmdPG.CommandText = strQuery;
                        objSqlCmdPG.ExecuteNonQuery();

                        //Insert in Client OdinDB if user is OdinUser
                        if (bOdinUser)
                        {
                            objSqlCmdOdin.CommandText = strQuery;
                            objSqlCmdOdin.ExecuteNonQuery();
                            // Odin commits only for Odin users; otherwise its transaction stays
                            // open and closing the connection in the finally block discards it,
                            // which is harmless because nothing was written to it on this path.
                            objSQLTransOdin.Commit();
                        }
                        objSQLTransPG.Commit();
                    }
                }
                catch (Exception ex)
                {
                    LORVETRO.PG.LogWriter.WriteLog("ProcessSendData.aspx", "Page_Load", "Step 13: Error - " + ex.ToString(), "PG");
                    LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "FundWithdrawal", ex.ToString());
                    // Both transactions are rolled back so neither database keeps a partial
                    // request.
                    objSQLTransOdin.Rollback();
                    objSQLTransPG.Rollback();
                    return strResult = "N";
                }
                finally
                {
                    // Runs on every exit from the inner try, including the early returns, so both
                    // commands and connections are always disposed.
                    objSqlCmdOdin.Dispose();
                    if (objSqlConOdin.State != ConnectionState.Closed)   //If not Closed
                        objSqlConOdin.Close();
                    objSqlConOdin.Dispose();

                    objSqlCmdPG.Dispose();
                    if (objSqlConPG.State != ConnectionState.Closed) //If not Closed
                        objSqlConPG.Close();
                    objSqlConPG.Dispose();
                    LORVETRO.PG.LogWriter.WriteLog("ProcessSendData.aspx", "Page_Load", "Step 14: Finally", "PG");
                    LORVETRO.PG.LogWriter.WriteLog("ProcessSendData.aspx", "Page_Load", "Step 15: Finally - "+strResult, "PG");
                }
                return strResult = "Y";
            }
            catch (Exception ex)
            {
                // Catches failures from opening the connections or beginning the transactions,
                // which happen before the inner try and so need no rollback.
                LORVETRO.PG.LogWriter.WriteLog("ProcessSendData.aspx", "Page_Load", "Step 16: " + ex.ToString(), "PG");
                LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "FundWithdrawal", ex.ToString());
                return strResult = "N";
            }
        }

        /// <summary>
        /// Like the twelve-argument overload, but on the product 1 path it reads the periodicities
        /// mapped to intProductId and the manager version and creates one record per periodicity.
        /// Depending on DISALLOW_WITHDRAWAL_FROM_ODIN each record is either queued after commit or
        /// stored as an on-hold allocation request instead of being sent.
        /// </summary>
        public string FundWithdrawal(string strTxnRefNo, string strManagerIp, string strOdinConnection, string strPGConnection, string strWAConnection, string strUserId, string strGroupId, string strFromProductCode, string strToProductCode, double dblAmount, bool bOdinUser, string strManagerVersion, int intProductId)
        {
            string strResult = "";
            string strQuery;
            int intRetVal = 0;
            string strErrMsg = "";

            try
            {
                SqlConnection objSqlConOdin = new SqlConnection();
                SqlCommand objSqlCmdOdin = new SqlCommand();
                SqlTransaction objSQLTransOdin;

                string[] strArr = null;
                strArr = GenericDBManipulation.DataFetcher.SharedConnStrModifier(strOdinConnection);
                if (strArr[0] != "") //Will be empty in case of /p switch.
                {
                    objSqlConOdin.ConnectionString = strArr[1];
                    objSqlConOdin.Open();
                    objSqlConOdin.ChangeDatabase(strArr[0]);
                }
                else
                {
                    objSqlConOdin.ConnectionString = strOdinConnection;
                    objSqlConOdin.Open();
                }
                objSQLTransOdin = objSqlConOdin.BeginTransaction();
                objSqlCmdOdin.Connection = objSqlConOdin;
                objSqlCmdOdin.CommandTimeout = 0;
                objSqlCmdOdin.Transaction = objSQLTransOdin;

                SqlConnection objSqlConPG = new SqlConnection();
                SqlCommand objSqlCmdPG = new SqlCommand();
                SqlTransaction objSQLTransPG;
                strArr = null;
                strArr = GenericDBManipulation.DataFetcher.SharedConnStrModifier(strPGConnection);
                if (strArr[0] != "") //Will be empty in case of /p switch.
                {
                    objSqlConPG.ConnectionString = strArr[1];
                    objSqlConPG.Open();
                    objSqlConPG.ChangeDatabase(strArr[0]);
                }
                else
                {
                    objSqlConPG.ConnectionString = strPGConnection;
                    objSqlConPG.Open();
                }
                objSQLTransPG = objSqlConPG.BeginTransaction();
                objSqlCmdPG.Connection = objSqlConPG;
                objSqlCmdPG.CommandTimeout = 0;
                objSqlCmdPG.Transaction = objSQLTransPG;

                dblAmount = dblAmount * 100;//Convert to DB unit.
                try
                {
                    // The periodicities are read through the configured PG_CONN_STRING, not
                    // strPGConnection, and outside both transactions, so this read is not rolled
                    // back or affected by them.
                    GenericDBManipulation.DataFetcher objDataFetcher = new GenericDBManipulation.DataFetcher(LORVETRO.GenericBL.GenericConfigManager.PG_CONN_STRING);
                    List<clsPGFundAllocation> lstToOMS = new List<clsPGFundAllocation>();

                    strQuery = "Exec stp_GetMappedPeriodicity " + intProductId + " , '" + SqlText(strManagerVersion) + "'";
                    DataSet dsPeriodicity = objDataFetcher.ExecuteDataSet(strQuery, ref intRetVal, ref strErrMsg);

                    if (strFromProductCode == "1")
                    {
                        // A null dataset returns "N" before any commit; the finally block then
                        // closes both connections, which discards the open transactions.
                        if (dsPeriodicity != null)
                        {
                            string strQuery1 = "Exec stp_GetManagerDealerID '" + SqlText(strManagerIp) + "' ";
                            GenericDBManipulation.DataFetcher objDataFetcher1 = new GenericDBManipulation.DataFetcher(strWAConnection);
                            object objManagerDealerId = objDataFetcher1.ExecuteScalar(strQuery1, ref intRetVal, ref strErrMsg);
                            string strManagerDealerId = objManagerDealerId.ToString();

                            // One pass per periodicity row; with zero rows nothing is inserted or
                            // sent, both transactions commit empty and the method returns "Y".
                            for (int intIndex = 0; intIndex < dsPeriodicity.Tables[0].Rows.Count; intIndex++)
                            {
                                LORVETRO.PG.LogWriter.WriteLog("ProcessSendData.aspx", "Page_Load", "Step 9: " + strManagerIp, "PG");
                                // On this path both product codes passed to the procedures come
                                // from intProductId rather than from the string arguments.
                                int intFromProductCode = intProductId;
                                int intToProductCode = intProductId;
                                double dblConvertedAmount = dblAmount;

                                DealerId = strUserId;
                                GroupId = strGroupId;
                                ClientRmsNo = strTxnRefNo;
                                // The row index makes each gateway reference distinct, for example
                                // dealer id D7 and reference R55 give D7_R55_0 for the first
                                // periodicity and D7_R55_1 for the second.
                                GWRmsNo = strManagerDealerId + "_" + strTxnRefNo + "_" + intIndex.ToString();
                                // Every periodicity record carries the full scaled amount rather
                                // than a share of it.
                                Amount = dblConvertedAmount;
                                UtilizedAmount = 0;
                                // The periodicity comes from the nPGPeriodicityId column of the
                                // current row; text that does not parse as a long throws, which
                                // rolls back both transactions and returns "N".
                                Periodicity = Convert.ToInt64(dsPeriodicity.Tables[0].Rows[intIndex]["nPGPeriodicityId"].ToString());
                                ManagerId = strManagerIp;
                                DealerCode = "";
                                ErrMessage = "";

                                string sLogMsg = "DealerId-" + DealerId + " :: GroupId-" + GroupId + " :: ";
                                sLogMsg += "ClientRmsNo-" + ClientRmsNo + " :: GWRmsNo-" + GWRmsNo + " :: ";
                                sLogMsg += "Amount-" + Amount.ToString() + " :: UtilizedAmount-0 :: Periodicity-" + Periodicity + " :: ";
                                sLogMsg += "ManagerId-" + ManagerId + " :: DealerCode- :: ErrMessage- ";

                                LORVETRO.LogWriter.WriteLog("FundAllocation.aspx", "Fund Withdrawal Message", sLogMsg, "PG");

                                // Only the first row inserts the withdrawal request, so one
                                // request exists per reference however many periodicities there
                                // are; the appended argument is 1 when
                                // DISALLOW_WITHDRAWAL_FROM_ODIN is null or "OFF" and 0 otherwise.
                                if (intIndex == 0)
                                {
                                    strQuery = "Exec stp_PGInsertFundWithdrawalRequest " + intFromProductCode + ", " + intToProductCode + ", ";
                                    strQuery = strQuery + "'" + SqlText(strUserId) + "', " + dblConvertedAmount + ", '" + SqlText(strTxnRefNo) + "', ";
                                    strQuery = strQuery + "'" + SqlText(strUserId) + "', '" + SqlText(strGroupId) + "'";

                                    //code for Put FA on Hold profile
                                    //if FA onHold config is setted
                                    if (LORVETRO.GenericBL.ConfigManager.DISALLOW_WITHDRAWAL_FROM_ODIN == null || LORVETRO.GenericBL.ConfigManager.DISALLOW_WITHDRAWAL_FROM_ODIN == "OFF")
                                    {
                                        strQuery = strQuery + ", 1";
                                    }
                                    else
                                    {
                                        strQuery = strQuery + ", 0";
                                    }

                                    objSqlCmdPG.CommandText = strQuery;
                                    objSqlCmdPG.ExecuteNonQuery();

                                    //Insert in Client OdinDB if user is OdinUser
                                    if (bOdinUser)
                                    {
                                        objSqlCmdOdin.CommandText = strQuery;
                                        objSqlCmdOdin.ExecuteNonQuery();
                                    }
                                }

                                //if FA OnHold Config is ON store the fund allocation request instead of sending it to OMS
                                //(else it is sent once the request is committed)
                                if (LORVETRO.GenericBL.ConfigManager.DISALLOW_WITHDRAWAL_FROM_ODIN == null || LORVETRO.GenericBL.ConfigManager.DISALLOW_WITHDRAWAL_FROM_ODIN == "OFF")
                                {
                                    // A shallow copy is taken because the next row overwrites this
                                    // object's properties; all fields are strings or numbers, so
                                    // the copy holds an independent snapshot of the record.
                                    lstToOMS.Add((clsPGFundAllocation)MemberwiseClone());
                                }
                                else
                                {
                                    // In the on-hold case each periodicity is stored as an
                                    // allocation request carrying the periodicity and a trailing
                                    // 0, and nothing is added to the send list.
                                    strQuery = "Exec stp_PGInsertFundAllocationRequest " + intFromProductCode + ", '" + SqlText(strUserId) + "', ";
                                    strQuery = strQuery + dblConvertedAmount + ", '" + SqlText(strTxnRefNo) + "', 'FA', ";
                                    strQuery = strQuery + "'" + SqlText(strUserId) + "', '" + SqlText(strGroupId) + "', " + Periodicity + ", 0";

                                    objSqlCmdPG.CommandText = strQuery;
                                    objSqlCmdPG.ExecuteNonQuery();

                                    if (bOdinUser)
                                    {
                                        objSqlCmdOdin.CommandText = strQuery;
                                        objSqlCmdOdin.ExecuteNonQuery();
                                    }
                                }
                            }
                        }
                        else
                            return strResult = "N";     //the periodicities could not be read
                        // The Odin transaction commits only for Odin users, as only they had rows
                        // written to it; the uncommitted transaction is otherwise discarded when
                        // the connection closes.
                        if (bOdinUser)
                            objSQLTransOdin.Commit();

                        objSQLTransPG.Commit();

                        // The snapshots are sent only after both commits and in row order; the
                        // first failed send returns "N", leaving earlier messages already queued,
                        // later ones unsent and the committed rows in place.
                        foreach (clsPGFundAllocation objAllocation in lstToOMS)
                            if (!objAllocation.SendDataToOMS(strManagerVersion))
                                return strResult = "N";
                    }
                    else
                    {
                        //other products
                        string strProductType = "";
                        if (strFromProductCode == "2" || strFromProductCode == "8")
                        {
                            strProductType = "MF";
                        }
                        else if (strFromProductCode == "3" || strFromProductCode == "7")
                        {
                            strProductType = "IPO";
                        }
                        LORVETRO.PG.LogWriter.WriteLog("ProcessSendData.aspx", "Page_Load", "Step 12: Other Product - " + strProductType, "PG");

                        // The non-product-1 path matches the twelve-argument overload: the request
                        // insert and stp_PGMoveFunds both use the scaled amount and the parsed
                        // product codes.
                        strQuery = "Exec stp_PGInsertFundWithdrawalRequest " + int.Parse(strFromProductCode) + ", " + int.Parse(strToProductCode) + ", ";
                        strQuery = strQuery + "'" + SqlText(strUserId.Trim()) + "', " + dblAmount + ", '" + SqlText(strTxnRefNo) + "', ";
                        strQuery = strQuery + "'" + SqlText(strUserId) + "', '" + SqlText(strGroupId) + "'";

                        //Insert in PG DB.
                        objSqlCmdPG.CommandType = CommandType.Text;
                        objSqlCmdPG.CommandText = strQuery;
                        objSqlCmdPG.ExecuteNonQuery();

                        //Insert in Client OdinDB if user is OdinUser
                        if (bOdinUser)
                        {
                            objSqlCmdOdin.CommandText = strQuery;
                            objSqlCmdOdin.ExecuteNonQuery();
                        }

                        strQuery = "Exec stp_PGMoveFunds " + int.Parse(strFromProductCode) + ", " + int.Parse(strToProductCode) + ", ";
                        strQuery = strQuery + "'" + SqlText(strUserId.Trim()) + "', " + dblAmount + ", '" + SqlText(strTxnRefNo) + "', ";
                        strQuery = strQuery + "'FA', '" + SqlText(strUserId.Trim()) + "', '" + SqlText(strGroupId) + "'";

                        //Insert in PG DB.
                        objSqlCmdPG.CommandText = strQuery;
                        objSqlCmdPG.ExecuteNonQuery();

                        //Insert in Client OdinDB if user is OdinUser
                        if (bOdinUser)
                        {
                            objSqlCmdOdin.CommandText = strQuery;
                            objSqlCmdOdin.ExecuteNonQuery();
                            // As in the other overload, Odin commits only for Odin users, and PG
                            // always commits afterwards.
                            objSQLTransOdin.Commit();
                        }
                        objSQLTransPG.Commit();
                    }
                }
                catch (Exception ex)
                {
                    LORVETRO.PG.LogWriter.WriteLog("ProcessSendData.aspx", "Page_Load", "Step 13: Error - " + ex.ToString(), "PG");
                    LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "FundWithdrawal", ex.ToString());                
                    // Both transactions are rolled back so that no periodicity row or request from
                    // this call remains.
                    objSQLTransOdin.Rollback();
                    objSQLTransPG.Rollback();         
                    return strResult = "N";
                }
                finally
                {
                    objSqlCmdOdin.Dispose();
                    if (objSqlConOdin.State != ConnectionState.Closed)   //If not Closed
                        objSqlConOdin.Close();
                    objSqlConOdin.Dispose();

                    objSqlCmdPG.Dispose();
                    if (objSqlConPG.State != ConnectionState.Closed) //If not Closed
                        objSqlConPG.Close();
                    objSqlConPG.Dispose();
                    LORVETRO.PG.LogWriter.WriteLog("ProcessSendData.aspx", "Page_Load", "Step 14: Finally", "PG");
                    LORVETRO.PG.LogWriter.WriteLog("ProcessSendData.aspx", "Page_Load", "Step 15: Finally - " + strResult, "PG");
                }
                return strResult = "Y";
            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog("ProcessSendData.aspx", "Page_Load", "Step 16: " + ex.ToString(), "PG");
                LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "FundWithdrawal", ex.ToString());
                return strResult = "N";
            }
        }

        /// <summary>
        /// Polls the database until the OMS confirms the transaction and records an OMS error when it is not confirmed.
        /// </summary>
        /// <param name="sTranReqID">Transaction request id</param>
        /// <param name="strOdinConnection">Database Connection of Odin</param>
        /// <param name="strPGConnection">Database Connection String of PG</param>
        /// <returns>Y when confirmed, N when not confirmed, E on database error</returns>
        public string CheckResponse(string sTranReqID, string strOdinConnection, string strPGConnection)
        {
            try
            {
                // The number of polls comes from configuration; with 0 polls the loop never runs,
                // the result stays "" and no error row is inserted.
                int iFALoops = Convert.ToInt32(LORVETRO.GenericBL.PGConfigManager.PG_FALOOPS_COUNTER);
                string strResult = "";
                int intCnt = 0;
                GenericDBManipulation.DataFetcher objDataFetcher = new GenericDBManipulation.DataFetcher(strOdinConnection);
                LORVETRO.PG.LogWriter.WriteLog("ProcessSendData.aspx", "Page_Load", "Step 18 - Transaction ID - " + sTranReqID, "PG");
                for (intCnt = 0; intCnt < iFALoops; intCnt++)
                {
                    //Sleep.
                    string strQuery = "";
                    int intRetVal = 0;
                    string strErrMsg = "";
                    // Each poll waits half a second before querying, so with 10 polls an
                    // unconfirmed reference takes at least 5 seconds before "N" is returned.
                    Thread.Sleep(500);        //wait 0.5 second
                    strQuery = "Exec stp_GetPGTransactionId  '" + SqlText(sTranReqID.Trim()) + "' ";
                    object objResult = objDataFetcher.ExecuteScalar(strQuery, ref intRetVal, ref strErrMsg);
                    string strValue = "";
                    // The connection is closed after every poll and the same DataFetcher is reused
                    // on the next one.
                    objDataFetcher.CloseConnection();
                    LORVETRO.PG.LogWriter.WriteLog("ProcessSendData.aspx", "Page_Load", "Step 19 - Check Transaction Error - " + strErrMsg, "PG");
                    // With a zero return code, a value of "1" ends the loop with "Y" and anything
                    // else sets "N" and keeps polling; a null value makes ToString throw, which
                    // goes to the outer catch and returns "N" without an error row.
                    if (intRetVal == 0)
                    {
                        strValue = objResult.ToString();
                        if (strValue.Trim() == "1")
                        {
                            strResult = "Y";
                            break;
                        }
                        else
                        {
                            strResult = "N";
                        }
                    }
                    else
                    {
                        // A database error stops polling at once with "E", and no error row is
                        // written for it.
                        strResult = "E";
                        break;
                    }
                }

                //INSERT Data into PGOMSError

                try
                {
                    // Only a final "N", meaning every poll ran without confirmation, records the
                    // reference through stp_InsertPGOMSError, and this insert uses the PG
                    // connection while polling used the Odin connection.
                    if (strResult.Trim() == "N")
                    {
                        int intRetVal1 = 0;
                        string strQuery1 = string.Empty;
                        string strErrMsg = string.Empty;
                        strQuery1 = "Exec stp_InsertPGOMSError '" + SqlText(sTranReqID.Trim()) + "' ";

                        GenericDBManipulation.DataFetcher objDataFetcher1 = new GenericDBManipulation.DataFetcher(strPGConnection);
                        objDataFetcher1.ExecuteQuery(strQuery1, ref intRetVal1, ref strErrMsg);
                        objDataFetcher1.CloseConnection();
                    }
                }
                catch (Exception ex1)
                {
                    // A failure to record the error is only logged, and the method still returns
                    // the polling result.
                    LORVETRO.PG.LogWriter.WriteLog("RMSComp", "CheckResponse", ex1.ToString());
                }

                return strResult;
            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog("ProcessSendData.aspx", "Page_Load", "Step 20 - Check Transaction Error - " + ex.ToString(), "PG");
                LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "CheckResponse", ex.ToString().Trim());
                // Any exception in polling is reported as "N", the same value as a timeout.
                return "N";
            }
        }

        /// <summary>
        /// Returns a DataTable which contains a list of ProductPrioritization as per priority setted by client
        /// </summary>
        /// <param name="strPGConnection">Database Connection String of PG</param>
        /// <param name="strUserId">UserId of User</param>
        /// <param name="strFlag">Filter for addition screen</param>
        /// <returns>DataTable</returns>
        public DataTable PGPrioritySettings(string strPGConnection, string strUserId, string strFlag)
        {
            // Created before the try so that even an exception leaves the caller with an empty
            // table rather than null.
            DataTable dtblPGPriority = new DataTable();
            
            try
            {
                GenericDBManipulation.DataFetcher objDataFetcher = new GenericDBManipulation.DataFetcher(strPGConnection);
                
                // The flag "Y" is not passed to the procedure, so the call has only the user id;
                // any other flag value is passed as a second argument.
                if (strFlag == "Y")
                {
                    strQuery = "Exec stp_GetPGPrioritySettings '" + SqlText(strUserId)+ "'";
                }
                else
                {
                    strQuery = "Exec stp_GetPGPrioritySettings '" + SqlText(strUserId) + "', '" + SqlText(strFlag) + "'";
                }
                try
                {
                    dtblPGPriority = objDataFetcher.ExecuteTable(strQuery, ref intRetVal, ref strErrMsg);
                    // A nonzero return code is only logged; the table returned is whatever
                    // ExecuteTable produced.
                    if (intRetVal != 0)
                    {
                        LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "PGPrioritySettings", strErrMsg);
                    }
                }
                finally
                {
                    // The connection is closed only when it is still open, whether or not the
                    // query threw.
                    if (objDataFetcher != null && objDataFetcher.IsConnected)
                    {
                        objDataFetcher.CloseConnection();
                    }
                }
                return dtblPGPriority;
            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "PGPrioritySettings", ex.ToString());
                return dtblPGPriority;
            }
        }

        /// <summary>
        /// Returns a DataTable which contains a list of ProductPrioritization as per priority setted by client
        /// </summary>
        /// <param name="strPGConnection">Database Connection String of PG</param>
        /// <param name="strUserId">UserId of User</param>
        /// <param name="strFlag">Filter for addition screen</param>
        /// <returns>DataTable</returns>
        public DataTable PGPrioritySettings(string strPGConnection, string strUserId, string strFlag, string strGroupId)
        {
            DataTable dtblPGPriority = new DataTable();

            try
            {
                GenericDBManipulation.DataFetcher objDataFetcher = new GenericDBManipulation.DataFetcher(strPGConnection);
                // This overload always passes the flag, including "Y", together with the group id
                // as a third argument.
                strQuery = "Exec stp_GetPGPrioritySettings '" + SqlText(strUserId) + "', '" + SqlText(strFlag) + "', '" + SqlText(strGroupId) + "'";
                try
                {
                    dtblPGPriority = objDataFetcher.ExecuteTable(strQuery, ref intRetVal, ref strErrMsg);
                    if (intRetVal != 0)
                    {
                        LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "PGPrioritySettings", strErrMsg);
                    }
                }
                finally
                {
                    if (objDataFetcher != null && objDataFetcher.IsConnected)
                    {
                        objDataFetcher.CloseConnection();
                    }
                }
                return dtblPGPriority;
            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "PGPrioritySettings", ex.ToString());
                return dtblPGPriority;
            }
        }


        /// <summary>
        /// Returns the sStatus value of the first row that stp_GetManagerStatus gives for the
        /// manager address, or "-1" when the procedure reports an error, returns no rows or
        /// anything throws.
        /// </summary>
        public string GetManagerStatus(string strPGConnection, string strManagerIp)
        {
            try
            {
                LORVETRO.LogWriter.WriteLog("clsPGFundAllocation.cs", " GetManagerStatus ", " ManagerIp:" + strManagerIp, "PG");
                GenericDBManipulation.DataFetcher objDataFetcher = new GenericDBManipulation.DataFetcher(strPGConnection);
                DataTable dtblManagerStatus = new DataTable();
                strQuery = "Exec stp_GetManagerStatus '" + SqlText(strManagerIp) + "'";
                dtblManagerStatus = objDataFetcher.ExecuteTable(strQuery, ref intRetVal, ref strErrMsg);
                objDataFetcher.CloseConnection();
                if (intRetVal == 0)
                {
                    LORVETRO.LogWriter.WriteLog("clsPGFundAllocation.cs", " GetManagerStatus ", " Status: " + dtblManagerStatus.Rows[0]["sStatus"].ToString(), "PG");
                    // The status is read from the first row only; an empty table throws here and
                    // the catch returns "-1".
                    return dtblManagerStatus.Rows[0]["sStatus"].ToString();
                }
                else
                {
                    LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "GetManagerStatus ", " Status: " + strErrMsg);
                    return "-1";
                }

            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "GetManagerStatus", ex.ToString());
                return "-1";
            }
        }

        /// <summary>
        /// Returns a unique reference number generated by the PG database.
        /// </summary>
        /// <param name="strPGConnection">Database Connection String of PG</param>
        /// <returns>Unique reference number, empty when it could not be generated</returns>
        public string UniqueRefrenceNo(string strPGConnection)
        {
            try
            {
                GenericDBManipulation.DataFetcher objDataFetcher = new GenericDBManipulation.DataFetcher(strPGConnection);
                
                // The argument '12' is passed through as fixed text to the procedure.
                strQuery = "Exec stp_GetUniqueID '12'";
                object objReturnValue = "";
                try
                {
                    objReturnValue = objDataFetcher.ExecuteScalar(strQuery, ref intRetVal, ref strErrMsg);
                    // A nonzero return code is only logged; the scalar, if any, is still returned.
                    if (intRetVal != 0)
                    {
                        LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "UniqueRefrenceNo", strErrMsg);
                    }
                }
                finally
                {
                    if (objDataFetcher != null && objDataFetcher.IsConnected)
                    {
                        objDataFetcher.CloseConnection();
                    }
                }
                
                // A null scalar makes ToString throw, and the catch then returns "", which callers
                // must treat as no reference number.
                return objReturnValue.ToString();
            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "UniqueRefrenceNo", ex.ToString());
                return "";
            }
        }
        
        /// <summary>
        /// Return the list of fund withdrawal requests available in DB for client
        /// </summary>
        /// <param name="strPGConnection">Database Connection of PG</param>
        /// <param name="strClientId">Client Id for that list have to fetch</param>
        /// <param name="strGroupId">Group Id of the Client</param>
        /// <param name="nFromDate">From Date filter</param>
        /// <param name="nToDate">To Date filter</param>
        /// <param name="strStatus">Status of Requests</param>
        /// <param name="nAdminUser">Is User Admin</param>
        /// <returns>DataTable</returns>
        public DataTable GetFundWithdrawalRequests(string strPGConnection, string strClientId, string strGroupId, long nFromDate, long nToDate, string strStatus, int nAdminUser)
        {
            DataTable dtblRequests = new DataTable();
            // These locals shadow the instance fields, so this method leaves the shared scratch
            // state untouched.
            string sqlQuery = string.Empty;
            string strError = string.Empty;
            int intRetVal = 0;
            try
            {
                GenericDBManipulation.DataFetcher objDataFetcher = new GenericDBManipulation.DataFetcher(strPGConnection);
                // The date filters are passed as unquoted numbers and the admin flag as an
                // integer; only the text arguments go through SqlText.
                sqlQuery = "Exec stp_PGGetFundsWithdrawalRequests '" + SqlText(strClientId) + "','" + SqlText(strGroupId) + "'," + nFromDate + "," + nToDate + ",'" + SqlText(strStatus) + "', " + nAdminUser;
                try
                {
                    dtblRequests = objDataFetcher.ExecuteTable(sqlQuery, ref intRetVal, ref strError);
                    if (intRetVal != 0)
                    {
                        LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "GetFundWithdrawalRequests", strError);
                    }
                }
                finally
                {
                    if (objDataFetcher != null && objDataFetcher.IsConnected)
                    {
                        objDataFetcher.CloseConnection();
                    }
                }
                return dtblRequests;
            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "GetFundWithdrawalRequests", ex.ToString());
                return dtblRequests;
            }
        }

        /// <summary>
        /// Update the status of Fund Withdrawal Requests for client
        /// </summary>
        /// <param name="strPGConnection">Database Connection of PG</param>
        /// <param name="strClientId">Client Id for that list have to fetch</param>
        /// <param name="strTxnRefNo">Transaction No</param>
        /// <param name="strStatus">Status of Requests</param>
        /// <param name="nAdminUser">Is User Admin</param>
        /// <returns>Data changed in DB or not</returns>
        public bool UpdateFundWithdrawalStatus(string strPGConnection, string strClientId, string strTxnRefNo, string strStatus, int nAdminUser)
        {
            // The DataFetcher is created before the try, so an exception from its constructor
            // propagates to the caller instead of returning false.
            GenericDBManipulation.DataFetcher objDataFetcher = new GenericDBManipulation.DataFetcher(strPGConnection);
            bool bResult = false;
            string strQuery = string.Empty;
            string strError = string.Empty;
            int intRetVal = 0;
            try
            {
                strQuery = "Exec stp_PGUpdateFundWithdrawalStatus '" + SqlText(strClientId) + "','" + SqlText(strTxnRefNo) + "','" + SqlText(strStatus) + "'," + nAdminUser;
                objDataFetcher.ExecuteQuery(strQuery, ref intRetVal, ref strError);

                // True only when the procedure reports a zero return code; any error code or
                // exception gives false.
                if (intRetVal != 0)
                {
                    LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "UpdateFundWithdrawalStatus", strError);
                    bResult = false;
                }
                else
                {
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "UpdateFundWithdrawalStatus", ex.ToString());
                bResult = false;
            }
            finally
            {
                if (objDataFetcher != null && objDataFetcher.IsConnected)
                {
                    objDataFetcher.CloseConnection();
                }
            }
            return bResult;
        }

        /// <summary>
        /// This function is used to Delete the FA on Hold
        /// </summary>
        /// <param name="strPGConnection">string: PG db connection</param>
        /// <param name="strTxnRefNo">string: TranReqId</param>
        /// <returns>bool: status of the delete</returns>
        public bool DeleteFundAllocationRequest(string strPGConnection, string strTxnRefNo)
        {
            GenericDBManipulation.DataFetcher objDataFetcher = new GenericDBManipulation.DataFetcher(strPGConnection);
            bool bResult = false;
            string strQuery = string.Empty;
            string strError = string.Empty;
            int intRetVal = 0;
            try
            {
                // Runs stp_PGDeleteFundAllocation for the given reference; the result follows the
                // same zero-return-code rule as the status update.
                strQuery = "Exec stp_PGDeleteFundAllocation '" + SqlText(strTxnRefNo) + "'";
                objDataFetcher.ExecuteQuery(strQuery, ref intRetVal, ref strError);

                if (intRetVal != 0)
                {
                    LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "DeleteFundAllocationRequest", strError);
                    bResult = false;
                }
                else
                {
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "DeleteFundAllocationRequest", ex.ToString());
                bResult = false;
            }
            finally
            {
                if (objDataFetcher != null && objDataFetcher.IsConnected)
                {
                    objDataFetcher.CloseConnection();
                }
            }
            return bResult;
        }
        /// <summary>
        /// Update the status of Fund Withdrawal Requests for client
        /// </summary>
        /// <param name="strOMConnstring">Database Connection of OM</param>
        /// <param name="strClientId">Client Id for that list have to fetch</param>
        /// <param name="strTxnRefNo">Transaction No</param>
        /// <param name="strStatus">Status of Requests</param>
        /// <param name="nAdminUser">Is User Admin</param>
        /// <returns>Data changed in DB or not</returns>
        public bool UpdateFundWithdrawalStatusInManager(string strOMConnstring, string strClientId, string strTxnRefNo, string strStatus, int nAdminUser)
        {
            // Runs the same status procedure as UpdateFundWithdrawalStatus, but against the
            // connection string passed in, with the same true-only-on-zero result and the same
            // constructor exception reaching the caller.
            GenericDBManipulation.DataFetcher objDataFetcher = new GenericDBManipulation.DataFetcher(strOMConnstring);
            bool bResult = false;
            string strQuery = string.Empty;
            string strError = string.Empty;
            int intRetVal = 0;
            try
            {
                strQuery = "Exec stp_PGUpdateFundWithdrawalStatus '" + SqlText(strClientId) + "','" + SqlText(strTxnRefNo) + "','" + SqlText(strStatus) + "'," + nAdminUser;
                objDataFetcher.ExecuteQuery(strQuery, ref intRetVal, ref strError);

                if (intRetVal != 0)
                {
                    LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "UpdateFundWithdrawalStatusInManager", strError);
                    bResult = false;
                }
                else
                {
                    bResult = true;
                }
            }
            catch (Exception ex)
            {
                LORVETRO.PG.LogWriter.WriteLog("clsPGFundAllocation.cs", "UpdateFundWithdrawalStatusInManager", ex.ToString());
                bResult = false;
            }
            finally
            {
                if (objDataFetcher != null && objDataFetcher.IsConnected)
                {
                    objDataFetcher.CloseConnection();
                }
            }
            return bResult;
        }
    }
}
