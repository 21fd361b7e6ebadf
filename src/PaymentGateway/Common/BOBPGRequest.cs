/*
 * Records a bank request through stp_PGUpdateBOBRequestResponse, then sends it as a fixed 120-byte
 * ASCII record to a message queue. The constructor opens a binary-format queue writer on
 * PG_BOB_WRITE_QUEUEPATH. SendDataToBOBAndUpdatedinDB writes the database row, fills a
 * tagBOBPGStruct, passes it through GenerateBytes to that writer, and returns false after logging
 * any exception.
 */
namespace LORVETRO.PaymentGateway
{
    using System;
    using Microsoft.Practices.EnterpriseLibrary.Data;
    using MSMQHandler;
    using System.Messaging;
    using LORVETRO.GenericBL;

    public class BOBPGRequest
    {
        #region -- PRIVATE DECLARATIONS ____________________________________________________________
        private string strQueuePath;
        private MSMQHandler.OrdrEQueuewriter qwSendData;
        #endregion
        #region -- PUBLIC METHODS ___________________________________________________________________

        /// <summary>
        /// BOBRequest Class.
        /// </summary>
        public BOBPGRequest()
        {
            qwSendData = new OrdrEQueuewriter(PGConfigManager.PG_BOB_WRITE_QUEUEPATH, MSMQHandler.MessageFormat.Binary, 0);
        }

        /// <summary>
        /// Places each ASCII field at a fixed offset: message code at 0 (10 bytes); user id at 10,
        /// group id at 30, amount at 50, transaction id at 70 and account number at 90 (20 bytes
        /// each); hold/release flag at 110 (10 bytes). Unfilled bytes stay zero, and nothing
        /// truncates, so each value must be non-null and fit its slot.
        /// </summary>
        private byte[] GenerateBytes(tagBOBPGStruct pBOBPGStruct)
        {
            byte[] bMessageCode, bUserId, bGroupId, bAmount, bTransactionId, bAccountNo, bHoldReleaseFlag;

            bMessageCode = System.Text.Encoding.ASCII.GetBytes(pBOBPGStruct.MessageCode);
            bUserId = System.Text.Encoding.ASCII.GetBytes(pBOBPGStruct.UserId);
            bGroupId = System.Text.Encoding.ASCII.GetBytes(pBOBPGStruct.GroupId.Trim());
            bAmount = System.Text.Encoding.ASCII.GetBytes(pBOBPGStruct.Amount);
            bTransactionId = System.Text.Encoding.ASCII.GetBytes(pBOBPGStruct.TransactionId);
            bAccountNo = System.Text.Encoding.ASCII.GetBytes(pBOBPGStruct.AccountNo);
            bHoldReleaseFlag = System.Text.Encoding.ASCII.GetBytes(pBOBPGStruct.HoldReleaseFlag);

            byte[] bReturn = null;

            bReturn = new byte[120]; //Net size of byte array is 120 bytes

            //MessageCode 10 digits

            System.Buffer.BlockCopy(bMessageCode, 0, bReturn, 0, bMessageCode.Length);
            //User ID 20 
            System.Buffer.BlockCopy(bUserId, 0, bReturn, 10, bUserId.Length);
            //GroupId 20 
            System.Buffer.BlockCopy(bGroupId, 0, bReturn, 30, bGroupId.Length);

            //Amount 20
            System.Buffer.BlockCopy(bAmount, 0, bReturn, 50, bAmount.Length);
            //Transaction Id 20
            System.Buffer.BlockCopy(bTransactionId, 0, bReturn, 70, bTransactionId.Length);
            //AccountNo 20
            System.Buffer.BlockCopy(bAccountNo, 0, bReturn, 90, bAccountNo.Length);

            //HoldReleaseFlag 10
            System.Buffer.BlockCopy(bHoldReleaseFlag, 0, bReturn, 110, bHoldReleaseFlag.Length);
         
            return bReturn;
        }

        /// <summary>
        /// Updates the request in DB and sends it to the BOB queue.
        /// </summary>
        public bool SendDataToBOBAndUpdatedinDB(string strBankId, string strTxnRefNo, string strUserId, string strGroupId, int intRequestType, string strAccountNo, double dblBlockedAmt, double dblAvailBalance, bool bRespReceived, string strHoldReleaseFlag, string strEnteredBy)
        {
            try
            {
                Database dbPG;

                // The database row is written before the queue record is built, so a later failure
                // leaves the row updated while the method returns false.
                dbPG = DatabaseFactory.CreateDatabase(GenericConfigManager.PG_CONN_STRING, true);

                // These values bind to the procedure's parameters by position, so their order must
                // match the procedure. The account number and hold/release flag go only into the
                // queue record.
                object[] obj = { strBankId, strTxnRefNo, strUserId, strGroupId, intRequestType, dblBlockedAmt, dblAvailBalance, bRespReceived, null, strEnteredBy };
                
                dbPG.ExecuteNonQuery("stp_PGUpdateBOBRequestResponse", obj);

                tagBOBPGStruct typBOBStruct = new tagBOBPGStruct();
                // Types 1, 2 and 3 select the balance inquiry, fund hold and fund release codes.
                // Any other type leaves MessageCode null, so GenerateBytes throws after the
                // database update.
                if (intRequestType == 1)
                    typBOBStruct.MessageCode = PGConfigManager.PG_BOB_BALANCE_INQUIRY_REQUEST_ID;
                else if (intRequestType == 2)
                    typBOBStruct.MessageCode = PGConfigManager.PG_BOB_FUND_HOLD_REQUEST_ID;
                else if (intRequestType == 3)
                    typBOBStruct.MessageCode = PGConfigManager.PG_BOB_FUND_RELEASE_REQUEST_ID;                

                //Request Data

                typBOBStruct.UserId = strUserId;
                typBOBStruct.GroupId = strGroupId;
                // The amount is left-padded with zeros to 16 characters. For example, 1500.5
                // becomes "00000000001500.5", leaving four zero bytes in its 20-byte slot.
                typBOBStruct.Amount = dblBlockedAmt.ToString().PadLeft(16, '0');
                typBOBStruct.TransactionId = strTxnRefNo;
                typBOBStruct.AccountNo = strAccountNo;
                typBOBStruct.HoldReleaseFlag = strHoldReleaseFlag;
                qwSendData.WriteMessage(GenerateBytes(typBOBStruct));
                return true;
            }
            catch (Exception ex)
            {
                LogWriter.WriteLog("BOBPGRequest.cs", "SendDataToBOBAndUpdatedinDB", ex.ToString(), "PG");               
                return false;
            }
        }
        #endregion
    }
}
