using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using LORVETRO.Constant;
using NetNetSL;
using Tags = LORVETRO.iNetNet.Constants;

namespace WEBBL
{
    /// <summary>
    /// Scrip and instrument reference data of the terminal (TradingWCF's Load*/Get* scrip operations), read from the scrip
    /// master of the OM/ODIN database. Requests name the market segment (C_V_TAG_MKTSEGID), instrument (C_V_TAG_INSTRUMENTNAME,
    /// e.g. OPTIDX), symbol, series, expiry (26DEC2024), option type (CE/PE) and strike price with the tags of LORVETRO.iNetNet.Constants.
    /// </summary>
    public static partial class DataFetcher
    {
        #region Scrip master, symbols and series

        /// <summary>LoadScrips and LoadIncrementalScrips: the scrips of a segment; an incremental download only those changed after C_V_TAG_LUT.</summary>
        public static WebGenericResponse GetScripMaster(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetScripMaster", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                object objSince = DBNull.Value;
                if (Field(dicRequest, Tags.C_V_TAG_DOWNLOADTYPE) == Tags.C_V_SCRIPDOWNLOAD_INCREMENTAL.ToString())
                    objSince = DateTime.Parse(Field(dicRequest, Tags.C_V_TAG_LUT), CultureInfo.InvariantCulture);
                FillResponse(oResponse, RunProcedure(OMConString(oSession), "stp_GetScripMaster", IntField(dicRequest, Tags.C_V_TAG_MKTSEGID), objSince));
            });
        }

        /// <summary>The symbols of a segment and instrument that begin with the search string.</summary>
        public static WebGenericResponse GetScripSymbols(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetScripSymbols", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillResponse(oResponse, RunProcedure(OMConString(oSession), "stp_GetScripSymbols", IntField(dicRequest, Tags.C_V_TAG_MKTSEGID),
                    Field(dicRequest, Tags.C_V_TAG_INSTRUMENTNAME), Field(dicRequest, Tags.C_V_TAG_SYMBOLSEARCHSTRING)));
            });
        }

        public static WebGenericResponse GetScripSeries(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetScripSeries", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillResponse(oResponse, RunProcedure(OMConString(oSession), "stp_GetScripSeries", IntField(dicRequest, Tags.C_V_TAG_MKTSEGID), Field(dicRequest, Tags.C_V_TAG_SYMBOL)));
            });
        }

        /// <summary>The index scrips of a segment (0: of all).</summary>
        public static WebGenericResponse GetIndexScripMaster(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetIndexScripMaster", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillResponse(oResponse, RunProcedure(OMConString(oSession), "stp_GetIndexScripMaster", IntField(dicRequest, Tags.C_V_TAG_MKTSEGID)));
            });
        }

        #endregion

        #region One scrip by its description (equities, futures, options, spot)

        public static WebGenericResponse GetScripDetailsForEquities(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetScripDetailsForEquities", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillScrips(oResponse, FindScrips(OMConString(oSession), dicRequest, Tags.C_S_INSTRUMENT_EQUITIES_TEXT));
            });
        }

        /// <summary>The expiry dates and option types of a symbol's contracts of an instrument.</summary>
        public static WebGenericResponse GetScripExpiryDateNOptionType(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetScripExpiryDateNOptionType", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillResponse(oResponse, RunProcedure(OMConString(oSession), "stp_GetScripExpiryDateNOptionType", IntField(dicRequest, Tags.C_V_TAG_MKTSEGID),
                    Field(dicRequest, Tags.C_V_TAG_INSTRUMENTNAME), Field(dicRequest, Tags.C_V_TAG_SYMBOL)));
            });
        }

        /// <summary>The strike prices of a symbol's options of an expiry (and option type, when given).</summary>
        public static WebGenericResponse GetScripStrikePrice(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetScripStrikePrice", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillResponse(oResponse, RunProcedure(OMConString(oSession), "stp_GetScripStrikePrice", IntField(dicRequest, Tags.C_V_TAG_MKTSEGID),
                    Field(dicRequest, Tags.C_V_TAG_INSTRUMENTNAME), Field(dicRequest, Tags.C_V_TAG_SYMBOL), Expiry(dicRequest), Field(dicRequest, Tags.C_V_TAG_OPTIONTYPE)));
            });
        }

        public static WebGenericResponse GetScripForFutures(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetScripForFutures", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillScrips(oResponse, FindScrips(OMConString(oSession), dicRequest, null));
            });
        }

        public static WebGenericResponse GetScripforOptions(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetScripforOptions", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillScrips(oResponse, FindScrips(OMConString(oSession), dicRequest, null));
            });
        }

        public static WebGenericResponse GetScripforSPOT(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetScripforSPOT", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillScrips(oResponse, FindScrips(OMConString(oSession), dicRequest, Tags.C_S_INSTRUMENT_FUTSPT_TEXT));
            });
        }

        /// <summary>The option scrip of a symbol, expiry, option type and strike, for a caller without a session.</summary>
        public static WebGenericResponse GetOptionsScrip(string strRequest)
        {
            return ProcessWithoutSession("GetOptionsScrip", strRequest, Constants.RequestProduct.SL, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                FillScrips(oResponse, FindScrips(OMConString(oSession), dicRequest, null));
            });
        }

        /// <summary>The contracts of a symbol of an instrument (of an expiry, when given).</summary>
        public static WebGenericResponse GetContractInfo(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetContractInfo", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillScrips(oResponse, FindScrips(OMConString(oSession), dicRequest, null));
            });
        }

        /// <summary>
        /// The scrip of each line of a bulk order file: records split by C_S_RECORD_DELIMITER, each tag=value pairs describing one
        /// scrip; every row found carries its record's number (nRecordNo, from 1). A record that finds no scrip adds no row.
        /// </summary>
        public static WebGenericResponse SymbolLookupForBulkOrder(string strRequest)
        {
            return ProcessWithoutSession("SymbolLookupForBulkOrder", string.Empty, Constants.RequestProduct.SL, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                oResponse.ResponseDictList = new List<Dictionary<string, string>>();
                string[] arrRecords = (strRequest ?? string.Empty).Split(new[] { Tags.C_S_RECORD_DELIMITER }, StringSplitOptions.None);
                for (int intRecord = 0; intRecord < arrRecords.Length; intRecord++)
                {
                    if (arrRecords[intRecord].Trim().Length == 0) continue;
                    WebGenericResponse oRecord = new WebGenericResponse();
                    FillResponse(oRecord, FindScrips(OMConString(oSession), ParseRequest(arrRecords[intRecord]), null));
                    foreach (Dictionary<string, string> dicRow in oRecord.ResponseDictList)
                    {
                        dicRow["nRecordNo"] = (intRecord + 1).ToString();
                        oResponse.ResponseDictList.Add(dicRow);
                    }
                }
            });
        }

        #endregion

        #region Scrips by token

        /// <summary>The scrips of a segment's tokens (C_V_TAG_SCRIPTOKEN, comma separated).</summary>
        public static WebGenericResponse GetScripDetails(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetScripDetails", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillScrips(oResponse, ScripsByToken(OMConString(oSession), dicRequest));
            });
        }

        public static WebGenericResponse GetSecurityInfo(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetSecurityInfo", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillRecord(oResponse, ScripsByToken(OMConString(oSession), dicRequest), Tags.C_S_MSG_NO_SECURITIES_FOUND.Trim());
            });
        }

        /// <summary>The divisor of the scrip's prices (100: paise) in ResponseString.</summary>
        public static WebGenericResponse GetScripDecimalLocator(string strRequest, string strOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetScripDecimalLocator", strRequest, strOCToken, null, false, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillScrips(oResponse, ScripsByToken(OMConString(oSession), dicRequest));
                if (oResponse.ResponseStatus) oResponse.ResponseString = oResponse.ResponseDictList[0]["nDecimalLocator"];
            });
        }

        /// <summary>Whether the scrip trades in the special pre-open session (new listings): "1" or "0" in ResponseString.</summary>
        public static WebGenericResponse GetSPOSStatusForMCXSXEQ(string strRequest, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return ProcessWithoutSession("GetSPOSStatusForMCXSXEQ", strRequest, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillScrips(oResponse, ScripsByToken(OMConString(oSession), dicRequest));
                if (oResponse.ResponseStatus) oResponse.ResponseString = oResponse.ResponseDictList[0]["bSPOS"];
            });
        }

        /// <summary>The scrip's price band of the day and its lifetime high and low, in ResponseDictionary.</summary>
        public static WebGenericResponse GetDPRLifeTimeHighLow(string strRequest)
        {
            return ProcessWithoutSession("GetDPRLifeTimeHighLow", strRequest, Constants.RequestProduct.SL, string.Empty, (oSession, dicRequest, oResponse) =>
            {
                FillRecord(oResponse, RunProcedure(OMConString(oSession), "stp_GetDPRLifeTimeHighLow", IntField(dicRequest, Tags.C_V_TAG_MKTSEGID), IntField(dicRequest, Tags.C_V_TAG_SCRIPTOKEN)),
                    Tags.C_S_MSG_NO_SECURITIES_FOUND.Trim());
            });
        }

        #endregion

        #region Derivative and options chains, spreads

        /// <summary>The futures and options of a symbol on the exchange of the segment asked (cash or derivatives).</summary>
        public static WebGenericResponse GetDerivativeChain(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetDerivativeChain", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillScrips(oResponse, RunProcedure(OMConString(oSession), "stp_GetDerivativeChain", IntField(dicRequest, Tags.C_V_TAG_MKTSEGID), Field(dicRequest, Tags.C_V_TAG_SYMBOL)));
            });
        }

        /// <summary>The call and put tokens of each strike of a symbol's expiry. The operation has no token argument: the session comes in the request (C_V_TAG_SESSIONID).</summary>
        public static WebGenericResponse GetOptionsChainScrips(string strRequest, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetOptionsChainScrips", strRequest, SessionOf(strRequest), null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillScrips(oResponse, RunProcedure(OMConString(oSession), "stp_GetOptionsChainScrips", IntField(dicRequest, Tags.C_V_TAG_MKTSEGID),
                    Field(dicRequest, Tags.C_V_TAG_SYMBOL), Expiry(dicRequest)));
            });
        }

        /// <summary>The spread contracts of a segment beginning with the search string.</summary>
        public static WebGenericResponse GetSpreadSymbols(string strRequest, string strOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetSpreadSymbols", strRequest, strOCToken, null, false, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillResponse(oResponse, RunProcedure(OMConString(oSession), "stp_GetSpreadSymbols", IntField(dicRequest, Tags.C_V_TAG_MKTSEGID), Field(dicRequest, Tags.C_V_TAG_SYMBOLSEARCHSTRING)));
            });
        }

        /// <summary>The spread contract of a spread symbol with its two legs.</summary>
        public static WebGenericResponse GetScripFromSpreadSymbol(string strRequest, string strOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetScripFromSpreadSymbol", strRequest, strOCToken, null, false, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillScrips(oResponse, RunProcedure(OMConString(oSession), "stp_GetScripFromSpreadSymbol", IntField(dicRequest, Tags.C_V_TAG_MKTSEGID), Field(dicRequest, Tags.C_V_TAG_SYMBOL)));
            });
        }

        #endregion

        #region Exchanges, currencies, index profiles

        /// <summary>Each market segment with its exchange and the number of its scrips.</summary>
        public static WebGenericResponse GetExchangeMasterReportData(string strRequest, string strOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetExchangeMasterReportData", strRequest, strOCToken, null, false, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillResponse(oResponse, RunProcedure(OMConString(oSession), "stp_GetExchangeMasterReportData"));
            });
        }

        public static WebGenericResponse GetMasterCurrencyList(string strRequest, string strOCToken, bool bEncOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetMasterCurrencyList", strRequest, strOCToken, null, bEncOCToken, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillResponse(oResponse, RunProcedure(OMConString(oSession), "stp_GetMasterCurrencyList"));
            });
        }

        /// <summary>The indices whose scrips make a ready market-watch profile, with their number of scrips.</summary>
        public static WebGenericResponse GetPredefinedIndexProfiles(string strRequest, string strOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetPredefinedIndexProfiles", strRequest, strOCToken, null, false, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillResponse(oResponse, RunProcedure(OMConString(oSession), "stp_GetPredefinedIndexProfiles"));
            });
        }

        /// <summary>The scrips of the index named by C_V_TAG_INDEXNAME.</summary>
        public static WebGenericResponse GetPredefinedIndexProfileDetails(string strRequest, string strOCToken, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return Process("GetPredefinedIndexProfileDetails", strRequest, strOCToken, null, false, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                FillScrips(oResponse, RunProcedure(OMConString(oSession), "stp_GetPredefinedIndexProfileDetails", Field(dicRequest, Tags.C_V_TAG_INDEXNAME)));
            });
        }

        #endregion

        #region Private helpers

        /// <summary>The request's expiry in the scrip master's form (26DEC2024); other date forms are turned into it.</summary>
        private static string Expiry(Dictionary<string, string> dicRequest)
        {
            string strExpiry = Field(dicRequest, Tags.C_V_TAG_EXPIRYDATE).Trim();
            DateTime dtExpiry;
            if (DateTime.TryParseExact(strExpiry, new[] { "ddMMMyyyy", "dd-MMM-yyyy", "dd MMM yyyy", "yyyy-MM-dd", "dd/MM/yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out dtExpiry))
                return dtExpiry.ToString("ddMMMyyyy", CultureInfo.InvariantCulture).ToUpperInvariant();
            return strExpiry;
        }

        /// <summary>The scrips of the segment meeting the request's instrument (or the one given), symbol, series, expiry, option type and strike.</summary>
        private static DataSet FindScrips(string strConString, Dictionary<string, string> dicRequest, string strInstrument)
        {
            return RunProcedure(strConString, "stp_GetScrips", IntField(dicRequest, Tags.C_V_TAG_MKTSEGID), strInstrument ?? Field(dicRequest, Tags.C_V_TAG_INSTRUMENTNAME),
                Field(dicRequest, Tags.C_V_TAG_SYMBOL), Field(dicRequest, Tags.C_V_TAG_SERIES), Expiry(dicRequest), Field(dicRequest, Tags.C_V_TAG_OPTIONTYPE),
                DecimalField(dicRequest, Tags.C_V_TAG_STRIKEPRICE));
        }

        private static DataSet ScripsByToken(string strConString, Dictionary<string, string> dicRequest)
        {
            return RunProcedure(strConString, "stp_GetScripDetails", IntField(dicRequest, Tags.C_V_TAG_MKTSEGID), Field(dicRequest, Tags.C_V_TAG_SCRIPTOKEN));
        }

        /// <summary>The rows found; none is a failed look-up with the terminal's message.</summary>
        private static void FillScrips(WebGenericResponse oResponse, DataSet dsResult)
        {
            FillResponse(oResponse, dsResult);
            AnyRows(oResponse, Tags.C_S_MSG_NO_SECURITIES_FOUND.Trim());
        }

        #endregion
    }
}
