/*
 * Exposes a WCF service whose operations mostly forward the caller's request string, session token
 * and transaction id to static WEBBL.DataFetcher or WEBBL.CommDataFetcher methods. Each reply is
 * then passed through WEBBL.CommonMethods.ProcessResponseForSL before it goes back; one operation
 * uses ProcessResponseForHTML5 instead. Most forwarding calls tag the request with
 * RequestProduct.SL, but the trade book, order book and net position calls switch their first
 * product argument to BRIDGE when ConfigManager.VERSION_IS_SP16B is "ON". GetFeed is the one
 * operation with real logic: it vets a URL with IsPublicWebUri, downloads and parses a syndication
 * feed from the address that check resolved, and maps the items to RSSItem objects. The class
 * holds no fields, so the operations share no state here and need no particular call order.
 */
using LORVETRO.GenericBL;
using GenericDBManipulation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Messaging;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Configuration;
using System.ServiceModel.Channels;
using System.ServiceModel.Syndication;
using System.Web;
using System.Web.Http;
using System.Xml;
using LORVETRO.Constant;

namespace NetNetSL.Web
{
    /// <summary>
    /// ConcurrencyMode.Multiple lets WCF run several calls on one service instance at the same
    /// time. The class keeps no instance fields, so concurrent calls share nothing held here, and
    /// any shared state lives in the WEBBL classes it calls. The empty contract namespace and the
    /// ASP.NET compatibility setting are part of how the service is published, so changing them
    /// changes the contract that generated clients depend on.
    /// </summary>
    [ServiceContract(Namespace = "")]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class TradingWCF
    {
        #region "Public Methods"
        /// <summary>
        /// Calls no fetcher at all. The reply is a newly constructed WebGenericResponse passed
        /// straight through ProcessResponseForSL, so its content comes only from that helper and
        /// the response type's defaults.
        /// </summary>
        [OperationContract]
        public WebGenericResponse ProcessOESymbolLookUpReq(string strRequest)
        {
            WebGenericResponse oWebGenericResponse = new WebGenericResponse();
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Loads the scrip master through DataFetcher.GetScripMaster. Most operations below pass
        /// arguments in this same shape: strRequest, strOCToken, a literal false,
        /// RequestProduct.SL, then strOCTransactionId. That call order differs from the contract's
        /// own parameter order, so a new operation copied from this one must reorder its arguments
        /// the same way.
        /// </summary>
        [OperationContract]
        public WebGenericResponse LoadScrips(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetScripMaster(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetScripSymbols using the request, token, false, SL, transaction-id shape.
        /// The reply takes the one-argument ProcessResponseForSL path.
        /// </summary>
        [OperationContract]
        public WebGenericResponse LoadScripSymbols(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetScripSymbols(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// GetScripFromSpreadSymbol takes no boolean flag, so RequestProduct.SL comes directly
        /// after the token here. Inserting a false like the neighbouring calls would shift every
        /// later argument.
        /// </summary>
        [OperationContract]
        public WebGenericResponse LoadScripFromSpreadSymbol(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetScripFromSpreadSymbol(strRequest, strOCToken, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Spread symbols are fetched with the same flagless shape as LoadScripFromSpreadSymbol:
        /// request, token, SL, transaction id.
        /// </summary>
        [OperationContract]
        public WebGenericResponse LoadSpreadSymbols(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetSpreadSymbols(strRequest, strOCToken, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// GetScripContractCode also takes no boolean flag. Its result goes through the
        /// one-argument ProcessResponseForSL.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetScripContractCode(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetScripContractCode(strRequest, strOCToken, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetScripSeries with the flagged shape and product SL.
        /// </summary>
        [OperationContract]
        public WebGenericResponse LoadScripSeries(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetScripSeries(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// The operation name and the fetcher name differ: LoadScripDetailsForEQ calls
        /// GetScripDetailsForEquities, passing the usual false flag and SL product.
        /// </summary>
        [OperationContract]
        public WebGenericResponse LoadScripDetailsForEQ(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetScripDetailsForEquities(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Maps to GetScripExpiryDateNOptionType, with the same argument order as the other flagged
        /// scrip lookups.
        /// </summary>
        [OperationContract]
        public WebGenericResponse LoadScripExpDateNOptionType(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetScripExpiryDateNOptionType(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetScripStrikePrice. Product is fixed at SL.
        /// </summary>
        [OperationContract]
        public WebGenericResponse LoadScripStrikePrice(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetScripStrikePrice(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Calls GetScripForFutures with the flagged argument shape. The reply is post-processed
        /// without the extra true argument.
        /// </summary>
        [OperationContract]
        public WebGenericResponse LoadScripDetailsForFutures(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetScripForFutures(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Calls GetScripforOptions with the flagged argument shape and product SL.
        /// </summary>
        [OperationContract]
        public WebGenericResponse LoadScripDetailsForOptions(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetScripforOptions(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Calls GetScripforSPOT with the flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse LoadScripDetailsForSPOT(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetScripforSPOT(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Makes exactly the same GetScripMaster call as LoadScrips, with identical arguments. Any
        /// difference between a full and an incremental load must therefore come from the content
        /// of strRequest, since nothing in this method tells the two apart.
        /// </summary>
        [OperationContract]
        public WebGenericResponse LoadIncrementalScrips(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetScripMaster(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Index scrips come from GetIndexScripMaster, a separate fetcher from GetScripMaster,
        /// using the same flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse LoadIndexScrips(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetIndexScripMaster(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetProfileList with the flagged shape and SL product.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetProfileList(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetProfileList(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetProfileScrips. The profile to read is carried inside strRequest, since no
        /// separate profile argument exists.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetProfileScrips(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetProfileScrips(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// The operation name and the fetcher name differ: SaveMarketWatchProfile calls
        /// SaveMWProfile, passing the usual false flag and SL product.
        /// </summary>
        [OperationContract]
        public WebGenericResponse SaveMarketWatchProfile(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.SaveMWProfile(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// The rename is delegated to RenameMWProfile, and the new name has to be carried inside
        /// strRequest.
        /// </summary>
        [OperationContract]
        public WebGenericResponse RenameMarketWatchProfile(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.RenameMWProfile(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Profile removal is delegated to RemoveMWProfile with the flagged argument shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse RemoveMarketWatchProfile(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.RemoveMWProfile(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// The new ordering is passed inside strRequest to SaveProfileSequence.
        /// </summary>
        [OperationContract]
        public WebGenericResponse SaveProfileSequence(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.SaveProfileSequence(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetTemplateList with the flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetTemplateList(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetTemplateList(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Column template details are read through GetColumnTemplateDetails with the flagged
        /// shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetColumnTemplateDetails(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetColumnTemplateDetails(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Saving goes through SaveColumnTemplateDetails. As with the other writes here, the data
        /// to store must be encoded in strRequest.
        /// </summary>
        [OperationContract]
        public WebGenericResponse SaveColumnTemplateDetails(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.SaveColumnTemplateDetails(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Deletion goes through DeleteColumnTemplateDetails with the flagged shape and SL product.
        /// </summary>
        [OperationContract]
        public WebGenericResponse DeleteColumnTemplateDetails(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.DeleteColumnTemplateDetails(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Takes no arguments, so no token, transaction id or product reaches GetTradeBookTest. It
        /// is the only trade book call that passes no session details.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetTradeBookTest()
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetTradeBookTest();
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Fetches the trade book with two product arguments. The first depends on configuration
        /// and the second is always SL. The reply uses the two-argument ProcessResponseForSL with
        /// true, as the other book, position and portfolio views here do.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetTradeBook(string strRequest, string strOCToken, string strOCTransactionId)
        {
            // With VERSION_IS_SP16B equal to "ON", the first product is BRIDGE. Any other value,
            // including "on" or null, gives SL, because the comparison is an exact, case-sensitive
            // string match.
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetTradeBook(strRequest, strOCToken, false, ConfigManager.VERSION_IS_SP16B == "ON" ? Constants.RequestProduct.BRIDGE : Constants.RequestProduct.SL, Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse, true);
        }
        /// <summary>
        /// Uses the same configuration-driven first product and fixed SL second product as
        /// GetTradeBook, so changing one switch changes both books together.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetOrderBook(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetOrderBook(strRequest, strOCToken, false, ConfigManager.VERSION_IS_SP16B == "ON" ? Constants.RequestProduct.BRIDGE : Constants.RequestProduct.SL, Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse, true);
        }

        /// <summary>
        /// Unlike the order and trade books, the stock view always passes SL as its only product.
        /// It still takes the two-argument ProcessResponseForSL path with true.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetStockView(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetStockView(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse, true);
        }

        /// <summary>
        /// Net position follows the trade book pattern: BRIDGE first when VERSION_IS_SP16B is
        /// exactly "ON", otherwise SL, and SL as the second product either way.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetNetPosition(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetNetPosition(strRequest, strOCToken, false, ConfigManager.VERSION_IS_SP16B == "ON" ? Constants.RequestProduct.BRIDGE : Constants.RequestProduct.SL, Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse, true);
        }

        /// <summary>
        /// Reference rates are fetched through GetRefRates, which takes no product argument. This
        /// is one of the few operations that passes no RequestProduct.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetReferenceRateData(string strRequest, string strOCToken, string strOCTransactionId)
        {
            // Every "@" in the request becomes "."; for example "a@b@c" turns into "a.b.c". A null
            // strRequest throws NullReferenceException here, before the fetcher runs.
            strRequest = strRequest.Replace("@", ".");
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetRefRates(strRequest, strOCToken, false, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetCombinedPortfolio and uses the two-argument ProcessResponseForSL with
        /// true.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetCombinedPortfolio(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetCombinedPortfolio(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse, true);
        }

        /// <summary>
        /// Holding portfolio uses the flagged shape and the two-argument ProcessResponseForSL with
        /// true.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetHoldingPortfolio(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetHoldingPortfolio(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse, true);
        }

        /// <summary>
        /// Today's portfolio is fetched and post-processed exactly like the holding portfolio,
        /// differing only in the fetcher called.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetTodaysPortfolio(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetTodaysPortfolio(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse, true);
        }

        /// <summary>
        /// Takes no session token. The request goes to WEBBL.CommDataFetcher rather than
        /// DataFetcher, with only the request, SL and the transaction id.
        /// </summary>
        [OperationContract]
        public WebGenericResponse ProcessCommRequest(string strRequest, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.CommDataFetcher.ProcessCommRequest(strRequest, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetAlertSign with the flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetAlertSign(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetAlertSign(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// A new alert is described entirely by strRequest and handed to AddAlert.
        /// </summary>
        [OperationContract]
        public WebGenericResponse AddAlert(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.AddAlert(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// UpdateAlert receives the changed alert inside strRequest, with the same argument order
        /// as AddAlert.
        /// </summary>
        [OperationContract]
        public WebGenericResponse UpdateAlert(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.UpdateAlert(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Alert data is read through GetAlertData with the flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetAlertData(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetAlertData(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// The scrip to filter alerts by must be inside strRequest, since
        /// GetAlertDataForSpecificScrip receives no other selector.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetAlertDataForSpecificScrip(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetAlertDataForSpecificScrip(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Deletes a single alert through DeleteAlert. DeleteAlerts below handles the multi-alert
        /// form.
        /// </summary>
        [OperationContract]
        public WebGenericResponse DeleteAlert(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.DeleteAlert(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// strParams is the last contract parameter but is passed third to DeleteAlerts, ahead of
        /// the false flag. A client must still send it in contract order.
        /// </summary>
        [OperationContract]
        public WebGenericResponse DeleteAlerts(string strRequest, string strOCToken, string strOCTransactionId, string strParams)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.DeleteAlerts(strRequest, strOCToken, strParams, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        [OperationContract]
        public WebGenericResponse GetAlertsLog(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetAlertsLog(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// The contract order is request, token, transaction id, conditions, tokens and stamp ids.
        /// StartEventScanner receives conditions, tokens and the queryStampIds dictionary before
        /// the false flag, and the transaction id last.
        /// </summary>
        [OperationContract]
        public WebGenericResponse StartEventScanner(string strRequest, string strOCToken, string strOCTransactionId, string strConditions, string strTokens, Dictionary<string, string> queryStampIds)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.StartEventScanner(strRequest, strOCToken, strConditions, strTokens, queryStampIds, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// StartFilterWatch takes the same reordered arguments as StartEventScanner. Both hand the
        /// queryStampIds dictionary to the fetcher unchanged.
        /// </summary>
        [OperationContract]
        public WebGenericResponse StartFilterWatch(string strRequest, string strOCToken, string strOCTransactionId, string strConditions, string strTokens, Dictionary<string, string> queryStampIds)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.StartFilterWatch(strRequest, strOCToken, strConditions, strTokens, queryStampIds, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetConditionsList with the flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetConditionsList(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetConditionsList(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// The condition to remove is identified only through strRequest when calling
        /// DeleteFilterWatchCondition.
        /// </summary>
        [OperationContract]
        public WebGenericResponse DeleteFilterWatchCondition(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.DeleteFilterWatchCondition(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetAllPropertiesDetails with the flagged shape and SL product.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetAllPropertiesDetails(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetAllPropertiesDetails(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// SaveCondition receives the condition definition inside strRequest.
        /// </summary>
        [OperationContract]
        public WebGenericResponse SaveCondition(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.SaveCondition(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetTargetPropertiesDetails with the flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetTargetPropertiesDetails(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetTargetPropertiesDetails(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Alert conditions are read through GetAlertConditions, with the same argument order as
        /// the other alert reads.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetAlertConditions(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetAlertConditions(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetBhavCopyData with the flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetBhavCopyData(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetBhavCopyData(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// GetIndexInfoDetails takes no boolean flag, unlike the more-and-global variant below.
        /// </summary>
        [OperationContract]
        public WebGenericResponse RetrieveIndexInfoDetails(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetIndexInfoDetails(strRequest, strOCToken, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Calls GetMoreAndGlobalIndexInfoDetails with the false flag included.
        /// </summary>
        [OperationContract]
        public WebGenericResponse RetrieveMoreAndGlobalIndexInfoDetails(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetMoreAndGlobalIndexInfoDetails(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Saving uses SaveMoreAndGlobalIndexInfoDetails with the flagged shape, and the data to
        /// store is carried in strRequest.
        /// </summary>
        [OperationContract]
        public WebGenericResponse SaveMoreAndGlobalIndexInfoDetails(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.SaveMoreAndGlobalIndexInfoDetails(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to DataFetcher.GetSecurityInfo with the flagged shape and SL product.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetSecuirtyInfo(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetSecurityInfo(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }
        /// <summary>
        /// Contract information comes from GetContractInfo with the flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetContractInfo(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetContractInfo(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Broker messages are read with the flagged shape. The reply takes the one-argument
        /// ProcessResponseForSL path, unlike the exchange and order messages below.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetBrokerMessages(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetBrokerMessages(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Exchange messages use the two-argument ProcessResponseForSL with true.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetExchangeMessages(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetExchangeMessages(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse, true);
        }

        /// <summary>
        /// Order messages, like exchange messages, are post-processed with the true argument.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetOrderMessages(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetOrderMessages(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse, true);
        }

        /// <summary>
        /// Order book history keeps the SL product fixed, with no BRIDGE switch, and uses the
        /// two-argument ProcessResponseForSL with true.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetOrderBookHistory(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetOrderBookHistory(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse, true);
        }

        /// <summary>
        /// No request string is taken. GetBrokerInfo receives the token, then strSITemplate, then
        /// SL, then the transaction id, which is not the order the contract declares.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetBrokerInfo(string strOCToken, string strOCTransactionId, string strSITemplate)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetBrokerInfo(strOCToken, strSITemplate, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetLimitsSet and uses the two-argument ProcessResponseForSL with true.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetLimitsSet(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetLimitsSet(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse, true);
        }

        /// <summary>
        /// Limit set details follow the same shape and post-processing as GetLimitsSet.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetLimitsSetDetails(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetLimitsSetDetails(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse, true);
        }

        /// <summary>
        /// Market movement is post-processed with the true argument.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetMarketMovement(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetMarketMovement(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse, true);
        }

        /// <summary>
        /// Takes no arguments and passes none to GetMostActiveSecurities, so no token or product is
        /// involved.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetMostActiveSecurities()
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetMostActiveSecurities();
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Like GetMostActiveSecurities, it calls its fetcher with no arguments.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetTopGainersLosers()
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetTopGainersLosers();
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// The template id occupies the request slot. GetIndexDetails gets no flag, just the
        /// template, token, SL and transaction id.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetIndexDetails(string strTemplateId, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetIndexDetails(strTemplateId, strOCToken, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetMyConnectionInfo with the flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetMyConnectionInfo(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetMyConnectionInfo(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Trade history uses the two-argument ProcessResponseForSL with true.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetTradeHistory(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetTradeHistory(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse, true);
        }

        /// <summary>
        /// Forwards to GetSellOfStocksList with the flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetSellOfStocksList(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetSellOfStocksList(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// The funds summary for one request goes through GetFundsSummary.
        /// GetFundsSummaryForAllPeriodicities further down covers the multi-periodicity case.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetFundsSummary(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetFundsSummary(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Only strMgrVer and the token reach GetDefaultPeriodicitySequence. No product or
        /// transaction id is passed.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetDefaultPeriodicitySequence(string strMgrVer, string strOCToken)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetDefaultPeriodicitySequence(strMgrVer, strOCToken);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetPeriodicites with the flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetPeriodicites(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetPeriodicites(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Margin report periodicities come from their own fetcher, GetPeriodicitesForMarginReport,
        /// with the same argument order.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetPeriodicitesForMarginReport(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetPeriodicitesForMarginReport(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// The funds view uses the two-argument ProcessResponseForSL with true, while the advance
        /// funds view below does not.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetFundsView(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetFundsView(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse, true);
        }

        /// <summary>
        /// Advance funds view is post-processed with the one-argument form.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetAdvanceFundsView(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetAdvanceFundsView(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetSpanMargin with the flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetSpanMargin(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetSpanMargin(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Calls GetLinksMenuDetails; the fetcher name is plural while the operation name is
        /// singular.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetLinksMenuDetail(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetLinksMenuDetails(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Takes a user code and strOCConnection instead of request, token and transaction id, and
        /// passes no product.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetIndicesData(string UserCode, string strOCConnection)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetIndicesData(UserCode, strOCConnection);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// IndiceData is handed to InsertIndicesData unchanged, after the user code and connection
        /// value.
        /// </summary>
        [OperationContract]
        public WebGenericResponse InsertIndicesData(string UserCode, string strOCConnection, string IndiceData)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.InsertIndicesData(UserCode, strOCConnection,IndiceData);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// CheckSession receives the token, the template, false, SL, then the transaction id, which
        /// is reordered from the contract's parameters.
        /// </summary>
        [OperationContract]
        public WebGenericResponse CheckSession(string strOCToken, string strOCTransactionId, string strSITemplate)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.CheckSession(strOCToken, strSITemplate, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }
        /// <summary>
        /// Chart data arrives as a WEBBL.ChartDataParameters object instead of a request string.
        /// The object is forwarded unchanged, followed by the token, template, false, SL and the
        /// transaction id.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetChartData(WEBBL.ChartDataParameters chartDataParameters, string strOCToken, string strOCTransactionId, string strSITemplate)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetChartData(chartDataParameters, strOCToken, strSITemplate, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }
        /// <summary>
        /// Returns the items of the syndication feed at uri, or null when the URL is refused or
        /// anything fails while fetching or parsing it. The host is resolved and checked once, and
        /// the request is then sent to that checked address, so a later DNS answer cannot send the
        /// download somewhere else.
        /// </summary>
        [OperationContract]
        public IEnumerable<RSSItem> GetFeed(String uri)
        {
            try
            {
                Uri feedUri;
                IPAddress feedAddress;
                // IsPublicWebUri both vets the URL and hands back the parsed Uri and the first
                // resolved address. A refused URL returns null before any request is sent.
                if (!IsPublicWebUri(uri, out feedUri, out feedAddress))
                {
                    return null;
                }
                //ask the address that was checked, for the feed's host, and follow no redirect elsewhere
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new UriBuilder(feedUri) { Host = feedAddress.ToString() }.Uri);
                // The request URI now names an IP address, so the Host header would otherwise
                // carry that address. Restoring the original authority, which includes the host
                // and any non-default port, lets the server answer for the intended site.
                request.Host = feedUri.Authority;
                // IsPublicWebUri checked only this host's addresses, and a Location header could
                // name any other host, which is why redirects stay off.
                request.AllowAutoRedirect = false;
                // The feed is declared outside the using blocks so the response and reader are
                // disposed as soon as loading finishes, before the items are mapped.
                SyndicationFeed feed;
                //create the readeer object
                using (WebResponse response = request.GetResponse())
                using (XmlReader reader = XmlReader.Create(response.GetResponseStream()))
                {
                    //read rss feed
                    feed = SyndicationFeed.Load(reader);
                }
                //put feed items to a generic collection
                IEnumerable<RSSItem> query = from p in feed.Items
                                             select new RSSItem
                                             {
                                                 // Each field guards against parts a feed item may
                                                 // omit: a missing title, summary, first link, first
                                                 // author or first category yields null instead of an
                                                 // exception. Only the first author and category are
                                                 // kept, and summary text is trimmed.
                                                 Title = p.Title != null ? p.Title.Text : null,
                                                 Summary = p.Summary != null ? p.Summary.Text.Trim() : null,
                                                 Permalink = p.Links.FirstOrDefault() != null ? p.Links.FirstOrDefault().GetAbsoluteUri() : null,
                                                 PublishDate = p.PublishDate,
                                                 Author = p.Authors.Count > 0 ? p.Authors[0].Name : null,
                                                 AuthorEmail = p.Authors.Count > 0 ? p.Authors[0].Email : null,
                                                 CategoryName = p.Categories.Count > 0 ? p.Categories[0].Name.ToString() : null,
                                                 Id = p.Id,
                                                 LastUpdatedTime = p.LastUpdatedTime,
                                                 SourceImageLink = p.SourceFeed != null ? p.SourceFeed.ImageUrl : null
                                             };
                // The query is returned unevaluated. The select runs when the caller, normally the
                // WCF serializer, enumerates it after this method has returned, so an exception
                // raised inside the projection is not seen by the catch below.
                return query;
            }
            catch (Exception)
            {
                // DNS failures, connection or HTTP errors, and content that SyndicationFeed cannot
                // load all end here. The exception is discarded, and the caller gets null just as
                // for a refused URL.
                return null;
            }
        }

        /// <summary>
        /// Authentication goes through GetAuthenticationResponse with only the request string, so
        /// no token, product or transaction id is involved.
        /// </summary>
        [OperationContract]
        public WebGenericResponse ValidateUser(string strRequest)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetAuthenticationResponse(strRequest);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// The user id alone is passed to GetLoginGroupId.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetGroupId(string strUserId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetLoginGroupId(strUserId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// The operation name and the fetcher name differ: GetFundsReport calls GetFundsReportData,
        /// passing the usual false flag and SL product.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetFundsReport(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetFundsReportData(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Calls GetFundAllocationReportData with the flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetFundAllocationReport(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetFundAllocationReportData(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Calls GetCollateralBenefitData with the flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetCollateralBenefitReport(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetCollateralBenefitData(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetCollateralBlockLogic with the flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetCollateralBlockLogic(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetCollateralBlockLogic(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }
        /// <summary>
        /// The quantity change is carried in strRequest to ModifyCollateralQty.
        /// </summary>
        [OperationContract]
        public WebGenericResponse ModifyCollateralQty(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.ModifyCollateralQty(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// The operation name and the fetcher name differ: GetCreditForSaleReport calls
        /// GetCreditForSaleData, passing the usual false flag and SL product.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetCreditForSaleReport(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetCreditForSaleData(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetMarginReportData with the flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetMarginReportData(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetMarginReportData(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Combined depth uses the flagged shape and the one-argument post-processing.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetCombinedDepth(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetCombinedDepth(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Unlike GetNetPosition, the consolidated view always passes SL with no BRIDGE switch, and
        /// uses the one-argument ProcessResponseForSL.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetConsolidatedNetPosition(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetConsolidatedNetPosition(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// No token is taken. The request goes to CommDataFetcher.SubmitMarginPlus with SL and the
        /// transaction id, despite the operation's Fetch name.
        /// </summary>
        [OperationContract]
        public WebGenericResponse FetchMarginPlusParams(string strRequest, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.CommDataFetcher.SubmitMarginPlus(strRequest, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetAccepetdNoticeStatus with the flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetAccepetdNoticeStatus(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetAccepetdNoticeStatus(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Notice status changes travel in strRequest to SaveNoticeStatusDetails.
        /// </summary>
        [OperationContract]
        public WebGenericResponse SaveNoticeStatusDetails(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.SaveNoticeStatusDetails(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Bulk order lookup passes only the request string, with no session or product.
        /// </summary>
        [OperationContract]
        public WebGenericResponse SymbolLookupForBulkOrder(string strRequest)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.SymbolLookupForBulkOrder(strRequest);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetMasterCurrencyList with the flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetMasterCurrencyList(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetMasterCurrencyList(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Only the request string reaches GetDPRLifeTimeHighLow.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetDPRLifeTimeHighLow(string strRequest)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetDPRLifeTimeHighLow(strRequest);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// SOR logs are fetched without a token, using just the request, SL and the transaction id.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetSORLogs(string strRequest, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetSORLogs(strRequest, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// GetPivotPointData takes no boolean flag, while GetPPDataForSpecifiedScrip below does.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetPivotPointData(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetPivotPointData(strRequest, strOCToken, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Calls GetPPDataForSpecifiedScrip with the false flag included; the scrip is named in
        /// strRequest.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetPPDataForSpecifiedScrip(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetPPDataForSpecifiedScrip(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetDerivativeChain with the flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetDerivativeChain(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetDerivativeChain(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Passes the false flag but no token: the arguments are the request, false, SL and the
        /// transaction id.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetOptionsChainScrips(string strRequest, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetOptionsChainScrips(strRequest, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Only the request string reaches GetOptionsScrip.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetOptionsScrip(string strRequest)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetOptionsScrip(strRequest);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Market watch preferences are saved without a token, passing the request, SL and the
        /// transaction id.
        /// </summary>
        [OperationContract]
        public WebGenericResponse SaveUserMWPreferences(string strRequest, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.SaveUserMWPreferences(strRequest, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Restores through RestoreUserMWPreferences with the same tokenless shape as the save
        /// call.
        /// </summary>
        [OperationContract]
        public WebGenericResponse RestoreUserMWPreferences(string strRequest, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.RestoreUserMWPreferences(strRequest, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Order preferences, unlike market watch preferences, include the token and the false
        /// flag.
        /// </summary>
        [OperationContract]
        public WebGenericResponse SaveUserOrderPreferences(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.SaveUserOrderPreferences(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// RestoreUserOrderPreferences mirrors the save call's argument order.
        /// </summary>
        [OperationContract]
        public WebGenericResponse RestoreUserOrderPreferences(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.RestoreUserOrderPreferences(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to SaveUserPivotPointPreferences with the flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse SaveUserPivotPointPreferences(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.SaveUserPivotPointPreferences(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// RestoreUserPivotPointPreferences mirrors the save call's argument order.
        /// </summary>
        [OperationContract]
        public WebGenericResponse RestoreUserPivotPointPreferences(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.RestoreUserPivotPointPreferences(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Options chain preferences are saved with the flagged shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse SaveUserOptionsChainPreferences(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.SaveUserOptionsChainPreferences(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// RestoreUserOptionsChainPreferences mirrors the save call's argument order.
        /// </summary>
        [OperationContract]
        public WebGenericResponse RestoreUserOptionsChainPreferences(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.RestoreUserOptionsChainPreferences(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// No token is passed. The fetcher gets the request, SL and the transaction id.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetFundsSummaryForAllPeriodicities(string strRequest, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetFundsSummaryForAllPeriodicities(strRequest, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }
        /// <summary>
        /// Forwards to GetCRPMarginsForScrip with the tokenless shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetCRPMarginsForScrip(string strRequest, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetCRPMarginsForScrip(strRequest, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Calls GetSPOSStatusForMCXSXEQ with the tokenless shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetSPOSStatusForMCXSXEQ(string strRequest, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetSPOSStatusForMCXSXEQ(strRequest, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// The multi-leg book passes no flag, and it uses the two-argument ProcessResponseForSL
        /// with true.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetMultiLegOrderBook(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetMultiLegOrderBook(strRequest, strOCToken, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse, true);
        }

        /// <summary>
        /// The operation name and the fetcher name differ: GetCurrentServerDateTime calls
        /// GetCurrentManagerDateTime, with no flag.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetCurrentServerDateTime(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetCurrentManagerDateTime(strRequest, strOCToken, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// remarks fills the slot other operations use for the token. It is followed by false, SL
        /// and the transaction id.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetQueryStampIds(string strRequest, string remarks, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetQueryStampIds(strRequest, remarks, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// The operation name and the fetcher name differ: GetExchangeMaster calls
        /// GetExchangeMasterReportData, with no flag.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetExchangeMaster(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetExchangeMasterReportData(strRequest, strOCToken, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Forwards to GetPurchasePowerForUser with the tokenless shape.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetPurchasePowerForUser(string strRequest, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetPurchasePowerForUser(strRequest, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }
        /// <summary>
        /// Calls GetUserHoldingsByToken with the request, SL and the transaction id only; no
        /// separate token argument is passed.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetUserHoldingsByToken(string strRequest, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetUserHoldingsByToken(strRequest, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// The template id fills the request slot, as in GetIndexDetails, with no flag.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetTradeTickerDetails(string strTemplateId, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetTradeTickerDetails(strTemplateId, strOCToken, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }
        /// <summary>
        /// Forwards to GetScripDecimalLocator with the request, token, SL and transaction id, and
        /// no flag.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetScripDecimalLocator(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetScripDecimalLocator(strRequest, strOCToken, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        //for OE
        [OperationContract]
        public WebGenericResponse GetPurchasePowerForOE(string strRequest, string strOCTransactionId)
        {
            // Uses a separate fetcher from GetPurchasePowerForUser. The tokenless argument shape
            // is the same.
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetPurchasePowerForOE(strRequest, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Calls GetIndexTickInforForSL with no flag.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetIndexTickInforForSL(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetIndexTickInforForSL(strRequest, strOCToken, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }
        /// <summary>
        /// Predefined index profiles are listed without a flag.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetPredefinedIndexProfiles(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetPredefinedIndexProfiles(strRequest, strOCToken, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }
        /// <summary>
        /// Details for one predefined profile come through GetPredefinedIndexProfileDetails, with
        /// the same arguments as the list call.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetPredefinedIndexProfileDetails(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetPredefinedIndexProfileDetails(strRequest, strOCToken, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse);
        }

        /// <summary>
        /// Recommendations use the flagged shape and the two-argument ProcessResponseForSL with
        /// true.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetRecommendations(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetRecommendations(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse, true);
        }
                
        /// <summary>
        /// Scrip details are post-processed with the true argument, unlike the other scrip lookups
        /// in this class.
        /// </summary>
        [OperationContract]
        public WebGenericResponse GetScripDetails(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetScripDetails(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForSL(oWebGenericResponse, true);
        }

        /// <summary>
        /// This is the only operation that returns its reply through ProcessResponseForHTML5
        /// instead of ProcessResponseForSL.
        /// </summary>
        [OperationContract]
        public WebGenericResponse LoadOTSCutOffParams(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse oWebGenericResponse = WEBBL.DataFetcher.GetOTSCutOffParams(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SL, strOCTransactionId);
            return WEBBL.CommonMethods.ProcessResponseForHTML5(oWebGenericResponse);
        }

        /// <summary>
        /// Returns true only when uri parses as an absolute http or https URL, its host resolves to
        /// at least one address, and none of those addresses is loopback, unspecified, link-local,
        /// site-local or in an IPv4 private or reserved block. It returns the parsed Uri and the
        /// first resolved address through the out parameters. Exceptions from the DNS lookup are
        /// not caught here; they reach GetFeed's catch.
        /// </summary>
        private static bool IsPublicWebUri(string uri, out Uri feedUri, out IPAddress feedAddress)
        {
            // feedAddress must be assigned on every path because it is an out parameter. It stays
            // null when the URI fails to parse.
            feedAddress = null;
            // TryCreate with UriKind.Absolute refuses relative strings. The scheme test then
            // refuses file, ftp and every other non-web scheme before any DNS lookup is made.
            if (!Uri.TryCreate(uri, UriKind.Absolute, out feedUri) ||
                (feedUri.Scheme != Uri.UriSchemeHttp && feedUri.Scheme != Uri.UriSchemeHttps))
            {
                return false;
            }
            // DnsSafeHost strips the brackets from an IPv6 literal, so both names and address
            // literals can be resolved.
            IPAddress[] addresses = Dns.GetHostAddresses(feedUri.DnsSafeHost);
            if (addresses.Length == 0)
            {
                return false;
            }
            // The first address is the one GetFeed will connect to. The loop below checks every
            // address, so the host is refused if any of them, not just the first, lands in a
            // blocked range.
            feedAddress = addresses[0];
            foreach (IPAddress entry in addresses)
            {
                IPAddress address = entry.IsIPv4MappedToIPv6 ? entry.MapToIPv4() : entry;
                if (IPAddress.IsLoopback(address) || address.IsIPv6LinkLocal || address.IsIPv6SiteLocal ||
                    address.Equals(IPAddress.Any) || address.Equals(IPAddress.IPv6Any))
                {
                    return false;
                }
                if (address.AddressFamily == AddressFamily.InterNetwork)
                {
                    // GetAddressBytes returns the four octets in network order, so b[0] is the
                    // first number of the dotted form.
                    byte[] b = address.GetAddressBytes();
                    if (b[0] == 0 || b[0] == 10 || b[0] == 127 ||
                        (b[0] == 169 && b[1] == 254) ||
                        (b[0] == 172 && b[1] >= 16 && b[1] <= 31) ||
                        (b[0] == 192 && b[1] == 168))
                    {
                        return false;
                    }
                }
                else if (address.AddressFamily == AddressFamily.InterNetworkV6 && (address.GetAddressBytes()[0] & 0xFE) == 0xFC)
                {
                    // Masking the first byte with 0xFE tests for the fc00::/7 unique local range.
                    // 0xFD & 0xFE equals 0xFC and is refused, while 0xFE & 0xFE equals 0xFE and is
                    // left to the link-local check above.
                    return false;
                }
            }
            // This is reached only when at least one address was returned and every one of them
            // passed all the checks.
            return true;
        }
        #endregion
    }

}
