/*
 * Builds the outgoing request text for a payment gateway. A caller fills the public properties of
 * one BankRequest instance, then calls FormQueryString or FormXMLString with a bank group code,
 * and the matching switch case joins those properties into that group's layout, adding checksums,
 * HMAC signatures or encryption where the case needs them. Helpers in the same class provide
 * Base64, AES, DES, a character-substitution encoding, CRC and HMAC digests, reference numbers and
 * date strings, and GetIOBTokenId does an HTTP round trip to fetch a token id. The built text is
 * kept in the private strSendString field, which both builders overwrite and return, so a code
 * that no case handles returns what the previous call left there. Some cases also write back into
 * the instance: they re-encode FromCustomerId, force ClientCodeEncryptionFlag or set CheckSum.
 * Group 0 also inserts a database row. Because of these writes, the order and number of calls on
 * one instance change the output.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Configuration;
using System.IO;
using System.Net;
using System.Web;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
namespace LORVETRO.PG.SendRequest
{
    /// <summary>
    /// Marked serializable so an instance's fields can be serialized; the static iTransactionRefKey
    /// counter belongs to the type, not to any serialized instance.
    /// </summary>
    [Serializable]
    public class BankRequest
    {
        #region private variables
        /// <summary>
        /// Backing field of Amount; FormQueryString concatenates it directly with default double
        /// formatting, so 1500 is sent as 1500 and 1500.5 as 1500.5 unless a case formats it with
        /// 0.00 or F2.
        /// </summary>
        private double dblAmount;
        /// <summary>
        /// Backing field of ServiceCharge; the cases that send a service charge use this field with
        /// the same default double formatting as the amount.
        /// </summary>
        private double dblServiceChargeAmount;
        /// <summary>
        /// Changed only through the TransactionId setter; FormXMLString switches on it to choose
        /// between the hold and release XML.
        /// </summary>
        private TransactionID enumTransactionId;
        private byte[] bAESEncDecKey;
        private byte[] bAESInitVector;
        /// <summary>
        /// Holds the most recently built request; FormQueryString and FormXMLString both assign and
        /// return it, so a group code matched by no case returns the previous request, or an empty
        /// string on a new instance.
        /// </summary>
        private string strSendString = string.Empty;
        #endregion

        #region constructor
        public BankRequest()
        {

        }
        #endregion


        #region public properties

        /// <summary>
        /// Sent as the merchant or site identifier in most groups (MerchantCode, PID, SRCSITEID,
        /// MCode, id) and as the block reason code in the group 9 and group 27 hold/release
        /// layouts.
        /// </summary>
        public string AgencyId
        {
            set;
            get;
        }
        public double Amount
        {
            set
            {
                dblAmount = value;
            }
            get
            {
                return dblAmount;
            }
        }
        public string AppId
        {
            set;
            get;
        }
        public string FundAppId
        {
            set;
            get;
        }
        /// <summary>
        /// Sent as BAY_BANKID or BankId in some groups, passed to the group 0 stored procedure, and
        /// compared with literals in groups 36/37 and 42/43 to pick a variant.
        /// </summary>
        public string BankID
        {
            set;
            get;
        }
        /// <summary>
        /// Only ClientCodeEncryption reads it: under flag 3, value 16 selects the substitution
        /// encoding instead of DES.
        /// </summary>
        public string BankGroupId
        {
            set;
            get;
        }
        public string BankURL
        {
            set;
            get;
        }
        /// <summary>
        /// Value 1 adds the payer's account to groups 0, 1, 2, 11, 13 and 26. Group 12 tests for 0
        /// instead, so any value other than 0 or 1 takes the account branch there and the
        /// no-account branch everywhere else.
        /// </summary>
        public string BlockThirdParty
        {
            set;
            get;
        }
        public string BrokerCode
        {
            set;
            get;
        }
        /// <summary>
        /// Written as a side effect by the checksum helpers and by group 25, and sent unchanged by
        /// group 4, which never computes it.
        /// </summary>
        public string CheckSum
        {
            set;
            get;
        }
        public string ClientCode
        {
            set;
            get;
        }
        public string ClientId
        {
            set;
            get;
        }
        /// <summary>
        /// Defaults to INR, so cases that send strCurrency need no explicit Currency; the Currency
        /// property reads and writes this same field.
        /// </summary>
        string strCurrency = "INR";
        public string Currency
        {
            set
            {
                strCurrency = value;
            }
            get
            {
                return strCurrency;
            }
        }
        /// <summary>
        /// Caller-supplied timestamp text that several cases send as is; group 31 strips separators
        /// from it. Inside this class, DateTime in an expression names this string property, which
        /// is why the methods write System.DateTime.Now in full.
        /// </summary>
        public string DateTime
        {
            set;
            get;
        }

        public string Description
        {
            set;
            get;
        }
        /// <summary>
        /// Defaults to a space. Group 0 sends it as FailureStaticFlag and also includes it in the
        /// checksum text, so changing it changes the checksum.
        /// </summary>
        char cFailureFlag = ' ';
        public char FailureFlag
        {
            set
            {
                cFailureFlag = value;
            }
            get
            {
                return cFailureFlag;
            }
        }
        /// <summary>
        /// Defaults to a space and is passed unchanged to both XML generators in FormXMLString.
        /// </summary>
        char cFlagRepeat = ' ';
        public char FlagRepeat
        {
            set
            {
                cFlagRepeat = value;
            }
            get
            {
                return cFlagRepeat;
            }
        }

        public string FromAccountNo
        {
            set;
            get;
        }
        public string DPId
        {
            set;
            get;
        }
        /// <summary>
        /// Groups 10 and 29 in the new format, and group 34, overwrite this value with its Base64,
        /// URL-encoded form while building their request.
        /// </summary>
        public string FromCustomerId
        {
            set;
            get;
        }
        /// <summary>
        /// Sent as bankid in group 10, as CSTBANKID in group 17 and as one field of the group 18
        /// record.
        /// </summary>
        public string MappedBankId
        {
            set;
            get;
        }
        public string MemberLoginId
        {
            set;
            get;
        }
        /// <summary>
        /// Sent as pass in groups 10, 29 and 34, where it is also part of the signed text, and as a
        /// record field in groups 40/41.
        /// </summary>
        public string MemberPassword
        {
            set;
            get;
        }
        public string Narration
        {
            set;
            get;
        }
        /// <summary>
        /// Used only by group 12, in the fixed-position message before the amount.
        /// </summary>
        public string PGTraceNo
        {
            set;
            get;
        }

        /// <summary>
        /// Group 9 compares it with HOLD case-insensitively; any other value builds the variant
        /// with flag N.
        /// </summary>
        public string PNBHoldRelease
        {
            set;
            get;
        }

        public string INGHoldRelease
        {
            set;
            get;
        }
        /// <summary>
        /// Sent as the block or lien expiry in groups 20, 21, 22 and 27; group 21 removes its '/'
        /// characters first.
        /// </summary>
        public string ExpiryDate
        {
            set;
            get;
        }
        public string OTAC
        {
            set;
            get;
        }
        public string Product
        {
            set;
            get;
        }
        public string ReturnURL
        {
            set;
            get;
        }
        /// <summary>
        /// Sent as servName in the old group 9 layout and in group 22, and as BLOCK_SERV_NAME in
        /// the new group 9 layout.
        /// </summary>
        public string ServerName
        {
            set;
            get;
        }
        public double ServiceCharge
        {
            set
            {
                dblServiceChargeAmount = value;
            }
            get
            {
                return dblServiceChargeAmount;
            }
        }
        public string Stan
        {
            set;
            get;
        }

        /// <summary>
        /// Defaults to a space. Group 0 sends it as SuccessStaticFlag and also puts it into the
        /// checksum text.
        /// </summary>
        char cSuccessFlag = ' ';
        public char SuccessFlag
        {
            set
            {
                cSuccessFlag = value;
            }
            get
            {
                return cSuccessFlag;
            }
        }

        /// <summary>
        /// Read only by the old-format branch of groups 10 and 29, together with Token,
        /// TransactionType and TransactionStage.
        /// </summary>
        public string TempTransactionId
        {
            set;
            get;
        }
        public string ToAccountNo
        {
            set;
            get;
        }
        public string ToCustomerId
        {
            set;
            get;
        }
        public string Token
        {
            set;
            get;
        }
        /// <summary>
        /// Only values 1 to 4 change the stored enum: 1 hold, 2 release, 3 direct transfer, 4
        /// transfer with release of hold. Any other value is ignored and the previous choice stays.
        /// The getter returns the enum member's own numeric value.
        /// </summary>
        public int TransactionId
        {
            set
            {
                switch (value)
                {
                    case 1:
                        enumTransactionId = TransactionID.Hold;
                        break;
                    case 2:
                        enumTransactionId = TransactionID.Release;
                        break;
                    case 3:
                        enumTransactionId = TransactionID.FundTransferDirect;
                        break;
                    case 4:
                        enumTransactionId = TransactionID.FundTransfterWithReleaseHold;
                        break;
                }
            }
            get
            {
                return (int)enumTransactionId;
            }
        }
        public string TransactionRefNo
        {
            set;
            get;
        }
        public string TransactionStage
        {
            set;
            get;
        }
        /// <summary>
        /// Compared with HOLD case-insensitively in groups 20, 22, 25, 26 and 27 and
        /// case-sensitively in group 21; groups 10, 29, 34 and 36/37 send it as ttype or a record
        /// field.
        /// </summary>
        public string TransactionType
        {
            set;
            get;
        }
        /// <summary>
        /// Shared by all instances in the process and advanced atomically in GenTranactionRefNo; it
        /// starts at 1, so the first reference number produced ends in 2.
        /// </summary>
        private static int iTransactionRefKey = 1;


        /// <summary>
        /// Selects what ClientCodeEncryption does: 1 (the default) passes data through, 2
        /// Base64-encodes, 3 uses substitution or DES. Groups 10, 29 and 34 of FormQueryString set
        /// it to 2, and it stays 2 for later calls on this instance.
        /// </summary>
        string strClientCodeEncryptionFlag = "1";
        public string ClientCodeEncryptionFlag
        {
            get
            {
                return strClientCodeEncryptionFlag;
            }
            set
            {
                strClientCodeEncryptionFlag = value;
            }
        }

        public byte[] AESEncDecKey
        {
            get
            {
                return bAESEncDecKey;
            }
            set
            {
                bAESEncDecKey = value;
            }
        }
        public byte[] AESInitVector
        {
            get
            {
                return bAESInitVector;
            }
            set
            {
                bAESInitVector = value;
            }
        }
        /// <summary>
        /// Sent as inbrefno in group 21 and as journalNo in the group 25 release, where it is also
        /// part of the check value text.
        /// </summary>
        public string INBRefNo
        {
            set;
            get;
        }
        public string CustomerName
        {
            get;
            set;
        }

        /// <summary>
        /// Used only by the group 25 release, both in the request and in the text its check value
        /// is derived from.
        /// </summary>
        public string EBankRefNo
        {
            set;
            get;
        }

        /// <summary>
        /// Passed to both XML generators for group 3 and sent as a field of the group 36/37 record.
        /// </summary>
        public string AccountCustId
        {
            get;
            set;
        }

        public string AggregatorProductId
        {
            get;
            set;
        }

        /// <summary>
        /// Used three ways. Groups 10 and 29 Base64-decode it before using it as the HMAC-SHA512
        /// key. Group 34 uses its UTF-8 bytes directly as the key. Groups 42/43 put it in the
        /// record and at the end of the hashed text.
        /// </summary>
        public string ATOMRequestHASHKey
        {
            set;
            get;
        }

        public string ATOMResponseHASHKey
        {
            set;
            get;
        }

        public string SubMerchantId
        {
            set;
            get;
        }

        /// <summary>
        /// Read by group 33 and placed inside its encrypted payload; GetIOBTokenId returns a token
        /// id but does not store it here.
        /// </summary>
        public string IOBTokenId
        {
            set;
            get;
        }

        public string UPIID
        {
            set;
            get;
        }

        public string UserGroupID
        {
            set;
            get;
        }

        public string UserEmail
        {
            set;
            get;
        }

        public string UserMobileNo
        {
            set;
            get;
        }

        public string UPIOrderID { set; get; }

        public string BankCode { set; get; }

        public string BankIFSC { set; get; }

        public string BankName { set; get; }

        public string BankAccNo { set; get; }

        public string ProductId { set; get; }

        /// <summary>
        /// Sent by the group 20 hold after '-' is replaced with '/', unless the UAT switch and a
        /// configured expiry override it.
        /// </summary>
        public string BlockExpiryDate { set; get; }

        /// <summary>
        /// Appended last to the group 0 checksum text and written into that group's database row,
        /// but not sent in the request itself.
        /// </summary>
        public string ChecksumKey { set; get; }

        #endregion

        #region Public Functions

        /// <summary>
        /// Encodes the string's ASCII bytes, so any character above 127 becomes '?' before Base64;
        /// for example "AB" gives "QUI=". An exception, such as one from a null argument, is
        /// rethrown to the caller.
        /// </summary>
        public string EncodeToBase64(string strUnencodedData)
        {
            string strEncodedData = string.Empty;
            try
            {
                byte[] toEncodeAsBytes = System.Text.ASCIIEncoding.ASCII.GetBytes(strUnencodedData);
                strEncodedData = System.Convert.ToBase64String(toEncodeAsBytes);
            }
            catch (Exception exp)
            {
                throw exp;
            }
            return strEncodedData;
        }

        /// <summary>
        /// Turns Base64 back into text through a StreamReader, which reads UTF-8 unless a
        /// byte-order mark says otherwise; for ASCII-only text this reverses EncodeToBase64.
        /// Invalid Base64 throws FormatException, which is rethrown.
        /// </summary>
        public string DecodeFromBase64(string strEncodedData)
        {
            string strDecodedData = string.Empty;
            try
            {
                MemoryStream oMemoryStream = new MemoryStream(Convert.FromBase64String(strEncodedData));
                StreamReader oStreamReader = new StreamReader(oMemoryStream);
                strDecodedData = oStreamReader.ReadToEnd();
            }
            catch (Exception exp)
            {
                throw exp;
            }
            return strDecodedData;
        }

        /// <summary>
        /// Current local date in the server culture's short date pattern, so its layout depends on
        /// regional settings.
        /// </summary>
        public string GetDefaultDate()
        {
            return System.DateTime.Now.ToShortDateString();
        }

        /// <summary>
        /// Builds a numeric reference from the four-digit year, then month, day, hour, minute and
        /// second at two digits each (14 digits), then the shared counter modulo 100000 without
        /// padding. A counter of 42 appends "42", and 100042 also appends "42", so the result is 15
        /// to 19 digits long and is parsed back into a long.
        /// </summary>
        public long GenTranactionRefNo()
        {

            System.DateTime dtNow = System.DateTime.Now;
            string[] strArr = new string[7];
            strArr[0] = dtNow.Year.ToString();
            strArr[1] = dtNow.Month.ToString("00");
            strArr[2] = dtNow.Day.ToString("00");
            strArr[3] = dtNow.Hour.ToString("00");
            strArr[4] = dtNow.Minute.ToString("00");
            strArr[5] = dtNow.Second.ToString("00");
            strArr[6] = (System.Threading.Interlocked.Increment(ref iTransactionRefKey) % 100000).ToString();   // 19 digits at most
            return long.Parse(String.Concat(strArr));
        }

        /// <summary>
        /// Formats the current local time as day/month/year hour:minute:second. Codes 0, 3 and 7
        /// leave each part unpadded (hour 9, minute 7 gives 9:7). Code 4 pads every part except the
        /// year to two digits (09:07). Any other code gets an empty string.
        /// </summary>
        public string GetDateQueryString(string strpGroupCode)
        {
            switch (strpGroupCode)
            {
                case "0":
                case "3":
                case "7":
                    return System.DateTime.Now.Day.ToString() + '/' + System.DateTime.Now.Month.ToString() + '/' + System.DateTime.Now.Year.ToString() + " " + System.DateTime.Now.Hour + ":" + System.DateTime.Now.Minute.ToString() + ":" + System.DateTime.Now.Second.ToString();
                case "4":
                    return System.DateTime.Now.Day.ToString().PadLeft(2, '0') + '/' + System.DateTime.Now.Month.ToString().PadLeft(2, '0') + '/' + System.DateTime.Now.Year.ToString() + " " + System.DateTime.Now.Hour.ToString().PadLeft(2, '0') + ":" + System.DateTime.Now.Minute.ToString().PadLeft(2, '0') + ":" + System.DateTime.Now.Second.ToString().PadLeft(2, '0');
                default:
                    return "";
            }
        }

        /// <summary>
        /// AES with a 128-bit key in CBC mode with PKCS7 padding. 'E' turns UTF-8 text into Base64
        /// ciphertext, 'D' turns Base64 ciphertext back into UTF-8 text, and any other identifier
        /// returns an empty string. Any exception, such as invalid Base64, bad padding or a wrong
        /// key, also yields an empty string.
        /// </summary>
        public string AESEncodeDecode(string strOriginal, char cIdentifier, string strKey)
        {
            string strValue = string.Empty;
            RijndaelManaged objRijndaelManaged = new RijndaelManaged();
            try
            {
                objRijndaelManaged.Mode = CipherMode.CBC;
                objRijndaelManaged.Padding = PaddingMode.PKCS7;
                objRijndaelManaged.KeySize = 128;
                objRijndaelManaged.BlockSize = 128;
                // Convert the key to bytes, padded or truncated to 16 bytes
                byte[] keyBytes = System.Text.Encoding.UTF8.GetBytes(strKey);
                // The key's UTF-8 bytes fill a 16-byte buffer. A 10-byte key is followed by six
                // zero bytes; a 20-byte key keeps only its first 16, so keys that share their
                // first 16 bytes behave the same.
                byte[] key = new byte[16];
                int keyLength = keyBytes.Length;
                if (keyLength > key.Length)
                {
                    keyLength = key.Length;
                }
                Array.Copy(keyBytes, key, keyLength);
                objRijndaelManaged.Key = key;
                // The IV is set to the same 16 bytes as the key, so a decryptor must use that same
                // pair, and the same text under the same key always gives the same ciphertext.
                objRijndaelManaged.IV = key;
                if (cIdentifier == 'E')
                {
                    ICryptoTransform sICrypt = objRijndaelManaged.CreateEncryptor();
                    byte[] strOriginalBytes = System.Text.Encoding.UTF8.GetBytes(strOriginal);
                    strValue = Convert.ToBase64String(sICrypt.TransformFinalBlock(strOriginalBytes, 0, strOriginalBytes.Length));
                }
                else if (cIdentifier == 'D')
                {
                    ICryptoTransform sICrypt = objRijndaelManaged.CreateDecryptor();
                    byte[] strEncryptedTextBytes = Convert.FromBase64String(strOriginal);
                    byte[] strDecryptedBytes = (sICrypt.TransformFinalBlock(strEncryptedTextBytes, 0, strEncryptedTextBytes.Length));
                    strValue = System.Text.Encoding.UTF8.GetString(strDecryptedBytes);
                }
            }
            catch
            {
                strValue = string.Empty;
            }
            finally
            {
                // Clear releases the algorithm's resources whether the transform succeeded, failed
                // or the identifier matched nothing.
                if (objRijndaelManaged != null)
                {
                    objRijndaelManaged.Clear();
                    objRijndaelManaged = null;
                }
            }

            return strValue;
        }

        /// <summary>
        /// Encrypts with DES, using the ASCII bytes of the configured key as both key and IV,
        /// writes the text through a StreamWriter (UTF-8 by default) and returns the ciphertext as
        /// Base64. DES needs an 8-byte key, so a configured key of any other length makes the call
        /// throw. Every exception returns the original text unchanged.
        /// </summary>
        public static string DESEncrypt(string strOriginalText)
        {
            string strEncryptedText = "";
            try
            {
                byte[] smDESKeyBytes = System.Text.ASCIIEncoding.ASCII.GetBytes(LORVETRO.GenericBL.PGConfigManager.PG_DES_ENCRYPTION_KEY);
                DESCryptoServiceProvider objDSEC = new DESCryptoServiceProvider();
                MemoryStream memStrm = new MemoryStream();
                CryptoStream csStrm = new CryptoStream(memStrm, objDSEC.CreateEncryptor(smDESKeyBytes, smDESKeyBytes), CryptoStreamMode.Write);
                StreamWriter swStrm = new StreamWriter(csStrm);
                swStrm.Write(strOriginalText);
                swStrm.Flush();
                // FlushFinalBlock writes the last padded block; without it the ciphertext would
                // lack its final block.
                csStrm.FlushFinalBlock();
                swStrm.Flush();
                // GetBuffer can return more bytes than were written, so only the first Length
                // bytes are encoded.
                strEncryptedText = Convert.ToBase64String(memStrm.GetBuffer(), 0, (int)memStrm.Length);
            }
            catch
            {
                strEncryptedText = strOriginalText;
            }
            return strEncryptedText;
        }



        /// <summary>
        /// Reverses DESEncrypt with the same configured key and IV. Input that is not valid Base64,
        /// or that fails to decrypt, comes back unchanged, so plain text passes straight through.
        /// </summary>
        public static string DESDecrypt(string strOriginalText)
        {
            string strEncryptedText = "";
            try
            {
                byte[] smDESKeyBytes = System.Text.ASCIIEncoding.ASCII.GetBytes(LORVETRO.GenericBL.PGConfigManager.PG_DES_ENCRYPTION_KEY);
                DESCryptoServiceProvider objDSEC = new DESCryptoServiceProvider();
                MemoryStream memStrm = new MemoryStream(Convert.FromBase64String(strOriginalText));
                CryptoStream csStrm = new CryptoStream(memStrm, objDSEC.CreateDecryptor(smDESKeyBytes, smDESKeyBytes), CryptoStreamMode.Read);
                StreamReader decReader = new StreamReader(csStrm);
                strEncryptedText = (decReader.ReadToEnd());
            }
            catch
            {
                strEncryptedText = strOriginalText;
            }

            return strEncryptedText;
        }

        /// <summary>
        /// Replaces each uppercase ASCII letter and digit with the character the table below maps
        /// it to, and copies every other character (lowercase letters, spaces, punctuation)
        /// unchanged. The result is then Base64-encoded through EncodeToBase64. Lookup is
        /// case-sensitive; empty input gives an empty string, and any exception, such as one from
        /// null input, also gives an empty string.
        /// </summary>
        private string TGEncryption(string strOriginalText)
        {
            string strEncodedText = "";
            try
            {
                // Rebuilt on every call; each key is a single character, so looking up
                // arrChar[i].ToString() matches it exactly.
                System.Collections.Generic.Dictionary<string, string> dctCheckSumKey = new System.Collections.Generic.Dictionary<string, string>();
                dctCheckSumKey.Add("A", "T");
                dctCheckSumKey.Add("B", "U");
                dctCheckSumKey.Add("C", "A");
                dctCheckSumKey.Add("D", "V");
                dctCheckSumKey.Add("E", "N");
                dctCheckSumKey.Add("F", "9");
                dctCheckSumKey.Add("G", "B");
                dctCheckSumKey.Add("H", "S");
                dctCheckSumKey.Add("I", "8");
                dctCheckSumKey.Add("J", "C");
                dctCheckSumKey.Add("K", "R");
                dctCheckSumKey.Add("L", "D");
                dctCheckSumKey.Add("M", "O");
                dctCheckSumKey.Add("N", "7");
                dctCheckSumKey.Add("O", "E");
                dctCheckSumKey.Add("P", "Q");
                dctCheckSumKey.Add("Q", "6");
                dctCheckSumKey.Add("R", "F");
                dctCheckSumKey.Add("S", "5");
                dctCheckSumKey.Add("T", "4");
                dctCheckSumKey.Add("U", "G");
                dctCheckSumKey.Add("V", "P");
                dctCheckSumKey.Add("W", "3");
                dctCheckSumKey.Add("X", "2");
                dctCheckSumKey.Add("Y", "H");
                dctCheckSumKey.Add("Z", "1");
                dctCheckSumKey.Add("0", "M");
                dctCheckSumKey.Add("1", "I");
                dctCheckSumKey.Add("2", "Y");
                dctCheckSumKey.Add("3", "Z");
                dctCheckSumKey.Add("4", "J");
                dctCheckSumKey.Add("5", "0");
                dctCheckSumKey.Add("6", "L");
                dctCheckSumKey.Add("7", "K");
                dctCheckSumKey.Add("8", "W");
                dctCheckSumKey.Add("9", "X");

                char[] arrChar = strOriginalText.ToCharArray();
                for (int i = 0; i < arrChar.Length; i++)
                {
                    if (dctCheckSumKey.ContainsKey(arrChar[i].ToString()))
                    {
                        strEncodedText += dctCheckSumKey[arrChar[i].ToString()];
                    }
                    else
                    {
                        strEncodedText = strEncodedText + (arrChar[i]);
                    }
                }
                // EncodeToBase64 goes through ASCII, so any non-ASCII character copied through
                // above becomes '?' before encoding.
                strEncodedText = EncodeToBase64(strEncodedText);
            }
            catch
            {
                strEncodedText = "";
            }
            return strEncodedText;
        }

        /// <summary>
        /// Applies the transform that strClientCodeEncryptionFlag selects; an unrecognised flag and
        /// any exception both return the input as given. Under flag 3, BankGroupId 16 selects the
        /// substitution encoding and every other group gets DES, which itself returns the input
        /// when it fails.
        /// </summary>
        public string ClientCodeEncryption(string strData)
        {
            string strClientCode = strData;
            try
            {
                switch (strClientCodeEncryptionFlag)
                {
                    case "1":
                        strClientCode = strData;
                        break;
                    case "2":
                        strClientCode = EncodeToBase64(strData);
                        break;
                    case "3":
                        if (BankGroupId == "16")
                            strClientCode = TGEncryption(strData);
                        else
                            strClientCode = DESEncrypt(strData);
                        break;
                }
            }
            catch
            {
                strClientCode = strData;
            }
            return strClientCode;
        }
        /// <summary>
        /// Computes a checksum with CHECKSUMLib's ChecksumObj from the two strings and also stores
        /// it in CheckSum. A blank or whitespace-only argument returns an empty string without
        /// calling the component. A thrown exception is logged and yields an empty string. Group 12
        /// passes the message as the first argument and the configured key as the second.
        /// </summary>
        private string GenerateCheckSumCitiBank(string fsChecksumKey, string fsPGCitiEncryptionKey)
        {
            CheckSum = "";
            if (fsPGCitiEncryptionKey.Trim() == "" || fsChecksumKey.Trim() == "")
            {
                return "";
            }

            try
            {
                CheckSum = "";
                CHECKSUMLib.ChecksumObj oChecksumObj = new CHECKSUMLib.ChecksumObjClass();
                CheckSum = oChecksumObj.CallChecksum(fsChecksumKey, fsPGCitiEncryptionKey);
            }
            catch (Exception exp)
            {
                CheckSum = "";
                LogWriter.WriteLog("BankRequest.cs", "GenerateCheckSumCitiBank", exp.ToString(), "PG");

            }
            return CheckSum;
        }

        /// <summary>
        /// Produces the checksum that group 18 appends. When the config switch is OFF, it is the
        /// uppercase hex HMAC-SHA256 of the input keyed with the key. Otherwise the key is appended
        /// after '|' and the BillerComResponse component's numeric checksum is returned as text.
        /// Blank arguments return empty, exceptions are logged and give an empty string, and
        /// CheckSum is set to the result either way.
        /// </summary>
        private string GenerateCheckSumBillDesk(string strInputVal, string strBillDeskEncryptionKey)
        {
            CheckSum = "";
            if (strBillDeskEncryptionKey.Trim() == "" || strInputVal.Trim() == "")
            {
                return "";
            }

            try
            {

                CheckSum = "";
                if (LORVETRO.GenericBL.PGConfigManager.PG_BILLDESK_CHECKSUM_VIA_DLL == "OFF")
                {
                    LogWriter.WriteLog("BankRequest.cs", "GenerateCheckSumBillDesk 1", "BillDesk checksum generated through checksum logic", "PG");
                    CheckSum = BillDeskCheckSumGenerator(strInputVal, strBillDeskEncryptionKey);
                }
                else
                {
                    // In this path the key travels inside the processed message text rather than
                    // as a separate key argument.
                    strInputVal = strInputVal + "|" + strBillDeskEncryptionKey;
                    LogWriter.WriteLog("BankRequest.cs", "GenerateCheckSumBillDesk 2", "BillDesk checksum generated through checksum dll", "PG");
                    BillerComResponse.BillerComResponseInfo oBillerComResponse = new BillerComResponse.BillerComResponseInfoClass();
                    oBillerComResponse.ProcessMessage(strInputVal);
                    Double CheckSumValue = oBillerComResponse.dblCheckSum;

                    // The double is converted with default formatting, so the text depends on its
                    // magnitude and the current culture.
                    CheckSum = CheckSumValue.ToString();
                }
            }
            catch (Exception exp)
            {
                CheckSum = "";
                LogWriter.WriteLog("BankRequest.cs", "GenerateCheckSumBillDesk 3", exp.ToString(), "PG");
            }
            return CheckSum;
        }

        /// <summary>
        /// HMAC-SHA256 of the UTF-8 input under the UTF-8 key, written as two hex digits per byte
        /// and then uppercased: the 32 digest bytes give 64 characters. On an exception it logs and
        /// returns an empty string.
        /// </summary>
        public string BillDeskCheckSumGenerator(string strInput, string strBillDeskEncryptionKey)
        {
            string strHashedValue = string.Empty;
            try
            {
                System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
                byte[] resByteKeyvalue;
                byte[] Keybyte = encoding.GetBytes(strBillDeskEncryptionKey);
                byte[] msgbyte = encoding.GetBytes(strInput);
                HMACSHA256 hmac = new HMACSHA256(Keybyte);
                {
                    resByteKeyvalue = hmac.ComputeHash(msgbyte);
                }
                foreach (byte b in resByteKeyvalue)
                {
                    strHashedValue += string.Format("{0:x2}", b);
                }
            }
            catch (Exception exp)
            {
                LogWriter.WriteLog("BankRequest.cs", "BillDeskCheckSumGenerator", exp.ToString(), "PG");
            }
            return strHashedValue.ToUpper();
        }

        /// <summary>
        /// Derives a randomised check value. HashKey starts at 1 and adds each character code times
        /// its 1-based position; for example "AB" gives 1 + 65*1 + 66*2 = 198. That sum is
        /// multiplied by a random number from 100001 to 999999, and the current date read as the
        /// number ddMMyyyy is added. The result joins the encoded HashKey, the encoded two-digit
        /// day and the encoded random number, so it differs on each call; on an exception the
        /// method returns null.
        /// </summary>
        private string GenerateCheckSumIndianHold(string stringValue)
        {
            int minRandom = 100001;
            int maxRandom = 999999;
            DateTime ReqDate = System.DateTime.Now;
            string ReqDay = ReqDate.ToString("dd");
            string strHashvalue = null;
            Base64Encoder encoder = new Base64Encoder();
            long HashKey = 1;

            try
            {
                // Weighting by position means reordering the same characters changes the sum.
                for (int i = 0; i < stringValue.Length; i++)
                    HashKey += stringValue[i] * (i + 1);

                Random randomNum = new Random();
                // NextDouble is below 1, so after truncation the factor always lies from 100001 to
                // 999999 inclusive.
                long randomValue = (long)(minRandom + (randomNum.NextDouble() * (maxRandom - minRandom + 1)));
                HashKey *= randomValue;

                // ddMMyyyy read as an integer loses the day's leading zero, so this adds at most
                // an eight-digit number.
                HashKey += Convert.ToInt64(ReqDate.ToString("ddMMyyyy"));

                strHashvalue = encoder.GetEncodedString(Convert.ToString(HashKey)) + encoder.GetEncodedString(ReqDay) + encoder.GetEncodedString(Convert.ToString(randomValue));
            }
            catch
            {
            }

            return strHashvalue;
        }


        /// <summary>
        /// Returns the CRC32 of the input's ASCII bytes as an unsigned decimal string and stores it
        /// in CheckSum. An empty input returns an empty string; an exception is logged and gives an
        /// empty string.
        /// </summary>
        private string GenerateCheckSumForKotakBank(string strInputVal)
        {
            CheckSum = "";
            try
            {
                if (strInputVal != "")
                {
                    CheckSum = "";
                    CRC32 CRC32 = new CRC32();
                    CRC32HASH CRC32HASH = new CRC32HASH();

                    byte[] toEncodeAsBytes = System.Text.ASCIIEncoding.ASCII.GetBytes(strInputVal);
                    System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(toEncodeAsBytes);
                    uint iCheckSum = CRC32.GetCrc32(memoryStream);
                    CheckSum = iCheckSum.ToString();
                }
            }
            catch (Exception exp)
            {
                CheckSum = "";
                LogWriter.WriteLog("BankRequest.cs", "GenerateCheckSumForKotakBank", exp.ToString(), "PG");

            }
            return CheckSum;
        }
        /// <summary>
        /// Static HMAC-SHA256 of the UTF-8 text under the UTF-8 key, returned as 64 lowercase hex
        /// characters; unlike BillDeskCheckSumGenerator it does not uppercase. Exceptions are
        /// logged and give an empty string.
        /// </summary>
        public static string GetHashSha256(String text, String Key)
        {
            string strHashedValue = string.Empty;
            try
            {
                byte[] keyByte = System.Text.Encoding.UTF8.GetBytes(Key);
                byte[] textByte = System.Text.Encoding.UTF8.GetBytes(text);
                HMACSHA256 hmac = new HMACSHA256(keyByte);
                {
                    byte[] hashValue = hmac.ComputeHash(textByte);
                    foreach (byte b in hashValue)
                    {
                        strHashedValue += string.Format("{0:x2}", b);
                    }
                }
            }
            catch (Exception exp)
            {
                LogWriter.WriteLog("BankRequest.cs", "GetHashSha256", exp.ToString(), "PG");
            }
            return strHashedValue;
        }

        #endregion
        /// <summary>
        /// Stores strReturnURL in ReturnURL and picks the request layout by the trimmed group code;
        /// each case writes strSendString, which is returned at the end. Amounts concatenated
        /// straight into strings use default double formatting unless a case formats with 0.00 or
        /// F2. Codes with no case, and group 26 when the type is not HOLD, leave strSendString as
        /// an earlier call left it.
        /// </summary>
        public string FormQueryString(string strGroupCode, string strReturnURL)
        {
            #region Diff String Diff Bank

            // Set before the switch because most cases read the property, and group 35 derives its
            // notification URL from it.
            ReturnURL = strReturnURL;
            switch (strGroupCode.Trim())
            {
                #region HDFC Bank
                case "0":
                    // Concatenation starts from a string, so the two amounts are appended as text,
                    // not added: amount 100 and charge 5 give "1005", not "105". The checksum text
                    // also covers ReturnURL and ChecksumKey. ChecksumKey is never sent, and
                    // ReturnURL is sent only when DynamicUrl is switched on.
                    string strToGenerateChecksum = ClientCodeEncryption(FromCustomerId) + AgencyId + strCurrency + dblAmount + dblServiceChargeAmount + TransactionRefNo + cSuccessFlag + cFailureFlag + DateTime + ReturnURL + ChecksumKey;
                    string fsCheckSum = LORVETRO.iNetNet.CommonMethods.GenerateCheckSumForHDFCBank(strToGenerateChecksum);
                    // Value 1 adds ClientAccNum with the account; any other value, including null,
                    // omits it.
                    if (BlockThirdParty == "1")
                    {
                        strSendString = "ClientCode=" + ClientCodeEncryption(FromCustomerId) + "&MerchantCode=" + AgencyId + "&ClientAccNum=" + FromAccountNo + "&TxnCurrency=" + strCurrency + "&TxnAmount=" + dblAmount + "&TxnScAmount=" + dblServiceChargeAmount +
                        "&MerchantRefNo=" + TransactionRefNo + "&SuccessStaticFlag=" + cSuccessFlag + "&FailureStaticFlag=" + cFailureFlag + "&Date=" + DateTime;
                    }
                    else
                    {
                        strSendString = "ClientCode=" + ClientCodeEncryption(FromCustomerId) + "&MerchantCode=" + AgencyId + "&TxnCurrency=" + strCurrency + "&TxnAmount=" + dblAmount + "&TxnScAmount=" + dblServiceChargeAmount +
                        "&MerchantRefNo=" + TransactionRefNo + "&SuccessStaticFlag=" + cSuccessFlag + "&FailureStaticFlag=" + cFailureFlag + "&Date=" + DateTime;
                    }
                    strSendString = strSendString + "&CheckSum=" + fsCheckSum;
                    if (LORVETRO.GenericBL.PGConfigManager.PG_HDFC_REQUEST_INCLUDERU.Trim() == "ON")
                    {
                        strSendString = strSendString + "&DynamicUrl=" + ReturnURL;
                    }
                    // The stored copy keeps only the identifying fields plus the checksum key, not
                    // the full request.
                    string strToDBInserData = "ClientCode=" + ClientCodeEncryption(FromCustomerId) + "&MerchantCode=" + AgencyId + "&ClientAccNum=" + FromAccountNo +
                                                "&TxnAmount=" + dblAmount + "&MerchantRefNo=" + TransactionRefNo + "&CheckSumKey=" + ChecksumKey;
                    Database oDatabase = DatabaseFactory.CreateDatabase(LORVETRO.GenericBL.GenericConfigManager.PG_CONN_STRING);
                    // Enterprise Library matches these values to the stored procedure's parameters
                    // by position, so their order must follow the procedure's parameter list. This
                    // insert runs on every group 0 call, before the string is returned.
                    oDatabase.ExecuteNonQuery("stp_PGInsertFundTransferRequest", TransactionRefNo, strToDBInserData, AgencyId, BankID, ProductId);
                    break;
                #endregion
                #region SB
                case "1":
                    if (BlockThirdParty == "1")
                    {
                        // Pairs use '=' and are separated by '|'; the return URL carries
                        // ?returnURL=Y inside QS, and the third-party variant adds ACNO at the
                        // end.
                        string QS = "PRN=" + TransactionRefNo +
                                    "|ITC=" + TransactionRefNo +
                                    "|AMT=" + dblAmount +
                                    "|CRN=" + strCurrency +
                                    "|RU=" + ReturnURL + "?returnURL=Y|CG=Y|ACNO=" + FromAccountNo;

                        // Base64 through ASCII; the result can contain '+', '/' and '=', which go
                        // into the query string without URL encoding.
                        string EncryptedQS = EncodeToBase64(QS);
                        strSendString = "IWQRYTASKOBJNAME=bay_mc_login" +
                                    "&BAY_BANKID=" + BankID +
                                    "&MD=P&PID=" + AgencyId +
                                    "&QS=" + EncryptedQS;
                    }
                    else
                    {
                        string QS = "PRN=" + TransactionRefNo + "|ITC=" + TransactionRefNo +
                                    "|AMT=" + dblAmount + "|CRN=" + strCurrency + "|RU=" + ReturnURL +
                                    "?returnURL=Y|CG=Y";
                        string EncryptedQS = EncodeToBase64(QS);
                        strSendString = "IWQRYTASKOBJNAME=bay_mc_login" +
                                        "&BAY_BANKID=" + BankID + "&MD=P&PID=" + AgencyId + "&QS=" + EncryptedQS;
                    }
                    break;
                #endregion
                #region Axis
                case "2":
                    // Both checks read the same app setting; a missing key or any value other than
                    // ON falls back to the older query string.
                    if (System.Configuration.ConfigurationManager.AppSettings["NEW_AXISPG_INTEGRATION"] != null && System.Configuration.ConfigurationManager.AppSettings["NEW_AXISPG_INTEGRATION"] == "ON")
                    {
                        // Uses '~' between name and value and '$' between pairs. The amount is
                        // fixed to two decimals (1500 becomes 1500.00), and the currency is the
                        // literal INR rather than strCurrency.
                        string strRdata = "PRN~" + TransactionRefNo + "$PID~" + AgencyId + "$MD~P$ITC~" + TransactionRefNo + "$CRN~INR$AMT~" + dblAmount.ToString("0.00") + "$RESPONSE~AUTO$CG~Y";
                        if (BlockThirdParty == "1")
                        {
                            strRdata = strRdata + "$PRN1~" + FromAccountNo;
                        }

                        // The whole request becomes the Base64 ciphertext alone, with no parameter
                        // name; if AES fails it is an empty string.
                        strSendString = AESEncodeDecode(strRdata, 'E', LORVETRO.GenericBL.PGConfigManager.PG_AXIS_ENCRYPTION_KEY);
                    }
                    else
                    {
                        strSendString = "Action.ShoppingMall.Login.Init=Y&BankId=211&USER_LANG_ID=001&UserType=1&AppType=retail" +
                                         "&PID=" + AgencyId + "&PRN=" + TransactionRefNo + "&AMT=" + dblAmount +
                                         "&STATFLG=H&MD=P&CRN=INR&RU=" + ReturnURL + "&ITC=" + TransactionRefNo +
                                         "&CG=Y&RESPONSE=AUTO";
                        if (BlockThirdParty == "1")
                        {
                            strSendString = strSendString + "&PRN1=" + FromAccountNo;
                        }
                    }
                    break;
                #endregion
                #region CANARA Bank
                case "4":
                    // Whatever CheckSum holds is sent here: a value the caller set, one left by an
                    // earlier checksum call, or null, which concatenates as nothing.
                    strSendString = "HandleID=ONLINEPAY&ApplFlag=A&MCode=" + AgencyId +
                                    "&Cur=" + strCurrency + "&TxnAmt=" + dblAmount + "&TxnScAmt=" + dblServiceChargeAmount +
                                    "&RefNo=" + TransactionRefNo + "&Date=" + DateTime + "&rurl=" + ReturnURL +
                                    "&CHKS=" + CheckSum + "&Ref1=&Ref2=&Ref3=&Ref4=&Ref5=";
                    break;
                #endregion
                #region Bank of India
                case "5":
                    // ITC carries the customer id here, where several other groups repeat the
                    // reference number.
                    strSendString = "Action.ShoppingMall.Login.Init=Y&BankId=234&MD=P&PID=" + AgencyId + "&ITC=" + FromCustomerId +
                                    "&PRN=" + TransactionRefNo + "&AMT=" + dblAmount + "&CRN=" + strCurrency + "&RU=" +
                                    ReturnURL + "&CG=Y&USER_LANG_ID=001&UserType=1&AppType=corporate";
                    break;
                #endregion
                #region UBI (Union Bank)
                case "6":
                    strSendString = "BankId=013&MD=P&PID=" + AgencyId + "&PRN=" + TransactionRefNo + "&ITC=" + TransactionRefNo +
                                    "&AMT=" + dblAmount + "&CRN=" + strCurrency + "&RU=" + ReturnURL + "&CG=Y&USER_LANG_ID=001&UserType=1" +
                                    "&AppType=retail";
                    break;
                #endregion
                #region Karur Vysya Bank(KVB)
                case "7":
                    // ITC is the customer id, the product and the suffix F joined by underscores
                    // and run through ClientCodeEncryption, so its form depends on the flag and
                    // BankGroupId.
                    strSendString = "SRCSITEID=" + AgencyId + "&CRN=" + strCurrency + "&AMT=" + dblAmount +
                                     "&ITC=" + ClientCodeEncryption(FromCustomerId + "_" + Product + "_F") + "&PRN=" + TransactionRefNo;
                    break;
                #endregion
                #region OBC (Old Bank of Commerce)
                case "8":
                    strSendString = "Action.ShoppingMall.Login.Init=Y&BankId=026&MD=P&PID=" + AgencyId + "&PRN=" + TransactionRefNo +
                                    "&ITC=" + TransactionRefNo + "&AMT=" + dblAmount +
                                    "&CRN=INR&RU=" + ReturnURL + "&USER_LANG_ID=001&UserType=1&AppType=corporate&CG=Y";
                    break;
                #endregion
                #region PNB (Punjab National Bank)
                case "9":
                    // ON selects the newer form-group layout with the block details packed into
                    // QS; otherwise the older ModifyBlock query string is used. In both layouts
                    // HOLD gives flag P and anything else gives flag N.
                    if (LORVETRO.GenericBL.PGConfigManager.PNB_NEW_PARAM_FLAG == "ON")
                    {
                        string QS = string.Empty;
                        if (PNBHoldRelease.ToUpper() == "HOLD")
                        {
                            QS = "CustomLienMarkingFG.BLOCK_ACCT_NUM_STR~" +
                                    FromAccountNo +
                                    "|CustomLienMarkingFG.BLOCK_TRAN_NUM~" +
                                    TransactionRefNo +
                                    "|CustomLienMarkingFG.BLOCK_ID~" +
                                    TransactionRefNo +
                                    "|CustomLienMarkingFG.BLOCK_AMOUNT_STR~" +
                                    dblAmount +
                                    "|CustomLienMarkingFG.BLOCK_REASON_CODE~" +
                                    AgencyId +
                                    "|CustomLienMarkingFG.BLOCK_FLG~P" +
                                    "|CustomLienMarkingFG.BLOCK_SERV_NAME~" +
                                    ServerName;
                        }
                        else
                        {
                            QS = "CustomLienMarkingFG.BLOCK_ACCT_NUM_STR~" +
                                    FromAccountNo +
                                    "|CustomLienMarkingFG.BLOCK_TRAN_NUM~" +
                                    TransactionRefNo +
                                    "|CustomLienMarkingFG.BLOCK_ID~" +
                                    TransactionRefNo +
                                    "|CustomLienMarkingFG.BLOCK_AMOUNT_STR~" +
                                    dblAmount +
                                    "|CustomLienMarkingFG.BLOCK_REASON_CODE~" +
                                    AgencyId +
                                    "|CustomLienMarkingFG.BLOCK_FLG~N" +
                                    "|CustomLienMarkingFG.BLOCK_SERV_NAME~" +
                                    ServerName;
                        }

                        // QS is appended as built, so its '|' and '~' separators are not
                        // URL-encoded.
                        strSendString = "FORMSGROUP_ID__=AuthenticationFG&__START_TRAN_FLAG__=Y&FG_BUTTONS__=LOAD&ACTION.LOAD=Y&AuthenticationFG.LOGIN_FLAG=1&BANK_ID=024&AuthenticationFG.USER_TYPE=1&AuthenticationFG.MENU_ID=CCLIEN&AuthenticationFG.CALL_MODE=2&RU=" + ReturnURL + "&QS=" + QS;
                    }
                    else
                    {
                        if (PNBHoldRelease.ToUpper() == "HOLD")
                        {
                            strSendString = "Action.ModifyBlock.Init=Y&AppSignonBankId=024" +
                                     "&blockAcid=" + FromAccountNo +
                                     "&blockTranNumber=" + TransactionRefNo +
                                     "&blockId=" + TransactionRefNo +
                                     "&blockAmt=" + dblAmount +
                                     "&blockReasonCode=" + AgencyId +
                                     "&flg=P&servName=" + ServerName;
                        }
                        else
                        {
                            strSendString = "Action.ModifyBlock.Init=Y&AppSignonBankId=024" +
                                    "&blockAcid=" + FromAccountNo +
                                    "&blockTranNumber=" + TransactionRefNo +
                                    "&blockId=" + TransactionRefNo +
                                    "&blockAmt=" + dblAmount +
                                    "&blockReasonCode=" + AgencyId +
                                    "&flg=N&servName=" + ServerName;

                        }
                    }
                    break;
                #endregion
                #region KOTAK Bank
                case "10":
                    // An empty or OFF setting sends the token-stage parameters; any other value
                    // builds the signed request below. Group 29 repeats this block, and only the
                    // inner group checks tell the two apart.
                    if (string.IsNullOrEmpty(LORVETRO.GenericBL.PGConfigManager.PG_ATOM_NEWREQUESTFORMAT) || LORVETRO.GenericBL.PGConfigManager.PG_ATOM_NEWREQUESTFORMAT == "OFF")
                    {
                        strSendString = "ttype=" + TransactionType +
                                        "&tempTxnId=" + TempTransactionId +
                                        "&token=" + Token +
                                        "&txnStage=" + TransactionStage;
                    }
                    else
                    {
                        // Forcing flag 2 makes ClientCodeEncryption Base64-encode the customer id,
                        // and the flag stays 2 on this instance afterwards.
                        ClientCodeEncryptionFlag = "2";
                        // FromCustomerId itself is overwritten with the Base64 and then
                        // URL-encoded form, so a second call on the same instance encodes the
                        // already encoded value again.
                        FromCustomerId = ClientCodeEncryption(FromCustomerId);
                        FromCustomerId = System.Web.HttpUtility.UrlEncode(FromCustomerId);
                        strSendString = "login=" + MemberLoginId +
                                        "&pass=" + MemberPassword +
                                        "&ttype=" + TransactionType +
                                        "&prodid=" + Product;
                        strSendString = strSendString + "&amt=" + Amount +
                                        "&txncurr=" + strCurrency +
                                        "&txnscamt=" + dblServiceChargeAmount +
                                        "&clientcode=" + FromCustomerId;
                        strSendString = strSendString + "&txnid=" + TransactionRefNo +
                                        "&date=" + DateTime +
                                        "&custacc=" + FromAccountNo;
                        // These compare the untrimmed argument while the switch used the trimmed
                        // one, so a code with surrounding spaces adds neither bankid nor mdd.
                        if (strGroupCode == "10")
                        {
                            strSendString = strSendString + "&bankid=" + MappedBankId; //Mapped Bank Id
                            strSendString = strSendString + "&mdd=NB";
                        }
                        else if (strGroupCode == "29")
                        {
                            strSendString = strSendString + "&mdd=DC";
                        }
                        // The stored hash key is Base64 text; it is decoded through ASCII before
                        // its UTF-8 bytes key the HMAC, and a value that is not valid Base64
                        // decodes to an empty string.
                        string HashRequestKey = Base64EncodeDecode(ATOMRequestHASHKey, 'D');
                        // The signed text runs login, password, type, product, reference, amount
                        // and currency together without separators. The amount uses the same
                        // default formatting as the amt parameter, so the two stay consistent.
                        string strHashValueText = MemberLoginId + MemberPassword + TransactionType + Product + TransactionRefNo + Amount + strCurrency;
                        Byte[] HashRequestKeyBytes = System.Text.UTF8Encoding.UTF8.GetBytes(HashRequestKey);
                        Byte[] SignatureBytes = new HMACSHA512(HashRequestKeyBytes).ComputeHash(System.Text.UTF8Encoding.UTF8.GetBytes(strHashValueText));
                        // byteToHexString gives uppercase hex, which is lowered here: the 64
                        // HMAC-SHA512 bytes become 128 lowercase characters.
                        string strSignature = byteToHexString(SignatureBytes).ToLower();

                        // ru and signature go last; the signature does not cover ru, date, account
                        // or client code.
                        strSendString = strSendString + "&ru=" + ReturnURL;
                        strSendString = strSendString + "&signature=" + strSignature;
                    }
                    break;
                #endregion
                #region KOTAK Debit Card
                case "29":
                    // Same as group 10; in the new format it adds mdd=DC and no bankid because the
                    // inner check matches 29.
                    if (string.IsNullOrEmpty(LORVETRO.GenericBL.PGConfigManager.PG_ATOM_NEWREQUESTFORMAT) || LORVETRO.GenericBL.PGConfigManager.PG_ATOM_NEWREQUESTFORMAT == "OFF")
                    {
                        strSendString = "ttype=" + TransactionType +
                                        "&tempTxnId=" + TempTransactionId +
                                        "&token=" + Token +
                                        "&txnStage=" + TransactionStage;
                    }
                    else
                    {
                        ClientCodeEncryptionFlag = "2";
                        FromCustomerId = ClientCodeEncryption(FromCustomerId);
                        FromCustomerId = System.Web.HttpUtility.UrlEncode(FromCustomerId);
                        strSendString = "login=" + MemberLoginId +
                                        "&pass=" + MemberPassword +
                                        "&ttype=" + TransactionType +
                                        "&prodid=" + Product;
                        strSendString = strSendString + "&amt=" + Amount +
                                        "&txncurr=" + strCurrency +
                                        "&txnscamt=" + dblServiceChargeAmount +
                                        "&clientcode=" + FromCustomerId;
                        strSendString = strSendString + "&txnid=" + TransactionRefNo +
                                        "&date=" + DateTime +
                                        "&custacc=" + FromAccountNo;
                        if (strGroupCode == "10")
                        {
                            strSendString = strSendString + "&bankid=" + MappedBankId; //Mapped Bank Id
                            strSendString = strSendString + "&mdd=NB";
                        }
                        else if (strGroupCode == "29")
                        {
                            strSendString = strSendString + "&mdd=DC";
                        }
                        string HashRequestKey = Base64EncodeDecode(ATOMRequestHASHKey, 'D');
                        string strHashValueText = MemberLoginId + MemberPassword + TransactionType + Product + TransactionRefNo + Amount + strCurrency;
                        Byte[] HashRequestKeyBytes = System.Text.UTF8Encoding.UTF8.GetBytes(HashRequestKey);
                        Byte[] SignatureBytes = new HMACSHA512(HashRequestKeyBytes).ComputeHash(System.Text.UTF8Encoding.UTF8.GetBytes(strHashValueText));
                        string strSignature = byteToHexString(SignatureBytes).ToLower();

                        strSendString = strSendString + "&ru=" + ReturnURL;
                        strSendString = strSendString + "&signature=" + strSignature;
                    }
                    break;
                #endregion
                #region IBKL
                case "11":
                    strSendString = "Action.ShoppingMall.Login.Init=Y&BankId=IBKL6&AppType=corporate&MD=P&PID=" + AgencyId +
                                    "&PRN=" + TransactionRefNo + "&ITC=" + TransactionRefNo + "&AMT=" + dblAmount +
                                    "&CRN=INR&RU=" + ReturnURL + "&CG=Y&USER_LANG_ID=001&UserType=1&STATFLG=H";
                    if (BlockThirdParty == "1")
                    {
                        strSendString = strSendString + "&ACCTNO=" + FromAccountNo;
                    }
                    break;
                #endregion
                #region IOB IndianBank
                case "33":
                    // Requires IOBTokenId to be filled beforehand; the token travels inside the
                    // encrypted payload, and the three udf fields are sent empty.
                    IOBPG.TxnInitReq reqTokenObj = new IOBPG.TxnInitReq();
                    reqTokenObj.merchantid = AgencyId;
                    reqTokenObj.merchantsubid = SubMerchantId;
                    reqTokenObj.action = LORVETRO.GenericBL.PGConfigManager.PG_IOB_FUND_TRANSFER_REQUEST_ACTIONCODE;
                    reqTokenObj.feetype = LORVETRO.GenericBL.PGConfigManager.PG_IOB_FEETYPE_CODE;
                    reqTokenObj.totalamt = Amount.ToString("0.00");
                    reqTokenObj.tokenid = IOBTokenId;
                    reqTokenObj.merchanttxnid = TransactionRefNo;
                    reqTokenObj.udf1 = "";
                    reqTokenObj.udf2 = "";
                    reqTokenObj.udf3 = "";
                    reqTokenObj.debitacno = FromAccountNo;

                    IOBPG.JSonHelper jsonHelper = new IOBPG.JSonHelper();
                    string json = jsonHelper.ConvertObjectToJSon(reqTokenObj);
                    IOBPG.EncryptHelper encryptHelper = new IOBPG.EncryptHelper();
                    // The JSON is encrypted with the configured key and IV; the HMAC below is
                    // taken over the ASCII bytes of that encrypted text, not of the JSON.
                    string encryptedData = encryptHelper.Encrypt(json, LORVETRO.GenericBL.PGConfigManager.PG_IOB_ENCRYPTION_KEY, LORVETRO.GenericBL.PGConfigManager.PG_IOB_ENCRYPTION_IV);

                    byte[] encryptData = Encoding.ASCII.GetBytes(encryptedData);
                    byte[] key = Encoding.ASCII.GetBytes(LORVETRO.GenericBL.PGConfigManager.PG_IOB_SIGNING_KEY);
                    byte[] result = encryptHelper.HashHMAC(key, encryptData);
                    StringBuilder sb = new StringBuilder(result.Length * 2);
                    foreach (byte b in result)
                        sb.AppendFormat("{0:x2}", b);

                    // The format produces lowercase hex digits, which are uppercased here, so the
                    // hmac field is all capitals.
                    string sbHashValue = sb.ToString().ToUpper();

                    IOBPG.DataExchange req = new IOBPG.DataExchange();
                    req.merchantid = AgencyId;
                    req.merchantsubid = SubMerchantId;
                    req.action = LORVETRO.GenericBL.PGConfigManager.PG_IOB_FUND_TRANSFER_REQUEST_ACTIONCODE;
                    req.data = encryptedData;
                    req.hmac = sbHashValue;
                    // The outer JSON repeats merchant ids and action as readable fields and
                    // carries the encrypted data with its hmac; it is sent as one reqjson
                    // parameter without URL encoding.
                    strSendString = "reqjson=" + jsonHelper.ConvertObjectToJSon(req);
                    break;
                #endregion
                #region Axis BGDeposit
                case "12":
                    if (BlockThirdParty == "0")
                    {
                        // The timestamp is UTC as ddMMyyyyHHmmss; the third-party variant appends
                        // ?ACC= and the account to the return URL inside the message.
                        strSendString = "0100" + "|" + ReturnURL.Trim() + "|1|" + System.DateTime.UtcNow.ToString("ddMMyyyyHHmmss") + "|" + AgencyId + "|" + TransactionRefNo + "|" + PGTraceNo + "|" + dblAmount + "|";
                    }
                    else
                    {
                        strSendString = "0100" + "|" + ReturnURL.Trim() + "?ACC=" + FromAccountNo + "|1|" + System.DateTime.UtcNow.ToString("ddMMyyyyHHmmss") + "|" + AgencyId + "|" + TransactionRefNo + "|" + PGTraceNo + "|" + dblAmount + "|";
                    }
                    // The checksum covers the whole pipe message built above, including its
                    // trailing '|'.
                    string strCitiCheckSum = GenerateCheckSumCitiBank(strSendString, LORVETRO.GenericBL.PGConfigManager.PG_CITI_ENCRYPTION_KEY);
                    string strCitiPrefix;
                    if (BlockThirdParty == "0")
                    {
                        strCitiPrefix = "0100|" + ReturnURL.Trim() + "|1|";
                    }
                    else
                    {
                        strCitiPrefix = "0100|" + ReturnURL.Trim() + "?ACC=" + FromAccountNo + "|1|";
                    }
                    // The prefix is rebuilt from the same pieces as the start of the message, so
                    // Substring removes exactly that prefix and the checksum is placed after it.
                    // The result reads
                    // 0100|RU|1|checksum|timestamp|merchant|reference|trace|amount|.
                    strSendString = "MalltoCiti=" + strCitiPrefix + strCitiCheckSum + "|" + strSendString.Substring(strCitiPrefix.Length);
                    break;
                #endregion
                #region City Union Bank
                case "13":
                    if (BlockThirdParty == "1")
                    {
                        // The third-party variant adds fldClientAcctNo; both variants end with
                        // MD=P and RU.
                        strSendString = "fldClientCode=" + ClientCodeEncryption(FromCustomerId) + "&fldMerchCode=" + AgencyId + "&fldClientAcctNo=" + FromAccountNo + "&fldTxnCurr=" + strCurrency + "&fldTxnAmt=" + dblAmount +
                                            "&fldTxnScAmt=" + dblServiceChargeAmount + "&fldMerchRefNbr=" + TransactionRefNo + "&fldDatTimeTxn=" + DateTime + "&MD=P&RU=" + ReturnURL;
                    }
                    else
                    {
                        strSendString = "fldClientCode=" + ClientCodeEncryption(FromCustomerId) + "&fldMerchCode=" + AgencyId + "&fldTxnCurr=" + strCurrency + "&fldTxnAmt=" + dblAmount +
                                            "&fldTxnScAmt=" + dblServiceChargeAmount + "&fldMerchRefNbr=" + TransactionRefNo + "&fldDatTimeTxn=" + DateTime + "&MD=P&RU=" + ReturnURL;
                    }
                    break;
                #endregion
                #region DenaBank reservation
                case "14":
                    // Identifies the sender by BrokerCode instead of AgencyId and always includes
                    // the account; narration and return URL go in without URL encoding.
                    strSendString = "HANDELID=ONLINEHOLD&TRANTYPE=H&BROKERCODE=" + BrokerCode +
                                    "&BROKER_REFNO=" + TransactionRefNo +
                                    "&NARRATION=" + Narration +
                                    "&DATE=" + DateTime +
                                    "&RURL=" + ReturnURL +
                                    "&TXNAMT=" + dblAmount +
                                    "&TXNSCAMT=" + dblServiceChargeAmount +
                                    "&ACCTNO=" + FromAccountNo;
                    break;
                #endregion
                // ICICI Bank
                case "15":


                    // PRN joins the reference and the account with a dot, so reference 123 and
                    // account 456 give 123.456; BankURL and ProductId are sent as ordinary
                    // parameters.
                    strSendString = "BankId=049&PID=" + AgencyId + "&PRN=" + TransactionRefNo + "." + FromAccountNo + "&ITC=" + TransactionRefNo + "&AMT=" + dblAmount + "&CRN=" + strCurrency +
                                    "&USER_LANG_ID=001&AppType=corporate&BankURL=" + BankURL + "&RU=" + ReturnURL + "&ProductId=" + ProductId;
                    break;

                #region KVBAesGroup
                case "16":
                    strSendString = "SRCSITEID=" + AgencyId + "&CRN=" + strCurrency + "&AMT=" + dblAmount +
                                     "&ITC=" + ClientCodeEncryption(FromCustomerId + "_" + Product + "_F") + "&PRN=" + TransactionRefNo;
                    break;
                #endregion
                #region KVBAesFixed
                case "17":
                    // productcode1 joins product, amount and charge, each amount with two
                    // decimals: product EQ, amount 1500 and charge 12.5 give EQ_1500.00_12.50.
                    strSendString = "SRCSITEID=" + AgencyId + "&CRN=" + strCurrency + "&AMT=" + dblAmount +
                                     "&ITC=" + ClientCodeEncryption(FromCustomerId + "_" + Product + "_F") + "&PRN=" + TransactionRefNo + "&CSTBANKID=" + MappedBankId + "&ACCN=" + FromAccountNo
                                     + "&productcode1=" + Product + "_" + dblAmount.ToString("0.00") + "_" + dblServiceChargeAmount.ToString("0.00");
                    break;
                #endregion
                #region SBM
                case "18":
                    // Fields in this '|' record have fixed positions. AgencyId appears twice, the
                    // second time lowercased, and the literal NA fills unused slots.
                    strSendString = AgencyId + "|" + TransactionRefNo + "|" + FromAccountNo + "|" + dblAmount.ToString("0.00") + "|" + MappedBankId + "|NA|NA|INR|DIRECT|R|" + AgencyId.ToLower() + "|NA|NA|F|" + Product + "|NA|NA|NA|NA|NA|" + FromCustomerId + "|" + ReturnURL;
                    // The checksum covers the record before msg= is added; an empty checksum still
                    // leaves the trailing '|'.
                    string strBillDeskCheckSum = GenerateCheckSumBillDesk(strSendString, LORVETRO.GenericBL.PGConfigManager.PG_BILLDESK_ENCRYPTION_KEY);
                    strSendString = "msg=" + strSendString + "|" + strBillDeskCheckSum;
                    break;
                #endregion

                #region "SIB - South Indian Bank Corporate (GroupCode 20)"
                case "20":
                    // HOLD is matched case-insensitively; every other type builds the release with
                    // flag N.
                    if (TransactionType.ToUpper() == "HOLD")
                    {
                        strSendString = "Action.SIB.ModifyBlock.Init=Y&AppSignonBankId=059" +
                             "&AppType=corporate" +
                             "&CorporateSignonLangId=001" +
                             "&vFlg=N" +
                             "&blockAcid=" + FromCustomerId + "&flg=P" +
                             "&blockReasonCode=" + LORVETRO.GenericBL.PGConfigManager.SIB_BLKREASON_CODE + "&blockTranNumber=" + TransactionRefNo +
                             "&blockAmt=" + dblAmount;
                        // With UAT ON and a non-empty configured expiry, that configured value
                        // replaces the caller's BlockExpiryDate; either way '-' becomes '/'.
                        if (LORVETRO.GenericBL.PGConfigManager.PG_UAT != null && LORVETRO.GenericBL.PGConfigManager.PG_UAT == "ON"
                            && LORVETRO.GenericBL.PGConfigManager.PG_SIB_BLOCKED_EXPIRY_DATE != null && LORVETRO.GenericBL.PGConfigManager.PG_SIB_BLOCKED_EXPIRY_DATE.Length > 0)
                            strSendString = strSendString + "&BlockExpiryDate=" + LORVETRO.GenericBL.PGConfigManager.PG_SIB_BLOCKED_EXPIRY_DATE.Replace("-", "/");
                        else
                        {
                            strSendString = strSendString + "&BlockExpiryDate=" + BlockExpiryDate.Replace("-", "/");
                        }
                        strSendString = strSendString + "&signOnReqd=N&servName=" + LORVETRO.GenericBL.PGConfigManager.SIB_SERVER_NAME;
                    }
                    else
                    {
                        // The release trims the customer id and sends ExpiryDate as given, while
                        // the hold sends FromCustomerId untrimmed.
                        strSendString = "Action.SIB.ModifyBlock.Init=Y&AppSignonBankId=059" +
                                        "&AppType=corporate" +
                                        "&CorporateSignonLangId=001" +
                                        "&vFlg=N" +
                                        "&blockAcid=" + FromCustomerId.Trim() + "&flg=N" +
                                        "&blockReasonCode=" + LORVETRO.GenericBL.PGConfigManager.SIB_BLKREASON_CODE + "&blockTranNumber=" + TransactionRefNo +
                                        "&blockAmt=" + dblAmount +
                                        "&BlockExpiryDate=" + ExpiryDate +
                                        "&signOnReqd=N&servName=" + LORVETRO.GenericBL.PGConfigManager.SIB_SERVER_NAME;
                    }
                    break;
                #endregion
                #region IndusInd bank
                case "21":
                    // Counts the zeros needed to left-pad the trimmed account to 17 characters and
                    // the trimmed customer id to 20. Longer values get no padding and are not cut;
                    // for example account 12345 (5 characters) gets 12 zeros.
                    int accLen = FromAccountNo.Trim().Length;
                    int accTmp = 0;
                    if (accLen < 17)
                    {
                        accTmp = 17 - accLen;
                    }
                    int custLen = FromCustomerId.Trim().Length;
                    int custTmp = 0;
                    if (custLen < 20)
                    {
                        custTmp = 20 - custLen;
                    }

                    // Case-sensitive here, unlike the other hold checks: only exactly HOLD builds
                    // the lien request.
                    if (TransactionType == "HOLD")
                    {
                        // The zeros are counted on the trimmed value but placed before the
                        // untrimmed one, and lien_dt drops '/' from ExpiryDate, so dd/MM/yyyy
                        // becomes ddMMyyyy.
                        strSendString = "acct_no=" + FormFiller(accTmp) + FromAccountNo + "|id=" + AgencyId + "|inbrefno=" + INBRefNo + "|cust_id=" + FormFiller(custTmp) + FromCustomerId +
                            "|lien_dt=" + ExpiryDate.Replace("/", "") + "|req_id=" + TransactionRefNo;
                    }
                    else
                    {
                        // The release adds unlien_amt and cat=unmark; the hold sends no amount.
                        strSendString = "acct_no=" + FormFiller(accTmp) + FromAccountNo + "|unlien_amt=" + dblAmount + "|id=" + AgencyId + "|inbrefno=" + INBRefNo + "|cust_id=" + FormFiller(custTmp) + FromCustomerId +
                                        "|lien_dt=" + ExpiryDate.Replace("/", "") + "|req_id=" + TransactionRefNo + "|cat=unmark";
                    }
                    break;
                #endregion
                #region Andhra Bank
                case "22":
                    // HOLD in any case sends flag P with an expiry date; the release sends flag N
                    // without one.
                    if (TransactionType.ToUpper() == "HOLD")
                    {
                        strSendString = "Action.ShareTrade.ModifyBlock.Init=Y&AppSignonBankId=022" +
                                        "&blockAcid=" + FromAccountNo + "&flg=P" +
                                        "&blockTranNumber=" + TransactionRefNo +
                                        "&blockAmt=" + dblAmount +
                                        "&blockExpiryDate=" + ExpiryDate +
                                        "&servName=" + ServerName;
                    }
                    else
                    {
                        strSendString = "Action.ShareTrade.ModifyBlock.Init=Y&AppSignonBankId=022" +
                                        "&blockAcid=" + FromAccountNo + "&flg=N" +
                                        "&blockTranNumber=" + TransactionRefNo +
                                        "&blockAmt=" + dblAmount +
                                        "&servName=" + ServerName;
                    }
                    break;
                #endregion
                case "23":
                    strSendString = "MD=P&MerCD=" + AgencyId + "&OTC=" + TransactionRefNo + "&CustID=" + FromCustomerId +
                                    "&AMT=" + dblAmount + "&TT=T";
                    break;
                case "24":
                    // Unlike the other layouts, this string begins with '&'.
                    strSendString = "&BankId=" + BankID + "&MD=P&PID=" + AgencyId + "&AMT=" + dblAmount + "&ITC=" + FromCustomerId +
                                    "&CRN=" + strCurrency + "&PRN=" + TransactionRefNo +
                                    "&CG=Y&USER_LANG_ID=001&UserType=1&AppType=corporate&RU=" + ReturnURL;
                    break;
                #region Indian Bank
                case "25":
                    if (TransactionType.ToUpper() == "HOLD")
                    {
                        // The check value is derived from the handle name and the same fields the
                        // request sends, with dblAmount formatted like the amount parameter.
                        // Because of its random factor it differs on every call, and it is also
                        // left in CheckSum.
                        CheckSum = GenerateCheckSumIndianHold("HoldIBMBS" + TransactionRefNo + FromAccountNo + dblAmount.ToString() + "Indianbank" + AgencyId + ReturnURL);

                        strSendString = "handleID=HoldIBMBS" +
                        "&merchant_ref_no=" + TransactionRefNo +
                        "&accountno=" + FromAccountNo +
                        "&amount=" + dblAmount +
                        "&bankname=Indianbank&BrokerId=" + AgencyId +
                        "&rurl=" + ReturnURL +
                        "&checksum=" + CheckSum;
                    }
                    else
                    {
                        // The release text includes TransactionRefNo twice, matching
                        // merchant_ref_no and rel_merchant_ref_no below, plus EBankRefNo and
                        // INBRefNo.
                        CheckSum = GenerateCheckSumIndianHold("ReleaseIBMBS" + TransactionRefNo + EBankRefNo + TransactionRefNo + FromAccountNo + dblAmount.ToString() + INBRefNo + "Indianbank" + AgencyId + ReturnURL);

                        strSendString = "handleID=ReleaseIBMBS" +
                        "&merchant_ref_no=" + TransactionRefNo +
                        "&ebankrefno=" + EBankRefNo +
                        "&rel_merchant_ref_no=" + TransactionRefNo +
                        "&accountno=" + FromAccountNo +
                        "&amount=" + dblAmount +
                        "&journalNo=" + INBRefNo +
                        "&bankname=Indianbank&BrokerId=" + AgencyId +
                        "&rurl=" + ReturnURL +
                        "&checksum=" + CheckSum;
                    }
                    break;
                #endregion

                #region Bank of Baroda
                case "26":
                    // Only HOLD builds a request; for any other type this case leaves
                    // strSendString as it was.
                    if (TransactionType.ToUpper() == "HOLD")
                    {
                        if (BlockThirdParty == "1")
                        {
                            // The third-party variant adds ACT with the account and sends CG=Y,
                            // the other sends CG=N; ITC is the same literal in both.
                            strSendString = "Action.ShoppingMall.Login.Init=Y&BankId=011" +
                                            "&USER_LANG_ID=001&AppType=corporate&UserType=1&CG=Y&MD=P" +
                                            "&PID=" + AgencyId +
                                            "&ITC=20000001" +
                                            "&PRN=" + TransactionRefNo +
                                            "&AMT=" + dblAmount.ToString() + "&CRN=INR" +
                                            "&ACT=" + FromAccountNo +
                                            "&RU=" + ReturnURL;
                        }
                        else
                        {
                            strSendString = "Action.ShoppingMall.Login.Init=Y&BankId=011" +
                                            "&USER_LANG_ID=001&AppType=corporate&UserType=1&CG=N&MD=P" +
                                            "&PID=" + AgencyId +
                                            "&ITC=20000001" +
                                            "&PRN=" + TransactionRefNo +
                                            "&AMT=" + dblAmount.ToString() + "&CRN=INR" +
                                            "&RU=" + ReturnURL;
                        }
                    }
                    break;
                #endregion
                #region UBI Hold
                case "27":
                    // Hold and release differ only in flg P or N; both send ExpiryDate and
                    // msgId=17.
                    if (TransactionType.ToUpper() == "HOLD")
                    {
                        strSendString = "Action.ModifyBlock.Init=Y&AppSignonBankId=026" +
                                        "&blockAcid=" + FromAccountNo + "&flg=P" +
                                        "&blockReasonCode=" + AgencyId +
                                        "&blockTranNumber=" + TransactionRefNo +
                                        "&blockAmt=" + dblAmount +
                                        "&servName=" + LORVETRO.GenericBL.PGConfigManager.PG_UBIHOLD_SERVERNAME +
                                        "&BlockExpiryDate=" + ExpiryDate +
                                        "&blockId=" + TransactionRefNo + "&msgId=17";
                    }
                    else
                    {
                        strSendString = "Action.ModifyBlock.Init=Y&AppSignonBankId=026" +
                                        "&blockAcid=" + FromAccountNo + "&flg=N" +
                                        "&blockReasonCode=" + AgencyId +
                                        "&blockTranNumber=" + TransactionRefNo +
                                        "&blockAmt=" + dblAmount +
                                        "&servName=" + LORVETRO.GenericBL.PGConfigManager.PG_UBIHOLD_SERVERNAME +
                                        "&BlockExpiryDate=" + ExpiryDate +
                                        "&blockId=" + TransactionRefNo + "&msgId=17";
                    }
                    break;
                #endregion
                #region Federal BANK
                case "28":
                    // Sends DPId as DMT together with the account and the client code after
                    // ClientCodeEncryption.
                    strSendString = "Action.ShoppingMall.Login.Init=Y&BankId=028&USER_LANG_ID=001&AppType=retail&UserType=1&CG=N&MD=P" +
                                     "&PID=" + AgencyId +
                                    "&ITC=" + TransactionRefNo +
                                    "&PRN=" + TransactionRefNo + "&AMT=" + dblAmount +
                                    "&DMT=" + DPId +
                                    "&ACT=" + FromAccountNo +
                                    "&ClientCode=" + ClientCodeEncryption(FromCustomerId) +
                                    "&CRN=INR&REQTYPE=L&RU=" + ReturnURL;
                    break;
                #endregion

                #region Kotak PhoneBanking and NetBanking
                case "31":
                    // The caller's DateTime text loses '/', spaces and ':', so a value in
                    // dd/MM/yyyy HH:mm:ss becomes ddMMyyyyHHmmss.
                    string dateQueryString = DateTime.Replace("/", "").Replace(" ", "").Replace(":", "");
                    // The amount is fixed to two decimals with F2, and the reference number fills
                    // two fields.
                    strSendString = "0500" + "|" + AgencyId + "|" + dateQueryString + "|" + TransactionRefNo + "|" + dblAmount.ToString("F2") + "|" + TransactionRefNo + "|" + FromAccountNo;

                    string strData = strSendString;
                    // The HMAC-SHA256 hex is appended as the last '|' field, and the record with
                    // its checksum is then encrypted as one string.
                    string strChecksum = GetHashSha256(strData, LORVETRO.GenericBL.PGConfigManager.PG_KOTAK_FUNDTRANS_CHECKSUMCODE);
                    string strQueryParam = strSendString + "|" + strChecksum;

                    string strKey = LORVETRO.GenericBL.PGConfigManager.PG_KOTAK_ENCRYPTION_KEY;
                    string encryptedString = GenericBL.GenericMethods.EncryptData(strQueryParam, strKey, false);
                    // Only the encrypted text is URL-encoded; MerchantId follows as a plain
                    // parameter, and the whole request is logged.
                    strSendString = HttpUtility.UrlEncode(encryptedString) + "&MerchantId=" + AgencyId;
                    LORVETRO.GenericBL.ErrorLog.WriteLog("BankRequest.cs", "RequestKotak", "RequestKotak.aspx?" + strSendString);
                    break;
                #endregion
                #region UPI
                case "34":
                    // Same steps as new-format group 10, but mdd carries UPIID after UP|SMSUPI|,
                    // and the HMAC key is ATOMRequestHASHKey's UTF-8 bytes without Base64
                    // decoding.
                    ClientCodeEncryptionFlag = "2";
                    FromCustomerId = ClientCodeEncryption(FromCustomerId);
                    FromCustomerId = System.Web.HttpUtility.UrlEncode(FromCustomerId);
                    strSendString = "login=" + MemberLoginId +
                                    "&pass=" + MemberPassword +
                                    "&ttype=" + TransactionType +
                                    "&prodid=" + Product;
                    strSendString = strSendString + "&amt=" + Amount +
                                    "&txncurr=" + Currency +
                                    "&txnscamt=" + ServiceCharge +
                                    "&clientcode=" + FromCustomerId;
                    strSendString = strSendString + "&txnid=" + TransactionRefNo +
                                    "&date=" + DateTime +
                                    "&custacc=" + FromAccountNo;
                    strSendString = strSendString + "&mdd=UP|SMSUPI|" + UPIID;
                    // Currency and ServiceCharge return the same fields as strCurrency and
                    // dblServiceChargeAmount, so this signed text has the same shape as in groups
                    // 10 and 29.
                    string strUpiHashValueText = MemberLoginId + MemberPassword + TransactionType + Product + TransactionRefNo + Amount + Currency;
                    Byte[] upiHashKeyBytes = System.Text.UTF8Encoding.UTF8.GetBytes(ATOMRequestHASHKey);
                    Byte[] upiHash = new HMACSHA512(upiHashKeyBytes).ComputeHash(System.Text.UTF8Encoding.UTF8.GetBytes(strUpiHashValueText));
                    string strUpiSignature = byteToHexString(upiHash).ToLower();

                    strSendString = strSendString + "&ru=" + ReturnURL;
                    strSendString = strSendString + "&signature=" + strUpiSignature;
                    break;
                #endregion
                #region UPI HDFC
                case "35":
                    string strAllowClient = string.Empty;
                    // The customer id fills its slot only when the config switch is ON; otherwise
                    // the slot stays empty.
                    if (LORVETRO.GenericBL.PGConfigManager.PG_CLIENT_ID_PARAM_ALLOWED == "ON")
                    {
                        strAllowClient = FromCustomerId;
                    }

                    // ReturnURL must contain RESULTUPIHDFC, in any letter case. The notify URL is
                    // everything before it plus the page name; without it IndexOf returns -1 and
                    // Substring throws.
                    int iStartPos = ReturnURL.ToUpper().IndexOf("RESULTUPIHDFC");
                    string strNotifyURL = ReturnURL.Substring(0, iStartPos) + "ResponseUPIHDFC.aspx";

                    strSendString = AgencyId + "|" + TransactionRefNo + "|" + UPIID + "|" + Amount;
                    // Field order is fixed: merchant, reference, UPIID, amount, remark, expiry,
                    // category code, optional client, four empty fields, request type and account,
                    // then the notify URL.
                    strSendString = strSendString + "|" + LORVETRO.GenericBL.PGConfigManager.PG_UPIHDFC_REMARK
                                       + "|" + LORVETRO.GenericBL.PGConfigManager.PG_UPIHDFC_TRANS_EXPIRY_VALUE
                                       + "|" + LORVETRO.GenericBL.PGConfigManager.PG_UPIHDFC_MERCHANT_CATEGORY_CODE
                                       + "|" + strAllowClient + "|||||"
                                       + LORVETRO.GenericBL.PGConfigManager.PG_UPIHDFC_MERCHANT_REQUEST_TYPE
                                       + "|" + FromAccountNo;
                    // With the UAT switch ON the notify URL is sent bare; otherwise it is prefixed
                    // with INVREFURL! in the same slot.
                    if (System.Configuration.ConfigurationManager.AppSettings["HDFCUPI_UAT"] != null && System.Configuration.ConfigurationManager.AppSettings["HDFCUPI_UAT"] == "ON")
                        strSendString = strSendString + "|" + strNotifyURL + "|NA|NA";
                    else
                        strSendString = strSendString + "|INVREFURL!" + strNotifyURL + "|NA|NA";

                    break;
                #endregion
                #region UPI / Net Banking aggregator
                case "36":
                case "37":
                    // Groups 36 and 37 share one '|' record with no checksum. The field after
                    // BankCode is netbanking when BankID equals the literal tested and upi
                    // otherwise, followed by product id, IFSC, bank name and product.
                    strSendString = AgencyId + "|" + TransactionRefNo + "|" + UPIID + "|" + Amount;
                    strSendString = strSendString + "|" + FromAccountNo + "|" + AccountCustId + "|" + BankID + "|" + BankURL
                                  + "|" + CustomerName + "|" + ReturnURL + "|" + TransactionType + "|" + FromCustomerId
                                  + "|" + UserGroupID + "|" + UserEmail + "|" + UserMobileNo + "|" + UPIOrderID + "|" + BankCode;
                    if (BankID == "RAZORPAY")
                    {
                        strSendString = strSendString + "|" + "netbanking";
                    }
                    else
                    {
                        strSendString = strSendString + "|" + "upi";
                    }
                    strSendString = strSendString + "|" + ProductId;
                    strSendString = strSendString + "|" + BankIFSC;
                    strSendString = strSendString + "|" + BankName;
                    strSendString = strSendString + "|" + Product;
                    break;
                #endregion
                #region Shopping Mall
                case "38":
                    strSendString = "QS=ShoppingMallTranFG.TRAN_CRN~" + strCurrency + "|";
                    strSendString = strSendString + "ShoppingMallTranFG.TXN_AMT~" + dblAmount + "|";
                    strSendString = strSendString + "ShoppingMallTranFG.PID~" + AgencyId + "|";
                    strSendString = strSendString + "ShoppingMallTranFG.PRN~" + TransactionRefNo + "|";
                    strSendString = strSendString + "ShoppingMallTranFG.ITC~" + FromCustomerId + "|";
                    strSendString = strSendString + "ShoppingMallTranFG.SHPNG_MALL_ACC_NUM~" + FromAccountNo;
                    strSendString = strSendString + "&BankUrl=" + BankURL + "&RU=" + ReturnURL + "&ProductId=" + ProductId;
                    break;
                #endregion
                #region RazorPay
                case "40":
                case "41":
                    // A plain '|' record with no checksum; MemberPassword sits in it between the
                    // URL fields and BankCode.
                    strSendString = BankID + "|" + Amount + "|" + Currency + "|" + FromCustomerId + "|" + AgencyId + "|" + FromAccountNo
                                  + "|" + TransactionRefNo + "|" + BankURL + "|" + ReturnURL + "|";

                    strSendString = strSendString + MemberPassword + "|" + BankCode + "|" + UPIID + "|" + ProductId;
                    break;
                #endregion
                #region PayU
                case "42":
                case "43":
                    string strAccountJsonPayu = "";
                    // The account JSON holds only accountnumber when BankID equals the literal
                    // tested, and accountnumber plus ifsc otherwise; account 123 alone gives
                    // {"accountnumber":"123"}.
                    if (BankID == "PAYU")
                    {
                        strAccountJsonPayu = new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(new { accountnumber = FromAccountNo });
                    }
                    else
                    {
                        strAccountJsonPayu = new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(new { accountnumber = FromAccountNo, ifsc = BankIFSC });
                    }
                    // A null name becomes empty, so the Contains and Split below always receive a
                    // string.
                    if (String.IsNullOrEmpty(CustomerName))
                    {
                        CustomerName = String.Empty;
                    }
                    strSendString = BankID + "|" + Amount + "|" + TransactionRefNo + "|" + BankURL + "|" +
                                    ReturnURL + "|" + UserEmail + "|" + UserMobileNo + "|" + CustomerName + "|";

                    strSendString = strSendString + MemberLoginId + "|" + BankCode + "|" + UPIID + "|" + strAccountJsonPayu + "|" + ProductId
                                   + "|" + Product + "|" + FromAccountNo + "|" + ATOMRequestHASHKey + "|" + AgencyId + "|";

                    // The hash text uses only the first word of the customer name ("Alpha Beta"
                    // gives "Alpha"), then a run of empty fields, the account JSON and
                    // ATOMRequestHASHKey last.
                    string strHashPayu = MemberLoginId + "|" + TransactionRefNo + "|" + Amount + "|" + Product + "|" +
                                       (CustomerName.Contains(" ") ? CustomerName.Split(' ')[0] : CustomerName) + "|" + UserEmail + "|||||||||||" + strAccountJsonPayu + "|" + ATOMRequestHASHKey;

                    // The SHA-512 hash becomes the last field, after the record's trailing '|',
                    // and is written to both logs first.
                    string strAccountHash = LORVETRO.PGBL.PGCommonMethods.GenerateSHA512Hash(strHashPayu);

                    LORVETRO.GenericBL.ErrorLog.WriteLog("BankRequest.cs", "Form Query String ", " Generated Hash Value  " + strAccountHash);
                    LogWriter.WriteLog("BankRequest.cs", "Form Query String ", " Generated Hash Value  " + strAccountHash, "PG");

                    strSendString = strSendString + strAccountHash;

                    break;
                    #endregion
            }
            return strSendString;
            #endregion
        }


        /// <summary>
        /// Only group 3 produces XML, through XMLGenerator: Release and Hold pass different fixed
        /// codes with the same transaction fields. Any other code or transaction type leaves
        /// strSendString as before, so TransactionId must be set to 1 or 2 first.
        /// </summary>
        public string FormXMLString(string strpGroupCode)
        {
            LORVETRO.PG.SendRequest.XMLGenerator oXMLGenerator = new LORVETRO.PG.SendRequest.XMLGenerator();

            switch (strpGroupCode)
            {
                case "3":
                    switch (enumTransactionId)
                    {
                        //release
                        case TransactionID.Release:
                            // Release and hold differ only in the second code and the generator
                            // method; both pass FlagRepeat and the same fields in the same order.
                            strSendString = oXMLGenerator.ReleaseTransaction("7000", "7003", AgencyId, TransactionRefNo, AccountCustId, FromAccountNo, dblAmount, strCurrency, DateTime, FlagRepeat);
                            break;
                        //hold
                        case TransactionID.Hold:
                            strSendString = oXMLGenerator.HoldTransaction("7000", "7017", AgencyId, TransactionRefNo, AccountCustId, FromAccountNo, dblAmount, strCurrency, DateTime, FlagRepeat);
                            break;
                    }
                    break;
            }
            return strSendString;
        }



        /// <summary>
        /// Runs the credentials stored procedure through an EXEC text. A null id becomes empty, and
        /// each single quote is doubled so the id stays one quoted T-SQL literal. The error number
        /// and message out-parameters are not read, so the caller gets whatever ExecuteTable
        /// returns, and the connection is closed before returning.
        /// </summary>
        public static DataTable GetBankCredentials(string strBankId)
        {
            int iErrorNumber = 0;
            string strErrorMessage = string.Empty;
            GenericDBManipulation.DataFetcher fdObj = new GenericDBManipulation.DataFetcher(LORVETRO.GenericBL.GenericConfigManager.PG_CONN_STRING);
            string strSQL = "EXEC stp_GetBankCredentials '" + (strBankId ?? string.Empty).Replace("'", "''") + "'";

            DataTable dt = fdObj.ExecuteTable(strSQL, ref iErrorNumber, ref strErrorMessage, 0);

            fdObj.CloseConnection();
            return dt;
        }

        /// <summary>
        /// Returns nSpaceCnt zero characters; a count of zero or less gives an empty string. Group
        /// 21 uses it to left-pad the account and customer id.
        /// </summary>
        private string FormFiller(int nSpaceCnt)
        {
            StringBuilder sbTemp = new StringBuilder();
            for (int i = 0; i < nSpaceCnt; i++)
            {
                sbTemp.Append("0");
            }
            return Convert.ToString(sbTemp);
        }


        /// <summary>
        /// Writes each byte as two uppercase hex digits, adding a leading 0 below 16: 0x0A gives 0A
        /// and 0xFF gives FF, so n bytes always give 2n characters.
        /// </summary>
        public static string byteToHexString(byte[] byData)
        {
            StringBuilder sb = new StringBuilder((byData.Length * 2));
            for (int i = 0; i < byData.Length; i++)
            {
                int v = byData[i] & 0xff;
                if (v < 16)
                    sb.Append('0');
                sb.Append(v.ToString("X"));
            }
            return sb.ToString();
        }
        /// <summary>
        /// Base64 over ASCII: 'E' encodes, 'D' decodes. Other identifiers and any exception, such
        /// as one from invalid Base64, give an empty string, and decoded bytes above 127 come back
        /// as '?'.
        /// </summary>
        private static string Base64EncodeDecode(string strOriginal, char cIdentifier)
        {
            string strValue = string.Empty;
            try
            {
                if (cIdentifier == 'E')
                {
                    byte[] bAsByte = System.Text.ASCIIEncoding.ASCII.GetBytes(strOriginal);
                    if (bAsByte != null)
                        strValue = Convert.ToBase64String(bAsByte);
                }
                else if (cIdentifier == 'D')
                {
                    byte[] bAsByte = Convert.FromBase64String(strOriginal);
                    if (bAsByte != null)
                        strValue = ASCIIEncoding.ASCII.GetString(bAsByte);
                }
            }
            catch
            {
                strValue = string.Empty;
            }
            return strValue;
        }

        /// <summary>
        /// Fetches a token id. It builds the token request JSON from the instance's ids, the amount
        /// at two decimals and ReturnURL, encrypts it with the configured key and IV, and signs the
        /// encrypted text with HMAC. It wraps both in a DataExchange JSON, POSTs it to the
        /// configured token URL, and decrypts and parses the response's data field to return its
        /// tokenid. Any exception is logged and an empty string is returned.
        /// </summary>
        public string GetIOBTokenId()
        {
            string TokenId = string.Empty;
            try
            {
                string EncryptionKey = LORVETRO.GenericBL.PGConfigManager.PG_IOB_ENCRYPTION_KEY;
                string EncryptionIV = LORVETRO.GenericBL.PGConfigManager.PG_IOB_ENCRYPTION_IV;
                string SigningKey = LORVETRO.GenericBL.PGConfigManager.PG_IOB_SIGNING_KEY;
                string merchantId = AgencyId;
                string merchantSubId = SubMerchantId;
                string actionCode = LORVETRO.GenericBL.PGConfigManager.PG_IOB_TOKEN_REQUEST_ACTIONCODE;
                string fundTransferActionCode = LORVETRO.GenericBL.PGConfigManager.PG_IOB_FUND_TRANSFER_REQUEST_ACTIONCODE;
                string feeType = LORVETRO.GenericBL.PGConfigManager.PG_IOB_FEETYPE_CODE;
                string totalAmt = Amount.ToString("0.00");
                string replyURL = ReturnURL;
                string ApiURL = LORVETRO.GenericBL.PGConfigManager.PG_IOB_TOKEN_GENERATION_URL;
                string AccessUrl = this.BankURL;
                string resMerchantTxnID = this.TransactionRefNo;

                IOBPG.TokenReq reqToken = new IOBPG.TokenReq();
                reqToken.merchantid = merchantId;
                reqToken.merchantsubid = merchantSubId;
                reqToken.action = actionCode;
                reqToken.feetype = feeType;
                reqToken.totalamt = totalAmt;
                reqToken.replyurl = replyURL;

                IOBPG.JSonHelper jsonHelper = new IOBPG.JSonHelper();
                string strRequestJson = jsonHelper.ConvertObjectToJSon(reqToken);

                IOBPG.EncryptHelper EncHelper = new IOBPG.EncryptHelper();
                string encryptedData = EncHelper.Encrypt(strRequestJson, EncryptionKey, EncryptionIV);

                byte[] dtSigningKey = Encoding.ASCII.GetBytes(SigningKey);
                byte[] dataField = Encoding.ASCII.GetBytes(encryptedData);
                byte[] result = EncHelper.HashHMAC(dtSigningKey, dataField);

                IOBPG.DataExchange req = new IOBPG.DataExchange();
                StringBuilder sb = new StringBuilder(result.Length * 2);
                foreach (byte b in result)
                    sb.AppendFormat("{0:x2}", b);

                string sbHashValue = sb.ToString().ToUpper();
                req.merchantid = merchantId;
                req.merchantsubid = merchantSubId;
                req.action = actionCode;
                req.data = encryptedData;
                req.hmac = sbHashValue;

                string strReqJson = jsonHelper.ConvertObjectToJSon(req);

                // The variable is reused to hold the request body as ASCII bytes; ContentLength
                // must equal that byte count.
                dtSigningKey = Encoding.ASCII.GetBytes(strReqJson);

                HttpWebRequest req2 = (HttpWebRequest)WebRequest.Create(ApiURL);
                req2.Method = "POST";
                req2.ContentType = "application/json";
                req2.ContentLength = dtSigningKey.Length;
                req2.AllowAutoRedirect = true;
                // Proxy credentials are taken from the identity the process runs under.
                req2.Proxy.Credentials = CredentialCache.DefaultCredentials;

                Stream newStream = req2.GetRequestStream();
                newStream.Write(dtSigningKey, 0, dtSigningKey.Length);
                newStream.Close();

                WebResponse response = req2.GetResponse();
                newStream = response.GetResponseStream();

                StringBuilder objbuilder = new StringBuilder();
                using (StreamReader sr = new StreamReader(newStream, System.Text.Encoding.UTF8))
                {
                    string line;
                    // ReadLine drops line breaks, so the response JSON is rejoined without them
                    // before parsing.
                    while ((line = sr.ReadLine()) != null)
                    {
                        objbuilder.Append(line);
                    }
                }

                IOBPG.TokenHmacRes tokenHmacRes = jsonHelper.ConvertJSonToObject<IOBPG.TokenHmacRes>(objbuilder.ToString());

                // The response's data field is encrypted with the same key and IV as the request,
                // and its decrypted text is itself JSON.
                encryptedData = EncHelper.Decrypt(tokenHmacRes.data, EncryptionKey, EncryptionIV);

                IOBPG.TokenRes tokenResObj = jsonHelper.ConvertJSonToObject<IOBPG.TokenRes>(encryptedData);

                TokenId = tokenResObj.tokenid;
            }
            catch (Exception exp)
            {
                LogWriter.WriteLog("BankRequest.cs", "GetIOBTokenId", exp.ToString());
            }

            return TokenId;
        }
    }
}
