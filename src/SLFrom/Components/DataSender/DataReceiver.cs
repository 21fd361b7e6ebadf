/*
 * Turns a bank's reply, already collected as name/value pairs, into a BankResponse according to
 * the interface type. EPI replies are read as query-string fields, and S2S replies carry
 * URL-encoded XML in a single S2SParam field; the dual-verification path parses EPI only. Both
 * methods log a fixed message when the config log flag is ON and then rethrow, so callers see
 * every parsing error. Any other interface type yields an empty BankResponse.
 */
using System;
using System.Collections.Specialized;
using LORVETRO.PG.SendRequest;
using GenericDBManipulation;
using System.Data;
using System.Web;


namespace LORVETRO.PG.DataSender
{
    public class DataReceiver
    {
        DataFetcher df;
        LogWriter lwlog;
        public DataReceiver()
        {
        }

        

        public BankResponse FormResponseStruct(NameValueCollection colpResponse, string strpInterfaceType, string strpBankID, string strGroupCode, string strBlockThirdParty)
        {
            BankResponse objBankResponse = new BankResponse();

            try
            {
                
                lwlog = new LogWriter(GenericBL.PGConfigManager.PG_LOGFILE_PATH.ToString().Trim());
              
                

                // The type is trimmed and upper-cased first, so " epi" matches EPI; a null type
                // throws inside the try and is logged and rethrown.
                switch (strpInterfaceType.Trim().ToUpper())
                {
                    case ("EPI"):           //For EPI
                        StructGen objStruct = new StructGen();

                        // These two fields are read only to be logged; FromQueryString does the
                        // actual parsing from the full collection.
                        string strBankRefNo = objStruct.GetValue(colpResponse, "bank_transaction_id");
                        string strRRN = objStruct.GetValue(colpResponse, "rrn");
                        LogWriter.WriteLog("DataReceiver.cs", "FormResponseStruct ", "bank_transaction_id " + strBankRefNo + " , " + strRRN);

                        objBankResponse.FromQueryString(colpResponse, strGroupCode, strpBankID, strBlockThirdParty);
                        break;

                    case ("S2S"):           //For S2S
                        StructGen objStruct2 = new StructGen();

                        string strXmlData = objStruct2.GetValue(colpResponse, "S2SParam");
                        // S2SParam arrives URL-encoded and is decoded before FromXML parses it, so
                        // %3Cx%3E becomes <x>.
                        strXmlData = System.Web.HttpUtility.UrlDecode(strXmlData);
                        objBankResponse.FromXML(strXmlData, strGroupCode, strpBankID);
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                if (df != null)
                    df.CloseConnection();
                // Logging depends on the config flag, but the exception is rethrown either way.
                if (GenericBL.PGConfigManager.PG_LOGFLAG_STATUS.ToString().Trim() == "ON")
                {
                    string strMessage = "Error in forming response structure";
                    lwlog = new LogWriter(GenericBL.PGConfigManager.PG_LOGFILE_PATH.ToString().Trim());
                    lwlog.WriteLog(strMessage);
                }

                throw ex;
            }

            return objBankResponse;
        }

        public BankResponse formBankRespForDualVerfication(NameValueCollection colpResponse, string strpInterfaceType, string strpBankID, string strGroupCode,string strBlockThirdParty)
        {
            BankResponse objBankResponse = new BankResponse();
            try
            {
                lwlog = new LogWriter(GenericBL.PGConfigManager.PG_LOGFILE_PATH.ToString().Trim());
                switch (strpInterfaceType.Trim().ToUpper())
                {
                    case ("EPI"):           //For EPI
                        objBankResponse.ParseDualVerifiedBankResponse(strpBankID,colpResponse);
                        break;

                    // S2S is accepted but not parsed here, so the caller gets the empty
                    // BankResponse created above.
                    case ("S2S"):
                        break;

                    default:
                        break;
                }
            }
            catch (Exception)
            {
               
                if (GenericBL.PGConfigManager.PG_LOGFLAG_STATUS.ToString().Trim() == "ON")
                {
                    string strMessage = "Error in forming response structure";
                    lwlog = new LogWriter(GenericBL.PGConfigManager.PG_LOGFILE_PATH.ToString().Trim());
                    lwlog.WriteLog(strMessage);
                }

                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
            return objBankResponse;
        }
    }
}
