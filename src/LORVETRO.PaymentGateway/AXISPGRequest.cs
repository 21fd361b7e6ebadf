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
        OrdrEQueuewriter qwSendData;

        public AXISPGRequest()
        {
            qwSendData = new OrdrEQueuewriter((PGConfigManager.PG_AXIS_WRITE_QUEUEPATH), MessageFormat.Unicode, 0);
        }

        private byte[] GenerateBytes(tagAXISPGStruct pAXISPGStruct)
        {
            long intTimeResult;
            TimeSpan difDateTime;

            //Time in seconds from 1st Jan 1980 to current time
            difDateTime = DateTime.Now - new DateTime(1980, 1, 1);
            intTimeResult = Convert.ToInt32(difDateTime.TotalSeconds);

            byte[] outArray0;
            byte[] outArray1;
            byte[] outArray2;
            byte[] outArray3;
            byte[] outArray4;
            byte[] outArray5;
            byte[] outArray6;
            byte[] outArray7;

            outArray0 = Encoding.ASCII.GetBytes(pAXISPGStruct.MessageCode);
            outArray1 = Encoding.ASCII.GetBytes(pAXISPGStruct.UserId);
            outArray2 = Encoding.ASCII.GetBytes(pAXISPGStruct.GroupId.Trim());
            outArray3 = Encoding.ASCII.GetBytes(pAXISPGStruct.Amount);
            outArray4 = Encoding.ASCII.GetBytes(pAXISPGStruct.TransactionId);
            outArray5 = Encoding.ASCII.GetBytes(pAXISPGStruct.AccountNo);
            outArray6 = Encoding.ASCII.GetBytes(pAXISPGStruct.HoldReleaseFlag);
            outArray7 = Encoding.ASCII.GetBytes(pAXISPGStruct.ProductCode);

            byte[] result = null;
            result = new byte[130];

            System.Buffer.BlockCopy(outArray0, 0, result, 0, outArray0.Length);
            System.Buffer.BlockCopy(outArray1, 0, result, 10, outArray1.Length);
            System.Buffer.BlockCopy(outArray2, 0, result, 30, outArray2.Length);
            System.Buffer.BlockCopy(outArray3, 0, result, 50, outArray3.Length);
            System.Buffer.BlockCopy(outArray4, 0, result, 70, outArray4.Length);
            System.Buffer.BlockCopy(outArray5, 0, result, 90, outArray5.Length);
            System.Buffer.BlockCopy(outArray6, 0, result, 110, outArray6.Length);
            System.Buffer.BlockCopy(outArray7, 0, result, 120, outArray7.Length);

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
                DB.ExecuteNonQuery("stp_PGUpdateBOBRequestResponse", strBankId, strTxnRefNo, strUserId, strGroupId, intRequestType, dblBlockedAmt, dblAvailBalance, bRespReceived, null, strEnteredBy);

                tagAXISPGStruct pAXISPGStruct = new tagAXISPGStruct();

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
                pAXISPGStruct.Amount = dblBlockedAmt.ToString().PadLeft(16, '0');
                pAXISPGStruct.TransactionId = strTxnRefNo;
                pAXISPGStruct.AccountNo = strAccountNo;
                pAXISPGStruct.HoldReleaseFlag = strHoldReleaseFlag;
                pAXISPGStruct.ProductCode = strProductCode;

                qwSendData.WriteMessage(GenerateBytes(pAXISPGStruct));
                return true;
            }
            catch (Exception Ex)
            {
                LogWriter.WriteLog("AXISPGRequest.cs", "SendDataToAXISAndUpdatedinDB", Ex.ToString(), "PG");
                return false;
            }
        }
    }
}
