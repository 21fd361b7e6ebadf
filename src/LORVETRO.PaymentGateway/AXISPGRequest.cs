/*
 * Records an AXIS fund request in the payment-gateway database, then posts it to a message queue
 * as a fixed-width 130-byte record. SendDataToAXISAndUpdatedinDB runs a stored procedure, maps the
 * request type to a configured message code, fills a tagAXISPGStruct and passes it to
 * GenerateBytes, whose output goes to the queue opened by the constructor. The database call comes
 * before the queue write, so a later failure leaves the database row in place while the method
 * returns false.
 */
using System;
using System.Linq;
using System.Text;
using MSMQHandler;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Web;
using LORVETRO.GenericBL;

namespace LORVETRO.PaymentGateway
{
    public class AXISPGRequest
    {
        /// <summary>
        /// Opened once per instance on the configured AXIS write queue with Unicode message format;
        /// every send from this instance uses it.
        /// </summary>
        OrdrEQueuewriter qwSendData;

        public AXISPGRequest()
        {
            qwSendData = new OrdrEQueuewriter((PGConfigManager.PG_AXIS_WRITE_QUEUEPATH), MessageFormat.Unicode, 0);
        }

        /// <summary>
        /// Copies each field's ASCII bytes to a fixed offset in a zeroed 130-byte buffer: message
        /// code 0, user id 10, group id 30, amount 50, transaction id 70, account number 90,
        /// hold/release flag 110, product code 120. Values are neither padded nor cut, so unused
        /// bytes stay zero; a value longer than its slot runs into the next field, and one reaching
        /// past byte 130 makes BlockCopy throw.
        /// </summary>
        private byte[] GenerateBytes(tagAXISPGStruct pAXISPGStruct)
        {
            long intTimeResult;
            TimeSpan difDateTime;

            //Time in seconds from 1st Jan 1980 to current time
            difDateTime = DateTime.Now - new DateTime(1980, 1, 1);
            intTimeResult = Convert.ToInt32(difDateTime.TotalSeconds);

            byte[] bMessageCode;
            byte[] bUserId;
            byte[] bGroupId;
            byte[] bAmount;
            byte[] bTransactionId;
            byte[] bAccountNo;
            byte[] bHoldReleaseFlag;
            byte[] bProductCode;

            // Encoding.ASCII writes one byte per character and turns non-ASCII characters into
            // '?'; only the group id is trimmed first.
            bMessageCode = Encoding.ASCII.GetBytes(pAXISPGStruct.MessageCode);
            bUserId = Encoding.ASCII.GetBytes(pAXISPGStruct.UserId);
            bGroupId = Encoding.ASCII.GetBytes(pAXISPGStruct.GroupId.Trim());
            bAmount = Encoding.ASCII.GetBytes(pAXISPGStruct.Amount);
            bTransactionId = Encoding.ASCII.GetBytes(pAXISPGStruct.TransactionId);
            bAccountNo = Encoding.ASCII.GetBytes(pAXISPGStruct.AccountNo);
            bHoldReleaseFlag = Encoding.ASCII.GetBytes(pAXISPGStruct.HoldReleaseFlag);
            bProductCode = Encoding.ASCII.GetBytes(pAXISPGStruct.ProductCode);

            byte[] result = null;
            result = new byte[130];

            System.Buffer.BlockCopy(bMessageCode, 0, result, 0, bMessageCode.Length);
            System.Buffer.BlockCopy(bUserId, 0, result, 10, bUserId.Length);
            System.Buffer.BlockCopy(bGroupId, 0, result, 30, bGroupId.Length);
            System.Buffer.BlockCopy(bAmount, 0, result, 50, bAmount.Length);
            System.Buffer.BlockCopy(bTransactionId, 0, result, 70, bTransactionId.Length);
            System.Buffer.BlockCopy(bAccountNo, 0, result, 90, bAccountNo.Length);
            System.Buffer.BlockCopy(bHoldReleaseFlag, 0, result, 110, bHoldReleaseFlag.Length);
            System.Buffer.BlockCopy(bProductCode, 0, result, 120, bProductCode.Length);

            return result;
        }

        public bool SendDataToAXISAndUpdatedinDB(string strBankId, string strTxnRefNo, string strUserId, string strGroupId, int intRequestType, string strAccountNo, double dblBlockedAmt,
             double dblAvailBalance, bool bRespReceived, string strHoldReleaseFlag, string strEnteredBy, string strProductCode = "")
        {
            try
            {
                ErrorLog.WriteLog("AXISPGRequest.cs", "SendDataToAXISAndUpdatedinDB: ", " ProductCode: " + strProductCode);
                Microsoft.Practices.EnterpriseLibrary.Data.Database DB;
                DB = DatabaseFactory.CreateDatabase(GenericConfigManager.PG_CONN_STRING, true);
                // Arguments bind to the stored procedure by position, so their order must match
                // its parameter list; account number, hold/release flag and product code are not
                // passed to it.
                DB.ExecuteNonQuery("stp_PGUpdateBOBRequestResponse", strBankId, strTxnRefNo, strUserId, strGroupId, intRequestType, dblBlockedAmt, dblAvailBalance, bRespReceived, null, strEnteredBy);

                tagAXISPGStruct pAXISPGStruct = new tagAXISPGStruct();

                // Any request type other than 1, 2 or 3 leaves MessageCode at the struct's default
                // value.
                if (intRequestType == 1) //Balance Inquiry
                {
                    pAXISPGStruct.MessageCode = PGConfigManager.PG_AXIS_BALANCE_INQUIRY_REQUEST_ID;
                }
                else if (intRequestType == 2) //Fund Hold
                {
                    pAXISPGStruct.MessageCode = PGConfigManager.PG_AXIS_FUND_HOLD_REQUEST_ID;
                }
                else if (intRequestType == 3) //Fund Release
                {
                    pAXISPGStruct.MessageCode = PGConfigManager.PG_AXIS_FUND_RELEASE_REQUEST_ID;
                }

                pAXISPGStruct.UserId = strUserId;
                pAXISPGStruct.GroupId = strGroupId;
                // ToString uses the current culture, so with a dot separator 1500.5 becomes
                // "00000000001500.5"; strings longer than 16 characters are kept whole.
                pAXISPGStruct.Amount = dblBlockedAmt.ToString().PadLeft(16, '0');
                pAXISPGStruct.TransactionId = strTxnRefNo;
                pAXISPGStruct.AccountNo = strAccountNo;
                pAXISPGStruct.HoldReleaseFlag = strHoldReleaseFlag;
                pAXISPGStruct.ProductCode = strProductCode;

                // Returns true as soon as the queue write returns; no reply is read here.
                qwSendData.WriteMessage(GenerateBytes(pAXISPGStruct));
                return true;
            }
            catch (Exception Ex)
            {
                // The four-argument LogWriter.WriteLog with "PG" writes the full exception to the
                // PG subfolder's daily log.
                LogWriter.WriteLog("AXISPGRequest.cs", "SendDataToAXISAndUpdatedinDB", Ex.ToString(), "PG");
                return false;
            }
        }
    }
}
