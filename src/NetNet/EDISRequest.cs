/*
 * Declares plain data classes whose public properties mirror request and response payloads
 * exchanged as JSON, plus a static Validation class of string checks. The request wrappers pair an
 * order-details object with a demat-block-details object. The revoke types and the typed revoke
 * response nest per-security and account details in the same way. The data classes hold no logic
 * and carry no renaming attributes, so their property names and casing are what tie them to JSON
 * field names. The Validation methods are independent of each other and of the data classes. Most
 * of them catch exceptions and return false, but a few read their input before their try block or
 * have no try at all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Web.Http;
using System.Net.Http;
using System.Net;
using LORVETRO.GenericBL;


/// <summary>
/// A flat record that combines account, ISIN, quantity, status and request, user and group
/// identifiers. Every member is a string, so quantities such as OriginalQty and BlkQty must be
/// parsed by the caller before any arithmetic.
/// </summary>
public class EDISReqResp
{
    public string Depository { get; set; }
    public string dpId { get; set; }
    public string clientId { get; set; }
    public string isin { get; set; }
    public string OriginalQty { get; set; }
    public string BlkQty { get; set; }
    public string Channel { get; set; }
    public string Status { get; set; }
    public string Remark { get; set; }
    public string RefNum { get; set; }
    public string TransRefNum { get; set; }
    public string StatusCode { get; set; }
    public string ScripDetails { get; set; }
    public string BrokerOrdrNo { get; set; }
    public string ReqId { get; set; }
    public string UserId { get; set; }
    public string GroupId { get; set; }
}


/// <summary>
/// Header fields are plain strings, while RecordDtls is a raw Newtonsoft JArray, so the shape of
/// each record entry is not fixed by any type here and depends on whoever fills the array.
/// </summary>
public class EDISCDSLRequest
{
    public string ReqType { get; set; }
    public string ReqIdentifier { get; set; }
    public string ReqTime { get; set; }
    public string ReturnURL { get; set; }
    public string DPId { get; set; }
    public string BOID { get; set; }
    public string CMID { get; set; }
    public string TMID { get; set; }
    public string EXID { get; set; }
    public string NumOfDays { get; set; }
    public string SettleId { get; set; }
    public string CtrBOID { get; set; }
    public string TrRsnCode { get; set; }
    public string ExecDate { get; set; }
    public string Filler1 { get; set; }
    public string Filler2 { get; set; }
    public JArray RecordDtls { get; set; }

}
/// <summary>
/// The order part of a single-security request; quantity and orderTime are strings, so no numeric
/// or time format is enforced here.
/// </summary>
public class EDISNSDLOrderRequest
{
    public string brokerOrdrNo { get; set; }
    public string isin { get; set; }
    public string isinName { get; set; }
    public string exchangeCd { get; set; }
    public string product { get; set; }
    public string instrument { get; set; }
    public string quantity { get; set; }
    public string orderTime { get; set; }

}
/// <summary>
/// Account and broker identifiers for the single-security request. Unlike
/// EDISMultiNSDLBrokerRequest, it also carries stockBrkrMarginAcc and stockBrkrClntCollAcc.
/// </summary>
public class EDISNSDLBrokerRequest
{
    public string dpId { get; set; }
    public string clientId { get; set; }
    public string validityDt { get; set; }
    public string cmbpId { get; set; }
    public string stockBrkrMarginAcc { get; set; }
    public string stockBrkrClntCollAcc { get; set; }
    public string clientUCC { get; set; }
    public string tmId { get; set; }
    public string idtcmbpId { get; set; }
}
/// <summary>
/// secDtls is a non-generic ArrayList, so its element type is open. numOfSecurities is a string,
/// and nothing here ties it to the number of entries in secDtls.
/// </summary>
public class EDISMultiNSDLOrderRequest
{
    public string brokerOrdrNo { get; set; }
    public string exchangeCd { get; set; }
    public string numOfSecurities { get; set; }
    public ArrayList secDtls { get; set; }
    public string segment { get; set; }
}
/// <summary>
/// The same fields as EDISNSDLBrokerRequest without the two broker account fields.
/// </summary>
public class EDISMultiNSDLBrokerRequest
{
    public string dpId { get; set; }
    public string clientId { get; set; }
    public string validityDt { get; set; }
    public string cmbpId { get; set; }
    public string clientUCC { get; set; }
    public string tmId { get; set; }
    public string idtcmbpId { get; set; }
}

/// <summary>
/// The order property is named ordrDtls here but orderDtls in EDISMULTINSDLRequest, so the two
/// wrappers produce different JSON field names for the same part.
/// </summary>
public class EDISNSDLRequest
{
    public EDISNSDLOrderRequest ordrDtls { get; set; }
    public EDISNSDLBrokerRequest dmatBlkDtls { get; set; }
}
public class EDISMULTINSDLRequest
{
    public EDISMultiNSDLOrderRequest orderDtls { get; set; }
    public EDISMultiNSDLBrokerRequest dmatBlkDtls { get; set; }
}
/// <summary>
/// Holds only the three identifiers reqId, userId and groupId, which correspond to ReqId, UserId
/// and GroupId on EDISReqResp.
/// </summary>
public class EDISAPIResposne
{
   public string reqId { get; set; }
    public string userId { get; set; }
    public string groupId { get; set; }
   
}
/// <summary>
/// Reuses the multi-security request types for orderDtls and dmatBlkDtls and adds transactionRefNo,
/// status and description.
/// </summary>
public class EDISMULTINSDLResponse
{
    public string transactionRefNo { get; set; }
    public EDISMultiNSDLOrderRequest orderDtls { get; set; }
    public EDISMultiNSDLBrokerRequest dmatBlkDtls { get; set; }
    public string status { get; set; }
    public string description { get; set; }

}
/// <summary>
/// As in EDISCDSLRequest, RecordDtls is an untyped JArray.
/// </summary>
public class EDISCDSLRevokeRequest
{
    public string DPId { get; set; }
    public string ReqType { get; set; }
    public string ReturnURL { get; set; }
    public string RevocReqTime { get; set; }
    public string BOID { get; set; }
    public JArray RecordDtls { get; set; }


}
/// <summary>
/// transactionRefNo and brokerCancelRefNo identify what is revoked, with order and account parts in
/// the nested types below.
/// </summary>
public class EDISNSDLRevokeRequest
{
    public string transactionRefNo { get; set; }
    public string brokerCancelRefNo { get; set; }
    public NSDLRevokeRequest orderDtls { get; set; }
    public NSDLRevokeBrkRequest dmatBlkDtls { get; set; }
}
/// <summary>
/// numOfSecurities is an int here, whereas EDISMultiNSDLOrderRequest holds it as a string; secDtls
/// is an untyped JArray.
/// </summary>
public class NSDLRevokeRequest
{
    public string brokerOrdrNo { get; set; }
    public int numOfSecurities { get; set; }
    public JArray secDtls { get; set; }
}
public class NSDLRevokeBrkRequest
{
    public string dpId { get; set; }
    public string clientId { get; set; }

}
/// <summary>
/// A typed revoke result whose orderDtls and accDtls properties use the lowercase classes of the
/// same names declared below.
/// </summary>
public class NSDLRevokeRespDtls
{
    public string brokerCancelRefNo { get; set; }
    public string transactionRefNo { get; set; }
    public orderDtls orderDtls { get; set; }
    public accDtls accDtls { get; set; }
    public string resStatus { get; set; }
    public string description { get; set; }


}
/// <summary>
/// Unlike the request side, the securities are held as a typed List&lt;secDtls&gt;, so each entry
/// must match the secDtls shape.
/// </summary>
public class orderDtls
{
    public string brokerOrdrNo { get; set; }
    public int numOfSecurities { get; set; }
    public List<secDtls> secDtls { get; set; }
}
/// <summary>
/// Per-security result: position (seqNo), ISIN, quantity as an int, block status and any error
/// text.
/// </summary>
public class secDtls
{
    public int seqNo { get; set; }
    public string isin { get; set; }
    public int quantity { get; set; }
    public string blkStatus { get; set; }
    public string errorMsg { get; set; }
}
public class accDtls
{
    public string dpId { get; set; }
    public string clientId { get; set; }
}
/// <summary>
/// Static string checks that return bool, apart from ConvertToNormalDate, which returns a reordered
/// date string.
/// </summary>
public class Validation
{

    /// <summary>
    /// This Function checks for string blank
    /// </summary>
    /// <param name="strSource"></param>
    /// <returns>bool</returns>
    public static bool IsBlank(string strSource)
    {

        try
        {

            // Null, empty and whitespace-only strings all count as blank; for example "  " trims
            // to "" and returns true.
            if (strSource == null || strSource.Trim() == "")
            {
                return true;
            }
            return false;
        }
        catch
        {
            return false;
        }
    }



    /// <summary>
    /// This Function checks if a string contains atleast one Alphabhet or not
    /// </summary>
    /// <param name="strSource"></param>
    /// <returns>
    /// True if string contains atleast one Alphabhet
    /// False if string doesnot contain atleast one Alphabhet
    /// </returns>
    public static bool IsAtleatOneAlphabet(string strSource)
    {

        // ToCharArray runs before the try block, so a null argument throws NullReferenceException
        // instead of returning false.
        char[] ArrayOfChar = strSource.ToCharArray();

        bool bIsAlphabetPresent = false;

        try
        {

            for (int j = 0; j < strSource.Length; j++)
            {

                // Only ASCII letters count, so a letter such as 'é' is not detected. The &
                // operator evaluates both comparisons but gives the same result as &&.
                if (ArrayOfChar[j] >= 'A' & ArrayOfChar[j] <= 'Z')
                {

                    bIsAlphabetPresent = true;
                }

                if (ArrayOfChar[j] >= 'a' & ArrayOfChar[j] <= 'z')
                {

                    bIsAlphabetPresent = true;
                }

                // Returns at the first letter found; for "123a" that happens at index 3. An empty
                // string skips the loop and returns false.
                if (bIsAlphabetPresent == true)
                {

                    return true;
                }
            }

            return false;
        }
        catch
        {
            return false;
        }
    }


    /// <summary>
    /// This function check if string contains only numbers or not
    /// </summary>
    /// <param name="strSource"></param>
    /// <returns>true of all numbers</returns>
    public static bool IsNumeric(string sData)
    {
        try
        {
            // Convert.ToSingle parses with the current culture and accepts whitespace, sign,
            // decimal point, exponent and thousands separators, so "1e3" passes. "" or "abc"
            // throws FormatException and returns false. A null string converts to 0, so null
            // returns true.
            System.Convert.ToSingle(sData);
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Only ASCII digits 0–9 are accepted, with no sign or decimal point. An empty string returns
    /// true because the loop never runs. A null argument throws before the try block.
    /// </summary>
    public static bool IsAllNumbers(string strSource)
    {

        char[] ArrayOfChar = strSource.ToCharArray();

        bool bNumerico = false;

        try
        {

            for (int j = 0; j < strSource.Length; j++)
            {
                // The flag is reset for every character, so one non-digit anywhere fails the
                // check; "12a" returns false at index 2.
                bNumerico = false;

                if (ArrayOfChar[j] >= '0' & ArrayOfChar[j] <= '9')
                {
                    bNumerico = true;
                }

                if (bNumerico == false)
                {

                    return false;
                }
            }

            return true;
        }
        catch
        {
            return false;
        }
    }




    /// <summary>
    /// This function checks if string contains any decimals or not
    /// </summary>
    /// <param name="sData"></param>
    /// <returns></returns>
    public static bool IsInteger(string sData)
    {
        try
        {
            // Convert.ToInt64 rejects "12.5" with FormatException and out-of-range values such as
            // a 20-digit number with OverflowException, and both return false. A null string
            // converts to 0, so null returns true.
            System.Convert.ToInt64(sData);
            return true;
        }
        catch
        {
            return false;
        }
    }

    public static bool IsAlphaAndNumeric(string strSource)
    {

        char[] ArrayOfChar = strSource.ToCharArray();

        // Both flags persist across characters, so a digit and a letter can appear anywhere. "a1"
        // returns true at index 1, while "abc" and "123" return false.
        bool bNumerico = false;
        bool bAlphabetico = false;

        try
        {

            for (int j = 0; j < strSource.Length; j++)
            {

                if (ArrayOfChar[j] >= '0' & ArrayOfChar[j] <= '9')
                {
                    bNumerico = true;
                }
                if (ArrayOfChar[j] >= 'A' & ArrayOfChar[j] <= 'Z')
                {
                    bAlphabetico = true;
                }
                if (ArrayOfChar[j] >= 'a' & ArrayOfChar[j] <= 'z')
                {
                    bAlphabetico = true;
                }

                if (bAlphabetico == true && bNumerico == true)
                {

                    return true;
                }

            }
            return false;

        }
        catch
        {
            return false;
        }
    }

    public static bool IsValidIPAddress(string IPAddress)
    {
        string[] strIP;

        // A null argument throws here, outside the try block. A value needs exactly four
        // dot-separated parts, so "1.2.3" returns false.
        strIP = IPAddress.Split('.');

        if (strIP.Length == 4)
        {

            try
            {

                if (System.Convert.ToInt16(strIP[0]) < 1
                    || System.Convert.ToInt16(strIP[0]) > 255)
                {

                    return false;
                }

                for (int k = 1; k < strIP.Length; k++)
                {

                    if (System.Convert.ToInt16(strIP[k]) > 255
                        || System.Convert.ToInt16(strIP[k]) < 0)
                    {

                        return false;
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// This function checks if the user has entered any special char or not
    /// If SapceFlag is 'Y' spaces are allowed, otherwise a space also counts as a special char.
    /// </summary>
    /// <param name="strFieldValue"></param>
    /// <param name="strSpace"></param>
    /// <returns>
    /// False if string contains SpecialChar 
    /// True if string does not contains SpecialChar
    /// </returns>
    public static bool ContainSpecialCharacters(string strFieldValue, string strSpace)
    {
        try
        {

            int intLoop;

            // Only an exact, case-sensitive "Y" allows spaces: it sizes the array to 31 and leaves
            // out the space entry. Any other value, including "y" or null, sizes it to 32 so that
            // a space can be stored at index 31.
            if (strSpace == "Y")
            {
                intLoop = 31;
            }
            else
            {
                intLoop = 32;
            }

            string[] strSpecials;

            strSpecials = new string[intLoop];

            strSpecials[0] = "!";
            strSpecials[1] = "#";
            strSpecials[2] = "$";
            strSpecials[3] = "%";
            strSpecials[4] = "^";
            strSpecials[5] = "+";
            strSpecials[6] = "|";
            strSpecials[7] = "=";
            strSpecials[8] = "-";
            strSpecials[9] = "~";
            strSpecials[10] = "`";
            strSpecials[11] = "*";
            strSpecials[12] = "_";
            strSpecials[13] = "\\";
            strSpecials[14] = "/";
            strSpecials[15] = "?";
            strSpecials[16] = "\"";
            strSpecials[17] = ":";
            strSpecials[18] = ";";
            strSpecials[19] = ",";
            strSpecials[20] = "@";
            strSpecials[21] = "&";
            strSpecials[22] = "(";
            strSpecials[23] = ")";
            strSpecials[24] = "{";
            strSpecials[25] = "}";
            strSpecials[26] = "[";
            strSpecials[27] = "]";
            strSpecials[28] = "<";
            strSpecials[29] = ">";
            strSpecials[30] = ".";

            if (strSpace != "Y")
            {
                strSpecials[31] = " ";
            }

            // Compares each one-character substring against every entry. Characters not listed,
            // such as an apostrophe or non-ASCII symbols, pass. An empty value returns true, and a
            // null value throws and is caught as false.
            for (int j = 0; j < strFieldValue.Length; j++)
            {

                string strChar;

                strChar = strFieldValue.Substring(j, 1);

                for (int i = 0; i < strSpecials.Length; i++)
                {
                    if (strSpecials[i] == strChar)
                    {

                        return false;
                    }
                }
            }

            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Checks if the date has a proper format or not
    /// </summary>
    /// <param name="strSource"></param>
    /// <returns>True if the date is in the proper format. Else False</returns>
    public static bool IsDate(string strSource)
    {

        bool bIsDate = true;

        try
        {

            // Both '/' and '-' are treated as separators, and the parts are read as day, month,
            // year.
            strSource = strSource.Replace('/', '-');

            string[] strArray;

            strArray = strSource.Split('-');

            // The year is the first four characters of the trimmed third part, so a trailing time
            // such as " 10:30" is ignored, but a year shorter than four characters makes Substring
            // throw. Fewer than three parts, month names, and impossible dates such as 31-02 all
            // throw and return false.
            System.DateTime date = new DateTime(System.Convert.ToInt16(strArray[2].Trim().Substring(0, 4)), System.Convert.ToInt16(strArray[1].PadLeft(2, '0')), System.Convert.ToInt16(strArray[0].PadLeft(2, '0')));

        }
        catch
        {

            bIsDate = false;
        }

        return bIsDate;

    }



    /// <summary>
    /// This function makes sure if the date entered by the user is lesser than our today's date
    /// </summary>
    /// <param name="strSource"></param>
    /// <returns>False if entered date is greater than today's date or cannot be read
    /// else True</returns>
    public static bool IsLessThanCurrentDate(string strSource)
    {

        bool bIsLessThanCurrentDate = true;

        try
        {

            // replace '/' by '-' As Date string can be given in both format
            strSource = strSource.Replace("/", "-");

            string[] strArray;

            strArray = strSource.Split('-');

            // Unlike IsDate, the third part is converted whole, so a trailing time makes the
            // conversion fail and returns false.
            DateTime dt = new System.DateTime(System.Convert.ToInt16(strArray[2]), System.Convert.ToInt16(strArray[1]), System.Convert.ToInt16(strArray[0]));

            DateTime todaysDateTime = DateTime.Now;

            // The parsed date is at midnight and DateTime.Now includes the current time, so an
            // input of today's date is earlier than now and the method returns true for it.
            if (dt >= todaysDateTime)
            {

                return false;
            }

        }
        catch
        {
            return false;
        }

        return bIsLessThanCurrentDate;

    }


    public static bool IsValidEmail(string strSource)
    {

        string strRegEx = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" +
                  @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" +
                  @".)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
        System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(strRegEx);
        // There is no try block, so a null argument makes IsMatch throw ArgumentNullException.
        if (re.IsMatch(strSource))
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// This function Checks for at least one alphabet
    /// </summary>
    /// <param name="strSource"></param>
    /// <returns>
    /// True if any char is alphabet
    /// Else Flase
    /// </returns>
    public static bool IsAlphaForName(string strSource)
    {

        // This would give me the array of chars from the given strSource
        char[] ArrayOfChar = strSource.ToCharArray();
        // The same check as IsAtleatOneAlphabet: true at the first ASCII letter, false for an
        // empty string, and a null argument throws before the try block.
        bool bIsPresent = false;
        try
        {
            for (int j = 0; j < strSource.Length; j++)
            {

                if (ArrayOfChar[j] >= 'A' & ArrayOfChar[j] <= 'Z')
                {
                    bIsPresent = true;
                }

                if (ArrayOfChar[j] >= 'a' & ArrayOfChar[j] <= 'z')
                {
                    bIsPresent = true;
                }

                if (bIsPresent == true)
                {
                    return true;
                }
            }
            return false;
        }

        catch
        {
            return false;
        }
    }



    public static bool IsAlphaForCategoryName(string strSource)
    {

        // This would give me the array of chars from the given strSource
        char[] ArrayOfChar = strSource.ToCharArray();

        // The result starts as true, so an empty string passes. The first character outside the
        // allowed set sets it to false and stops the loop.
        bool bIsPresent = true;

        try
        {

            for (int j = 0; j < strSource.Length; j++)
            {

                if (ArrayOfChar[j] >= 'A' & ArrayOfChar[j] <= 'Z')
                {

                    continue;
                }

                if (ArrayOfChar[j] >= 'a' & ArrayOfChar[j] <= 'z')
                {

                    continue;
                }
                if (ArrayOfChar[j] >= '0' & ArrayOfChar[j] <= '9')
                {
                    continue;
                }
                // Besides ASCII letters and digits, only comma, slash, ampersand, hyphen and space
                // are allowed; "A&B-1" passes but "A.B" fails.
                if ((ArrayOfChar[j] == ',') || (ArrayOfChar[j] == '/') || (ArrayOfChar[j] == '&') || (ArrayOfChar[j] == '-') || (ArrayOfChar[j] == ' '))
                {

                    continue;
                }

                bIsPresent = false;
                break;



            }
            return bIsPresent;
        }

        catch
        {
            return false;
        }
    }

    /// <summary>
    /// This method accepts dates with format specified in DateFormat attribute (dd-mmm-yyyy, dd/mm/yyyy and dd-mm-yyyy)
    /// and returns date in mm-dd-yyyy format by converting from DateFormat format
    /// </summary>
    /// <param name="strInputDate">Date in format specified by attribute DateFormat</param>
    /// <returns>date in mm-dd-yyyy format</returns>
    public static string ConvertToNormalDate(string strInputDate, string strChar)
    {
        string strFormattedDate = "";
        try
        {
            //first seperate with same char that is -,/
            string strFirst = strInputDate.Substring(0, strInputDate.IndexOf(strChar));
            // The middle part is everything between the first and last separator. If strChar is
            // absent, IndexOf returns -1, Substring throws, and the catch returns "".
            string strMiddle = strInputDate.Substring(strInputDate.IndexOf(strChar) + 1, strInputDate.LastIndexOf(strChar) - strInputDate.IndexOf(strChar) - 1);
            string strLast = strInputDate.Substring(strInputDate.LastIndexOf(strChar) + 1);

            // Swaps the first two parts: with "-", "5-3-yyyy" becomes "03-05-yyyy" and
            // "05-Mar-yyyy" becomes "Mar-05-yyyy". Padding runs before trimming, so a part such as
            // " 5" is already two characters and ends as "5" without a leading zero.
            strFormattedDate = strMiddle.PadLeft(2, '0').Trim() + strChar +
            strFirst.PadLeft(2, '0').Trim() + strChar + strLast.Trim();
        }
        catch
        {

            return "";
        }

        return strFormattedDate;
    }



    /// <summary>
    /// This function checks if the given string has more decimals than allowed
    /// </summary>
    /// <param name="strValue"></param>
    /// <param name="intNoOfDecimals"></param>
    /// <returns>False if strValue has more decimals then intNoOfDecimals</returns>
    public static bool DecDigits(string strValue, int intNoOfDecimals)
    {

        try
        {

            strValue = strValue.Trim();

            // Only the first '.' is used, and the characters after it are counted whether or not
            // they are digits; "1.2.3" counts 3.
            int intDec = strValue.IndexOf(".");

            if (intDec != -1)
            {

                // For "12.345" with an allowance of 2, the dot is at index 2 and 6 - 2 - 1 = 3
                // exceeds 2, so the method returns false. A value without a dot returns true, and
                // null throws on Trim and is caught as false.
                intDec = strValue.Length - intDec - 1;

                if (intDec > intNoOfDecimals)
                {
                    return false;
                }
            }

            return true;
        }
        catch
        {

            return false;
        }
    }
}
