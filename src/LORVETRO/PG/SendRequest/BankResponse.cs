/*
 * Turns a bank or payment gateway reply into one normalized set of fields: transaction and bank
 * reference numbers, amount, account and customer ids, a numeric response code and a message.
 * Callers pick the entry point by reply format. FromXML takes an XML string, FromQueryString takes
 * posted name-value pairs, and ParseDualVerifiedBankResponse takes the dual-verify reply. The
 * first two choose a parsing branch from a numeric bank group code. Branches read fields through
 * StructGen, decode or decrypt wrapped payloads, and set ResponseCode to 0 for success and nonzero
 * otherwise. FromXML and FromQueryString end by copying TransactionReferenceNo and BankRefNo into
 * the ASP.NET session. No method resets the instance fields, so a second parse on the same
 * instance keeps every field the new branch does not assign.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Data;
using System.Security.Cryptography;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;
using LORVETRO.iNetNet;
using BouncyCastleAESEncryption;
using IOBPG;
using System.Collections.Specialized;
using System.Collections.Generic;

namespace LORVETRO.PG.SendRequest
{
    /// <summary>
    /// One instance holds the result of parsing one reply: call a parse method, then read the
    /// properties. ResponseCode, ServiceChargeAmount, SuccessFlag, FailureFlag, Paid and
    /// FailureCode have no setters, so only the parse methods below can change them.
    /// </summary>
    public class BankResponse
    {
        private double dblAmount;
        /// <summary>
        /// Set only by the fedBank, pnbBank and bobBank branches and the YES dual-verify branch,
        /// and 0 for every other group. The fedBank checksum string includes it in default double
        /// formatting, so 0 appears there as "0".
        /// </summary>
        private double dblServiceChargeAmount;
        /// <summary>
        /// Normalized outcome read through ResponseCode: 0 means success and 1 means failure. The
        /// citybank branch can also give 2, when the bank's resCode is "002". As an int field it
        /// starts at 0.
        /// </summary>
        private int iResponseCode;
        private string strINBRefNo;
        /// <summary>
        /// First characters of the success and failure flags echoed by some banks, or a space until
        /// a branch sets them. The fedBank checksum string embeds both characters, so their exact
        /// values affect the hash.
        /// </summary>
        private char cSuccessFlag = ' ';
        private char cFailureFlag = ' ';
        /// <summary>
        /// Read only by ParseDualVerifiedBankResponse. FromQueryString has a parameter with the
        /// same name that hides this field inside that method, so a value passed there is not
        /// stored here.
        /// </summary>
        private string strBlockThirdParty = String.Empty;
        /// <summary>
        /// Raw PAID or STATUS text, stored by the pnbBank, axisBank, iobBank, ttyBank,
        /// pnb_ccavenue_Bank and maharashtraBank branches. For every other group it keeps "N", and
        /// it is exposed through Paid.
        /// </summary>
        private string strPaid = "N";
        /// <summary>
        /// Failure code from the two atom branches, which start it at "0" and then try to read
        /// f_code. Exposed through FailureCode, where "OK" is the success value those branches
        /// test.
        /// </summary>
        private string strFailureCode = "0";
        /// <summary>
        /// Selects the decoding mode in ClientCodeDecryption: "1" passes data through, "2" decodes
        /// Base64, and "3" runs TGDecryption. The default "1" means no transformation until a
        /// caller sets ClientCodeEncryptionFlag.
        /// </summary>
        private string strClientCodeEncryptionFlag = "1";
        /// <summary>
        /// Checksum value read from the reply by the fedBank payment path, billDeskBank and rblBank
        /// branches. The fedBank path compares it with a recomputed value.
        /// </summary>
        string strCheckSum = string.Empty;
        /// <summary>
        /// Raw status text kept public so callers can inspect it. It is written by the fedBank
        /// reconciliation path and by the federal_bank, aubankUPI, fastag, sib_Bank and Paytm
        /// branches.
        /// </summary>
        public string strTransStatus = string.Empty;
        /// <summary>
        /// Set to true by the fedBank branch when the reply carries a TransactionId key. No shown
        /// code sets it back to false, so once true it stays true for this instance.
        /// </summary>
        public bool bIsReconcileTxn;

        public BankResponse() { }
        #region Properties

        public String TransactionReferenceNo
        {
            get;
            set;
        }

        /// <summary>
        /// Set only by the iciciBank branch, from an ITC pair inside the decoded QS block. The same
        /// value also overwrites TransactionReferenceNo and is echoed in the verification query.
        /// </summary>
        public String ITC
        {
            get;
            set;
        }

        public int ResponseCode
        {
            get { return iResponseCode; }
        }

        public String AgencyID
        {
            get;
            set;
        }

        public String BankID
        {
            get;
            set;
        }

        public String ResponseMessage
        {
            get;
            set;
        }

        public String FromCustomerId
        {
            get;
            set;
        }

        public String Currency
        {
            get;
            set;
        }

        public double Amount
        {
            get { return dblAmount; }
            set { dblAmount = value; }
        }

        public String FromAccountNo
        {
            get;
            set;
        }

        public double ServiceChargeAmount
        {
            get { return dblServiceChargeAmount; }
        }

        public char SuccessFlag
        {
            get { return cSuccessFlag; }
        }

        public char FailureFlag
        {
            get { return cFailureFlag; }
        }

        public String Date
        {
            get;
            set;
        }

        public String BankRefNo
        {
            get;
            set;
        }

        /// <summary>
        /// Added for ICICI FASTag
        /// </summary>
        public string bank_transaction_id
        {
            get;
            set;
        }

        /// <summary>
        /// Added for ICICI FASTag
        /// </summary>
        public string rrn
        {
            get;
            set;
        }

        public String ATOMRefNo
        {
            get;
            set;
        }

        /// <summary>
        /// Added for HDFC
        /// </summary>
        public String HDFCRefNo
        {
            get;
            set;
        }

        /// <summary>
        /// Added for BillDesk
        /// </summary>
        public String BillDeskRefNo
        {
            get;
            set;
        }
        /// <summary>
        /// Returns strPaid, so groups whose branch never reads PAID report "N" here.
        /// </summary>
        public String Paid
        {
            get { return strPaid; }
        }

        public String TransactionId
        {
            get;
            set;
        }

        /// <summary>
        /// Either one of the fixed markers "17P" and "17N" chosen by FromXML and some
        /// FromQueryString branches, or the raw msgId, MSGID or BLOCK_FLG value the bank sent.
        /// </summary>
        public string MessageId
        {
            get;
            set;
        }

        public string Product
        {
            get;
            set;
        }

        /// <summary>
        /// Returns strFailureCode, which the atom branches also copy into ResponseMessage before
        /// replacing it with a success or failure text.
        /// </summary>
        public string FailureCode
        {
            get { return strFailureCode; }
        }

        /// <summary>
        /// Filled only by the rblBank branch, from the journalNo field.
        /// </summary>
        public string PGTraceNo
        {
            get;
            set;
        }

        /// <summary>
        /// Must be set before ClientCodeDecryption runs, because that method switches on the
        /// backing field. Values other than "1", "2" or "3" leave data unchanged.
        /// </summary>
        public string ClientCodeEncryptionFlag
        {
            get { return strClientCodeEncryptionFlag; }
            set { strClientCodeEncryptionFlag = value; }
        }

        /// <summary>
        /// Added for fed bank
        /// </summary>
        public string INBRefNo
        {
            // Written through this property by the atom, atomUPI, fastag and Paytm branches. The
            // cbiBank branch writes the backing field directly from inbrefno.
            get { return strINBRefNo; }
            set { strINBRefNo = value; }
        }
        #endregion

        /// <summary>
        /// This method will decode the base64 encrypted string 
        /// </summary>
        /// <param name="strData"></param>
        /// <returns></returns>
        public String DecodeFromBase64(String strData)
        {
            // Any exception from Base64Decoder, for example on malformed input, is swallowed here
            // and yields "". Callers therefore cannot tell a failed decode from genuinely empty
            // content.
            String strOutput = "";
            try
            {
                Base64Decoder objBase64Decoder = new Base64Decoder();
                strOutput = objBase64Decoder.GetDecodedString(strData);
            }
            catch
            {
                strOutput = "";
            }
            return strOutput;
        }

        /// <summary>
        /// This method will decrypt the DES encrypted message
        /// </summary>
        /// <param name="strEncryptedString"></param>
        /// <returns></returns>
        public static string DESDecrypt(String strEncryptedString)
        {
            String strOutput = "";
            try
            {
                // The ASCII bytes of PG_DES_ENCRYPTION_KEY are passed to CreateDecryptor as both
                // key and IV, and the input must be Base64 text of the ciphertext. Any failure,
                // such as bad Base64, a key of the wrong length or a padding error, is caught and
                // returns "".
                byte[] arrKeyByteSize = System.Text.ASCIIEncoding.ASCII.GetBytes(PGConfigManager.PG_DES_ENCRYPTION_KEY);
                DESCryptoServiceProvider crPt = new DESCryptoServiceProvider();
                MemoryStream memoEncrypted = new MemoryStream(System.Convert.FromBase64String(strEncryptedString));
                CryptoStream crptoStream = new CryptoStream(memoEncrypted, crPt.CreateDecryptor(arrKeyByteSize, arrKeyByteSize), CryptoStreamMode.Read);
                StreamReader strRead = new StreamReader(crptoStream);
                // StreamReader decodes the decrypted bytes as UTF-8 by default and reads until the
                // crypto stream ends, which also removes the padding.
                strOutput = strRead.ReadToEnd();
            }
            catch
            {
                strOutput = "";
            }
            return strOutput;
        }

        /// <summary>
        /// This method will decrypt the ClientCodeDEC encrypted message
        /// </summary>
        /// <param name="strData"></param>
        /// <returns></returns>
        private String ClientCodeDecryption(String strData)
        {
            String strOriginalText = strData;
            try
            {
                // Example: with flag "2" the value "QUJD" returns "ABC". With flag "3" the same
                // input is Base64-decoded to "ABC" and then substituted to "CG" plus the image of
                // "C" ("J"), giving "CGJ". Unknown flags fall to default and return the input
                // unchanged.
                switch (strClientCodeEncryptionFlag)
                {
                    case "1":
                        strOriginalText = strData;
                        break;
                    case "2":
                        strOriginalText = DecodeFromBase64(strData);
                        break;
                    case "3":
                        strOriginalText = TGDecryption(strData);
                        break;
                    default:
                        break;
                }
            }
            catch
            {
                // TGDecryption and DecodeFromBase64 already catch their own errors, so this
                // fallback to the original text only covers failures outside them.
                strOriginalText = strData;
            }
            return strOriginalText;
        }

        /// <summary>
        ///  This method will decrypt the TG encrypted message
        /// </summary>
        /// <param name="strOriginalText"></param>
        /// <returns></returns>
        private String TGDecryption(String strOriginalText)
        {
            String strOutput = "";
            try
            {
                // Base64 decoding comes first, and the character substitution below is applied to
                // the decoded text. If decoding fails, DecodeFromBase64 returns "" and the result
                // is "".
                strOriginalText = DecodeFromBase64(strOriginalText);

                // Substitution table from uppercase letters and digits to uppercase letters and
                // digits, with 36 distinct keys and 36 distinct values, so every key has exactly
                // one output. Tracing it, "TUA" becomes "ABC" and "M" becomes "0". Lowercase
                // letters are not keys.
                Dictionary<String, String> dictTGEncryptKey = new Dictionary<string, string>();
                dictTGEncryptKey.Add("T", "A");
                dictTGEncryptKey.Add("U", "B");
                dictTGEncryptKey.Add("A", "C");
                dictTGEncryptKey.Add("V", "D");
                dictTGEncryptKey.Add("N", "E");
                dictTGEncryptKey.Add("9", "F");
                dictTGEncryptKey.Add("B", "G");
                dictTGEncryptKey.Add("S", "H");
                dictTGEncryptKey.Add("8", "I");
                dictTGEncryptKey.Add("C", "J");
                dictTGEncryptKey.Add("R", "K");
                dictTGEncryptKey.Add("D", "L");
                dictTGEncryptKey.Add("O", "M");
                dictTGEncryptKey.Add("7", "N");
                dictTGEncryptKey.Add("E", "O");
                dictTGEncryptKey.Add("Q", "P");
                dictTGEncryptKey.Add("6", "Q");
                dictTGEncryptKey.Add("F", "R");
                dictTGEncryptKey.Add("5", "S");
                dictTGEncryptKey.Add("4", "T");
                dictTGEncryptKey.Add("G", "U");
                dictTGEncryptKey.Add("P", "V");
                dictTGEncryptKey.Add("3", "W");
                dictTGEncryptKey.Add("2", "X");
                dictTGEncryptKey.Add("H", "Y");
                dictTGEncryptKey.Add("1", "Z");
                dictTGEncryptKey.Add("M", "0");
                dictTGEncryptKey.Add("I", "1");
                dictTGEncryptKey.Add("Y", "2");
                dictTGEncryptKey.Add("Z", "3");
                dictTGEncryptKey.Add("J", "4");
                dictTGEncryptKey.Add("0", "5");
                dictTGEncryptKey.Add("L", "6");
                dictTGEncryptKey.Add("K", "7");
                dictTGEncryptKey.Add("W", "8");
                dictTGEncryptKey.Add("X", "9");

                char[] ch = strOriginalText.ToCharArray();
                for (int i = 0; i < ch.Length; i++)
                {
                    // Each character is looked up as a one-character string. Mapped characters are
                    // replaced, and anything else (lowercase, punctuation, "=") is copied as is:
                    // "TU-a" becomes "AB-a".
                    if (dictTGEncryptKey.ContainsKey(ch[i].ToString()))
                    {
                        strOutput += dictTGEncryptKey[ch[i].ToString()];
                    }
                    else
                    {
                        strOutput += ch[i];
                    }
                }
            }
            catch
            {
                // An exception anywhere, including from the table setup, discards any partial
                // output and returns "".
                strOutput = "";
            }
            return strOutput;
        }

        /// <summary>
        /// This method will parse the XML response received from the bank in XML POST/Socket communication
        /// </summary>
        /// <param name="strpResponse"></param>
        /// <param name="strpGroupCode"></param>
        /// <param name="strpBankId"></param>
        public void FromXML(String strpResponse, String strpGroupCode, String strpBankId)
        {
            // Only group code 3 has a branch. Any other numeric code assigns nothing and just
            // copies the current reference numbers to the session, and a non-numeric code makes
            // Int32.Parse throw.
            StructGen objStructGen = new StructGen();
            int iGroupCode = Int32.Parse(strpGroupCode);
            switch (iGroupCode)
            {
                case 3: //For BOI 
                    BankRefNo = objStructGen.GetAtrribute(strpResponse, "REFNO");
                    AgencyID = objStructGen.GetAtrribute(strpResponse, "AGENCYID");
                    TransactionReferenceNo = objStructGen.GetAtrribute(strpResponse, "TXNREFNO");
                    FromAccountNo = objStructGen.GetAtrribute(strpResponse, "HOLDACCTNO");
                    Date = objStructGen.GetAtrribute(strpResponse, "DATETIME");
                    // RESPCODE must parse as an integer. Zero is success with a fixed message, and
                    // any other value is collapsed to 1 with the bank's RESPMSG kept as the
                    // message, so a RESPCODE of 51 reports 1.
                    iResponseCode = Int32.Parse(objStructGen.GetAtrribute(strpResponse, "RESPCODE"));
                    if (iResponseCode == 0)
                    {
                        ResponseMessage = "Transaction Completed Successfully.";
                    }
                    else
                    {
                        iResponseCode = 1;
                        ResponseMessage = objStructGen.GetAtrribute(strpResponse, "RESPMSG");
                    }
                    BankID = strpBankId;
                    // The default marker is "17P". A TRANSACTIONID of exactly "7003" switches it
                    // to "17N", and no other value changes it.
                    MessageId = "17P";
                    TransactionId = objStructGen.GetAtrribute(strpResponse, "TRANSACTIONID");
                    if(TransactionId=="7003")
                    {
                        MessageId = "17N";
                    }
                    break;
            }
            // HttpContext.Current is null outside an ASP.NET request, and then this line throws
            // NullReferenceException. Within a request, both values replace any earlier ones
            // stored under these keys.
            System.Web.HttpContext.Current.Session["PGTxnRefNo"] = TransactionReferenceNo;
            System.Web.HttpContext.Current.Session["PGBankRefNo"] = BankRefNo;
        }

        /// <summary>
        /// This method will parse the Query string response received from the bank in Query String communication
        /// </summary>
        /// <param name="colpResponse"></param>
        /// <param name="strpGroupCode"></param>
        /// <param name="strpBankId"></param>
        public void FromQueryString(NameValueCollection colpResponse, String strpGroupCode, String strpBankId , String strBlockThirdParty)
        {
            // strResponse is reused in the fedBank branch to hold the CheckSumKey taken from the
            // stored request.
            String strResponse = "";
            String strDecryptedContent = "";
            String strEncrOnlyClientCode = "";

            byte[] btRequestBytes;
            String strQuery;

            StructGen objStructGen = new StructGen();

            StructGen objStructGenNew = new StructGen();
            // bank_transaction_id and rrn are read and logged for every group before the switch.
            // Only the icici_fastag/OBC_Fastag branch reads them again into properties.
            string bank_trans_id = objStructGenNew.GetValue(colpResponse, "bank_transaction_id");
            string strRrn = objStructGenNew.GetValue(colpResponse, "rrn");
            LogWriter.WriteLog("BankResponse.cs", "FromQueryString 1 ", "bank_transaction_id " + bank_trans_id + " , " + strRrn);
            // The group code must be numeric or Int32.Parse throws. A code with no matching case
            // assigns nothing, and only the session copy after the switch runs.
            int iGroupCode = Int32.Parse(strpGroupCode);
            switch (iGroupCode)
            {
                // Handles two reply shapes. Replies with a TransactionId key are reconciliation
                // replies and use MerchantRefNo and the *StaticFlag fields. Other replies are
                // payment replies and use MerchRefNo, StSucFlg/StFailFlg and a checksum. The
                // fields read first are common to both shapes.
                case (int)EnumBankGroupCode.fedBank: //1.HDFC and TN City union bank //11.YES
                    FromCustomerId = objStructGen.GetValue(colpResponse, "ClientCode");
                    AgencyID = objStructGen.GetValue(colpResponse, "MerchantCode");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "TxnAmount"));
                    Date = objStructGen.GetValue(colpResponse, "Date");
                    BankRefNo = objStructGen.GetValue(colpResponse, "BankRefNo");
                    ResponseMessage = objStructGen.GetValue(colpResponse, "Message");

                    //START: Changes for HDFC EPI reconcilliation
                    if (colpResponse["TransactionId"] != null)
                    {
                        // NameValueCollection's indexer returns null for a missing key, so the
                        // mere presence of TransactionId selects this path, whatever its value.
                        bIsReconcileTxn = true;
                        TransactionReferenceNo = objStructGen.GetValue(colpResponse, "MerchantRefNo");
                        // [0] takes the first character of each flag. An empty flag value throws
                        // IndexOutOfRangeException and ends the parse.
                        cSuccessFlag = objStructGen.GetValue(colpResponse, "SuccessStaticFlag")[0];
                        cFailureFlag = objStructGen.GetValue(colpResponse, "FailureStaticFlag")[0];
                        strTransStatus = objStructGen.GetValue(colpResponse, "flgSuccess");
                    }
                    else
                    {
                        // This compares the method parameter, not the field. Only "1" records the
                        // client account number, and any other value, including null, records "-".
                        if (strBlockThirdParty == "1")
                        {
                            FromAccountNo = objStructGen.GetValue(colpResponse, "ClientAccNum");
                        }
                        else
                        {
                            FromAccountNo = "-";
                        }
                        Currency = objStructGen.GetValue(colpResponse, "TxnCurrency");
                        // Amount is parsed again with the same result. TxnScAmount must also be
                        // numeric, or Double.Parse throws before the checksum step.
                        dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "TxnAmount"));
                        dblServiceChargeAmount = Double.Parse(objStructGen.GetValue(colpResponse, "TxnScAmount"));
                        TransactionReferenceNo = objStructGen.GetValue(colpResponse, "MerchRefNo");
                        cSuccessFlag = objStructGen.GetValue(colpResponse, "StSucFlg")[0];
                        cFailureFlag = objStructGen.GetValue(colpResponse, "StFailFlg")[0];
                    }
                    
                    // Reconciliation replies skip checksum verification. Success depends only on
                    // flgSuccess, trimmed and upper-cased, being "S", so " s " counts as success.
                    if (bIsReconcileTxn)
                    {
                        LORVETRO.LogWriter.WriteLog("SendRequest/BankResponse.cs", "FromQueryString", " HDFC EPI reconcillation response processing ", "PG");

                        if (strTransStatus.ToUpper().Trim() == "S")
                        {
                            iResponseCode = 0;
                            ResponseMessage = "Transaction Updated Successfully";
                        }
                        else
                        {
                            iResponseCode = 1;
                            // On a non-"S" status the Message value read at the top of the case is
                            // kept as the failure text.
                            ResponseMessage = ResponseMessage;
                        }
                    }
                    else
                    {
                        LORVETRO.LogWriter.WriteLog("SendRequest/BankResponse.cs", "FromQueryString", " HDFC EPI payment transaction response processing ", "PG");

                        // With at least one posted key the checksum is recomputed and compared.
                        // With none, the outcome rests only on ResponseMessage.
                        if (colpResponse.Count > 0)
                        {
                            strCheckSum = objStructGen.GetValue(colpResponse, "CheckSum");

                            // Loads the stored outgoing request for this merchant reference
                            // through stp_PGGetFundTransferRequest. The sRequestQuery column of
                            // the first row is parsed as a query string to recover CheckSumKey. If
                            // there is no row, strResponse stays empty and the string below ends
                            // with a bare "|".
                            Database objDatabase = DatabaseFactory.CreateDatabase(GenericConfigManager.PG_CONN_STRING, true);
                            DataSet objDataSet = objDatabase.ExecuteDataSet("stp_PGGetFundTransferRequest", TransactionReferenceNo);
                            if (objDataSet.Tables[0].Rows.Count > 0)
                            {
                                NameValueCollection nColl = System.Web.HttpUtility.ParseQueryString(Convert.ToString(objDataSet.Tables[0].Rows[0]["sRequestQuery"]));
                                strResponse = Convert.ToString(nColl["CheckSumKey"]);
                            }

                            // Field order and formatting decide the hash. For example, client C1,
                            // merchant M1, INR, amount 100.00, charge 0, reference R1, flags Y/N,
                            // date D, bank ref B, message "-" and key K give
                            // "C1|M1|INR|100|0|R1|Y|N|D|B|-|K". Amounts use default double
                            // formatting, so 100.00 becomes "100", and any reordering or
                            // reformatting changes the hash.
                            string strReturnCheckSumString = FromCustomerId + "|" + AgencyID + "|" + Currency + "|" + dblAmount + "|" + dblServiceChargeAmount
                                + "|" + TransactionReferenceNo + "|" + cSuccessFlag + "|" + cFailureFlag + "|" + Date + "|" + BankRefNo + "|" + ResponseMessage + "|" + strResponse;

                            // The helper computes the expected value from the joined string. The
                            // test below is an exact, case-sensitive string match against the
                            // CheckSum field the bank sent.
                            String sChecksumValueHDFC = LORVETRO.iNetNet.CommonMethods.GenerateCheckSumForHDFCBank(strReturnCheckSumString);

                            LORVETRO.LogWriter.WriteLog("SendRequest/BankResponse.cs", "FromQueryString", " CheckSumRcvdResp --> " + strCheckSum + ", sChecksumValueHDFC --> " + sChecksumValueHDFC, "PG");

                            LORVETRO.LogWriter.WriteLog("SendRequest/BankResponse.cs", "FromQueryString", " Checksum allowed ", "PG");

                            if (sChecksumValueHDFC == strCheckSum)
                            {
                                // With a matching checksum, "-" or an empty message is this
                                // group's success marker. Any other text is taken as the bank's
                                // failure reason and left in ResponseMessage.
                                if (ResponseMessage.Trim() == "-" || ResponseMessage == "")
                                {
                                    iResponseCode = 0;
                                }
                                else
                                {
                                    iResponseCode = 1;
                                }
                            }
                            else
                            {
                                // A mismatch fails the transaction whatever the bank reported, and
                                // the bank's message is replaced so the stored reason is the
                                // checksum failure.
                                iResponseCode = 1;
                                ResponseMessage = "CheckSum Failed";
                            }
                        }
                        else
                        {
                            LORVETRO.LogWriter.WriteLog("SendRequest/BankResponse.cs", "FromQueryString", " Checksum not allowed ", "PG");

                            if (ResponseMessage.Trim() == "-" || ResponseMessage == "")
                            {
                                iResponseCode = 0;
                            }
                            else
                            {
                                iResponseCode = 1;
                            }
                        }                   
                    }
                    // BankID is set after both the reconciliation and the payment path.
                    BankID = strpBankId;
                    //END: Changes for HDFC EPI validation
                    break;
                case (int)EnumBankGroupCode.iciciBank: //2
                    // The reply carries BID and PAID in clear plus a Base64 QS block. Values
                    // decoded from QS override the clear ones, and a server-to-server verification
                    // call below can still turn the result into a failure.
                    BankRefNo = objStructGen.GetValue(colpResponse, "BID");
                    ResponseMessage = objStructGen.GetValue(colpResponse, "PAID");
                    BankID = strpBankId;

                    strEncrOnlyClientCode = objStructGen.GetValue(colpResponse, "QS");
                    // DecodeFromBase64 returns "" on failure. Splitting "" gives one empty entry
                    // that matches no key, so a bad QS leaves only the clear BID and PAID.
                    strDecryptedContent = DecodeFromBase64(strEncrOnlyClientCode);
                    
                    // Initial decision from the clear PAID, which must be Y or y for success. A
                    // PAID pair inside QS replaces it.
                    iResponseCode = 1;
                    if (ResponseMessage.Trim() == "Y" || ResponseMessage.Trim() == "y")
                        iResponseCode = 0;
                    else
                        iResponseCode = 1;

                    LORVETRO.LogWriter.WriteLog("SendRequest/BankResponse.cs", "FromQueryString",
                       "strBankRefNo --> " + BankRefNo
                       + ", strResponseMessage --> " + ResponseMessage
                       + ", strResponseCode --> " + (ResponseCode)
                       + ", strBankID --> " + BankID
                       + ", strEncryptedContent --> " + strEncrOnlyClientCode
                       + ", strDecryptedContent --> " + strDecryptedContent, "PG");

                    // The decoded content is pipe-separated key=value pairs.
                    // "PRN=R1|AMT=10.50|PAID=Y|BID=B7" sets reference R1, amount 10.5, code 0 and
                    // BankRefNo B7. Unknown keys are ignored, and a known key written without "="
                    // throws IndexOutOfRangeException when pair1[1] is read.
                    string[] strArray1 = strDecryptedContent.Split('|');

                    foreach (string pair in strArray1)
                    {
                        string[] pair1 = pair.Split('=');

                        // Keys are trimmed and upper-cased before matching, so "prn" and " PRN"
                        // are both accepted. Values are trimmed when assigned.
                        switch (pair1[0].Trim().ToUpper())
                        {
                            case "PRN":
                                TransactionReferenceNo = pair1[1].Trim();
                                // An empty BankRefNo is normalized to "0" whenever PRN or BID is
                                // seen, so the verification query carries "0" rather than an empty
                                // BID.
                                if (BankRefNo == null || BankRefNo == "")
                                    BankRefNo = "0";
                                break;
                            case "BID":
                                BankRefNo = pair1[1].Trim();
                                if (BankRefNo == null || BankRefNo == "")
                                    BankRefNo = "0";
                                break;
                            case "AMT":
                                dblAmount = Double.Parse(pair1[1].Trim());
                                break;
                            case "CRN":
                                Currency = pair1[1].Trim();
                                break;
                            case "PAID":
                                ResponseMessage = pair1[1].Trim();
                                if (ResponseMessage.Trim() == "Y" || ResponseMessage.Trim() == "y")
                                    iResponseCode = 0;
                                else
                                    iResponseCode = 1;
                                break;
                            case "ITC":
                                // ITC also overwrites TransactionReferenceNo. When both PRN and
                                // ITC appear, whichever comes later in the string sets the
                                // reference.
                                TransactionReferenceNo = pair1[1].Trim();
                                ITC = pair1[1].Trim();
                                break;
                        }
                    }

                    LORVETRO.LogWriter.WriteLog("SendRequest/BankResponse.cs", "FromQueryString",
                        "dblAmount --> " + dblAmount.ToString()
                        + ", strCurrency --> " + Currency
                        + ", iResponseCode --> " + iResponseCode
                        + ", strResponseMessage --> " + ResponseMessage
                        + ", strTransactionReferenceNo --> " + TransactionReferenceNo, "PG");

                    #region ICICI 10
                    int iRetVal = 0;
                    string strDescription = string.Empty;
                    string sMerchantId = string.Empty;
                    string sBankURL = string.Empty;
                    // Fetches this bank's merchant id and verification URL by BankID through
                    // stp_GetBankURLDetails. Single quotes in BankID are doubled before it is
                    // placed inside the SQL string literal. If no row comes back, both values stay
                    // empty.
                    string strSP = "EXEC stp_GetBankURLDetails '" + BankID.Trim().Replace("'", "''") + "'";
                    GenericDBManipulation.DataFetcher objDataFetcher = new GenericDBManipulation.DataFetcher(GenericConfigManager.PG_CONN_STRING);
                    System.Data.DataTable objDataTable = objDataFetcher.ExecuteTable(strSP, ref iRetVal, ref strDescription, 0);
                    objDataFetcher.CloseConnection();
                    // Only the first row is used. The trimmed sMerchantId becomes PID in the query
                    // and the trimmed sBankURL becomes the endpoint.
                    if (objDataTable != null && objDataTable.Rows.Count > 0)
                    {
                        sMerchantId = objDataTable.Rows[0]["sMerchantId"].ToString().Trim();
                        sBankURL = objDataTable.Rows[0]["sBankURL"].ToString().Trim();
                    }

                    HttpWebRequest objHTTPReq1 = null;
                    Stream objstream1 = null;
                    Uri objUri1;
                    HttpWebResponse objHTTPRes1;
                    BinaryReader objStreamReader1;
                    byte[] btResponseBytes;
                    string strverifyResponse = "";

                    // The verification query echoes the parsed values with MD=V. Amount uses
                    // default double formatting, so 10.50 is sent as "10.5". Values are appended
                    // without URL encoding.
                    strQuery = "IWQRYTASKOBJNAME=bay_mc_login" + "&BAY_BANKID=" + BankID.Trim() + "&MD=V";
                    strQuery += "&PID=" + sMerchantId + "&PRN=" + TransactionReferenceNo;
                    strQuery += "&ITC=" + ITC + "&AMT=" + dblAmount;
                    strQuery += "&CRN=" + Currency + "&BID=" + BankRefNo;

                    // PG_ICIPGRequestMethod chooses the transport. "POST" (any case, trimmed)
                    // sends the query as a form body, and any other value appends it to the URL
                    // and sends a GET.
                    if (PGConfigManager.PG_ICIPGRequestMethod.ToUpper().Trim() == "POST")
                    {
                        objHTTPReq1 = (HttpWebRequest)WebRequest.Create(sBankURL);
                        objHTTPReq1.Method = "POST";
                        objHTTPReq1.ContentType = "application/x-www-form-urlencoded";
                        objHTTPReq1.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; CK={CVxk71YSfgiE6+6P6ftT7lWzblrdvMbRqavYf/6OcMIH8wfE6iK7TNkcwFAsxeChX7qRAlQhvPWso3KI6Jthvnvls9scl+OnAEhsgv+tuvs=}; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";

                        LORVETRO.LogWriter.WriteLog("SendRequest/BankResponse.cs", "FromQueryString", "ICICI URL[POST] - " + sBankURL + "?" + strQuery);

                        btRequestBytes = System.Text.Encoding.UTF8.GetBytes(strQuery);
                        // ContentLength is the UTF-8 byte count, not the character count. It has
                        // to match the bytes written below, or the request fails.
                        objHTTPReq1.ContentLength = btRequestBytes.Length;
                        objHTTPReq1.AllowAutoRedirect = true;
                        // The request stream must be written and closed before GetResponse is
                        // called, which is why the body is sent here inside the POST branch.
                        objstream1 = objHTTPReq1.GetRequestStream();
                        objstream1.Write(btRequestBytes, 0, btRequestBytes.Length);
                        objstream1.Close();
                    }
                    else
                    {
                        // For GET the whole query is placed on the URI. Nothing is written to a
                        // request stream, so no ContentLength is set.
                        objUri1 = new Uri(sBankURL + "?" + strQuery);

                        LORVETRO.LogWriter.WriteLog("SendRequest/BankResponse.cs", "FromQueryString", "ICICI URL[GET] - " + sBankURL + "?" + strQuery);

                        objHTTPReq1 = (HttpWebRequest)WebRequest.Create(objUri1);
                        objHTTPReq1.Method = "GET";
                        objHTTPReq1.ContentType = "application/x-www-form-urlencoded";
                        objHTTPReq1.UserAgent = "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; SV1; CK={CVxk71YSfgiE6+6P6ftT7lWzblrdvMbRqavYf/6OcMIH8wfE6iK7TNkcwFAsxeChX7qRAlQhvPWso3KI6Jthvnvls9scl+OnAEhsgv+tuvs=}; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";

                    }

                    // GetResponse throws WebException on network failure or a non-success HTTP
                    // status. Nothing here catches it, so the exception leaves FromQueryString
                    // before the session is written.
                    objHTTPRes1 = (HttpWebResponse)objHTTPReq1.GetResponse();
                    objStreamReader1 = new BinaryReader(objHTTPRes1.GetResponseStream());

                    strverifyResponse = "";
                    // Reads the body in 4096-byte chunks until ReadBytes returns an empty array.
                    // Each chunk is decoded as ASCII, so bytes above 127 become "?".
                    while (true)
                    {
                        btResponseBytes = objStreamReader1.ReadBytes(4096);
                        if (btResponseBytes.Length == 0) break;
                        strverifyResponse += System.Text.ASCIIEncoding.ASCII.GetString(btResponseBytes);
                    }
                    objHTTPRes1.Close();

                    LORVETRO.LogWriter.WriteLog("SendRequest/BankResponse.cs", "FromQueryString", "ICICI Verification Response - " + strverifyResponse);
                    System.Xml.XmlDocument xmlVerify = new System.Xml.XmlDocument();
                    // A null XmlResolver stops LoadXml from fetching external DTDs or entities the
                    // reply refers to. Malformed XML still makes LoadXml throw.
                    xmlVerify.XmlResolver = null;
                    xmlVerify.LoadXml(strverifyResponse.Trim());
                    // Success requires a root VerifyOutput element whose STATUS attribute is
                    // exactly "SUCCESS" (case-sensitive). A missing node or any other value forces
                    // 1 even when PAID was Y, and a SUCCESS status never turns an earlier failure
                    // into success.
                    System.Xml.XmlNode xnVerifyStatus = xmlVerify.SelectSingleNode("/VerifyOutput/@STATUS");
                    if (xnVerifyStatus == null || xnVerifyStatus.Value != "SUCCESS")
                    {
                        iResponseCode = 1;
                    }
                    #endregion
                    break;
                case (int)EnumBankGroupCode.citiBank: //3 For Axis
                    #region Axis Response handling
                    // When the NEW_AXISPG_INTEGRATION app setting is exactly "ON", the fields
                    // arrive AES-encrypted in QR and are unpacked into a new collection. Otherwise
                    // the posted fields are read directly. Either way the code after the region
                    // reads the same field names.
                    if (System.Configuration.ConfigurationManager.AppSettings["NEW_AXISPG_INTEGRATION"] != null && System.Configuration.ConfigurationManager.AppSettings["NEW_AXISPG_INTEGRATION"] == "ON")
                    {
                        //New Axis Integration
                        strEncrOnlyClientCode = objStructGen.GetValue(colpResponse, "QR");
                        // URL-decodes only when a "%" is present. Already-decoded Base64, whose
                        // "+" signs UrlDecode would turn into spaces, is passed on unchanged.
                        if (strEncrOnlyClientCode.Contains("%"))
                        {
                            strEncrOnlyClientCode = System.Web.HttpUtility.UrlDecode(strEncrOnlyClientCode);
                        }
                        BankRequest objBankRequest = new BankRequest();
                        // AESEncodeDecode with mode 'D' decrypts using PG_AXIS_ENCRYPTION_KEY. The
                        // result is split as an &-joined list of key=value pairs.
                        strEncrOnlyClientCode = objBankRequest.AESEncodeDecode(strEncrOnlyClientCode, 'D', PGConfigManager.PG_AXIS_ENCRYPTION_KEY);
                        string[] strInput1 = strEncrOnlyClientCode.Split('&');
                        NameValueCollection colpResponse1 = new NameValueCollection();
                        for (int k = 0; k < strInput1.Length; k++)
                        {
                            string[] pair = null;
                            // Empty segments and segments without "=" are dropped. A segment with
                            // several "=" keeps only the text between the first and second, so
                            // "PRN=A=B" gives PRN "A". Repeated keys are joined by
                            // NameValueCollection into a comma-separated value.
                            if (strInput1[k] != string.Empty)
                            {
                                if (strInput1[k].Contains("="))
                                {
                                    pair = strInput1[k].Split('=');
                                    colpResponse1.Add(pair[0], pair[1]);
                                }
                            }
                        }
                        // Replacing the parameter makes every later GetValue in this case read the
                        // decrypted fields instead of the posted ones.
                        colpResponse = colpResponse1;
                    }
                    //New Axis Integration Ends
                    #endregion Axis Response handling

                    ResponseMessage = objStructGen.GetValue(colpResponse, "PAID");

                    // Only Y or y in PAID succeeds. The PAID text itself stays in ResponseMessage.
                    if (ResponseMessage.Trim() == "Y" || ResponseMessage.Trim() == "y")
                        iResponseCode = 0;
                    else
                        iResponseCode = 1;

                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "PRN");
                    BankRefNo = objStructGen.GetValue(colpResponse, "BID");
                    // AMT is read last, so a non-numeric amount throws after the status and
                    // reference numbers have already been assigned.
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "AMT"));
                    
                    break;

                case (int)EnumBankGroupCode.pnbBank: //4
                    strPaid = objStructGen.GetValue(colpResponse, "PAID");

                    // Only an explicit N or n fails. Every other PAID value, including an empty
                    // one, is recorded as success with "-" as the message.
                    if (strPaid.Trim() == "N" || strPaid.Trim() == "n")
                    {

                        iResponseCode = 1;

                        ResponseMessage = "Transaction Failed";

                    }
                    else
                    {

                        iResponseCode = 0;

                        ResponseMessage = "-";

                    }
                    BankRefNo = objStructGen.GetValue(colpResponse, "IRefNo");
                    AgencyID = objStructGen.GetValue(colpResponse, "MCode");
                    Currency = objStructGen.GetValue(colpResponse, "Cur");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "TxnAmt"));
                    dblServiceChargeAmount = Double.Parse(objStructGen.GetValue(colpResponse, "TxnScAmt"));
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "RefNo");
                    Date = objStructGen.GetValue(colpResponse, "Date");
                    BankID = strpBankId;
                    break;

                case (int)EnumBankGroupCode.axisBank:   //5
                    strPaid = objStructGen.GetValue(colpResponse, "PAID");

                    // Same PAID rule as pnbBank. Here ITC is stored as FromCustomerId and PID as
                    // AgencyID.
                    if (strPaid.Trim() == "N" || strPaid.Trim() == "n")
                    {

                        iResponseCode = 1;

                        ResponseMessage = "Transaction Failed";

                    }
                    else
                    {

                        iResponseCode = 0;

                        ResponseMessage = "-";

                    }
                    FromCustomerId = objStructGen.GetValue(colpResponse, "ITC");
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "PRN");
                    AgencyID = objStructGen.GetValue(colpResponse, "PID");
                    BankRefNo = objStructGen.GetValue(colpResponse, "BID");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "AMT"));
                    break;

                case (int)EnumBankGroupCode.idbibank: //6
                    ResponseMessage = objStructGen.GetValue(colpResponse, "PAID");
                    // On failure the PAID flag in ResponseMessage is replaced by the bank's
                    // MESSAGE field, so the stored text is the reason rather than the flag.
                    if (ResponseMessage.Trim() == "Y" || ResponseMessage.Trim() == "y")
                        iResponseCode = 0;
                    else
                    {
                        iResponseCode = 1;
                        ResponseMessage = objStructGen.GetValue(colpResponse, "MESSAGE");
                    }
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "PRN");
                    BankRefNo = objStructGen.GetValue(colpResponse, "BID");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "AMT"));

                    break;

                case (int)EnumBankGroupCode.iobBank:    //7
                    Currency = objStructGen.GetValue(colpResponse, "CRN");
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "PRN");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "AMT"));
                    ResponseMessage = objStructGen.GetValue(colpResponse, "PAID");
                    if (ResponseMessage.Trim() == "Y" || ResponseMessage.Trim() == "y")
                        iResponseCode = 0;
                    else
                        iResponseCode = 1;

                    BankRefNo = objStructGen.GetValue(colpResponse, "BID");
                    // PAID is evaluated a second time, and this check overwrites the first. Only N
                    // or n ends as failure, and any other value ends as success with message "-".
                    strPaid = objStructGen.GetValue(colpResponse, "PAID");

                    if (strPaid.Trim() == "N" || strPaid.Trim() == "n")
                    {

                        iResponseCode = 1;

                        ResponseMessage = "Transaction Failed";

                    }
                    else
                    {

                        iResponseCode = 0;

                        ResponseMessage = "-";

                    }
                    break;

                case (int)EnumBankGroupCode.aubank:   //8
                    ResponseMessage = objStructGen.GetValue(colpResponse, "PAID");
                    // Success clears ResponseMessage to "", and failure stores a fixed text.
                    if (ResponseMessage.Trim() == "Y" || ResponseMessage.Trim() == "y")
                    {
                        iResponseCode = 0;
                        ResponseMessage = "";
                    }
                    else
                    {
                        iResponseCode = 1;
                        ResponseMessage = "Transaction Failed";

                    }

                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "PRN");
                    BankRefNo = objStructGen.GetValue(colpResponse, "BID");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "AMT"));
                    break;

                case (int)EnumBankGroupCode.pnbDebitBank:
                    // PNB_NEW_PARAM_FLAG "ON" selects the newer field names: STATUS,
                    // BLOCK_TRAN_NUM, REFNO, BLOCK_AMOUNT and BLOCK_FLG. Any other value reads the
                    // older set: Message, BlockTranNum, TransactionId, Amount and msgId.
                    if (PGConfigManager.PNB_NEW_PARAM_FLAG == "ON")
                    {
                        ResponseMessage = objStructGen.GetValue(colpResponse, "STATUS");
                        // "SUC" after trimming and upper-casing is success, so "suc " also passes.
                        if (ResponseMessage.Trim().ToUpper() == "SUC")
                        {
                            iResponseCode = 0;
                        }
                        else
                        {
                            iResponseCode = 1;

                        }
                        TransactionReferenceNo = objStructGen.GetValue(colpResponse, "BLOCK_TRAN_NUM");
                        BankRefNo = objStructGen.GetValue(colpResponse, "REFNO");
                        dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "BLOCK_AMOUNT"));
                        MessageId = objStructGen.GetValue(colpResponse, "BLOCK_FLG");
                        // BLOCK_FLG P or N, in either case, is mapped to "17P" or "17N". Any other
                        // value is kept as received.
                        if (MessageId.ToUpper() == "P")
                        {
                            MessageId = "17P";
                        }
                        else if (MessageId.ToUpper() == "N")
                        {
                            MessageId = "17N";
                        }
                    }
                    else
                    {
                        ResponseMessage = objStructGen.GetValue(colpResponse, "Message");
                        if (ResponseMessage.Trim().ToUpper() == "SUCCESS")
                        {
                            iResponseCode = 0;
                        }
                        else
                        {
                            iResponseCode = 1;

                        }
                        TransactionReferenceNo = objStructGen.GetValue(colpResponse, "BlockTranNum");
                        BankRefNo = objStructGen.GetValue(colpResponse, "TransactionId");
                        dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "Amount"));
                        MessageId = objStructGen.GetValue(colpResponse, "msgId");
                    }
                    break;
                case (int)EnumBankGroupCode.atomBank:   // ATOMPG without 3RD PARTY
                case (int)EnumBankGroupCode.atomBankJhk:
                    ATOMRefNo = objStructGen.GetValue(colpResponse, "mmp_txn");
                    BankRefNo = objStructGen.GetValue(colpResponse, "bank_txn");
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "mer_txn");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "amt"));
                    Product = objStructGen.GetValue(colpResponse, "prod");
                    // ipg_txn_id is stored through INBRefNo. Product and the atom reference number
                    // come from prod and mmp_txn.
                    INBRefNo = objStructGen.GetValue(colpResponse, "ipg_txn_id");

                    strFailureCode = "0";
                    // f_code is read inside a try. An exception is logged and strFailureCode keeps
                    // "0", which then fails the transaction because only "OK" succeeds.
                    try
                    {
                        strFailureCode = objStructGen.GetValue(colpResponse, "f_code");
                        LogWriter.WriteLog("SendRequest/BankResponse.cs", "Failure code for ATOMPG", strFailureCode, "PG");
                    }
                    catch (Exception Ex)
                    {
                        LogWriter.WriteLog("SendRequest/BankResponse.cs", "FromQueryString", Ex.ToString(), "PG");
                    }

                    ResponseMessage = FailureCode;
                    Date = objStructGen.GetValue(colpResponse, "date");
                    FromAccountNo = objStructGen.GetValue(colpResponse, "clientcode");
                    // "OK" (trimmed, any case) is the only success code. On failure the code is
                    // appended, so f_code "F" gives "Transaction Failed - F".
                    if (FailureCode.ToUpper().Trim() == "OK")
                    {
                        iResponseCode = 0;
                        ResponseMessage = "Success";
                    }
                    else
                    {
                        iResponseCode = 1;
                        ResponseMessage = "Transaction Failed - " + ResponseMessage;
                    }
                    BankID = strpBankId;
                    break;

                case (int)EnumBankGroupCode.csbBank:    //11
                    ResponseMessage = objStructGen.GetValue(colpResponse, "PAID");
                    // Y or y in PAID succeeds, and the PAID text is replaced by a fixed success or
                    // failure message.
                    if (ResponseMessage.Trim() == "Y" || ResponseMessage.Trim() == "y")
                    {
                        iResponseCode = 0;
                        ResponseMessage = "Success";
                    }
                    else
                    {
                        iResponseCode = 1;
                        ResponseMessage = "Transaction Failed";

                    }
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "PRN");
                    BankRefNo = objStructGen.GetValue(colpResponse, "BID");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "AMT"));
                    Currency = objStructGen.GetValue(colpResponse, "CRN");
                    break;

                case (int)EnumBankGroupCode.wsfbank:    //12
                    try
                    {
                        // CititoMall holds a pipe-delimited record. Index 0 must be "0101" and
                        // index 2 "1". Then 3 is AgencyID, 4 the reference, 5 the amount, 6 the
                        // status and 7 BankRefNo. "0101|x|1|A1|R1|250.00|Y:|B9" succeeds with
                        // amount 250.
                        ResponseMessage = objStructGen.GetValue(colpResponse, "CititoMall");
                        string[] strResponseFor12 = ResponseMessage.Split('|');

                        if (strResponseFor12.Length > 0)
                        {
                            if (strResponseFor12[0] == "0101")
                            {

                                if (strResponseFor12[2] == "1")
                                {
                                    AgencyID = strResponseFor12[3];
                                    TransactionReferenceNo = strResponseFor12[4];
                                    dblAmount = Double.Parse(strResponseFor12[5]);
                                    // The status must be exactly "Y:". A plain "Y" counts as
                                    // failure.
                                    if (strResponseFor12[6] == "Y:")
                                    {
                                        iResponseCode = 0;
                                        ResponseMessage = "Success";
                                    }
                                    else
                                    {
                                        iResponseCode = 1;
                                        ResponseMessage = "Transaction Failed";

                                    }
                                    BankRefNo = strResponseFor12[7];
                                }
                                else
                                {
                                    iResponseCode = 1;
                                    ResponseMessage = "Transaction Failed";

                                }
                            }
                            else
                            {
                                iResponseCode = 1;
                                ResponseMessage = "Transaction Failed";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A record too short for the indexes used, or a non-numeric amount, throws
                        // inside the try and is recorded here as a failure.
                        iResponseCode = 1;
                        ResponseMessage = "Transaction Failed";
                        LORVETRO.LogWriter.WriteLog("SendRequest/BankResponse.cs", "FromQueryString", ex.ToString(), "PG");
                    }

                    break;

                case (int)EnumBankGroupCode.bobBank: //13
                    //To differentiate client code & account no
                    AgencyID = objStructGen.GetValue(colpResponse, "fldMerchCode");
                    FromCustomerId = objStructGen.GetValue(colpResponse, "fldClientCode");
                    // Like the fedBank branch, this tests the method parameter. Only "1" records
                    // fldClientAcctNo, and otherwise "-" is stored.
                    if (strBlockThirdParty == "1")
                    {
                        FromAccountNo = objStructGen.GetValue(colpResponse, "fldClientAcctNo");
                    }
                    else
                    {
                        FromAccountNo = "-";
                    }
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "fldMerchRefNbr");
                    Date = objStructGen.GetValue(colpResponse, "fldDatTimeTxn");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "fldTxnAmt"));
                    dblServiceChargeAmount = Double.Parse(objStructGen.GetValue(colpResponse, "fldTxnScAmt"));
                    BankRefNo = objStructGen.GetValue(colpResponse, "BankRefNo");
                    ResponseMessage = objStructGen.GetValue(colpResponse, "Message");
                    // [0] takes the first character of each flag, and an empty flag value throws
                    // IndexOutOfRangeException.
                    cSuccessFlag = objStructGen.GetValue(colpResponse, "fldSucStatFlg")[0];
                    cFailureFlag = objStructGen.GetValue(colpResponse, "fldFailStatFlg")[0];
                    // A blank or "0" BankRefNo means no bank transaction and fails whatever the
                    // message says. Otherwise any non-empty Message counts as success.
                    if (BankRefNo.Trim() == "" || BankRefNo.Trim() == "0")
                    {
                        iResponseCode = 1;
                    }
                    else if (ResponseMessage != "")
                    {
                        iResponseCode = 0;
                    }
                    else
                    {
                        iResponseCode = 1;
                    }
                    break;

                case (int)EnumBankGroupCode.autonBank:  //autonbank 14
                    // added for Auton Bank
                    cSuccessFlag = Convert.ToChar(objStructGen.GetValue(colpResponse, "STATUS"));
                    Date = objStructGen.GetValue(colpResponse, "DATE");
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "BROKER_REFNO");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "TXNAMT"));
                    // Only Y or y in STATUS succeeds.
                    if (cSuccessFlag == 'Y' || cSuccessFlag == 'y')
                    {
                        iResponseCode = 0;
                        ResponseMessage = "Transaction Completed Successfully";
                    }
                    else
                    {
                        iResponseCode = 1;
                        ResponseMessage = "Transaction Failed";
                    }
                    BankRefNo = objStructGen.GetValue(colpResponse, "BANK_REFNO");
                    break;

                case (int)EnumBankGroupCode.federal_bank:   //15
                    BankRefNo = objStructGen.GetValue(colpResponse, "BID");
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "PRN");
                    // PRN has the form reference.account: "1001.5550001" gives
                    // TransactionReferenceNo "1001" and FromAccountNo "5550001". Without a ".",
                    // IndexOf returns -1 and Substring(0, -1) throws ArgumentOutOfRangeException.
                    TransactionReferenceNo = TransactionReferenceNo.Substring(0, TransactionReferenceNo.IndexOf('.'));
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "AMT"));
                    FromAccountNo = objStructGen.GetValue(colpResponse, "PRN");
                    FromAccountNo = FromAccountNo.Substring(FromAccountNo.IndexOf('.') + 1);
                    strTransStatus = objStructGen.GetValue(colpResponse, "STATUS");
                    // STATUS must be "SUCCESS" after trimming, in any case, to succeed.
                    if (strTransStatus.ToUpper().Trim() == "SUCCESS")
                    {
                        iResponseCode = 0;
                        ResponseMessage = "Transcation Success";
                    }
                    else
                    {
                        iResponseCode = 1;
                        ResponseMessage = "Transcation Fail";
                    }
                    BankID = strpBankId;
                    break;

                case (int)EnumBankGroupCode.ttyBank:    //Axis TTY consolidated response  //16
                case (int)EnumBankGroupCode.ttypg_Bank: //Axis TTY separate PG response  //17
                    Currency = objStructGen.GetValue(colpResponse, "CRN");
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "PRN");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "AMT"));
                    BankRefNo = objStructGen.GetValue(colpResponse, "BID");
                    ResponseMessage = objStructGen.GetValue(colpResponse, "PAID");
                    if (ResponseMessage.Trim() == "Y" || ResponseMessage.Trim() == "y")
                        iResponseCode = 0;
                    else
                        iResponseCode = 1;
                    // As in the iobBank branch, this second PAID check decides the result. Only N
                    // or n fails, and any other value becomes success with message "-".
                    strPaid = objStructGen.GetValue(colpResponse, "PAID");

                    if (strPaid.Trim() == "N" || strPaid.Trim() == "n")
                    {

                        iResponseCode = 1;

                        ResponseMessage = "Transaction Failed";

                    }
                    else
                    {
                        iResponseCode = 0;
                        ResponseMessage = "-";

                    }
                    break;

                case (int)EnumBankGroupCode.billDeskBank:  // BillDesk 18
                    AgencyID = objStructGen.GetValue(colpResponse, "MerchantID");
                    BillDeskRefNo = objStructGen.GetValue(colpResponse, "BillDeskRefNo");
                    BankRefNo = objStructGen.GetValue(colpResponse, "BankReferenceNo");
                    dblAmount = Convert.ToDouble(objStructGen.GetValue(colpResponse, "TxnAmount"));
                    Date = objStructGen.GetValue(colpResponse, "TxnDate");
                    String strAuthStatus = objStructGen.GetValue(colpResponse, "AuthStatus");
                    // AuthStatus "0300" is the only success code. Other codes get a description
                    // from GetBillDeskErrorDetails appended, so "0399" gives "Transaction Failed.
                    // Invalid Authentication at Bank".
                    if (strAuthStatus == "0300")
                    {
                        iResponseCode = 0;
                        ResponseMessage = "Transaction Completed Successfully.";
                    }
                    else
                    {
                        iResponseCode = 1;
                        ResponseMessage = "Transaction Failed. " + GetBillDeskErrorDetails(strAuthStatus);
                    }
                    Product = objStructGen.GetValue(colpResponse, "Product");
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "TxnReferenceNo");
                    // The reply's checksum is kept in strCheckSum.
                    strCheckSum = objStructGen.GetValue(colpResponse, "CheckSum");
                    break;

                case (int)EnumBankGroupCode.pnb_ccavenue_Bank:  //PNB CCAvenue //19
                    strPaid = objStructGen.GetValue(colpResponse, "PAID");

                    // Only an exact "Y" after trimming succeeds, not a lowercase y. The message
                    // and message id come from MSG and MSGID.
                    if (strPaid.Trim() == "Y")
                    {
                        iResponseCode = 0;
                    }
                    else
                    {
                        iResponseCode = 1;
                    }
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "PRN");
                    BankRefNo = objStructGen.GetValue(colpResponse, "BID");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "AMT"));
                    Currency = objStructGen.GetValue(colpResponse, "CRN");
                    MessageId = objStructGen.GetValue(colpResponse, "MSGID");
                    ResponseMessage = objStructGen.GetValue(colpResponse, "MSG");

                    break;

                case (int)EnumBankGroupCode.kvb_Bank: //20
                    {
                        // Response is a pipe-delimited key=value string. Keys are matched after
                        // trimming but case-sensitively, so "resCode" matches and "RESCODE" is
                        // ignored.
                        String strKvbResponse = objStructGen.GetValue(colpResponse, "Response");
                        LORVETRO.LogWriter.WriteLog("BankReponse", "FormQueryString", "Response->" + strKvbResponse);
                        if (strKvbResponse != string.Empty)
                        {
                            string[] strArray = strKvbResponse.Split('|');
                            foreach (string pair in strArray)
                            {
                                string[] pair1 = pair.Split('=');
                                switch (pair1[0].Trim())
                                {
                                    case "TransRefNo":
                                        TransactionReferenceNo = pair1[1].Trim();
                                        if (BankRefNo == null || BankRefNo == "")
                                            BankRefNo = "0";
                                        break;
                                    case "BankRefNo":
                                        BankRefNo = pair1[1].Trim();
                                        if (BankRefNo == null || BankRefNo == "")
                                            BankRefNo = "0";
                                        break;
                                    case "amount":
                                        dblAmount = Double.Parse(pair1[1].Trim());
                                        break;
                                    case "blockAcid":
                                        FromCustomerId = pair1[1].Trim();
                                        break;
                                    case "resCode":
                                        ResponseMessage = pair1[1].Trim();
                                        // resCode "000" is success. The bank's code sits in
                                        // ResponseMessage only until the fixed text below replaces
                                        // it.
                                        if (ResponseMessage.Trim() == "000")
                                            iResponseCode = 0;
                                        else
                                            iResponseCode = 1;
                                        break;
                                    case "msgId":
                                        MessageId = pair1[1].Trim();
                                        break;
                                }
                            }

                            LORVETRO.LogWriter.WriteLog("SendRequest/BankResponse.cs", "FromQueryString",
                            "dblAmount --> " + dblAmount.ToString()
                            + ", blkAcId --> " + FromAccountNo
                            + ", iResponseCode --> " + iResponseCode
                            + ", strResponseCode --> " + ResponseMessage
                            + ", strTransactionReferenceNo --> " + TransactionReferenceNo, "PG");
                        }
                        BankID = strpBankId;
                        // After parsing, the message is reduced to a fixed success or failure text
                        // chosen by iResponseCode.
                        if (iResponseCode == 0)
                            ResponseMessage = "Transaction Completed Successfully";
                        else
                            ResponseMessage = "Transaction Failed";
                        break;
                    }


                case (int)EnumBankGroupCode.cbiBank: //21
                    {
                        String strEncryptResponse = objStructGen.GetValue(colpResponse, "param");
                        LORVETRO.LogWriter.WriteLog("BankReponse", "FormQueryString", "CBI Encrypted Response -> " + strEncryptResponse);
                        // Decrypts param with BouncyCastleAESEncryptDecrypt and
                        // PG_CBI_ENCRYPTION_KEY. The plaintext is then parsed as pipe-delimited
                        // key=value pairs, with keys matched case-sensitively.
                        strEncryptResponse = BouncyCastleAESEncryptDecrypt.Decrypt(strEncryptResponse, PGConfigManager.PG_CBI_ENCRYPTION_KEY);
                        LORVETRO.LogWriter.WriteLog("BankReponse", "FormQueryString", "CBI Decrypted Response -> " + strEncryptResponse);
                        if (strEncryptResponse != string.Empty)
                        {
                            string[] strArray = strEncryptResponse.Split('|');
                            foreach (string pair in strArray)
                            {
                                string[] pair1 = pair.Split('=');
                                switch (pair1[0].Trim())
                                {
                                    case "acct_no":
                                        FromAccountNo = pair1[1].Trim();
                                        break;
                                    case "inbrefno":
                                        // inbrefno is stored twice, in the INBRefNo backing field
                                        // and as BankRefNo.
                                        strINBRefNo = pair1[1].Trim();
                                        BankRefNo = pair1[1].Trim();
                                        break;
                                    case "lien_amt":
                                        dblAmount = Double.Parse(pair1[1].Trim());
                                        break;
                                    case "cust_id":
                                        FromCustomerId = pair1[1].Trim();
                                        break;
                                    case "status":
                                        // status sets both the code ("Y" succeeds, case-sensitive)
                                        // and the message. A desc pair overwrites only the
                                        // message, so ResponseMessage shows whichever of status
                                        // and desc comes last, while iResponseCode follows status
                                        // alone.
                                        ResponseMessage = pair1[1].Trim();
                                        if (ResponseMessage.Trim() == "Y")
                                            iResponseCode = 0;
                                        else
                                            iResponseCode = 1;
                                        break;
                                    case "desc":
                                        ResponseMessage = pair1[1].Trim();
                                        break;
                                    case "req_id":
                                        TransactionReferenceNo = pair1[1].Trim();
                                        break;
                                    // lien_amt and unlien_amt both write the amount, so whichever
                                    // appears later in the string wins.
                                    case "unlien_amt":
                                        dblAmount = Double.Parse(pair1[1].Trim());
                                        break;
                                    case "cat":
                                        string strType = pair1[1].Trim();
                                        // Only cat "unmark" sets MessageId to "17N". Other values
                                        // leave MessageId unchanged, and this branch does not set
                                        // BankID.
                                        if(strType =="unmark")
                                        {
                                            MessageId = "17N";
                                        }
                                        break;
                                }
                            }
                        }
                        break;
                    }


                case (int)EnumBankGroupCode.citybank:// CityBank 22
                    ResponseMessage = objStructGen.GetValue(colpResponse, "resCode");
                    // Three outcomes: "000" gives 0, "002" gives 2 and anything else 1. Callers
                    // testing only for 0 treat 2 as not successful.
                    if (ResponseMessage.Trim() == "000")
                        iResponseCode = 0;
                    else if (ResponseMessage.Trim() == "002")
                        iResponseCode = 2;
                    else
                        iResponseCode = 1;
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "BlockTranNumber");
                    BankRefNo = objStructGen.GetValue(colpResponse, "TransactionId");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "BlockAmt"));
                    break;

                case (int)EnumBankGroupCode.nainitalBank:   //Nainital Bank 23
                    ResponseMessage = objStructGen.GetValue(colpResponse, "Status");
                    // Status "S", in any case after trimming, is success. The status text stays in
                    // ResponseMessage.
                    if (ResponseMessage.Trim().ToUpper() == "S")
                        iResponseCode = 0;
                    else
                        iResponseCode = 1;
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "OTC");
                    BankRefNo = objStructGen.GetValue(colpResponse, "BRN");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "AMT"));
                    break;

                case (int)EnumBankGroupCode.maharashtraBank:    //Maharashtra Bank 24
                    strPaid = objStructGen.GetValue(colpResponse, "STATUS");
                    // Only N or n in STATUS fails, and any other value, including empty, is
                    // success.
                    if (strPaid.Trim() == "N" || strPaid.Trim() == "n")
                    {
                        iResponseCode = 1;
                        ResponseMessage = "Transaction Failed";

                    }
                    else
                    {
                        iResponseCode = 0;
                        ResponseMessage = "Success";

                    }
                    FromCustomerId = objStructGen.GetValue(colpResponse, "ITC");
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "PRN");
                    BankRefNo = objStructGen.GetValue(colpResponse, "BID");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "AMT"));
                    break;

                case (int)EnumBankGroupCode.rblBank://RBL Bank 25
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "merchant_ref_no");
                    BankRefNo = objStructGen.GetValue(colpResponse, "ebankrefno");
                    MessageId = "17P";

                    // When GetValue returns a non-null rel_merchant_ref_no, the release reference
                    // numbers replace the block ones and MessageId switches from "17P" to "17N".
                    if (objStructGen.GetValue(colpResponse, "rel_merchant_ref_no") != null)
                    {
                        TransactionReferenceNo = objStructGen.GetValue(colpResponse, "rel_merchant_ref_no");
                        BankRefNo = objStructGen.GetValue(colpResponse, "rel_ebankrefno");
                        MessageId = "17N";
                    }

                    PGTraceNo = objStructGen.GetValue(colpResponse, "journalNo");
                    // The status must be exactly one character, or Convert.ToChar throws. S or s
                    // succeeds, and F or f fails with error_message appended. Other characters
                    // change neither the code nor the message.
                    cSuccessFlag = Convert.ToChar(objStructGen.GetValue(colpResponse, "status"));
                    if (cSuccessFlag == 'S' || cSuccessFlag == 's')
                    {
                        iResponseCode = 0;
                        ResponseMessage = "Transaction Completed Successfully.";

                    }
                    else if (cSuccessFlag == 'F' || cSuccessFlag == 'f')
                    {
                        iResponseCode = 1;
                        ResponseMessage = "Transaction Failed. " + objStructGen.GetValue(colpResponse, "error_message");
                    }
                    strCheckSum = objStructGen.GetValue(colpResponse, "checksum");
                    break;
                case (int)EnumBankGroupCode.obcBank://OBC Bank 26
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "PRN");
                    BankRefNo = objStructGen.GetValue(colpResponse, "OURREF");
                      MessageId = "17P";
                    cSuccessFlag = Convert.ToChar(objStructGen.GetValue(colpResponse, "STATFLG"));
                    // Only an uppercase 'H' in STATFLG succeeds. MessageId is always "17P" in this
                    // branch.
                    if (cSuccessFlag == 'H')
                    {
                        iResponseCode = 0;
                        ResponseMessage = "Transaction Completed Successfully.";
                    }
                    else
                    {
                        iResponseCode = 1;
                        ResponseMessage = "Transaction Failed.";
                    }
                    break;

                case (int)EnumBankGroupCode.rblBlock://27 RBL Block
                    ResponseMessage = objStructGen.GetValue(colpResponse, "rescode");
                    // rescode "000" is success, and the raw code stays in ResponseMessage. This
                    // branch also reads the amount and msgId.
                    if (ResponseMessage.Trim() == "000")
                        iResponseCode = 0;
                    else
                        iResponseCode = 1;
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "BlockTranNum");
                    BankRefNo = objStructGen.GetValue(colpResponse, "TransactionId");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "Amount"));
                    MessageId = objStructGen.GetValue(colpResponse, "msgId");
                    break;

                case (int)EnumBankGroupCode.pnbdbintent://pnb-dbintent 28
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "PRN");

                    // In this branch BankRefNo is taken from ITC, not BID.
                    BankRefNo = objStructGen.GetValue(colpResponse, "ITC");

                    FromCustomerId = objStructGen.GetValue(colpResponse, "ClientCode");

                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "AMT"));

                    ResponseMessage = objStructGen.GetValue(colpResponse, "PAID");
                    // A null PAID is treated as failure. Otherwise Y in any case, after trimming,
                    // succeeds.
                    iResponseCode = ResponseMessage != null && ResponseMessage.Trim().ToUpper() == "Y" ? 0 : 1;
                    break;

                case (int)EnumBankGroupCode.yesBankRBlock://yesbankrblock 30
                    // Same rescode rule as rblBlock, but no amount is read, so Amount keeps its
                    // previous value.
                    ResponseMessage = objStructGen.GetValue(colpResponse, "rescode");
                    if (ResponseMessage.Trim() == "000")
                        iResponseCode = 0;
                    else
                        iResponseCode = 1;
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "BlockTranNum");
                    BankRefNo = objStructGen.GetValue(colpResponse, "TransactionId");
                    MessageId = objStructGen.GetValue(colpResponse, "msgId");
                    break;

                case (int)EnumBankGroupCode.kotak_Bank: //31
                    ResponseMessage = objStructGen.GetValue(colpResponse, "msg");
                    LORVETRO.LogWriter.WriteLog("SendRequest/BankResponse.cs", "Kotak PG ResponseMessage", ResponseMessage, "PG");
                    // msg is URL-decoded and then decrypted with GenericMethods.DecryptData and
                    // PG_KOTAK_ENCRYPTION_KEY. The text after the first "=" is split on "|":
                    // "x=0502|a|b|A1|R1|99.00|Y|B3" gives AgencyID A1, reference R1, amount 99,
                    // BankRefNo B3 and success. There is no try here, so a plaintext without "="
                    // or with fewer fields throws.
                    ResponseMessage = System.Web.HttpUtility.UrlDecode(ResponseMessage);
                    String strKeyValueKotakPG = PGConfigManager.PG_KOTAK_ENCRYPTION_KEY;
                    String strKotakDecryptedResponse = GenericMethods.DecryptData(ResponseMessage, strKeyValueKotakPG, false);
                    String[] strResponseSplitKotakPG = strKotakDecryptedResponse.Split('=');
                    String[] strKotakResponseFields = strResponseSplitKotakPG[1].Split('|');

                    if (strKotakResponseFields.Length > 0)
                    {
                        // The record code is accepted with or without the leading zero, as "0502"
                        // or "502". Any other code fails without reading the remaining fields.
                        if (strKotakResponseFields[0] == "0502" || strKotakResponseFields[0] == "502")
                        {
                            AgencyID = strKotakResponseFields[3];
                            TransactionReferenceNo = strKotakResponseFields[4];
                            dblAmount = Double.Parse(strKotakResponseFields[5]);
                            if (strKotakResponseFields[6] == "Y")
                            {
                                iResponseCode = 0;
                                ResponseMessage = "Success";
                            }
                            else
                            {
                                iResponseCode = 1;
                                ResponseMessage = "Transaction Failed";

                            }
                            BankRefNo = strKotakResponseFields[7];
                        }
                        else
                        {
                            iResponseCode = 1;
                            ResponseMessage = "Transaction Failed";

                        }
                    }
                    break;

                case (int)EnumBankGroupCode.yesBankWPS://yesbankwps Block 32
                    // Same rescode rule and fields as yesBankRBlock. No amount is read.
                    ResponseMessage = objStructGen.GetValue(colpResponse, "rescode");
                    if (ResponseMessage.Trim() == "000")
                        iResponseCode = 0;
                    else
                        iResponseCode = 1;
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "BlockTranNum");
                    BankRefNo = objStructGen.GetValue(colpResponse, "TransactionId");
                    MessageId = objStructGen.GetValue(colpResponse, "msgId");
                    break;

                case (int)EnumBankGroupCode.IOB_PayU: // IOBPayU DebitBlock 33
                    String strResJson = objStructGen.GetValue(colpResponse, "resjson");
                    string strKey = PGConfigManager.PG_IOB_ENCRYPTION_KEY;
                    string strInitVector = PGConfigManager.PG_IOB_ENCRYPTION_IV;
                    JSonHelper objJsonHelper = new JSonHelper();
                    // resjson is JSON whose data member is ciphertext. EncryptHelper.Decrypt with
                    // PG_IOB_ENCRYPTION_KEY and PG_IOB_ENCRYPTION_IV gives a second JSON document,
                    // which is deserialized into TxnInitFinalRes.
                    TxnInitRes objTxnInitRes = objJsonHelper.ConvertJSonToObject<TxnInitRes>(strResJson);
                    EncryptHelper objEncrHelper = new EncryptHelper();
                    string strData = objEncrHelper.Decrypt(objTxnInitRes.data, strKey, strInitVector);
                    TxnInitFinalRes objTxnInitFinalRes = objJsonHelper.ConvertJSonToObject<TxnInitFinalRes>(strData);
                    ResponseMessage = objTxnInitFinalRes.txnstatus;
                    // txnstatus must be exactly "SUCCESS" after trimming, and the match is
                    // case-sensitive. totalamt must parse as a double.
                    if (ResponseMessage.Trim() == "SUCCESS")
                        iResponseCode = 0;
                    else
                        iResponseCode = 1;
                    TransactionReferenceNo = objTxnInitFinalRes.merchanttxnid;
                    BankRefNo = objTxnInitFinalRes.trackid;
                    dblAmount = double.Parse(objTxnInitFinalRes.totalamt);
                    break;

                case (int)EnumBankGroupCode.atomUPIBank: //UPI added
                    //According to bank document   mmp_txn|bank_txn|mer_txn|f_code|prod|amt|bank_name|merchant_id|date|discriminator
                    ATOMRefNo = objStructGen.GetValue(colpResponse, "mmp_txn");
                    BankRefNo = objStructGen.GetValue(colpResponse, "bank_txn");
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "mer_txn");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "amt"));
                    Product = objStructGen.GetValue(colpResponse, "prod");
                    INBRefNo = objStructGen.GetValue(colpResponse, "ipg_txn_id");

                    // Same f_code handling as the atom branch, but the failure message is fixed
                    // and does not include the code.
                    strFailureCode = "0";
                    try
                    {
                        strFailureCode = objStructGen.GetValue(colpResponse, "f_code");
                        LogWriter.WriteLog("SendRequest/BankResponse.cs", "Failure code for UPI ATOMPG", strFailureCode, "PG");
                    }
                    catch (Exception Ex)
                    {
                        LogWriter.WriteLog("SendRequest/BankResponse.cs", "FromQueryString", Ex.ToString(), "PG");
                    }

                    ResponseMessage = FailureCode;
                    Date = objStructGen.GetValue(colpResponse, "date");
                    FromAccountNo = objStructGen.GetValue(colpResponse, "clientcode");
                    if (FailureCode.ToUpper().Trim() == "OK")
                    {
                        iResponseCode = 0;
                        ResponseMessage = "Success";
                    }
                    else
                    {
                        iResponseCode = 1;
                        ResponseMessage = "Transaction Failed";

                    }
                    BankID = strpBankId;
                    break; 

                case (int)EnumBankGroupCode.aubankUPI:// AU UPI 35
                    BankRefNo = objStructGen.GetValue(colpResponse, "UPITxnRefNo");
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "TxnRefNo");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "Amount"));
                    Date = objStructGen.GetValue(colpResponse, "ResponseTime");
                    FromAccountNo = objStructGen.GetValue(colpResponse, "AccountNo");
                    strTransStatus = objStructGen.GetValue(colpResponse, "Status");
                    // Status "SUCCESS" after trimming, in any case, succeeds. The bank's
                    // StatusDescription becomes the message either way.
                    if (strTransStatus.ToUpper().Trim() == "SUCCESS")
                    {
                        iResponseCode = 0;
                    }
                    else
                    {
                        iResponseCode = 1;
                    }
                    ResponseMessage = objStructGen.GetValue(colpResponse, "StatusDescription");
                    BankID = strpBankId;
                    break;

                case (int)EnumBankGroupCode.icici_fastag:   //icici fastag 36
                case (int)EnumBankGroupCode.OBC_Fastag:     //OBC fastag 37
                    BankRefNo = objStructGen.GetValue(colpResponse, "BankRefNo");
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "TxnRefNo");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "Amount"));
                    Date = objStructGen.GetValue(colpResponse, "ResponseTime");
                    FromAccountNo = objStructGen.GetValue(colpResponse, "AccountNo");
                    strTransStatus = objStructGen.GetValue(colpResponse, "Status");
                    ResponseMessage = objStructGen.GetValue(colpResponse, "StatusDescription");
                    INBRefNo = objStructGen.GetValue(colpResponse, "UPIPaymentId");
                    // Reading the two extra fields is wrapped in a try, so an exception there is
                    // only logged and does not stop the status check below.
                    try
                    {
                        bank_transaction_id = objStructGen.GetValue(colpResponse, "bank_transaction_id");
                        rrn = objStructGen.GetValue(colpResponse, "rrn");
                        LogWriter.WriteLog("BankResponse.cs", "FromQueryString new data points", "bank_transaction_id " + bank_transaction_id + " , " + rrn);
                    }
                    catch(Exception ex)
                    {
                        LogWriter.WriteLog("BankResponse.cs", "FromQueryString new data points", ex.ToString());
                    }                    
                    // Status "SUCCESS", trimmed and in any case, succeeds. StatusDescription is
                    // already stored as the message.
                    if (strTransStatus.ToUpper().Trim() == "SUCCESS")
                    {
                        iResponseCode = 0;
                    }
                    else
                    {
                        iResponseCode = 1;
                    }
                    BankID = strpBankId;
                    break;

                case (int)EnumBankGroupCode.sib_Bank:  // sib_Bank ICICI ipg 38
                    BankRefNo = objStructGen.GetValue(colpResponse, "BID");
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "PRN");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "AMT"));
                    FromAccountNo = objStructGen.GetValue(colpResponse, "DBACID");
                    strTransStatus = objStructGen.GetValue(colpResponse, "PAID");
                    // PAID "Y", in any case after trimming, succeeds. DBACID is stored as the
                    // account number.
                    if (strTransStatus.ToUpper().Trim() == "Y")
                    {
                        iResponseCode = 0;
                        ResponseMessage = "Transcation Success";
                    }
                    else
                    {
                        iResponseCode = 1;
                        ResponseMessage = "Transcation Fail";
                    }
                    BankID = strpBankId;
                    break;

                case (int)EnumBankGroupCode.Paytm_Bank:  // 40	Paytm
                case (int)EnumBankGroupCode.Paytm_UPI_Bank: // 41 Paytm UPI
                    BankRefNo = objStructGen.GetValue(colpResponse, "TXNID");
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "ORDERID");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "TXNAMOUNT"));
                    Date = objStructGen.GetValue(colpResponse, "TXNDATETIME");
                    FromAccountNo = objStructGen.GetValue(colpResponse, "sBankAccountNo");
                    strTransStatus = objStructGen.GetValue(colpResponse, "STATUS");
                    ResponseMessage = objStructGen.GetValue(colpResponse, "RESPMSG");
                    INBRefNo = objStructGen.GetValue(colpResponse, "BANKTXNID");
                    // Success needs both STATUS "TXN_SUCCESS" (trimmed, any case) and RESPCODE
                    // exactly "01". Here BankRefNo comes from TXNID and the reference from
                    // ORDERID.
                    if (strTransStatus.ToUpper().Trim() == "TXN_SUCCESS" && objStructGen.GetValue(colpResponse, "RESPCODE") == "01")
                    {
                        iResponseCode = 0;
                    }
                    else
                    {
                        iResponseCode = 1;
                    }
                    BankID = strpBankId;
                    break;

                case (int)EnumBankGroupCode.Paytm_BlockBank:  //  42    Paytm Block
                case (int)EnumBankGroupCode.Paytm_UPI_Block_Bank:  //  43    Paytm UPI Block
                    // The two ids are swapped compared with the Paytm_Bank branch: ORDERID goes to
                    // BankRefNo and TXNID to the reference.
                    BankRefNo = objStructGen.GetValue(colpResponse, "ORDERID");
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "TXNID");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "TXNAMOUNT"));
                    Date = objStructGen.GetValue(colpResponse, "TXNDATETIME");
                    FromAccountNo = objStructGen.GetValue(colpResponse, "sBankAccountNo");
                    strTransStatus = objStructGen.GetValue(colpResponse, "STATUS");
                    ResponseMessage = objStructGen.GetValue(colpResponse, "RESPMSG");
                    INBRefNo = objStructGen.GetValue(colpResponse, "BANKTXNID");
                    // STATUS is upper-cased but not trimmed, so "SUCCESS " fails. Success replaces
                    // RESPMSG with a fixed message.
                    if (strTransStatus.ToUpper()== "SUCCESS")
                    {
                        iResponseCode = 0;
                        ResponseMessage = "Transaction Updated Successfully";
                    }
                    else
                    {
                        iResponseCode = 1;
                    }
                    BankID = strpBankId;
                    break;
            }
            // Runs only when the switch finishes without throwing. It needs an ASP.NET request
            // with session state, because HttpContext.Current is null outside a request.
            System.Web.HttpContext.Current.Session["PGTxnRefNo"] = TransactionReferenceNo;
            System.Web.HttpContext.Current.Session["PGBankRefNo"] = BankRefNo;
        }

        /// <summary>
        /// This method looks up the transaction reference number for a bank trace number.
        /// </summary>
        /// <param name="strBankId"></param>
        /// <param name="strFedBankTraceNo"></param>
        /// <returns></returns>
        private String getFedBankTxnRefNo(String strBankId, String strFedBankTraceNo)
        {
            int iRetVal = 0;
            string strDescription = string.Empty;
            string strTxnRefNo = string.Empty;
            // Builds an EXEC statement in which null arguments become empty strings and single
            // quotes are doubled inside each literal.
            string strSP = "EXEC stp_GetTxnRefNoByPGTraceNo '"+ (strBankId ?? string.Empty).Replace("'", "''")+"', '"+ (strFedBankTraceNo ?? string.Empty).Replace("'", "''")+"'";
            GenericDBManipulation.DataFetcher objDataFetcher = new GenericDBManipulation.DataFetcher(GenericConfigManager.PG_CONN_STRING);
            DataTable objDataTable = objDataFetcher.ExecuteTable(strSP, ref iRetVal, ref strDescription, 0);
            objDataFetcher.CloseConnection();
            // If the query returns no table or no rows, the method returns "". Otherwise it
            // returns the trimmed nTxnRefNo of the first row.
            if (objDataTable != null && objDataTable.Rows.Count > 0)
            {
                strTxnRefNo = objDataTable.Rows[0]["nTxnRefNo"].ToString().Trim();
            }
                       
            return strTxnRefNo;
        }

        /// <summary>
        /// This method returns the error description corresponding to the error for fed bank
        /// </summary>
        /// <param name="iErrorCode"></param>
        /// <returns></returns>
        private String getFedBankErrorDetails(int iErrorCode)
        {
            String strErrorDescription = string.Empty;
            // Integer codes map to fixed descriptions. 0 means unprocessed, and any code not
            // listed, such as 500, falls to the default text.
            switch (iErrorCode)
            {
                case 0: strErrorDescription = "Unprocessed."; break;
                case 101: strErrorDescription = "Validation Failed:Unregistered Acctno/ClientId/BrokerId OR BrokerTransactionId is duplicated."; break;
                case 102: strErrorDescription = "Validation Failed:Mandatory Fields not obtained."; break;
                case 103: strErrorDescription = "Service Down. Try Later."; break;
                case 110: strErrorDescription = "Duplicate Broker Msg Id."; break;
                case 111: strErrorDescription = "Invalid scheme type."; break;
                case 114: strErrorDescription = "Invalid account number."; break;
                case 115: strErrorDescription = "Requested function not supported. Contact Administrator."; break;
                case 116: strErrorDescription = "Insufficient funds [DCC should reject the transaction]."; break;
                case 119: strErrorDescription = "Transaction not permitted to card holder [DCC should reject the transaction]."; break;
                case 121: strErrorDescription = "Withdrawal amount limit exceeded [DCC should reject the transaction]."; break;
                case 180: strErrorDescription = "Transfer Limit Exceeded [DCC should reject the transaction]."; break;
                case 184: strErrorDescription = "Requested Block operation failed since Account is closed/frozen."; break;
                case 186: strErrorDescription = "Block does not exist."; break;
                case 800: strErrorDescription = "Requested Amount in File greater than existing Lien.";break;
                case 801: strErrorDescription = "Duplicate entry in File.";break;
                case 802: strErrorDescription = "Day Begin not Done,Contact DP.";break;
                case 902: strErrorDescription = "Invalid transaction [Invalid function code within network management messages].";break;
                case 904: strErrorDescription = "Format Error [Any format related errors etc].";break;
                case 906: strErrorDescription = "Cut-over in progress. Transaction is rejected."; break;
                case 907: strErrorDescription = "Card issuer inoperative. Contact Administrator."; break;
                case 909: strErrorDescription = "System malfunction. Contact Administrator."; break;
                case 911: strErrorDescription = "Timed Out. Transaction doesnot occur,Try after some time."; break;
                case 913: strErrorDescription = "Duplicate transmission. This error is returned if a duplicate message is received."; break;
                default: strErrorDescription = "Unknown Error. Please contact Administrator."; break;
            }

            return strErrorDescription;
        }

        /// <summary>
        /// This method returns the error description corresponding to the error for BillDesk
        /// </summary>
        /// <param name="strErrorCode"></param>
        /// <returns></returns>
        private String GetBillDeskErrorDetails(String strErrorCode)
        {
            String strErrorDescription = String.Empty;
            // Codes are compared as exact strings, so "399" does not match "0399". Unlisted codes,
            // including the success code "0300", get the default text.
            switch (strErrorCode)
            {
                case "0399": strErrorDescription = "Invalid Authentication at Bank"; break;
                case "NA": strErrorDescription = "Invalid Input in the Request Message"; break;
                case "0002": strErrorDescription = "BillDesk is waiting for Response from Bank"; break;
                case "0001": strErrorDescription = "Error at BillDesk"; break;
                default: strErrorDescription = "Please contact Administrator"; break;
            }
            return strErrorDescription;
        }

        private Boolean validateCheckSumValue(int _iBankGroupCode, String _strChecksumParam)
        {
            Boolean bIsValidMsg = false;
            // Returns true only when the group code is billDeskBank. Every other code returns
            // false.
            switch (_iBankGroupCode)
            {
                case (int)EnumBankGroupCode.billDeskBank:
                    bIsValidMsg = true;
                    break;
            }
            return bIsValidMsg;
        }

        #region dual verify

        /// <summary>
        /// This method handles the parsing of the bank's SDO response 
        /// </summary>
        /// <param name="strBankId"></param>
        /// <param name="colpResponse"></param>
        public void ParseDualVerifiedBankResponse(string strBankId, NameValueCollection colpResponse)
        {
            StructGen objStructGen = new StructGen();
            // Only the exact, case-sensitive id "YES" is handled. Any other id assigns nothing,
            // and unlike the other parse methods this one never writes to the session.
            switch (strBankId)
            {
                case "YES":
                    AgencyID = objStructGen.GetValue(colpResponse, "fldMerchCode");
                    FromCustomerId = objStructGen.GetValue(colpResponse, "fldClientCode");
                    // This reads the instance field, which no shown code assigns, unlike
                    // FromQueryString's parameter. With its initial empty value, FromAccountNo
                    // becomes "-".
                    if (strBlockThirdParty == "1")
                    {
                        FromAccountNo = objStructGen.GetValue(colpResponse, "fldClientAcctNo");
                    }
                    else
                    {
                        FromAccountNo = "-";
                    }
                    TransactionReferenceNo = objStructGen.GetValue(colpResponse, "fldMerchRefNbr");
                    Date = objStructGen.GetValue(colpResponse, "fldDatTimeTxn");
                    dblAmount = Double.Parse(objStructGen.GetValue(colpResponse, "fldTxnAmt"));
                    dblServiceChargeAmount = Double.Parse(objStructGen.GetValue(colpResponse, "fldTxnScAmt"));
                    BankRefNo = objStructGen.GetValue(colpResponse, "BankRefNo");
                    ResponseMessage = objStructGen.GetValue(colpResponse, "Message");
                    cSuccessFlag = objStructGen.GetValue(colpResponse, "fldSucStatFlg")[0];
                    cFailureFlag = objStructGen.GetValue(colpResponse, "fldFailStatFlg")[0];
                    // The same decision as the bobBank branch, using early returns. A blank or "0"
                    // BankRefNo fails, a non-empty Message succeeds, and anything else fails.
                    if (BankRefNo.Trim() == "" || BankRefNo.Trim() == "0")
                    {
                        iResponseCode = 1;
                        return;
                    }
                    if (ResponseMessage != "")
                    {
                        iResponseCode = 0;
                        return;
                    }

                    iResponseCode = 1;

                    break;
            }
        }
        #endregion
    }
}
