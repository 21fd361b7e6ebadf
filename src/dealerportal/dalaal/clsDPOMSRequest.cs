/*
 * Sends DP allocation and deallocation requests to an MSMQ queue as fixed-layout byte messages,
 * records them in the DP database, and polls that database for the reply by transaction reference;
 * it also reads today's hold quantities and queues deposit updates after a DP release.
 * DPAllocDeallocRequest is the main path: it looks up the manager's dealer ID and copies its
 * arguments into the instance properties. It then calls SendDataToOMS, which packs those
 * properties through GenerateDPBytes and writes them to the queue, and finally inserts the request
 * row. The properties are shared state between these steps. DPAllocDeallocRequest does not set
 * CVFValue, BuyPrice or PledgedQuantity, so they must be set beforehand whenever the allocation
 * layout applies.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using LORVETRO;
using LORVETRO.GenericBL;
using LORVETRO.TradingBL;
using GenericDBManipulation;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.Constant;

public class clsDPOMSRequest
{
    /// <summary>
    /// Backing fields for CVFValue and BuyPrice; GenerateDPBytes packs them only in the allocation
    /// layout.
    /// </summary>
    private int iCVFValue;
    private double dblBuyPrice;
    /// <summary>
    /// Cached user, loaded only when ManagerVersion is empty, so repeated packing does not load it
    /// again.
    /// </summary>
    private User objUser;
    public clsDPOMSRequest() { }
    public string ManagerId { get; set; }
    public string DealerId { get; set; }
    public string MGRDealerId { get; set; }
    public string GroupId { get; set; }
    public string DealerCode { get; set; }
    public string DPBenificiaryId { get; set; }
    public string ISIN { get; set; }
    public string DPMessageCode { get; set; }
    public int IncrementalQuantity { get; set; }
    public int CollateralQuantity { get; set; }
    public double CollateralPrice { get; set; }
    public int HaircutPercentage { get; set; }
    public int CVFValue { get { return iCVFValue; } set { iCVFValue = value; } }
    public double BuyPrice { get { return dblBuyPrice; } set { dblBuyPrice = value; } }
    public int PledgedQuantity { get; set; }
    public string TxnRefNo { get; set; }
    public string RequestStatusFlag { get; set; }
    public string ManagerVersion { get; set; }

    private static string EscapeSqlValue(string strValue)
    {
        // Doubles single quotes so a value can sit inside a quoted T-SQL literal, so O'Neil
        // becomes O''Neil; null becomes an empty string.
        return strValue == null ? string.Empty : strValue.Replace("'", "''");
    }

    public bool SendDataToOMS()
    {
        try
        {
            // GenerateDPBytes reads the instance properties, so they must be filled before this
            // call; it returns null if packing fails.
            byte[]   bSendData = GenerateDPBytes();
            string userid = Convert.ToString(System.Web.HttpContext.Current.Session["UserID"]);
            string groupid =Convert.ToString( System.Web.HttpContext.Current.Session["GroupId"]);
            string queueOrderE = PGConfigManager.PG_MSMQ_PATH;
           
            // Writes the packed bytes as a byte-array message to the queue at PG_MSMQ_PATH; any
            // failure is logged and reported as false instead of thrown.
            MSMQHandler.OrdrEQueuewriter objOrdE = new MSMQHandler.OrdrEQueuewriter(queueOrderE, MSMQHandler.MessageFormat.AC_MQ_BYTE_ARRAY, 0);
            objOrdE.WriteMessage(bSendData);
            return true;
        }
        catch (Exception ex)
        {
            LogWriter.WriteLog("clsDPOMSRequest.cs", "SendDataToOMS", ex.ToString());
            return false;
        }
    }

    /// <summary>
    /// Returns "Y" when the request has been queued and its row inserted, and "N" otherwise. The
    /// queue write happens before the database insert, so a queue failure leaves no row, while an
    /// insert failure rolls back only the row and the queued message stands.
    /// </summary>
    public string DPAllocDeallocRequest(
        string strpManagerIp,
        string strOdinConnection,
        string strDPConnection,
        string strpUserId,
        string strpGroupId,
        string strpExchange,
        string strpDPBankId,
        string strpISIN,
        string strpDPId,
        int ipIncrementalQuantity,
        int ipCollateralQuantity,
        string strpDealerCode,
        double dblpCollateralPrice,
        int ipHaircutPercentage,
        int ipDPMessageCode,
        string strpDesc,
        string strTxnRefNo,
        string strManagerVersion)
    {
        string strQuery = string.Empty;
        try
        {
            strQuery = "";
            System.Data.SqlClient.SqlConnection saConnectionVal = new System.Data.SqlClient.SqlConnection();
            System.Data.SqlClient.SqlCommand saCommandVal = new System.Data.SqlClient.SqlCommand();

            System.Data.SqlClient.SqlTransaction stnTransaction = null;
            try
            {
                string strManagerDealerID = "";
                DataFetcher objTemp = new DataFetcher(GenericConfigManager.WEBADMIN_CONN_STRING);
                // Looks up the manager's dealer ID from the manager argument, which is embedded as
                // an escaped literal.
                strQuery = " Exec stp_GetManagerDealerID '" + EscapeSqlValue(strpManagerIp) + "' ";

                int returnCode = 0;
                string returnMessage = "";
                object oStrManagerDealerID = objTemp.ExecuteScalar(strQuery, ref returnCode, ref returnMessage);
                objTemp.CloseConnection();
                // A failed lookup is only logged; processing continues with an empty MGRDealerId,
                // which is then packed and stored as it is.
                if (returnCode == 0)
                {
                    strManagerDealerID = Convert.ToString(oStrManagerDealerID);
                }
                else
                {
                    LogWriter.WriteLog(
                        "clsDPOMSRequest.cs",
                        "DPAllocDeallocRequest",
                        returnMessage,
                        "DP"
                    );
                }

                ManagerId = strpManagerIp;
                DealerId = strpUserId;
                GroupId = strpGroupId;
                DealerCode = strpDealerCode;
                DPBenificiaryId = strpDPId;
                ISIN = strpISIN;
                IncrementalQuantity = ipIncrementalQuantity;
                CollateralQuantity = ipCollateralQuantity;
                CollateralPrice = dblpCollateralPrice;
                HaircutPercentage = ipHaircutPercentage;
                MGRDealerId = strManagerDealerID;
                // Kept as a string: GenerateDPBytes converts it back to an int for packing and
                // compares it as text with the allocation message code.
                DPMessageCode = Convert.ToString(ipDPMessageCode);
                TxnRefNo = strTxnRefNo;
                RequestStatusFlag = "Y";
                ManagerVersion = strManagerVersion;
                // Returning here still runs the finally block; the connection was never opened, so
                // only Dispose takes effect.
                if (!SendDataToOMS())
                {
                    return "N";
                }

                saConnectionVal.ConnectionString = strDPConnection;
                saConnectionVal.Open();
                stnTransaction = saConnectionVal.BeginTransaction();
                saCommandVal.Connection = saConnectionVal;
                // Zero removes the command timeout, so the insert waits as long as the server
                // takes.
                saCommandVal.CommandTimeout = 0;
                saCommandVal.Transaction = stnTransaction;
                strQuery = "Exec stp_InsertDPOMSRequest @TxnRefNo, @DealerId, @GroupId, @DealerCode, @MGRDealerId, "
                    + "@ManagerId, @Exchange, @DPBankId, @DPBenificiaryId, @ISIN, @IncrementalQuantity, "
                    + "@CollateralQuantity, @CollateralPrice, @HaircutPercentage, @DPMessageCode, @Desc";
                // Null strings become empty so that every parameter carries a value; numeric
                // arguments are passed with their own CLR types.
                saCommandVal.Parameters.AddWithValue("@TxnRefNo", strTxnRefNo ?? string.Empty);
                saCommandVal.Parameters.AddWithValue("@DealerId", strpUserId ?? string.Empty);
                saCommandVal.Parameters.AddWithValue("@GroupId", strpGroupId ?? string.Empty);
                saCommandVal.Parameters.AddWithValue("@DealerCode", strpDealerCode ?? string.Empty);
                saCommandVal.Parameters.AddWithValue("@MGRDealerId", strManagerDealerID ?? string.Empty);
                saCommandVal.Parameters.AddWithValue("@ManagerId", strpManagerIp ?? string.Empty);
                saCommandVal.Parameters.AddWithValue("@Exchange", strpExchange ?? string.Empty);
                saCommandVal.Parameters.AddWithValue("@DPBankId", strpDPBankId ?? string.Empty);
                saCommandVal.Parameters.AddWithValue("@DPBenificiaryId", strpDPId ?? string.Empty);
                saCommandVal.Parameters.AddWithValue("@ISIN", strpISIN ?? string.Empty);
                saCommandVal.Parameters.AddWithValue("@IncrementalQuantity", ipIncrementalQuantity);
                saCommandVal.Parameters.AddWithValue("@CollateralQuantity", ipCollateralQuantity);
                saCommandVal.Parameters.AddWithValue("@CollateralPrice", dblpCollateralPrice);
                saCommandVal.Parameters.AddWithValue("@HaircutPercentage", ipHaircutPercentage);
                saCommandVal.Parameters.AddWithValue("@DPMessageCode", ipDPMessageCode);
                saCommandVal.Parameters.AddWithValue("@Desc", strpDesc ?? string.Empty);

                saCommandVal.CommandType = System.Data.CommandType.Text;
                saCommandVal.CommandText = strQuery;
                saCommandVal.ExecuteNonQuery();
                stnTransaction.Commit();
            }
            catch (Exception ex)
            {
                // The transaction is null when the failure came before BeginTransaction, for
                // example when Open fails, so nothing is rolled back then.
                if (stnTransaction != null) stnTransaction.Rollback();
                LogWriter.WriteLog(
                    "clsDPOMSRequest.cs",
                    "DPAllocDeallocRequest",
                    ex.ToString(),
                    "DP"
                );
                return "N";
            }
            finally
            {
                saCommandVal.Dispose();
                // Closes only an open connection, then disposes it on every path, including the
                // early "N" return.
                if (saConnectionVal.State != System.Data.ConnectionState.Closed)
                {
                    saConnectionVal.Close();
                }
                saConnectionVal.Dispose();
            }
            return "Y";
        }
        catch (Exception ex)
        {
            // Reached when the inner catch or finally block itself throws, for instance when
            // Rollback fails.
            LogWriter.WriteLog(
                "clsDPOMSRequest.cs",
                "DPAllocDeallocRequest",
                ex.ToString(),
                "DP"
            );
            return "N";
        }
    }

    /// <summary>
    /// Packs the instance properties into the queue message. An outer frame carries ManagerId,
    /// TxnRefNo, two constants, two size values and an inner body holding the request fields.
    /// Numbers are written in the machine's byte order through BitConverter and strings as ASCII.
    /// New byte arrays are zero-filled, so shorter strings are zero-padded in their slots. Any
    /// exception, such as a null string property or a field running past the buffer end, is logged
    /// and null is returned.
    /// </summary>
    private Byte[] GenerateDPBytes()
    {
        Byte[] bDPBytes = null;
        try
        {
            Byte[] bManagerId, bTxnRefNo, bDPMessageCode, bDealerId, bGroupId, bDealerCode, bISIN,
                bDPBenificiaryId, bIncrementalQuantity, bCollateralQuantity, bCollateralPrice,
                bHaircutPercentage, bRequestStatusFlag, bMGRDealerId,bReserved,bBlankAddress,bBlankLength,bProdID,bPledgeQuantity, bCVFValue, bBuyPrice;

            int prdID =13;
            int rsvd = 30007;
            // An empty ManagerVersion is filled from the user record of DealerId and GroupId; the
            // value stays in the property, so this lookup happens once per instance.
            if (string.IsNullOrEmpty(ManagerVersion))
            {
                if (objUser == null)
                {
                    objUser = new User(DealerId, GroupId, false, true, "", "");
                }
                ManagerVersion = objUser.ManagerVersion;
            }
            int iExtraDataSize = 0;
            // Manager versions in the integrated 10X list get two extra bytes, which shift every
            // body field from DealerCode onward, the outer size position and the body position.
            if(GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(ManagerVersion))
            {
                iExtraDataSize = 2;
            }
            // Default sizes written into the frame: 105 plus extra, which equals the offset of
            // RequestStatusFlag in the default body, and 132 plus extra.
            int iDPOMSRequestSize = 105 + iExtraDataSize;
            int iUmsHeaderSers = 132 + iExtraDataSize;
            bManagerId = System.Text.Encoding.ASCII.GetBytes(ManagerId);
            // TxnRefNo becomes 8 bytes, but its slots are 7 wide: the next field, copied later,
            // overwrites the eighth byte, which is the highest-order byte on little-endian
            // machines, so the number must fit in 7 bytes.
            bTxnRefNo = BitConverter.GetBytes(Convert.ToInt64(TxnRefNo));
            bDPMessageCode = BitConverter.GetBytes(Convert.ToInt32(DPMessageCode));
            bDealerId = System.Text.Encoding.ASCII.GetBytes(DealerId);
            bGroupId = System.Text.Encoding.ASCII.GetBytes(GroupId);
            bDealerCode = System.Text.Encoding.ASCII.GetBytes(DealerCode);
            bISIN = System.Text.Encoding.ASCII.GetBytes(ISIN);
            bDPBenificiaryId = System.Text.Encoding.ASCII.GetBytes(DPBenificiaryId);
            bIncrementalQuantity = BitConverter.GetBytes(IncrementalQuantity);
            bCollateralQuantity = BitConverter.GetBytes(CollateralQuantity);
            bCollateralPrice = BitConverter.GetBytes(CollateralPrice);
            bHaircutPercentage = BitConverter.GetBytes(HaircutPercentage);
            bReserved = BitConverter.GetBytes(rsvd);
            bBlankAddress = BitConverter.GetBytes(iDPOMSRequestSize);
            bBlankLength = BitConverter.GetBytes(iUmsHeaderSers);
            bProdID = BitConverter.GetBytes(prdID);
            bMGRDealerId = System.Text.Encoding.ASCII.GetBytes(MGRDealerId);
            bRequestStatusFlag = System.Text.Encoding.ASCII.GetBytes(RequestStatusFlag);
            // The allocation layout applies only when the version is in the 10X list and
            // DPMessageCode equals the configured allocation code. DP_ALLOCATION_NEW_STRUCTURE
            // then picks one of two variants: "N" without PledgedQuantity, and any other value
            // with it.
            if (GenericConfigManager.MANAGER_VERSION_INTEGRATED_10X_LIST.ContainsKey(ManagerVersion) && DPMessageCode == ConfigManager.DP_ALLOCATION_MSGCODE)
            {
                if (PGConfigManager.DP_ALLOCATION_NEW_STRUCTURE == "N")
                {
                    iDPOMSRequestSize = 117 + iExtraDataSize;
                }
                else
                {
                    iDPOMSRequestSize = 121 + iExtraDataSize;
                }
                iUmsHeaderSers = 144 + iExtraDataSize;
                bBlankAddress = BitConverter.GetBytes(iDPOMSRequestSize);
                bBlankLength = BitConverter.GetBytes(iUmsHeaderSers);
                bCVFValue = BitConverter.GetBytes(CVFValue);
                bBuyPrice = BitConverter.GetBytes(BuyPrice);
                bPledgeQuantity = BitConverter.GetBytes(PledgedQuantity);

                Byte[] bTemp;
                if (PGConfigManager.DP_ALLOCATION_NEW_STRUCTURE == "N")
                {
                    // Body sizes: 127 plus extra for "N" and 131 plus extra otherwise, four bytes
                    // more for PledgedQuantity.
                    bTemp = new byte[127 + iExtraDataSize];
                }
                else
                {
                    bTemp = new byte[131 + iExtraDataSize];
                }
                // Body offsets with extra 0: TxnRefNo 0, message code 7, MGRDealerId 11,
                // DealerCode 24, DealerId 30, GroupId 46, ISIN 62, beneficiary 76, quantities 85
                // and 89, price 93, haircut 101, CVF 105, buy price 109, then 117.
                System.Buffer.BlockCopy(bTxnRefNo, 0, bTemp, 0, (bTxnRefNo.Length));
                System.Buffer.BlockCopy(bDPMessageCode, 0, bTemp, 7, (bDPMessageCode.Length));
                System.Buffer.BlockCopy(bMGRDealerId, 0, bTemp, 11, (bMGRDealerId.Length));
                System.Buffer.BlockCopy(bDealerCode, 0, bTemp, 11 + 13 + iExtraDataSize, bDealerCode.Length);
                System.Buffer.BlockCopy(bDealerId, 0, bTemp, 11 + 13 + 6 + iExtraDataSize, bDealerId.Length);
                System.Buffer.BlockCopy(bGroupId, 0, bTemp, 11 + 13 + 6 + 16 + iExtraDataSize, bGroupId.Length);
                System.Buffer.BlockCopy(bISIN, 0, bTemp, 11 + 13 + 6 + 16 + 16 + iExtraDataSize, bISIN.Length);
                System.Buffer.BlockCopy(bDPBenificiaryId, 0, bTemp, 11 + 13 + 6 + 16 + 16 + 14 + iExtraDataSize, bDPBenificiaryId.Length);
                System.Buffer.BlockCopy(bIncrementalQuantity, 0, bTemp, 11 + 13 + 6 + 16 + 16 + 14 + 9 + iExtraDataSize, bIncrementalQuantity.Length);
                System.Buffer.BlockCopy(bCollateralQuantity, 0, bTemp, 11 + 13 + 6 + 16 + 16 + 14 + 9 + 4 + iExtraDataSize, bCollateralQuantity.Length);
                System.Buffer.BlockCopy(bCollateralPrice, 0, bTemp, 11 + 13 + 6 + 16 + 16 + 14 + 9 + 4 + 4 + iExtraDataSize, bCollateralPrice.Length);
                System.Buffer.BlockCopy(bHaircutPercentage, 0, bTemp, 11 + 13 + 6 + 16 + 16 + 14 + 9 + 4 + 4 + 8 + iExtraDataSize, bHaircutPercentage.Length);
                System.Buffer.BlockCopy(bCVFValue, 0, bTemp, 11 + 13 + 6 + 16 + 16 + 14 + 9 + 4 + 4 + 8 + 4 + iExtraDataSize, bCVFValue.Length);
                System.Buffer.BlockCopy(bBuyPrice, 0, bTemp, 11 + 13 + 6 + 16 + 16 + 14 + 9 + 4 + 4 + 8 + 4 + 4 + iExtraDataSize, bBuyPrice.Length);

                if (PGConfigManager.DP_ALLOCATION_NEW_STRUCTURE == "N")
                {
                    // The "N" variant puts the status flag at 117 plus extra, which matches the
                    // request size set above.
                    System.Buffer.BlockCopy(bRequestStatusFlag, 0, bTemp, 11 + 13 + 6 + 16 + 16 + 14 + 9 + 4 + 4 + 8 + 4 + 4 + 8 + iExtraDataSize, bRequestStatusFlag.Length);
                }
                else
                {
                    // Otherwise PledgedQuantity takes 117 plus extra and the flag moves to 121
                    // plus extra, again matching the request size.
                    System.Buffer.BlockCopy(bPledgeQuantity, 0, bTemp, 11 + 13 + 6 + 16 + 16 + 14 + 9 + 4 + 4 + 8 + 4 + 4 + 8 + iExtraDataSize, bPledgeQuantity.Length);
                    System.Buffer.BlockCopy(bRequestStatusFlag, 0, bTemp, 11 + 13 + 6 + 16 + 16 + 14 + 9 + 4 + 4 + 8 + 4 + 4 + 8 + 4 + iExtraDataSize, bRequestStatusFlag.Length);
                }

                if (PGConfigManager.DP_ALLOCATION_NEW_STRUCTURE == "N")
                {
                    // Worked example for "N" with extra 0: the 127-byte body starts at 76 and ends
                    // at 203, inside the 204-byte frame. With extra 2 it is 129 bytes at 78,
                    // ending at 207 in a 208-byte frame.
                    bDPBytes = new byte[192 + iExtraDataSize + iExtraDataSize + 12];
                }
                else
                {
                    bDPBytes = new byte[192 + iExtraDataSize + iExtraDataSize + 16];
                }
                // Frame offsets: ManagerId 0, TxnRefNo 50, the 30007 constant 57, the 13 constant
                // 59, iUmsHeaderSers 70, iDPOMSRequestSize 74 plus extra, body 76 plus extra. The
                // 30007 constant and the request size are cut to 2 bytes by the copy that follows,
                // so the copy order must be kept.
                System.Buffer.BlockCopy(bManagerId, 0, bDPBytes, 0, (bManagerId.Length));
                System.Buffer.BlockCopy(bTxnRefNo, 0, bDPBytes, 42 + 8, (bTxnRefNo.Length));
                System.Buffer.BlockCopy(bReserved, 0, bDPBytes, 42 + 8 + 7, bReserved.Length);
                System.Buffer.BlockCopy(bProdID, 0, bDPBytes, 42 + 8 + 7 + 2, bProdID.Length);
                System.Buffer.BlockCopy(bBlankLength, 0, bDPBytes, 42 + 8 + 7 + 2 + 4 + 7, bBlankLength.Length);
                System.Buffer.BlockCopy(bBlankAddress, 0, bDPBytes, 42 + 8 + 7 + 2 + 4 + 7 + 4 + iExtraDataSize, bBlankAddress.Length);
                System.Buffer.BlockCopy(bTemp, 0, bDPBytes, 42 + 8 + 7 + 2 + 4 + 7 + 4 + 2 + iExtraDataSize, bTemp.Length);
            }
            else
            {
                // Default layout: a body of 115 plus extra bytes placed at 76 plus extra, so with
                // extra 0 it ends at 191 in the 192-byte frame; the flag sits at 105 plus extra,
                // and the bytes after it stay zero.
                bDPBytes = new byte[192 + iExtraDataSize + iExtraDataSize];
                Byte[] bTemp = new byte[115 + iExtraDataSize];
                //tranreqid
                System.Buffer.BlockCopy(bTxnRefNo, 0, bTemp, 0, (bTxnRefNo.Length));
                // msgCode
                System.Buffer.BlockCopy(bDPMessageCode, 0, bTemp, 7, (bDPMessageCode.Length));
                System.Buffer.BlockCopy(bMGRDealerId, 0, bTemp, 11, (bMGRDealerId.Length));
                System.Buffer.BlockCopy(bDealerCode, 0, bTemp, 11 + 13 + iExtraDataSize, bDealerCode.Length);
                System.Buffer.BlockCopy(bDealerId, 0, bTemp, 11 + 13 + 6 + iExtraDataSize, bDealerId.Length);
                System.Buffer.BlockCopy(bGroupId, 0, bTemp, 11 + 13 + 6 + 16 + iExtraDataSize, bGroupId.Length);
                System.Buffer.BlockCopy(bISIN, 0, bTemp, 11 + 13 + 6 + 16 + 16 + iExtraDataSize, bISIN.Length);
                System.Buffer.BlockCopy(bDPBenificiaryId, 0, bTemp, 11 + 13 + 6 + 16 + 16 + 14 + iExtraDataSize, bDPBenificiaryId.Length);
                System.Buffer.BlockCopy(bIncrementalQuantity, 0, bTemp, 11 + 13 + 6 + 16 + 16 + 14 + 9 + iExtraDataSize, bIncrementalQuantity.Length);
                System.Buffer.BlockCopy(bCollateralQuantity, 0, bTemp, 11 + 13 + 6 + 16 + 16 + 14 + 9 + 4 + iExtraDataSize, bCollateralQuantity.Length);
                System.Buffer.BlockCopy(bCollateralPrice, 0, bTemp, 11 + 13 + 6 + 16 + 16 + 14 + 9 + 4 + 4 + iExtraDataSize, bCollateralPrice.Length);
                System.Buffer.BlockCopy(bHaircutPercentage, 0, bTemp, 11 + 13 + 6 + 16 + 16 + 14 + 9 + 4 + 4 + 8 + iExtraDataSize, bHaircutPercentage.Length);
                System.Buffer.BlockCopy(bRequestStatusFlag, 0, bTemp, 11 + 13 + 6 + 16 + 16 + 14 + 9 + 4 + 4 + 8 + 4 + iExtraDataSize, bRequestStatusFlag.Length);

                System.Buffer.BlockCopy(bManagerId, 0, bDPBytes, 0, (bManagerId.Length));
                System.Buffer.BlockCopy(bTxnRefNo, 0, bDPBytes, 42 + 8, (bTxnRefNo.Length));
                System.Buffer.BlockCopy(bReserved, 0, bDPBytes, 42 + 8 + 7, bReserved.Length);
                System.Buffer.BlockCopy(bProdID, 0, bDPBytes, 42 + 8 + 7 + 2, bProdID.Length);
                System.Buffer.BlockCopy(bBlankLength, 0, bDPBytes, 42 + 8 + 7 + 2 + 4 + 7, bBlankLength.Length);
                System.Buffer.BlockCopy(bBlankAddress, 0, bDPBytes, 42 + 8 + 7 + 2 + 4 + 7 + 4 + iExtraDataSize, bBlankAddress.Length);
                System.Buffer.BlockCopy(bTemp, 0, bDPBytes, 42 + 8 + 7 + 2 + 4 + 7 + 4 + 2 + iExtraDataSize, bTemp.Length);
            }            
        }
        catch (Exception ex)
        {
            LogWriter.WriteLog("clsDPOMSRequest.cs", "GenerateDPBytes", ex.ToString(), "DP");
        }
        return bDPBytes;
    }

    

    /// <summary>
    /// Polls the DP database for the reply to one transaction and returns "Y|" plus the reply flag,
    /// "N|No Response received" or "E|SQL Error". It tries PG_FALOOPS_COUNTER times, sleeping 500
    /// ms before each query, so a counter of 10 waits about 5 seconds at most. A counter of zero or
    /// less skips the loop and returns an empty string.
    /// </summary>
    public string CheckResponse(
      string sTranReqID,
      string strDpConnection)
    {
        string response;
        try
        {
            int iLoopCount = Convert.ToInt32(PGConfigManager.PG_FALOOPS_COUNTER);
            string strResult = "";
            int index = 0;
            DataFetcher dataFetcher = new DataFetcher(strDpConnection);
            while (index < iLoopCount)
            {
                int returnCode = 0;
                string query = string.Empty;
                string returnMessage = string.Empty;
                System.Threading.Thread.Sleep(500);
                query = "Exec stp_GetDPTransactionId '" + EscapeSqlValue(sTranReqID.Trim()) + "' ";
                DataTable table = dataFetcher.ExecuteTable(query, ref returnCode, ref returnMessage, 0);
                dataFetcher.CloseConnection();
                if (returnCode == 0)
                {
                    if (table != null)
                    {
                        if (table.Rows.Count > 0)
                        {
                            string strDPTransRefNo = Convert.ToString(table.Rows[0][0]);
                            string strDPTransFlag = Convert.ToString(table.Rows[0][1]);
                            // Column 0 equal to "1" marks a received reply; column 1 is returned
                            // as the flag.
                            if (strDPTransRefNo.Trim() == "1")
                            {
                                strResult = "Y|" + strDPTransFlag;
                                break;
                            }
                            strResult = "N|No Response received";
                        }
                        else
                            strResult = "N|No Response received";
                    }
                    else
                        strResult = "N|No Response received";
                }
                else
                {
                    // A failed query stops polling at once and is not recorded as a DP error.
                    strResult = "E|SQL Error";
                    break;
                }
                ++index;
            }
            try
            {
                if (strResult.Contains("|"))
                {
                    string[] strArray = strResult.Split('|');
                    // Only a timed-out "N" result is recorded through stp_InsertDPOMSError; a
                    // failure here is logged and does not change the result returned.
                    if (strArray[0].Trim() == "N")
                    {
                        int returnCode = 0;
                        string query = string.Empty;
                        string returnMessage = string.Empty;
                        query = "Exec stp_InsertDPOMSError '" + EscapeSqlValue(sTranReqID.Trim()) + "' ";
                        dataFetcher.ExecuteQuery(query, ref returnCode, ref returnMessage);
                        dataFetcher.CloseConnection();
                    }
                }
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("clsDPOMSRequest.cs", "CheckResponse", ex.ToString().Trim());
            }
            response = strResult;
        }
        catch (Exception ex)
        {
            LogWriter.WriteLog("clsDPOMSRequest.cs", "CheckResponse", ex.ToString().Trim());
            // Any earlier failure, such as a non-numeric loop counter or a null transaction ID, is
            // reported as no response.
            response = "N|No Response received";
        }
        return response;
    }
    /// <summary>
    /// Returns the first table of stp_DPGetTodaysHoldQty, or an empty table when there is no result
    /// set or the call fails.
    /// </summary>
    public DataTable GetTodaysHoldQuantity(
       string strpUserId,
       string strpDPBankId,
       string strpISIN,
       string strpDPId,
       string strpBeneficiaryAccountNumber, int intProductId)
    {
        DataTable dtHoldQuantity = new DataTable();
        try
        {
            Database database = DatabaseFactory.CreateDatabase(GenericConfigManager.DPGATEWAY_CONN_STRING, true);

            // Arguments are passed by position, so their order must follow the procedure's
            // parameter list.
            DataSet dsreturnvalue = database.ExecuteDataSet("stp_DPGetTodaysHoldQty", strpUserId, strpDPBankId, strpISIN, strpDPId, strpBeneficiaryAccountNumber, intProductId);
            if (dsreturnvalue != null && dsreturnvalue.Tables.Count > 0)
            {
                dtHoldQuantity = dsreturnvalue.Tables[0];
            }
        }
        catch (Exception ex)
        {
            LogWriter.WriteLog("clsDPOMSRequest.cs", "GetTodaysHoldQuantity", ex.ToString());
        }
        return dtHoldQuantity;
    }
    /// <summary>
    /// Queues deposit updates after a DP release, only for the AXISNSDL and AXISCDSL banks; other
    /// banks return true with nothing sent. It returns false only when an exception is caught.
    /// </summary>
    public bool SendDPReleaseResponseToManager(string strUserId, string strGroupId, string strTxnRefNo, int intProductId, string strDPBankId, double dblCollateralValue, string strManagerIP, string strManagerVersion)
    {
       
        bool result = true;
        try
        {
            if (strDPBankId == "AXISNSDL" || strDPBankId == "AXISCDSL")
            {
                LORVETRO.PG.OMSDepositStruct.PGDeposit objPGDepWrite = new LORVETRO.PG.OMSDepositStruct.PGDeposit(PGConfigManager.PG_MSMQ_PATH, Int16.Parse("13015"));

                Database DBOperations = DatabaseFactory.CreateDatabase(GenericConfigManager.PG_CONN_STRING, true);
                DataSet dsPeriodicitySet = DBOperations.ExecuteDataSet("stp_GetMappedPGPeriodicity", intProductId, "1",strManagerVersion);

                // When PG_LIMITS_FLAG is not ON, the periodicities are read but nothing is queued.
                if (PGConfigManager.PG_LIMITS_FLAG == "ON")
                {
                    // One deposit entry is built per periodicity row mapped to the product and
                    // manager version.
                    for (int iRowCount = 0; iRowCount < dsPeriodicitySet.Tables[0].Rows.Count; iRowCount++)
                    {

                        LORVETRO.PG.OMSDepositStruct.tagDepositStruct structPGDeposit = new LORVETRO.PG.OMSDepositStruct.tagDepositStruct();
                        structPGDeposit.DealerId = strUserId;
                        structPGDeposit.Periodicity = long.Parse(Convert.ToString(dsPeriodicitySet.Tables[0].Rows[iRowCount]["nPGPeriodicityId"]));
                        decimal decCollateralValue = Convert.ToDecimal(dblCollateralValue);
                        // The value is scaled by 100 and cast to long, which truncates: 1234.567
                        // becomes 123456.7, then 123456.
                        decCollateralValue = decCollateralValue * 100;
                        // The COLLATERALHAIRCUT product sets MiscDeposit; every other product sets
                        // NotionalDeposit.
                        if (intProductId == (int)Constants.RequestProduct.COLLATERALHAIRCUT)
                            structPGDeposit.MiscDeposit = (long)decCollateralValue;
                        else
                            structPGDeposit.NotionalDeposit = (long)decCollateralValue;
                        structPGDeposit.GroupId = strGroupId;
                        structPGDeposit.ManagerId = strManagerIP;
                        structPGDeposit.TransactionId = strTxnRefNo;
                        structPGDeposit.RequestStatusFlag = "Y";
                        structPGDeposit.ManagerVersion = strManagerVersion;
                        structPGDeposit.Reserved = "";
                        // The status flag is cleared for versions in the 10X-plus SSO list when
                        // the response check from ODIN is ON.
                        if (GenericConfigManager.MANAGER_VERSION_10XPLUS_SSO_LIST.ContainsKey(strManagerVersion) && PGConfigManager.PG_LIMITUPDATE_RESPONSECHECK_FROM_ODIN == "ON")
                            structPGDeposit.RequestStatusFlag = "";

                        // Zero or negative amounts are skipped, and SendDataToOMS is still called
                        // when no entry was added.
                        if (decCollateralValue > 0)
                        {
                            objPGDepWrite.Add(structPGDeposit);
                        }
                    }
                    objPGDepWrite.SendDataToOMS();
                }
            }

        }
        catch (Exception ex)
        {
            result = false;
            LogWriter.WriteLog("clsDPOMSRequest.cs", "SendDPReleaseResponseToManager", ex.ToString(), "DP");
        }
        return result;
    }


}
