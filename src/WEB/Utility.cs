/*
 * Static helpers that translate between a plain and a mapped numbering of market segment ids, turn
 * ids and codes into exchange and validity labels, rescale price strings between integer units and
 * display values, and convert between dates and seconds counted from sBaselineDate.
 * ConvertToMappedSegmentId and GetMappedMarketSegmentId map plain ids to mapped ids, and
 * ConvertFromMappedSegmentIdToNormal maps them back. Each exchange-name lookup accepts one of the
 * two numberings. The price methods take their format strings from CommonMethods.GetPriceFormatter
 * and return a fixed fallback on failure, while most date methods let parse errors reach the
 * caller.
 */
using System;
using LORVETRO.GenericBL;

namespace LORVETRO.iNetNet
{
    public class Utility
    {
        /// <summary>
        /// Epoch for the seconds-based conversions here, parsed with DateTime.Parse each time it is
        /// used. It is a mutable public static, so assigning it shifts the results of every method
        /// that reads it, process-wide.
        /// </summary>
        public static string sBaselineDate = "01/01/1980 00:00:00";
        public const int iZero = 0;
        /// <summary>
        /// Fallback text that the ConvertToRe overloads return for blank, negative or unparsable
        /// prices when no empty result is wanted.
        /// </summary>
        public const string sZero = "0.00";
        public Utility()
        {
        }

        ///<summary>
        /// Gets the ExchangeName for a mapped segment id.
        ///</summary>
        public static string GetMappedExchangeName(string sSegmentId)
        {
            try
            {
                // Expects a mapped id. Null text converts to 0, which hits the default and yields
                // an empty name. Non-numeric or out-of-range text throws, and the catch also
                // yields an empty name. Paired ids share a name; for example 7003 and 7004 return
                // the same label.
                switch (Convert.ToInt32(sSegmentId))
                {
                    case 1:
                    case 2:
                        return "NSE";
                    case 4:
                    case 8:
                        return "BSE";
                    case 16:
                    case 32:
                        return "MCX";
                    case 64:
                    case 128:
                        return "NCDEX";
                    case 256:
                    case 257:
                        return "NSEL";
                    case 512:
                    case 1024:
                    case 2048:
                    case 4096:
                        return "MCXSX";
                    case 7003:
                    case 7004:
                        return "NSECDS";
                    case 7001:
                    case 7002:
                        return "BSECDX";
                    case 8192:
                        return "DSE";
                    case 16384:
                        return "BSECOMM";
                    case 65536:
                    case 65537:
                        return "DGCX";
                    case 262144:
                    case 262145:
                        return "BFX";
                    case 32768:
                    case 32769:
                        return "NSECOMM";
                    default:
                        return "";
                }
            }
            catch (Exception exp)
            {

                return "";
            }
        }
        /// <summary>
        /// Treats the input as an amount in hundredths and returns it divided by 100 with two
        /// decimals. bLessThanZeroCheck chooses how non-positive values show. True gives an empty
        /// string for blank, "0" or anything at or below zero. False gives "0.00" for blank or
        /// negative input and formats zero normally. Example: "12345" gives "123.45"; "-5" with
        /// false gives "0.00"; "0" with true gives "".
        /// </summary>
        public static string ConvertToRe(string strPrice, bool bLessThanZeroCheck)
        {
            try
            {
                string sPrice = sZero;
                // Trim makes whitespace-only input count as blank. A null input throws here, and
                // the catch returns "0.00" whatever the flag.
                if (strPrice.Trim() == "")
                {
                    if (bLessThanZeroCheck)
                        return "";
                    else
                        return sZero;
                }

                // Only the exact text "0" is caught early. Text such as "00" or "0.0" reaches the
                // division and gets the same outcome through the dPrice checks.
                if (strPrice == "0")
                {
                    if (bLessThanZeroCheck)
                        return "";
                }

                double dPrice = Convert.ToDouble(strPrice) / 100;

                if (bLessThanZeroCheck)
                {
                    if (dPrice <= 0)
                        return "";
                }
                else
                {
                    if (dPrice < 0)
                        return sZero;
                }
                // The "#0.00" pattern keeps at least one integer digit and rounds to two decimals,
                // so 0.05 prints as "0.05", not ".05".
                sPrice = dPrice.ToString("#0.00");
                return sPrice;
            }
            catch
            {
                return sZero;
            }

        }
        /// <summary>
        /// Same blank and sign rules as the two-argument overload, but the divisor comes from
        /// strDecimalLoc and the format from CommonMethods.GetPriceFormatter. For the segment ids
        /// in the switch, a divisor of "0" becomes "10000", and ids 256 and 257 always divide by
        /// 100. Example: price "2500000", segment 11, divisor "0" gives 2500000 / 10000 = 250,
        /// which is then formatted by the returned pattern.
        /// </summary>
        public static string ConvertToRe(string strPrice, bool bLessThanZeroCheck, int intMktSegId, string strDecimalLoc)
        {
            try
            {
                string sPrice = sZero;
                if (strPrice.Trim() == "")
                {
                    if (bLessThanZeroCheck)
                        return "";
                    else
                        return sZero;
                }

                if (strPrice == "0")
                {
                    if (bLessThanZeroCheck)
                        return "";
                }

                switch (intMktSegId)
                {
                    case 1024:
                    case 2048:
                    case 11:
                    case 12:
                    case 7003:
                    case 7004:
                    case 13:
                    case 14:
                    case 7001:
                    case 7002:
                    case 503:
                    case 504:
                    case 32:
                    case 6:
                    case 65537:
                    case 22:
                    case 262145:
                    case 26:
                    case 32769:
                    case 20:
                        // Only the exact trimmed text "0" is replaced; other divisors pass
                        // through. The case list holds both plain and mapped forms of several
                        // segments, for example 11 and 1024, so either numbering triggers the
                        // substitution.
                        if (strDecimalLoc.Trim() == "0")
                        {
                            strDecimalLoc = "10000";
                        }
                        break;
                    default:
                        break;
                }

                // Runs after the switch and is unconditional for these two ids, so any divisor the
                // caller passed is overridden.
                if (intMktSegId == 256 || intMktSegId == 257)
                {
                    strDecimalLoc = "100";
                }


                // A divisor that fails to parse ends in the catch and yields "0.00" regardless of
                // bLessThanZeroCheck.
                double dPrice = Convert.ToDouble(strPrice) / Convert.ToDouble(strDecimalLoc);

                if (bLessThanZeroCheck)
                {
                    if (dPrice <= 0)
                        return "";
                }
                else
                {
                    if (dPrice < 0)
                        return sZero;
                }
                // The formatter is chosen from the final divisor, after any substitution above, so
                // the decimals shown follow the scaling actually applied.
                string sPriceDigits = CommonMethods.GetPriceFormatter(strDecimalLoc, intMktSegId);
                sPrice = dPrice.ToString(sPriceDigits);
                return sPrice;
            }
            catch
            {
                return sZero;
            }

        }
        /// <summary>
        /// Only the exact empty string counts as blank here, with no trim and no sign check, so
        /// negative amounts stay negative: "-250" gives "-2.50". Whitespace or unparsable text
        /// reaches the catch and returns "0.00". A null input converts to zero and also gives
        /// "0.00".
        /// </summary>
        public static string ConvertToRe(string strPrice)
        {
            try
            {
                if (strPrice == "")
                {
                    return sZero;
                }
                else
                {

                    string sPrice = sZero;
                    sPrice = (Convert.ToDouble(strPrice) / 100).ToString("#0.00");
                    return sPrice;
                }
            }
            catch (Exception exp)
            {

                return sZero;
            }

        }
        /// <summary>
        /// Picks a divisor by segment, divides, and formats with CommonMethods.GetPriceFormatter,
        /// with no sign check. Segments in the first case list keep the caller's divisor unless it
        /// is "0", which becomes "10000". Segments 262144, 262145, 25 and 26 keep it unless it is
        /// "0", which becomes "100". Every other segment is forced to "100".
        /// </summary>
        public static string ConvertToRe(string strPrice, int intMktSegId, string strDecimalLoc)
        {
            try
            {
                if (strPrice == "")
                {
                    return sZero;
                }
                else
                {

                    string sPrice = sZero;
                    switch (intMktSegId)
                    {
                        case 1024:
                        case 2048:
                        case 11:
                        case 12:
                        case 13:
                        case 14:
                        case 7003:
                        case 7004:
                        case 7001:
                        case 7002:
                            if (strDecimalLoc.Trim() == "0")
                            {
                                strDecimalLoc = "10000";
                            }
                            break;
                        default:
                            if (intMktSegId == 262144 || intMktSegId == 262145 || intMktSegId == 25 || intMktSegId == 26)
                            {
                                if (strDecimalLoc.Trim() == "0")
                                {
                                    strDecimalLoc = "100";
                                }
                            }
                            else
                            {
                                strDecimalLoc = "100";
                            }
                            break;
                    }

                    string sPriceDigits = CommonMethods.GetPriceFormatter(strDecimalLoc, intMktSegId);

                    //
                    // If segment is currency then dicimal places should be upto 4 decimal.
                    //
                    if (intMktSegId == 11 || intMktSegId == 12 || intMktSegId == 13 || intMktSegId == 14 || intMktSegId == 1024 || intMktSegId == 2048 || intMktSegId == 7003 || intMktSegId == 7004 || intMktSegId == 7001 || intMktSegId == 7002 || intMktSegId == 262144 || intMktSegId == 262145 || intMktSegId == 25 || intMktSegId == 26)
                    {
                        // The segments tested here are exactly the ones that may keep the caller's
                        // divisor. Example: segment 25 with divisor "10000" and price "1234567"
                        // divides to 123.4567 before formatting.
                        double dPrice = Convert.ToDouble(strPrice) / Convert.ToDouble(strDecimalLoc);
                        sPrice = dPrice.ToString(sPriceDigits);
                    }
                    else
                    {
                        // Segments reaching this branch already had strDecimalLoc forced to "100",
                        // so dividing by the literal 100 matches the formatter chosen from that
                        // value.
                        sPrice = (Convert.ToDouble(strPrice) / 100).ToString(sPriceDigits);
                    }


                    return sPrice;
                }
            }
            catch (Exception exp)
            {

                return sZero;
            }
        }

        /// <summary>
        /// Reverse of the single-argument ConvertToRe: multiplies a display amount by 100 and
        /// rounds to two decimals. The rounding removes binary noise, so "0.07" gives "7" rather
        /// than 7.000000000000001. Example: "12.34" gives "1234". Empty input gives "0", and
        /// unparsable text is caught and also gives "0".
        /// </summary>
        public static string ConvertToPs(string strPrice)
        {
            try
            {
                if (strPrice == "")
                {
                    return 0.ToString();
                }
                else
                {
                    string sPrice = 0.ToString();
                    double dPrice;
                    dPrice = Convert.ToDouble(strPrice) * 100;
                    sPrice = Convert.ToString(Math.Round(dPrice, 2));
                    return sPrice;
                }
            }
            catch (Exception exp)
            {

                return 0.ToString();
            }

        }
        /// <summary>
        /// Multiplies by a whole divisor limited to 100 or 10000: "0" becomes "10000" and any other
        /// value besides those two becomes "100". Example: "2.5" with "abc" is scaled by 100 to
        /// "250". The product is converted to text with the current culture and is not rounded.
        /// </summary>
        public static string ConvertToPs(string strPrice, string strDecLoc)
        {
            try
            {
                if (strPrice == "")
                {
                    return 0.ToString();
                }
                else
                {
                    // This check must come before the allow-list test; otherwise "0" would be
                    // forced to "100" instead of "10000".
                    if (strDecLoc == "0")
                    {
                        strDecLoc = "10000";
                    }

                    if (strDecLoc != "100" && strDecLoc != "10000")
                    {
                        strDecLoc = "100";
                    }

                    string sPrice = 0.ToString();
                    double dPrice;
                    // By this point the divisor is "100" or "10000", so int.Parse cannot fail. Any
                    // exception here comes from parsing strPrice.
                    dPrice = Convert.ToDouble(strPrice) * int.Parse(strDecLoc);
                    sPrice = Convert.ToString(dPrice);
                    return sPrice;
                }
            }
            catch (Exception exp)
            {

                return 0.ToString();
            }

        }
        /// <summary>
        /// Inverse of ConvertToMappedSegmentId: each mapped id in the table returns the plain id
        /// that maps to it, for example 8 gives 3 and 7001 gives 503. An unlisted id returns 1, the
        /// same as the real mapping for 1, so callers cannot tell an unknown id from segment 1.
        /// </summary>
        public static int ConvertFromMappedSegmentIdToNormal(int iMappedSegmentId)
        {
            try
            {
                switch (iMappedSegmentId)
                {
                    case 1:
                        return 1;
                    case 2:
                        return 2;
                    case 4:
                        return 4;
                    case 8:
                        return 3;
                    case 16:
                        return 5;
                    case 32:
                        return 6;
                    case 64:
                        return 7;
                    case (128):
                        return 8;
                    case (256):
                        return 9;
                    case (257):
                        return 10;
                    case (512):
                        return 15;
                    case (1024):
                        return 11;
                    case (2048):
                        return 12;
                    case (4096):
                        return 16;
                    case (7003):
                        return 13;
                    case (7004):
                        return 14;
                    case (7001):
                        return 503;
                    case (7002):
                        return 504;
                    case (8192):
                        return 17;
                    case (16384):
                        return 18;
                    case (65536):
                        return 21;
                    case (65537):
                        return 22;
                    case (262144):
                        return 25;
                    case (262145):
                        return 26;
                    case (32768):
                        return 19;
                    case (32769):
                        return 20;
                    default:
                        return 1;
                }
            }
            catch (Exception exp)
            {

                return 1;
            }

        }
        ///<summary>
        ///Purpose: Sets the MappedSegmentId for perticular segment;
        ///</summary>
        public static string ConvertToMappedSegmentId(string sSegId)
        {
            try
            {
                // Maps plain ids to mapped ids, for example 3 gives "8" and 503 gives "7001".
                // GetMappedMarketSegmentId holds the same pairs as integers. Null text converts to
                // 0, and non-numeric text throws into the catch. Both cases, like any unlisted id,
                // return "1".
                switch (Convert.ToInt32(sSegId))
                {
                    case 1:
                        return 1.ToString();
                    case 2:
                        return 2.ToString();
                    case 3:
                        return 8.ToString();
                    case 4:
                        return 4.ToString();
                    case 5:
                        return 16.ToString();
                    case 6:
                        return 32.ToString();
                    case 7:
                        return 64.ToString();
                    case 8:
                        return 128.ToString();
                    case 9:
                        return 256.ToString();
                    case 10:
                        return 257.ToString();
                    case 11:
                        return 1024.ToString();
                    case 12:
                        return 2048.ToString();
                    case 13:
                        return 7003.ToString();
                    case 14:
                        return 7004.ToString();
                    case 503:
                        return 7001.ToString();
                    case 504:
                        return 7002.ToString();
                    case 15:
                        return 512.ToString();
                    case 16:
                        return 4096.ToString();
                    case 17:
                        return 8192.ToString();
                    case 18:
                        return 16384.ToString();
                    case 19:
                        return 32768.ToString();
                    case 20:
                        return 32769.ToString();
                    case 21:
                        return 65536.ToString();
                    case 22:
                        return 65537.ToString();
                    case 25:
                        return 262144.ToString();
                    case 26:
                        return 262145.ToString();
                    default:
                        return 1.ToString();
                }
            }
            catch (Exception exp)
            {

                return 1.ToString();
            }
        }

        public static int GetSegmentId(int intExchid, int intInstid)
        {
            return 0;
        }
        /// <summary>
        /// Purpose : Date Method.	
        /// Returns the date that lies the given seconds after 1-1-1980, formatted as ddMMMyyyy.
        /// </summary>
        /// <param name="seconds"></param>
        /// <returns></returns>
        public static string ConvertToDate(double seconds)
        {
            string baselineDate = sBaselineDate;
            DateTime fromdate = DateTime.Parse(baselineDate);
            double dSecs = Convert.ToDouble(seconds);
            fromdate.AddSeconds(dSecs);

            // Adds the seconds to the parsed baseline and formats as day, abbreviated month and
            // four-digit year with no separators. For example, 86400 gives "02Jan1980" under an
            // English culture, since month names follow the current culture.
            string todate = fromdate.AddSeconds(dSecs).ToString("ddMMMyyyy");
            return todate.Trim();

        }
        /// <summary>
        /// Reads a day-month-year date whose parts are separated by "/" or "-", so "02/01/1980" and
        /// "02-01-1980" both give 2 January 1980. Null input, fewer than three parts, non-numeric
        /// parts or an impossible day such as "31-02-1980" are logged, and 1 January 1980 is
        /// returned instead.
        /// </summary>
        public static DateTime ConvertToDate(string strSource)
        {
            DateTime dtDate = Convert.ToDateTime("01/01/1980");
            try
            {
                strSource = strSource.Replace("/", "-");
                string[] strDtArray = strSource.Split('-');
                // Anything after the third part is ignored. A year part that carries a time, such
                // as "1980 10:00", fails Convert.ToInt16 and takes the fallback.
                dtDate = new DateTime(Convert.ToInt16(strDtArray[2]), Convert.ToInt16(strDtArray[1]), Convert.ToInt16(strDtArray[0]));
            }
            catch (Exception exp)
            {
                LogWriter.WriteLog("Utility.cs", "ConvertToDate", exp.Message);
            }
            return dtDate;
        }

        /// <summary>
        /// Adds the seconds to the baseline, formats with the caller's pattern and upper-cases the
        /// whole result. For example, 86400 with "dd-MMM-yyyy" gives "02-JAN-1980" under an English
        /// culture. An invalid pattern throws to the caller.
        /// </summary>
        public static string FormatDate(double dblDateTime, string sFormatString)
        {
            DateTime dt1 = DateTime.Parse(sBaselineDate);
            string sDate = dt1.AddSeconds(dblDateTime).ToString(format: sFormatString);
            return sDate.ToUpper();
        }
        /// <summary>
        /// Purpose : Date converter UTCTime to another timezone according given difference in seconds between timezone.
        /// </summary>        
        public static string ConvertDateFromUTC(string strUTCDateTime, double dblZoneDiffSeconds, string strFormat)
        {
            // The input is parsed with the current culture, and no zone rules are applied; the
            // offset is simply added. For example, 19800 moves 10:00 to 15:30, and a negative
            // offset moves the time back. Unparsable text throws to the caller.
            DateTime dtUTC = DateTime.Parse(strUTCDateTime);
            return dtUTC.AddSeconds(value: dblZoneDiffSeconds).ToString(format: strFormat);
        }
        /// <summary>
        /// Purpose: Coverts a date to seconds.
        /// This converts a date to seconds passed since 1-1-1980
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static string ConvertToSeconds(string date)
        {
            string baselineDate = sBaselineDate;
            string hours = "00:00:00";
            // A midnight time is appended before parsing, so the input must be a date only. Text
            // that already carries a time becomes unparsable, and DateTime.Parse throws to the
            // caller. Example: under a month-first culture "01/02/1980" is 2 January and gives
            // "86400". Dates before the baseline give negative counts.
            string getDate = date + ' ' + hours;

            DateTime fromdate = DateTime.Parse(baselineDate);
            DateTime todate = DateTime.Parse(getDate);
            TimeSpan span = new TimeSpan();
            span = todate.Subtract(fromdate);

            return (span.TotalSeconds.ToString().Trim());
        }
        /// <summary>
        ///Purpose : Coverts a date to seconds.
        ///This converts a date to seconds passed since 1-1-1980
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static string ConvertToSecondswithTime(string date)
        {
            string baselineDate = sBaselineDate;

            // The input is parsed with the current culture, rewritten in a fixed month-first
            // pattern and parsed again. The second parse reads it as intended only where the
            // current culture also expects month first. The time of day is kept and fractions of a
            // second are dropped, so a value one day and one hour after the baseline gives
            // "90000".
            string getDate = Convert.ToDateTime(date).ToString("MM/dd/yyyy HH:mm:ss");

            DateTime fromdate = DateTime.Parse(baselineDate);
            DateTime todate = DateTime.Parse(getDate);
            TimeSpan span = new TimeSpan();
            span = todate.Subtract(fromdate);
            double totSec = span.TotalSeconds;
            return (totSec.ToString().Trim());
        }
        /// <summary>
        /// Integer twin of ConvertToMappedSegmentId with the same pairs, but an unlisted id returns
        /// -1 rather than 1, so callers can detect unknown segments. For example, 33, which
        /// GetExchangeName accepts, has no entry here and yields -1.
        /// </summary>
        public static int GetMappedMarketSegmentId(int iMarketSegmentId)
        {
            try
            {
                int iMarketSegmentIdMapped = -1;
                if (iMarketSegmentId == 1)
                {
                    iMarketSegmentIdMapped = 1;
                }
                else if (iMarketSegmentId == 2)
                {
                    iMarketSegmentIdMapped = 2;
                }
                else if (iMarketSegmentId == 3)
                {
                    iMarketSegmentIdMapped = 8;
                }
                else if (iMarketSegmentId == 4)
                {
                    iMarketSegmentIdMapped = 4;
                }
                else if (iMarketSegmentId == 5)
                {
                    iMarketSegmentIdMapped = 16;
                }
                else if (iMarketSegmentId == 6)
                {
                    iMarketSegmentIdMapped = 32;
                }
                else if (iMarketSegmentId == 7)
                {
                    iMarketSegmentIdMapped = 64;
                }
                else if (iMarketSegmentId == 8)
                {
                    iMarketSegmentIdMapped = 128;
                }
                else if (iMarketSegmentId == 9)
                {
                    iMarketSegmentIdMapped = 256;
                }
                else if (iMarketSegmentId == 10)
                {
                    iMarketSegmentIdMapped = 257;
                }
                else if (iMarketSegmentId == 11)
                {
                    iMarketSegmentIdMapped = 1024;
                }
                else if (iMarketSegmentId == 12)
                {
                    iMarketSegmentIdMapped = 2048;
                }
                else if (iMarketSegmentId == 13)
                {
                    iMarketSegmentIdMapped = 7003;
                }
                else if (iMarketSegmentId == 14)
                {
                    iMarketSegmentIdMapped = 7004;
                }
                else if (iMarketSegmentId == 503)
                {
                    iMarketSegmentIdMapped = 7001;
                }
                else if (iMarketSegmentId == 504)
                {
                    iMarketSegmentIdMapped = 7002;
                }
                else if (iMarketSegmentId == 15)
                {
                    iMarketSegmentIdMapped = 512;
                }
                else if (iMarketSegmentId == 16)
                {
                    iMarketSegmentIdMapped = 4096;
                }
                else if (iMarketSegmentId == 17)
                {
                    iMarketSegmentIdMapped = 8192;
                }
                else if (iMarketSegmentId == 18)
                {
                    iMarketSegmentIdMapped = 16384;
                }
                else if (iMarketSegmentId == 21)
                {
                    iMarketSegmentIdMapped = 65536;
                }
                else if (iMarketSegmentId == 22)
                {
                    iMarketSegmentIdMapped = 65537;
                }
                else if (iMarketSegmentId == 19)
                {
                    iMarketSegmentIdMapped = 32768;
                }
                else if (iMarketSegmentId == 20)
                {
                    iMarketSegmentIdMapped = 32769;
                }
                else if (iMarketSegmentId == 25)
                {
                    iMarketSegmentIdMapped = 262144;
                }
                else if (iMarketSegmentId == 26)
                {
                    iMarketSegmentIdMapped = 262145;
                }
                return iMarketSegmentIdMapped;
            }
            catch (Exception exp)
            {
                LogWriter.WriteLog("CommonFunctions", "GetMappedMarketSegmentId", exp.ToString());
                return -1;
            }
        }
        ///<summary>
        ///Sets the ExchangeName by using MarketSegmentId; 
        ///</summary> 
        public static string GetExchangeName(int iMarketSegmentId)
        {
            try
            {
                string strExchangeName = "";
                // Takes the plain segment id and pairs it with the same names that
                // GetMappedExchangeName gives the matching mapped ids, so plain 3 and mapped 8
                // return the same name. Plain 33 has a name here with no mapped counterpart. Any
                // unlisted id gives an empty string.
                if (iMarketSegmentId == 1 || iMarketSegmentId == 2)
                {
                    strExchangeName = "NSE";
                }
                else if (iMarketSegmentId == 3 || iMarketSegmentId == 4)
                {
                    strExchangeName = "BSE";
                }
                else if (iMarketSegmentId == 6 || iMarketSegmentId == 5)
                {
                    strExchangeName = "MCX";
                }
                else if (iMarketSegmentId == 8 || iMarketSegmentId == 7)
                {
                    strExchangeName = "NCDEX";
                }
                else if (iMarketSegmentId == 9 || iMarketSegmentId == 10)
                {
                    strExchangeName = "NSEL";
                }
                else if (iMarketSegmentId == 11 || iMarketSegmentId == 12 || iMarketSegmentId == 15 || iMarketSegmentId == 16)
                {
                    strExchangeName = "MCXSX";
                }
                else if (iMarketSegmentId == 13 || iMarketSegmentId == 14)
                {
                    strExchangeName = "NSECDS";
                }
                else if (iMarketSegmentId == 503 || iMarketSegmentId == 504)
                {
                    strExchangeName = "BSECDX";
                }
                else if (iMarketSegmentId == 17)
                {
                    strExchangeName = "DSE";
                }
                else if (iMarketSegmentId == 18)
                {
                    strExchangeName = "BSECOMM";
                }
                else if (iMarketSegmentId == 22 || iMarketSegmentId == 21)
                {
                    strExchangeName = "DGCX";
                }
                else if (iMarketSegmentId == 26 || iMarketSegmentId == 25)
                {
                    strExchangeName = "BFX";
                }
                else if (iMarketSegmentId == 20 || iMarketSegmentId == 19)
                {
                    strExchangeName = "NSECOMM";
                }
                else if (iMarketSegmentId == 33)
                {
                    strExchangeName = "NSE-OTS";
                }

                return strExchangeName;
            }
            catch (Exception exp)
            {

                LogWriter.WriteLog("CommonFunctions", "GetExchangeName", exp.ToString());
                return "";
            }
        }
        ///<summary>
        ///Gets the ExchangeId by using the exchange and instrument names; 
        ///</summary> 
        public static int GetExchangeId(string sExchange, string sInstrumentName)
        {
            // Returns an id in the mapped numbering, or -1 when no exchange and instrument pair
            // matches. Comparisons are exact and case-sensitive, so "nse" or a trailing space
            // gives -1.
            int iExchangeId = -1;
            try
            {
                // The instrument is not checked for this exchange text, so every instrument name
                // returns 2.
                if (sExchange == "NSE")
                {
                    iExchangeId = 2;
                }
                else if (sExchange == "BSE" && sInstrumentName == "EQUITIES")
                {
                    iExchangeId = 8;
                }
                else if (sExchange == "BSE" && sInstrumentName == "FUTIDX")
                {
                    iExchangeId = 4;
                }
                else if (sExchange == "BSE" && sInstrumentName == "FUTSTK")
                {
                    iExchangeId = 4;
                }
                else if (sExchange == "BSE" && sInstrumentName == "OPTIDX")
                {
                    iExchangeId = 4;
                }
                else if (sExchange == "BSE" && sInstrumentName == "OPTSTK")
                {
                    iExchangeId = 4;
                }

                // These are separate if statements rather than else branches, so they run even
                // after an earlier match. The exchange texts and each exchange's instrument sets
                // are disjoint, so at most one assignment happens.
                if (sExchange == "MCX")
                {
                    if (sInstrumentName == "FUTCOM" || sInstrumentName == "OPTFUT")
                    {
                        iExchangeId = 16;
                    }
                }

                if (sExchange == "MCX")
                {
                    if (sInstrumentName == "SPOT" || sInstrumentName == "COM")
                    {
                        iExchangeId = 32;
                    }
                }

                if (sExchange == "NCDEX")
                {
                    if (sInstrumentName == "FUTCOM" || sInstrumentName == "COMMODITIES" || sInstrumentName == "COMDTY")
                    {
                        iExchangeId = 64;
                    }
                }

                if (sExchange == "NCDEX")
                {
                    if (sInstrumentName == "SPOT" || sInstrumentName == "COM")
                    {
                        iExchangeId = 128;
                    }
                }
                if (sExchange == "NSEL" && sInstrumentName == "SPTCOM")
                {
                    iExchangeId = 256;
                }
                else if (sExchange == "NSEL" && sInstrumentName == "COM")
                {
                    iExchangeId = 257;
                }

                // For "MCXSX", "FUTCUR", "FUTINT" and "OPTCUR" give 1024, "CUR" gives 2048,
                // "EQUITIES" gives 512 and the four index and stock instruments give 4096.
                if (sExchange == "MCXSX" && (sInstrumentName == "FUTCUR" || sInstrumentName == "FUTINT" || sInstrumentName == "OPTCUR"))
                {
                    iExchangeId = 1024;
                }
                else if (sExchange == "MCXSX" && sInstrumentName == "CUR")
                {
                    iExchangeId = 2048;
                }

                else if (sExchange == "MCXSX" && sInstrumentName == "EQUITIES")
                {
                    iExchangeId = 512;
                }
                else if (sExchange == "MCXSX" && (sInstrumentName == "FUTIDX" || sInstrumentName == "FUTSTK" || sInstrumentName == "OPTIDX" || sInstrumentName == "OPTSTK"))
                {
                    iExchangeId = 4096;
                }

                else if (sExchange == "DSE" && sInstrumentName == "EQUITIES")
                {
                    iExchangeId = 8192;
                }
                else if (sExchange == "BSECOMM" && sInstrumentName == "FUTCOM")
                {
                    iExchangeId = 16384;
                }
                else if (sExchange == "NSECDS" && sInstrumentName == "FUTCUR")
                {
                    iExchangeId = 7003;
                }
                else if (sExchange == "NSECDS" && sInstrumentName == "CUR")
                {
                    iExchangeId = 7004;
                }
                else if (sExchange == "BSECDX" && sInstrumentName == "FUTCUR")
                {
                    iExchangeId = 7001;
                }
                else if (sExchange == "BSECDX" && sInstrumentName == "CUR")
                {
                    iExchangeId = 7002;
                }

                else if (sExchange == "DGCX" && sInstrumentName == "FUTCOM")
                {
                    iExchangeId = 65536;
                }
                else if (sExchange == "DGCX" && (sInstrumentName == "SPOT" || sInstrumentName == "SPOT"))
                {
                    iExchangeId = 65537;
                }
                else if (sExchange == "BFX" && sInstrumentName == "FUTCOM")
                {
                    iExchangeId = 262144;
                }
                else if (sExchange == "BFX" && (sInstrumentName == "SPOT" || sInstrumentName == "SPOT"))
                {
                    iExchangeId = 262145;
                }
                else if (sExchange == "NSECOMM" && (sInstrumentName == "SPOT" || sInstrumentName == "SPOT"))
                {
                    iExchangeId = 32769;
                }

                return iExchangeId;
            }
            catch (Exception exp)
            {

                LogWriter.WriteLog("CommonFunctions.aspx", "GetExchangeId", exp.ToString());
                return -1;
            }
        }




        /// <summary>
        /// Returns the time of day that lies the given seconds after 1-1-1980.
        /// </summary>
        /// <param name="seconds"></param>
        /// <returns></returns>
        public static string ConvertToTime(double seconds)
        {
            string baselineDate = sBaselineDate;
            DateTime fromdate = DateTime.Parse(baselineDate);
            double dSecs = Convert.ToDouble(seconds);
            fromdate.AddSeconds(dSecs);


            // Returns only the time of day after adding the seconds, so whole days are discarded.
            // For example, 90061 seconds is one day, one hour, one minute and one second, and
            // gives "01:01:01". Fractional seconds appear as a fractional part in the TimeSpan
            // text.
            return fromdate.AddSeconds(dSecs).TimeOfDay.ToString().Trim();

        }
        public static string GetClientIpAddress(System.Web.UI.Page objPage)
        {
            string IPAddress = string.Empty;
            try
            {
                // The forwarded header is read first and may hold a comma-separated chain of
                // addresses, which is returned unchanged. REMOTE_ADDR is used only when that
                // header is absent, not when it is empty.
                IPAddress = objPage.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
                if (IPAddress == null)
                {
                    IPAddress = objPage.Request.ServerVariables["REMOTE_ADDR"];

                }
                return IPAddress;
            }
            catch (Exception exp)
            {
                LogWriter.WriteLog("CommonFunctions.aspx", "GetClientIpAddress", exp.ToString());
                return IPAddress;
            }
        }
        ///<summary>
        ///Purpose: Sets the Validity Type.
        ///ReturnClass: A string containing ValidityType.
        ///</summary>
        /// <param name="strValidityCode"></param>
        public static string GetValidity(string strValidityCode)
        {
            try
            {
                // Each code is compared as text with "1" to "4". The checks are separate ifs, but
                // the values are distinct, so at most one matches. Any other code, including null,
                // returns an empty string.
                string strValidity = "";
                if (strValidityCode == (1).ToString())
                    strValidity = "DAY";
                if (strValidityCode == (2).ToString())
                    strValidity = "GTD";
                if (strValidityCode == (3).ToString())
                    strValidity = "GTC";
                if (strValidityCode == (4).ToString())
                    strValidity = "IOC";
                return strValidity;
            }
            catch (Exception exp)
            {
                LogWriter.WriteLog("OrderBook.aspx", "ValidityType", exp.ToString());
                return "";
            }
        }
        ///<summary>
        ///Purpose: Sets the Validity Type.
        ///ReturnClass: A string containing ValidityType.
        ///</summary>
        /// <param name="strValidityCode"></param> 
        public static string GetValidity(string strValidityCode, string MarketSegmentId)
        {
            try
            {
                string strValidity = "";
                // Segment "8" switches to a different label set for codes 1 to 3, while code 4
                // keeps the same label in both sets. The segment is compared as exact text, so
                // "08" uses the general set.
                if (MarketSegmentId != (8).ToString())
                {
                    if (strValidityCode == (1).ToString())
                        strValidity = "DAY";
                    if (strValidityCode == (2).ToString())
                        strValidity = "GTD";
                    if (strValidityCode == (3).ToString())
                        strValidity = "GTC";
                    if (strValidityCode == (4).ToString())
                        strValidity = "IOC";

                }
                else //NCDEX Validity
                {
                    if (strValidityCode == (1).ToString())
                        strValidity = "EOSESS";
                    if (strValidityCode == (2).ToString())
                        strValidity = "EOTODY";
                    if (strValidityCode == (3).ToString())
                        strValidity = "EOSTLM";
                    if (strValidityCode == (4).ToString())
                        strValidity = "IOC";

                }
                return strValidity;
            }
            catch (Exception exp)
            {
                LogWriter.WriteLog("OrderBook.aspx", "ValidityType", exp.ToString());
                return "";
            }
        }
        /// <summary>
        /// Resolves the local host name and returns the first address in the resolver's order,
        /// which may be an IPv6 address. A lookup failure or an empty address list throws to the
        /// caller.
        /// </summary>
        public static string GetWebServerIPAddress()
        {
            string host;
            host = System.Net.Dns.GetHostName();
            string ip;
            ip = System.Net.Dns.GetHostAddresses(host).GetValue(0).ToString();
            return ip.Trim();
        }
    }
}
