/*
 * Appends payment-gateway bank requests and responses as comma-separated rows to two daily CSV
 * files in a RequestResponse subfolder. The constructor fixes both paths once, creating the folder
 * and writing a header row into any file that does not exist yet. WriteRequest and WriteResponse
 * then each open their file in append mode, write one row and close it, so no stream stays open
 * between calls. Because the paths are computed only at construction, an instance keeps writing to
 * the same day's files for its whole lifetime.
 */
using System;
using System.IO;
using LORVETRO.GenericBL;
using LORVETRO.PG.PaymentGatewayLog;

namespace LORVETRO.PG.PaymentGatewayLog
{
    public class RequestResponseLog      
    {
        /// <summary>
        /// Reassigned by every member, and each member opens, writes and closes it within a single
        /// call.
        /// </summary>
        private StreamWriter sw;
        string strRequestPath, strResponsePath;
        PaymentGatewayLogWriter lwlog;
       
        public RequestResponseLog(string strpFolderPath)
        {
            try
            {
                // Status messages for this class go to a separate log file named by configuration,
                // never into the CSV files.
                lwlog = new PaymentGatewayLogWriter(PGConfigManager.PG_LOGFILE_PATH.ToString().Trim());
                string strRequestResponseFolder = strpFolderPath + "\\RequestResponse";
                if (!Directory.Exists(strRequestResponseFolder))
                {
                    Directory.CreateDirectory(strRequestResponseFolder);
                }
                if (!(strRequestResponseFolder.EndsWith(@"\")))
                {
                    strRequestResponseFolder += @"\";
                }

                // Year, month and day are appended without zero padding, so month 3 and day 12 add
                // "312" to the name; the request and response files share the same date stem.
                strRequestPath = strRequestResponseFolder + @"\logRequest" + DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() + ".csv";
                strResponsePath = strRequestResponseFolder + @"\logResponse" + DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString() + DateTime.Now.Day.ToString() + ".csv";
                
                // The header is written only when the file is new, so a later instance on the same
                // day appends rows below the existing header.
                if (File.Exists(strRequestPath) == false)
                {
                    sw = new StreamWriter(strRequestPath, true);
                    sw.WriteLine("InterfaceType , AppID , TransactionID , AgencyID , TxnRefNo , FromCustID , FromAccNo , ToCustId , ToAccNo , HoldDesc , Amount , ServiceCharge , Currency , SuccStatFlag , FailStatFlag , BankID , DateTime");
                    sw.Close();
                }

               
                if (File.Exists(strResponsePath) == false)
                {
                    sw = new StreamWriter(strResponsePath, true);
                    sw.WriteLine(" InterfaceType , TxnRefNo , ResponseCode , ResponseMsg , SuccStatFlag , FailStatFlag , DateTime , FromCustId , ToCustId , TxnCurrency , TxnAmt , BankRefNo , BankId , ScAmt");
                    sw.Close();
                }

                // The success message is logged only when the configured flag, trimmed, is exactly
                // "ON".
                if (PGConfigManager.PG_LOGFLAG_STATUS.ToString().Trim() == "ON")
                {
                    string strLogMessage = "Request and response log files created successfully";
                    lwlog.WriteLog(strLogMessage);
                }
            }
            catch (Exception ex)
            {
                // The exception is not rethrown: the instance is still returned, possibly with
                // unset paths, and the failure is recorded only when logging is ON.
                if (PGConfigManager.PG_LOGFLAG_STATUS.ToString().Trim() == "ON")
                {
                    lwlog = new PaymentGatewayLogWriter(PGConfigManager.PG_LOGFILE_PATH.ToString().Trim());
                    string strLogMessage = "Error in creating request and response log files";
                    lwlog.WriteLog(strLogMessage);
                }
            }
        }

        public void WriteRequest(LORVETRO.PG.SendRequest.BankRequest pbankrequest, string strpInterfaceType)
        {
            try
            {
                // Append mode adds one row per call; values are written as they are, without
                // quoting, in the same order as the request header.
                sw = new StreamWriter(strRequestPath, true);

                sw.WriteLine(strpInterfaceType + "," + pbankrequest.AppId + "," + pbankrequest.TransactionId + "," + 
                    pbankrequest.AgencyId + "," + pbankrequest.TransactionRefNo + "," + pbankrequest.FromCustomerId + "," + 
                    pbankrequest.FromAccountNo + "," + pbankrequest.ToCustomerId + "," + pbankrequest.ToAccountNo + "," + 
                    pbankrequest.Description + "," + pbankrequest.Amount.ToString() + "," + pbankrequest.ServiceCharge.ToString() + "," + 
                    pbankrequest.Currency + "," + pbankrequest.SuccessFlag + "," + pbankrequest.FailureFlag +  "," + 
                    pbankrequest.BankID + "," + pbankrequest.DateTime);

                sw.Close();
            }
            catch (Exception Ex)
            {
                // Write failures are only printed to the console; the caller gets no signal.
                Console.WriteLine(Ex.Message);
            }
        }

        public void WriteResponse(LORVETRO.PG.SendRequest.BankResponse pbankresponse, string strpInterfaceType)
        {
            try
            {
                // Same append pattern as WriteRequest, producing fourteen comma-separated fields
                // per row.
                sw = new StreamWriter(strResponsePath, true);
                
                sw.WriteLine(strpInterfaceType + "," + pbankresponse.TransactionReferenceNo + "," + pbankresponse.ResponseCode + "," + 
                    pbankresponse.ResponseMessage + "," + pbankresponse.SuccessFlag.ToString() + "," + pbankresponse.FailureFlag.ToString() + "," + 
                    pbankresponse.Date + "," + pbankresponse.FromCustomerId + "," + pbankresponse.AgencyID + "," + pbankresponse.Currency + "," + 
                    pbankresponse.Amount.ToString() + "," + pbankresponse.BankRefNo + "," + pbankresponse.BankID + "," + pbankresponse.ServiceChargeAmount.ToString());

                sw.Close();
            }
            catch (Exception Ex)
            {
                Console.WriteLine(Ex.Message);
            }
        }
    }
}
