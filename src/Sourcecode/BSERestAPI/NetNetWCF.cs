/*
 * Serves a service contract to SL and WinRT clients: application and message masters, menus, login
 * and logoff, ticker data, password and notice settings, preferences, mail, an RSS reader and a
 * two-step authentication flow. Most operations pass the request string to DataFetcher, often with
 * the SingleLevel product constant and the client's transaction id. Every operation that returns a
 * WebGenericResponse hands it to CommonMethods.ProcessResponseForSL with false before returning
 * it. The SecondLevelAuth-backed operations instead parse a pipe-delimited key=value request
 * themselves, look fields up by the integer values of RequestFields, create a fresh
 * SecondLevelAuth.Service per call and turn exceptions into a failure response. The class declares
 * no fields, so operations share no state here and the class enforces no call order.
 */
using System;
using System.Collections;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Xml;
using System.Web;
using System.Collections.Generic;
using System.Data;
using LORVETRO.GenericBL;
using WEBBL;
using LORVETRO.Constant;
using iNetNetAUTH;
using System.ServiceModel.Syndication;
using System.ServiceModel.Channels;
using System.Configuration;
using System.Web.Services;
using LORVETRO.TradingBL;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.SqlClient;
using CommonMethods = WEBBL.CommonMethods;
using GenericMethods = LORVETRO.GenericBL.GenericMethods;

namespace NetNetSL.Web
{
    /// <summary>
    /// ConcurrencyMode.Multiple lets WCF run several calls on one instance at once; this works
    /// because every operation uses only locals and static helpers. Under
    /// AspNetCompatibilityRequirements Allowed, HttpContext.Current is set only when the host turns
    /// compatibility mode on.
    /// </summary>
    [ServiceContract(Namespace = "")]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class NetNetWCF
    {

        #region App Configuration Cache Manager

        /// <summary>
        /// To Load Application Configuartion in SL
        /// </summary>
        /// <returns>Returns Dictionary<String,string> in WebGenericResponse class</returns>
        [OperationContract]
        // Loads Application Master from CachManager
        public WebGenericResponse LoadApplicationConfiguration()
        {
            // The path below needs HttpContext.Current, which exists only when the host runs in
            // ASP.NET compatibility mode; otherwise the next line throws NullReferenceException,
            // which is not caught here and reaches the client as a WCF fault. The path is the
            // site's physical root joined with the fixed file name, and CacheManager fills
            // ResponseDictionary from it.
            WebGenericResponse objGenResponse = new WebGenericResponse();
            string webrootpath = System.Web.HttpContext.Current.Request.PhysicalApplicationPath + @"\SingleConStrings.DAT";
            objGenResponse.ResponseDictionary = CacheManager.GetApplicationConfigurationForSL(webrootpath);
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }
        [OperationContract]
        public WebGenericResponse LoadMessageMaster()
        {
            // Unlike the configuration call above, the result lands in ResponseDictList rather
            // than ResponseDictionary, so the client must read that property.
            WebGenericResponse objGenResponse = new WebGenericResponse();
            objGenResponse.ResponseDictList = CacheManager.GetMsgMasterForSL();
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }
        #endregion

        #region Default.aspx

        /// <summary>
        /// To Load Menus for SL
        /// </summary>
        /// <param name="strRequest">string strclientid</param>
        /// <returns>Returns Dictionary<string, gettree> in WebGenericResponse class</returns>
        [OperationContract]
        public WebGenericResponse LoadSLMenus(string strRequest = "", string strOCTransactionId = "")
        {
            // This is the shape most operations below share: forward the request, the SingleLevel
            // product constant and the transaction id to DataFetcher, then return the processed
            // response unchanged.
            WebGenericResponse objGenResponse = DataFetcher.GetSLMenus(strRequest, LORVETRO.Constant.Constants.RequestProduct.SingleLevel, strOCTransactionId);
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }
        [OperationContract]
        public WebGenericResponse LoadWinRTMenus()
        {
            // Takes no request at all; the WinRT menu set comes entirely from DataFetcher.
            WebGenericResponse objGenResponse = DataFetcher.GetWinRTMenus();
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }
        #endregion


        #region Login
        /// <summary>
        /// To Authenticate User in SL 
        /// </summary>
        /// <param name="strRequest">string strRequest</param>
        /// <returns>Returns string in WebGenericResponse class</returns>
        [OperationContract]
        public WebGenericResponse Login(string strRequest)
        {
            // Login and LoginWinRT differ only in the boolean passed to GetLoginResponse: true
            // here, false for the WinRT variant.
            WebGenericResponse objGenResponse = DataFetcher.GetLoginResponse(strRequest, true);
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }

        [OperationContract]
        public WebGenericResponse LoginWinRT(string strRequest)
        {
            // Same fetch as Login with the flag set to false.
            WebGenericResponse objGenResponse = DataFetcher.GetLoginResponse(strRequest, false);
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }

        /// <summary>
        /// LogOff for SL 
        /// </summary>
        /// <param name="strRequest">string strRequest</param>
        /// <returns>Returns WebGenericResponse class</returns>
        [OperationContract]
        public WebGenericResponse LogOff(string strRequest, string strOCTransactionId)
        {
            // Logoff forwards the request without a token argument, in the same argument order as
            // LoadSLMenus.
            WebGenericResponse objGenResponse = DataFetcher.GetLogOutResponse(strRequest, LORVETRO.Constant.Constants.RequestProduct.SingleLevel, strOCTransactionId);
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }
        #endregion

        #region Stock_Ticker

        /// <summary>
        /// To Retrive Membership Details for Stock Ticker
        /// </summary>
        /// <returns>Returns Dictionary<String,string> in WebGenericResponse class</returns>
        [OperationContract]
        public WebGenericResponse RetriveMembershipDet()
        {
            // Membership and market-timing lookups take no client input and go straight to
            // DataFetcher.
            WebGenericResponse objGenResponse = DataFetcher.GetMemberShipDetails();
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }

        /// <summary>
        /// To Retrive Market Timings for Stock Ticker
        /// </summary>
        /// <returns>Returns Dictionary<String,string> in WebGenericResponse class</returns>
        [OperationContract]
        public WebGenericResponse RetriveMktTimings()
        {
            WebGenericResponse objGenResponse = DataFetcher.GetMktTimings();
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }

        /// <summary>
        /// To Get Server DateTime for Stock Ticker
        /// </summary>
        /// <param name="strRequest">string strRequest</param>
        /// <param name="strOCToken">string strOCToken</param>
        /// <returns>Returns Dictionary<String,string> in WebGenericResponse class</returns>
        [OperationContract]
        public WebGenericResponse GetServerDateTime(string strRequest, string strOCToken, string strOCTransactionId)
        {
            // Token-bearing operations forward strOCToken, a fixed false, the SingleLevel constant
            // and the transaction id in that order. The same shape recurs in
            // AuthenticateUserPassword, the password, notice, preference, subject and mail
            // operations.
            WebGenericResponse objGenResponse = DataFetcher.GetServerDateTime(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SingleLevel, strOCTransactionId);
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }

        #endregion

        #region OnlineTrading.aspx

        /// <summary>
        /// To Authenticate User Information for SL Online Trading
        /// </summary>
        /// <param name="strRequest">string strRequest</param>
        /// <param name="strOCToken">string strOCToken</param>
        /// <returns>Returns Dictionary<String,string> in WebGenericResponse class</returns>
        [OperationContract]
        public WebGenericResponse AuthenticateUserPassword(string strRequest, string strOCToken, string strOCTransactionId)
        {
            // Same token-bearing argument order as GetServerDateTime.
            WebGenericResponse objGenResponse = DataFetcher.AuthenticateUserPassword(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SingleLevel, strOCTransactionId);
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }

        /// <summary>
        /// To Write Info Log
        /// </summary>
        [OperationContract]
        public void WriteInfoLog(string strRequest)
        {
            {
                // The request text goes unchanged to ErrorLogInfo. The operation is not one-way,
                // so an exception there reaches the client as a WCF fault, not as a failure
                // response.
                ErrorLogInfo.WriteInfoLog(strRequest);
            }
        }

        /// <summary>
        /// To Write Exception Log
        /// </summary>
        [OperationContract]
        public void WriteExceptionLog(string strRequest)
        {
            {
                // Same behaviour as WriteInfoLog, with the text sent to the exception log.
                ErrorLogInfo.WriteExceptionLog(strRequest);
            }
        }

        #endregion

        #region PasswordHandler
        [OperationContract]
        public WebGenericResponse GetSecretQuestions()
        {
            // Secret questions need no client input; the list comes wholly from DataFetcher.
            WebGenericResponse objGenResponse = DataFetcher.GetSecretQuestions();
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }

        [OperationContract]
        public WebGenericResponse SendForgotpwdRequest(string strRequest)
        {
            // The forgot-password request takes no token or transaction id, because the user is
            // not signed in at that point.
            WebGenericResponse objGenResponse = DataFetcher.SubmitForgotPwdRequest(strRequest);
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }

        [OperationContract]
        public WebGenericResponse SavePasswordSettings(string strRequest, string strOCToken, string strOCTransactionId)
        {
            // Save and check of password settings both use the token-bearing argument order.
            WebGenericResponse objGenResponse = DataFetcher.SavePasswordSettings(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SingleLevel, strOCTransactionId);
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }

        [OperationContract]
        public WebGenericResponse CheckPasswordSettings(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse objGenResponse = DataFetcher.CheckPasswordSettings(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SingleLevel, strOCTransactionId);
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }
        #endregion

        #region  Frame_Links
        /// <summary>
        /// To Get Links Detail for SL Frames
        /// </summary>
        /// <returns>Returns Dictionaryin WebGenericResponse class</returns>
        [OperationContract]
        public WebGenericResponse GetLinksDetail()
        {
            // Frame link details take no client input.
            WebGenericResponse objGenResponse = DataFetcher.GetLinksDetail();
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }
        #endregion

        #region Check Session
        [OperationContract]
        public WebGenericResponse CheckSession(string strOCToken, string strOCTransactionId, string strSITemplate)
        {
            // The argument order differs from the other token-bearing calls: strSITemplate comes
            // right after the token and before the false flag, and the transaction id comes last.
            // Swapping the parameters would shift every value.
            WebGenericResponse objGenResponse = DataFetcher.CheckSession(strOCToken, strSITemplate, false, LORVETRO.Constant.Constants.RequestProduct.SingleLevel, strOCTransactionId);
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }
        #endregion

        #region GetRssFeed
        [OperationContract]
        public IEnumerable<RSSItem> GetFeed(String uri)
        {
            // Both a rejected URI and any failure while loading the feed return null, so the
            // caller cannot tell them apart from the result.
            try
            {
                Uri feedUri;
                if (!Uri.TryCreate(uri, UriKind.Absolute, out feedUri) ||
                    (feedUri.Scheme != Uri.UriSchemeHttp && feedUri.Scheme != Uri.UriSchemeHttps))
                {
                    return null;
                }
                SyndicationFeed feed;
                // XmlReader.Create with a URI string fetches the document itself.
                // SyndicationFeed.Load reads the whole feed into memory, so the projection below
                // does not need the reader, which is disposed here.
                using (XmlReader reader = XmlReader.Create(feedUri.AbsoluteUri))
                {
                    feed = SyndicationFeed.Load(reader);
                }

                // Select is deferred. The projection runs when the returned sequence is
                // enumerated, during WCF serialization after this method has returned, so
                // exceptions raised inside it are not caught by the catch below. Each field falls
                // back to null when its part is missing, and only the first link, author and
                // category are kept; for example, an item with two authors yields the first
                // author's name and email.
                IEnumerable<RSSItem> items = feed.Items.Select(p => new RSSItem
                {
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
                });
                return items;
            }
            catch (Exception ex)
            {
                // The failure is logged under this file and method name, and the client receives
                // null.
                LORVETRO.GenericBL.ErrorLog.WriteLog("NetNetWCF.cs", "GetFeed", true, ex);
                return null;
            }
        }
        #endregion
        #region 2 - Step
        /// <summary>
        /// Validate User
        /// </summary>
        /// <param name="strRequest">client code</param>
        [OperationContract]
        public WebGenericResponse ValidateUser(string strRequest)
        {
            // ValidateUser and GetGroupId are plain pass-throughs with no try block, so any
            // exception from DataFetcher reaches the client as a WCF fault.
            WebGenericResponse _objResponse = DataFetcher.GetAuthenticationResponse(strRequest);
            return CommonMethods.ProcessResponseForSL(_objResponse, false);
        }

        [OperationContract]
        public WebGenericResponse GetGroupId(string strUserId)
        {
            WebGenericResponse _objResponse = DataFetcher.GetLoginGroupId(strUserId);
            return CommonMethods.ProcessResponseForSL(_objResponse, false);
        }

        [OperationContract]
        public WebGenericResponse SetAuthenticationStatus(string strRequest)
        {
            WebGenericResponse _objResponse = new WebGenericResponse();
            // The service object is created per call and outside the try, so a failure in its
            // constructor is not turned into a failure response.
            SecondLevelAuth.Service objTokenService = new SecondLevelAuth.Service();
            try
            {
                string strResult = string.Empty;
                string strAppId = string.Empty;
                // The request is pipe-separated key=value pairs, so "a=1|b=2" becomes {a:1, b:2}.
                // A segment without '=' throws IndexOutOfRangeException, a repeated key throws
                // ArgumentException, "k=v=w" keeps only "v", and a null request throws
                // NullReferenceException. All of these land in the catch.
                string[] arrKeyValue = strRequest.Split('|');
                Dictionary<string, string> dicRequest = arrKeyValue.Select(x => x.Split('=')).ToDictionary(y => y[0], y => y[1]);
                // Split always returns at least one segment, so a dictionary that was built has at
                // least one entry and this test passes whenever parsing succeeded.
                if (dicRequest.Count > 0)
                {
                    // Lookup keys are the enum values converted to integer text, so the client
                    // must send the numeric value of each RequestFields member as the key.
                    string strClientCode = GenericMethods.FindDictionaryVal(dicRequest, Convert.ToInt32(iMobileCommunication.RequestFields.C_USERNAME).ToString());
                    string strAccessToken = GenericMethods.FindDictionaryVal(dicRequest, Convert.ToInt32(iMobileCommunication.RequestFields.C_ACCESSTOKEN).ToString());
                    // The click source must be integer text; for example "abc" throws
                    // FormatException and the call ends in the catch.
                    int intClickSource = Convert.ToInt32(GenericMethods.FindDictionaryVal(dicRequest, Convert.ToInt32(iMobileCommunication.RequestFields.C_CLICKSOURCE).ToString()));
                    // Two backend results are returned: the token and authentication status string
                    // goes to ResponseString, and the 2FA vendor id goes to ResponseObject.
                    strResult = objTokenService.CheckTokenAndAuthStatus(strClientCode, strAccessToken, intClickSource);
                    strAppId = LORVETRO.TradingBL.User.Get2FAVendorId(strClientCode, strAccessToken);
                }
                _objResponse.ResponseObject = strAppId;
                _objResponse.ResponseString = strResult;
                _objResponse.ResponseStatus = true;
            }
            catch (Exception ex)
            {
                // Any parse, conversion or backend failure ends here, and the caller sees status
                // false with an empty ResponseString.
                _objResponse.ResponseStatus = false;
                _objResponse.ResponseString = string.Empty;
            }
            return CommonMethods.ProcessResponseForSL(_objResponse, false);
        }

        /// <summary>
        /// Start Authenticatio process
        /// </summary>
        /// <param name="strRequest">Client Details</param>
        /// <returns>Status</returns>
        [OperationContract]
        public WebGenericResponse AuthenticateUser(string strRequest)
        {
            WebGenericResponse _objResponse = new WebGenericResponse();
            SecondLevelAuth.Service objTokenService = new SecondLevelAuth.Service();
            try
            {
                string[] arrKeyValue = strRequest.Split('|');
                // Parsing follows the same rules as in SetAuthenticationStatus, so a malformed
                // segment or a repeated key fails the whole call.
                Dictionary<string, string> dicRequest = arrKeyValue.Select(x => x.Split('=')).ToDictionary(y => y[0], y => y[1]);

                string strClientCode = GenericMethods.FindDictionaryVal(dicRequest, Convert.ToInt32(iMobileCommunication.RequestFields.C_USERNAME).ToString());
                string strAccessToken = GenericMethods.FindDictionaryVal(dicRequest, Convert.ToInt32(iMobileCommunication.RequestFields.C_ACCESSTOKEN).ToString());
                string strGroupId = GenericMethods.FindDictionaryVal(dicRequest, Convert.ToInt32(iMobileCommunication.RequestFields.C_GROUPID).ToString());
                // Convert.ToBoolean accepts only "True" or "False" in any case, with surrounding
                // whitespace ignored. Text such as "1" or "yes" throws FormatException and sends
                // the call to the catch; the same rule applies to the rich-product field read on
                // the next line.
                bool blnIsPasswordFlow = Convert.ToBoolean(GenericMethods.FindDictionaryVal(dicRequest, Convert.ToInt32(iMobileCommunication.RequestFields.C_ISPASSWORDFLOW).ToString()));
                Convert.ToBoolean(GenericMethods.FindDictionaryVal(dicRequest, Convert.ToInt32(iMobileCommunication.RequestFields.C_ISRICHPRODUCT).ToString()));

                // When SSO does not apply, these defaults are forwarded as they are: empty app id,
                // empty instance id and the SSO flag false.
                string strOdinAPPId = string.Empty;
                string strInstanceId = string.Empty;
                Boolean _blnSSOEnabled = false;
                // The SSO values are filled only when both the configuration switch and the user's
                // own SSOUser.SSOEnabled are true.
                if (GenericConfigManager.IS_SSO_ENABLED)
                {
                    SSOUser _objSSOUser = new SSOUser(strClientCode, strAccessToken);
                    _blnSSOEnabled = _objSSOUser.SSOEnabled;
                    if (_blnSSOEnabled == true)
                    {
                        strOdinAPPId = _objSSOUser.APPId;
                        UserInfo _objUserInfo = null;
                        strOdinAPPId = _objSSOUser.APPId;

                        // A UserInfo is built only for users with IsLoginThroughOdin set.
                        // Otherwise null is passed to GetInstanceId.
                        if (_objSSOUser.IsLoginThroughOdin == true)
                        {
                            _objUserInfo = new UserInfo(strClientCode, strAccessToken, GenericConfigManager.SINGLEINTERFACE_ACTIVE_STATUS);
                        }

                        strInstanceId = _objSSOUser.GetInstanceId(strClientCode, strAccessToken, _objUserInfo);
                    }
                }

                // All seven values are passed by position, so their order must match
                // AuthenticateWithSSOParams exactly.
                _objResponse.ResponseString = objTokenService.AuthenticateWithSSOParams(strClientCode, strAccessToken, strGroupId, blnIsPasswordFlow, _blnSSOEnabled, strOdinAPPId, strInstanceId);
            }
            catch (Exception ex)
            {
                // Same failure shape as the other authentication operations: status false and an
                // empty ResponseString.
                _objResponse.ResponseStatus = false;
                _objResponse.ResponseString = string.Empty;
            }
            return CommonMethods.ProcessResponseForSL(_objResponse, false);
        }

        /// <summary>
        /// Sync Tokens with Cipher details
        /// </summary>
        /// <param name="strRequest">Client Details</param>
        /// <returns>Status</returns>
        [OperationContract]
        public WebGenericResponse SynchronizeToken(string strRequest)
        {
            WebGenericResponse _objResponse = new WebGenericResponse();
            SecondLevelAuth.Service objTokenService = new SecondLevelAuth.Service();
            try
            {
                string[] arrKeyValue = strRequest.Split('|');
                // Parsing follows the same pipe and key=value rules as SetAuthenticationStatus.
                Dictionary<string, string> dicRequest = arrKeyValue.Select(x => x.Split('=')).ToDictionary(y => y[0], y => y[1]);

                string strClientCode = GenericMethods.FindDictionaryVal(dicRequest, Convert.ToInt32(iMobileCommunication.RequestFields.C_USERNAME).ToString());
                string strAccessToken = GenericMethods.FindDictionaryVal(dicRequest, Convert.ToInt32(iMobileCommunication.RequestFields.C_ACCESSTOKEN).ToString());
                string strGroupId = GenericMethods.FindDictionaryVal(dicRequest, Convert.ToInt32(iMobileCommunication.RequestFields.C_GROUPID).ToString());
                // The cipher details field is passed on as raw text, without parsing here.
                string strCipherdetails = GenericMethods.FindDictionaryVal(dicRequest, Convert.ToInt32(iMobileCommunication.RequestFields.C_AUTHCIPHERDETAILS).ToString());

                // The status is set to true before Synchronize runs. If Synchronize throws, the
                // catch overrides it to false.
                _objResponse.ResponseStatus = true;
                _objResponse.ResponseString = objTokenService.Synchronize(strClientCode, strAccessToken, strGroupId, strCipherdetails);
            }
            catch (Exception ex)
            {
                _objResponse.ResponseStatus = false;
                // Unlike the sibling operations, a failure returns the failure status code and the
                // exception message in key=value form, for example "<failure code>=Timeout" for a
                // message "Timeout".
                _objResponse.ResponseString = Convert.ToInt32(StatusCode.C_FAILURE).ToString() + "=" + ex.Message;
            }
            return CommonMethods.ProcessResponseForSL(_objResponse, false);
        }

        /// <summary>
        /// Get Authenticaion Status
        /// </summary>
        /// <param name="strRequest">Client Details</param> 
        /// <returns>Status</returns>
        [OperationContract]
        public WebGenericResponse GetAuthenticationStatus(string strRequest)
        {
            WebGenericResponse _objResponse = new WebGenericResponse();
            SecondLevelAuth.Service objTokenService = new SecondLevelAuth.Service();
            try
            {
                string[] arrKeyValue = strRequest.Split('|');
                Dictionary<string, string> dicRequest = arrKeyValue.Select(x => x.Split('=')).ToDictionary(y => y[0], y => y[1]);

                string strClientCode = GenericMethods.FindDictionaryVal(dicRequest, Convert.ToInt32(iMobileCommunication.RequestFields.C_USERNAME).ToString());
                string strAccessToken = GenericMethods.FindDictionaryVal(dicRequest, Convert.ToInt32(iMobileCommunication.RequestFields.C_ACCESSTOKEN).ToString());
                // A fixed click source of 1 is passed here, whereas SetAuthenticationStatus reads
                // the click source from the request.
                _objResponse.ResponseString = objTokenService.CheckTokenAndAuthStatus(strClientCode, strAccessToken, 1);
                _objResponse.ResponseStatus = true;
            }
            catch (Exception ex)
            {
                _objResponse.ResponseStatus = false;
                _objResponse.ResponseString = string.Empty;
            }
            return CommonMethods.ProcessResponseForSL(_objResponse, false);
        }

        /// <summary>
        /// Generate Valid Cipher
        /// </summary>
        /// <param name="strRequest">Client Details</param>
        /// <returns>Cipher</returns>
        [OperationContract]
        public WebGenericResponse GenerateCipher(string strRequest)
        {
            WebGenericResponse _objResponse = new WebGenericResponse();
            SecondLevelAuth.Service objTokenService = new SecondLevelAuth.Service();
            try
            {
                string[] arrKeyValue = strRequest.Split('|');
                Dictionary<string, string> dicRequest = arrKeyValue.Select(x => x.Split('=')).ToDictionary(y => y[0], y => y[1]);
                string strClientCode = GenericMethods.FindDictionaryVal(dicRequest, Convert.ToInt32(iMobileCommunication.RequestFields.C_USERNAME).ToString());
                string strAccessToken = GenericMethods.FindDictionaryVal(dicRequest, Convert.ToInt32(iMobileCommunication.RequestFields.C_ACCESSTOKEN).ToString());
                // The count comes from the C_AUTHCIPHERDETAILS field, which SynchronizeToken reads
                // as cipher text. Here it must be integer text, or FormatException fails the call.
                int intCount = Convert.ToInt32(GenericMethods.FindDictionaryVal(dicRequest, Convert.ToInt32(iMobileCommunication.RequestFields.C_AUTHCIPHERDETAILS).ToString()));
                _objResponse.ResponseString = objTokenService.GenerateValidCipher(strClientCode, strAccessToken, intCount);
                _objResponse.ResponseStatus = true;
            }
            catch (Exception ex)
            {
                // On any failure the caller gets an empty cipher and status false.
                _objResponse.ResponseString = string.Empty;
                _objResponse.ResponseStatus = false;
            }
            return CommonMethods.ProcessResponseForSL(_objResponse, false);
        }

        /// <summary>
        ///  Generate New Cipher
        /// </summary>
        /// <param name="strRequest">Client Details</param>
        /// <returns> New Cipher</returns>
        [OperationContract]
        public WebGenericResponse GenerateNewCipher(string strRequest)
        {
            WebGenericResponse objWebRes = new WebGenericResponse();
            SecondLevelAuth.Service objTokenService = new SecondLevelAuth.Service();
            try
            {
                string[] arrKeyValue = strRequest.Split('|');
                Dictionary<string, string> dicRequest = arrKeyValue.Select(x => x.Split('=')).ToDictionary(y => y[0], y => y[1]);
                string strClientCode = GenericMethods.FindDictionaryVal(dicRequest, Convert.ToInt32(iMobileCommunication.RequestFields.C_USERNAME).ToString());
                string strAccessToken = GenericMethods.FindDictionaryVal(dicRequest, Convert.ToInt32(iMobileCommunication.RequestFields.C_ACCESSTOKEN).ToString());
                // The cipher being replaced is read from the C_CYPHERID field and passed to
                // ReGenerateCipher along with the client code and token.
                string strOldCipher = GenericMethods.FindDictionaryVal(dicRequest, Convert.ToInt32(iMobileCommunication.RequestFields.C_CYPHERID).ToString());
                objWebRes.ResponseString = objTokenService.ReGenerateCipher(strClientCode, strAccessToken, strOldCipher);
                objWebRes.ResponseStatus = true;
            }
            catch (Exception ex)
            {
                // On failure no cipher is returned: the string is empty and the status is false.
                objWebRes.ResponseString = string.Empty;
                objWebRes.ResponseStatus = false;
            }
            return CommonMethods.ProcessResponseForSL(objWebRes, false);
        }

        /// <summary>
        /// Get Cipher Cooling Period
        /// </summary>
        /// <returns>Cooiling Period value</returns>
        [OperationContract]
        public WebGenericResponse GetCipherCoolingPeriod()
        {
            WebGenericResponse objGenResponse = new WebGenericResponse();
            SecondLevelAuth.Service objTokenService = new SecondLevelAuth.Service();
            try
            {
                // The cooling period needs no client input; it is returned as the text the token
                // service produces.
                objGenResponse.ResponseString = objTokenService.GetRegenerateCoolingPeriod();
                objGenResponse.ResponseStatus = true;
            }
            catch (Exception ex)
            {
                objGenResponse.ResponseString = string.Empty;
                objGenResponse.ResponseStatus = false;
            }
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }

        [OperationContract]
        public WebGenericResponse GetCipherType()
        {
            WebGenericResponse objGenResponse = new WebGenericResponse();
            try
            {
                // Only ResponseString is copied from the DataFetcher result. The status here is
                // set to true whatever status that result carried, and its other fields are
                // dropped.
                objGenResponse.ResponseString = DataFetcher.GetCipherType().ResponseString;
                objGenResponse.ResponseStatus = true;
            }
            catch (Exception ex)
            {
                // Status becomes false only when the fetch itself throws.
                objGenResponse.ResponseString = String.Empty;
                objGenResponse.ResponseStatus = false;
            }

            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }

        [OperationContract]
        public WebGenericResponse ValidateCipherForUser(string strRequest)
        {
            // Cipher validation, password reset and account unlock are pass-throughs with no try
            // block.
            WebGenericResponse _objResponse = DataFetcher.ValidateCipher(strRequest);
            return CommonMethods.ProcessResponseForSL(_objResponse, false);
        }

        [OperationContract]
        public WebGenericResponse ResetPasword(string strRequest)
        {
            WebGenericResponse _objResponse = DataFetcher.ResetPassword(strRequest);
            return CommonMethods.ProcessResponseForSL(_objResponse, false);
        }

        [OperationContract]
        public WebGenericResponse UnlockAccount(string strRequest)
        {
            WebGenericResponse _objResponse = DataFetcher.UnlockAccount(strRequest);
            return CommonMethods.ProcessResponseForSL(_objResponse, false);
        }

        [OperationContract]
        public WebGenericResponse GetAccepetdNoticeStatus(string strRequest, string strOCToken, string strOCTransactionId)
        {
            // The notice status read and save both use the token-bearing argument order.
            WebGenericResponse objGenResponse = DataFetcher.GetAccepetdNoticeStatus(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SingleLevel, strOCTransactionId);
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }

        [OperationContract]
        public WebGenericResponse SaveNoticeStatusDetails(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse objGenResponse = DataFetcher.SaveNoticeStatusDetails(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SingleLevel, strOCTransactionId);
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }

        [OperationContract]
        public WebGenericResponse GetUserPreferences(string strRequest, string strOCTransactionId)
        {
            // Preference reads and restores forward only the request and the transaction id. Saves
            // also forward the token and the false flag.
            WebGenericResponse objGenResponse = WEBBL.DataFetcher.GetUserPreferences(strRequest, LORVETRO.Constant.Constants.RequestProduct.SingleLevel, strOCTransactionId);
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }

        [OperationContract]
        public WebGenericResponse SaveUserGeneralPreferences(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse objGenResponse = WEBBL.DataFetcher.SaveUserGeneralPreferences(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SingleLevel, strOCTransactionId);
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }

        [OperationContract]
        public WebGenericResponse RestoreUserGeneralPreferences(string strRequest, string strOCTransactionId)
        {
            WebGenericResponse objGenResponse = DataFetcher.RestoreUserGenPreferences(strRequest, LORVETRO.Constant.Constants.RequestProduct.SingleLevel, strOCTransactionId);
            return CommonMethods.ProcessResponseForSL(objGenResponse, false);
        }

        [OperationContract]
        public WebGenericResponse GetClientInboxDetails(string strRequest, string strOCToken, string strOCTransactionId)
        {
            // The inbox, subject category and mail insert operations share the token-bearing
            // argument order.
            WebGenericResponse objWebRes = DataFetcher.GetClientInboxDetails(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SingleLevel, strOCTransactionId);
            return CommonMethods.ProcessResponseForSL(objWebRes, false);
        }

        [OperationContract]
        public WebGenericResponse GetSubjectCategory(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse objWebRes = WEBBL.DataFetcher.GetSubjectCategory(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SingleLevel, strOCTransactionId);
            return CommonMethods.ProcessResponseForSL(objWebRes, false);
        }

        [OperationContract]
        public WebGenericResponse InsertClientMails(string strRequest, string strOCToken, string strOCTransactionId)
        {
            WebGenericResponse objWebRes = DataFetcher.InsertClientMails(strRequest, strOCToken, false, LORVETRO.Constant.Constants.RequestProduct.SingleLevel, strOCTransactionId);
            return CommonMethods.ProcessResponseForSL(objWebRes, false);
        }


        [OperationContract]
        public WebGenericResponse GetClientFacilityTemplateDetails(string strRequest, string strOCTransactionId)
        {
            // The facility template and hotkey template lookups take no token.
            WebGenericResponse objWebRes = DataFetcher.GetClientFacilityTemplate(strRequest, LORVETRO.Constant.Constants.RequestProduct.SingleLevel, strOCTransactionId);
            return CommonMethods.ProcessResponseForSL(objWebRes, false);
        }


        [OperationContract]
        public WebGenericResponse HotkeyTemplate(string strRequest, string strOCTransactionId)
        {
            WebGenericResponse objWebRes = WEBBL.DataFetcher.HotkeyTemplate(strRequest, LORVETRO.Constant.Constants.RequestProduct.SingleLevel, strOCTransactionId);
            return CommonMethods.ProcessResponseForSL(objWebRes, false);
        }

        #endregion
        #region Culturemaster
        /// <summary>
        /// To Load Culutre Master From Cache
        /// </summary>
        /// <param name="strCulture">To Load Culutre Master From Cache</param>
        /// <returns>Returns Dictionary<String, String></returns>
        [OperationContract]
        public WebGenericResponse LoadCultureMaster(string strCulture)
        {
            WebGenericResponse objWebRes = new WebGenericResponse();
            try
            {
                // If the cache read throws, the failure is logged and the response goes back with
                // ResponseDictionary unset, not as a fault.
                objWebRes.ResponseDictionary = CacheManager.GetSLDictionaryFromCache(strCulture);
            }
            catch (Exception ex)
            {
                LORVETRO.GenericBL.ErrorLog.WriteLog("NetNetWCF.cs", "LoadCultureMaster", true, ex);
            }

            return CommonMethods.ProcessResponseForSL(objWebRes, false);
        }
        #endregion

        #region Process UserID for Ipad

        [OperationContract]
        public WebGenericResponse ReturnEncryptedUserId(string strUserId, string strMenuLink)
        {
            WebGenericResponse objWebRes = new WebGenericResponse();
            try
            {

                // strMenuLink must be integer text. FormatException, or any failure in
                // ProcessUserIdForBackOffice, is caught, and ResponseString then stays unset.
                objWebRes.ResponseString = LORVETRO.TradingBL.CommonMethods.ProcessUserIdForBackOffice(strUserId, Convert.ToInt32(strMenuLink));
            }
            catch (Exception ex)
            {
                LORVETRO.GenericBL.ErrorLog.WriteLog("NetNetWCF.cs", "LoadCultureMaster", true, ex);
            }

            return CommonMethods.ProcessResponseForSL(objWebRes, false);
        }
        #endregion

    }
}
