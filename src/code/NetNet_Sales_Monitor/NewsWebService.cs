/*
 * ASMX service that returns, as small XML documents, the news vendors and categories a user may
 * see. GetUserNewsCategories loads the user, compares the supplied token with the session id
 * stored in the user's profile database, and then builds one of three replies: the vendor/category
 * list through GetCategoriesXML, a bare response code through GetResponseXML, or an error code
 * through GetErrorXML. Every reply has an NDATA root with a RESPCD child holding one of the
 * three-digit codes declared below. FillResponseData and GetResponseDataDesc share objRespData,
 * which holds the description for the last code used.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Xml.Serialization;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.GenericBL;
using LORVETRO.TradingBL;
using System.Xml;

namespace NewsService
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class NewsWebService : System.Web.Services.WebService
    {
        /// <summary>
        /// Backs IsValidSession; nothing in this class reads it.
        /// </summary>
        private bool bIsValidSession = false;
        /// <summary>
        /// Response codes written to RESPCD, each paired with a *_DESC text that FillResponseData
        /// maps to it.
        /// </summary>
        private const string SUCCESS_CODE = "000";
        private const string INVALIDUSER_CODE = "002";
        private const string NEWS_NOTALLOWED_CODE = "003";
        private const string NEWS_UNMAPPED_VENDORS_CODE = "004";
        private const string NEWS_UNMAPPED_CATEGORIES_CODE = "005";
       
        private const string ERROR_CODE = "001";

        private const string SUCCESS_CODE_DESC = "SUCCESS";
        private const string INVALIDUSER_CODE_DESC = "Invalid User";
        private const string NEWS_NOTALLOWED_CODE_DESC = "News not allowed for user";
        private const string NEWS_UNMAPPED_VENDORS_CODE_DESC = "News Vendors not mapped to the users";
        private const string NEWS_UNMAPPED_CATEGORIES_CODE_DESC = "News Categories not mapped to the users";

        #region Property
        public bool IsValidSession
        {
            get
            {
                return bIsValidSession;
            }
            set
            {
                bIsValidSession = value;
            }
        }
        #endregion
        string strResponseCode;

        /// <summary>
        /// Holds at most one entry, because FillResponseData clears it before each add.
        /// </summary>
        private Dictionary<string, string> objRespData = new Dictionary<string, string>();

        public NewsWebService()
        {
        }

        public string HelloWorld()
        {
            return "Hello World";
        }

        private bool IsValidUser()
        {
            Boolean isInvalidSession = false;            
            return isInvalidSession;
        }


        /// <summary>
        /// Order of checks: a non-blank user code, then a matching token, then a vendor and
        /// categories for news. Failures give 002, 002 and 003 in that order, and any exception
        /// gives 001.
        /// </summary>
        [WebMethod]
        public string GetUserNewsCategories(string UserId,string GroupId,string Token)
        {
            string strRes = string.Empty;
           
            // Only the user and group ids are logged, never the token.
            ErrorLog.WriteLog("NewsWebService", "Request Recevied:", UserId + " : "+GroupId + " : " );
            try
            {
                User objUser = new User(UserId, GroupId, false, true);
                // A user that does not resolve to a non-blank code is rejected as invalid before
                // the database is queried.
                if (objUser != null && objUser.UserCode != null && objUser.UserCode.Trim() != string.Empty)
                {
                    // The expected token is read from the profile database named on the user's own
                    // record.
                    string strToken = GetToken(objUser.UserId, objUser.UserInfo.OCProfileDBConString);
                    // An empty stored token rejects every request, even one whose Token is also
                    // empty.
                    if (!string.IsNullOrEmpty(strToken) && Token == strToken)
                    {
                        // The gate checks NewsCategories, while the reply is built from the
                        // per-vendor NewsVendorCategories dictionary.
                        if (objUser.NewsVendorId !=string.Empty && objUser.NewsCategories != string.Empty)
                        {
                            strResponseCode = SUCCESS_CODE;
                            strRes = GetCategoriesXML(objUser.NewsVendorId, objUser.NewsVendorCategories);
                        }
                        else
                        {
                            strRes = GetResponseXML(NEWS_NOTALLOWED_CODE);
                        }
                    }
                    else
                    {
                        strRes = GetResponseXML(INVALIDUSER_CODE);
                    }
                }
                else
                {
                    strRes = GetResponseXML(INVALIDUSER_CODE);
                }

            }
            catch (Exception exc)
            {
                ErrorLog.WriteLog("NewsWebService", "GetUserMappedCategories", exc.ToString());
                // Also reached when a vendor id has no entry in the category dictionary inside
                // GetCategoriesXML.
                strRes = GetErrorXML(ERROR_CODE, exc.Message);
            }
            ErrorLog.WriteLog("NewsWebService", "Response Send:", UserId + " : " + GroupId + " : ");
            return strRes;
        }

        /// <summary>
        /// Produces &lt;NDATA&gt;&lt;RESPCD&gt;code&lt;/RESPCD&gt;&lt;/NDATA&gt;; the description
        /// is not written into the XML.
        /// </summary>
        private string GetErrorXML(string strErrorKey,string strErrorDesc)
        {
            #region XML RESPONSE
            /*
                <NDATA>
                    <RESPCD>002</RESPCD>
                </NDATA>
            */
            #endregion
            XmlDocument xmlResp = new XmlDocument();
            XmlNode root = xmlResp.CreateNode(XmlNodeType.Element, "NDATA", "");

            XmlNode respCodeNode = xmlResp.CreateNode(XmlNodeType.Element, "RESPCD", "");
            respCodeNode.InnerText = strErrorKey;
            root.AppendChild(respCodeNode);

            xmlResp.AppendChild(root);
            return xmlResp.OuterXml;
        }

        private string GetResponseXML(string strKey)
        {
            // Stores the code's description in objRespData first; only the code itself goes into
            // the reply.
            FillResponseData(strKey);
            #region XML RESPONSE
            /*
                <NDATA>
                    <RESPCD>002</RESPCD>
                </NDATA>
            */
            #endregion
            XmlDocument xmlResp = new XmlDocument();
            XmlNode root = xmlResp.CreateNode(XmlNodeType.Element, "NDATA", "");

            XmlNode respCodeNode = xmlResp.CreateNode(XmlNodeType.Element, "RESPCD", "");
            respCodeNode.InnerText = strKey;
            root.AppendChild(respCodeNode);

            xmlResp.AppendChild(root);
            return xmlResp.OuterXml;
        }

        /// <summary>
        /// Writes one NDTL element per non-empty vendor id, each with a VID attribute and a CATID
        /// list, and then a RESPCD of 000 after all NDTL elements.
        /// </summary>
        private string GetCategoriesXML(string strUserNewsVendorId, Dictionary<string, string> objdVendorCategories)
        {
            XmlDocument xmlResp = new XmlDocument();
            XmlNode rootNode = xmlResp.CreateNode(XmlNodeType.Element, "NDATA", "");

            XmlNode vendorCategoryNode = null;
            XmlAttribute VenodrIdAttri = null;
            XmlAttribute CategoriesAttri = null;

            XmlNode respCodeNode = xmlResp.CreateNode(XmlNodeType.Element, "RESPCD", "");

            // Empty pieces from doubled or trailing commas are skipped, so "737,,738," gives NDTL
            // elements for 737 and 738 only.
            string[] vendorIds = strUserNewsVendorId.Split(',');
            string strVendorCategories = string.Empty;
            for (int vendor = 0; vendor < vendorIds.Length;vendor++ )
            {
                if (vendorIds[vendor] != string.Empty)
                {
                    #region XML Format
                    /*
                    <NDATA>	
                        <NDTL VID="737" CATID="361,364,365,368,366,367,370,24,362,359,35,38,34,37,43,46,44,45,47,48,49,40,41,30,31,50,28,29,51,52,54,55,58,59,60,39,53,56,26,27,33"/>
	                    <NDTL VID="738" CATID="360,361,362,363,364,365,366,367,368,369,370,21,3,4,5,6,7,8,20,22,23,24,39,42,55,57,59,25,36,18,49,38,43,45,46,47,48,50,44,9,10,51,56,58,17,35,19,37,41,52,53,12,40,54,2,15,0,1,13,11,14,16,26,27,28,29,30,31,32,33,60"/>
                        <RESPCD>000</RESPCD>
                    </NDATA>
                    */
                    #endregion
                    vendorCategoryNode = xmlResp.CreateNode(XmlNodeType.Element, "NDTL", "");
                    VenodrIdAttri = xmlResp.CreateAttribute("VID");
                    VenodrIdAttri.Value = vendorIds[vendor];
                    vendorCategoryNode.Attributes.Append(VenodrIdAttri);


                    CategoriesAttri = xmlResp.CreateAttribute("CATID");
                    strVendorCategories = string.Empty;
                    // The vendor id must be a key in the dictionary; if it is not, a
                    // KeyNotFoundException reaches the caller's catch and the reply becomes 001.
                    strVendorCategories = objdVendorCategories[VenodrIdAttri.Value];
                    string []categoriesIds = strVendorCategories.Split(',');
                    for (int category = 0; category < categoriesIds.Length; category++)
                    {
                        if (categoriesIds[category] != string.Empty)
                        {
                            // Each id is appended followed by a comma, so categories "24,,35"
                            // become CATID="24,35,". Appending the same attribute again only
                            // updates it in place, and a vendor with no non-empty categories gets
                            // no CATID.
                            CategoriesAttri.Value = CategoriesAttri.Value + categoriesIds[category]+",";
                            vendorCategoryNode.Attributes.Append(CategoriesAttri);
                        }
                    }

                    rootNode.AppendChild(vendorCategoryNode);
                }
            }
           
            // Set after the vendor loop, so RESPCD comes after every NDTL in the output.
            respCodeNode.InnerText = SUCCESS_CODE;
            rootNode.AppendChild(respCodeNode);
            xmlResp.AppendChild(rootNode);
            return xmlResp.OuterXml;
        }
        /// <summary>
        /// Reads a scalar by user code through stp_GetUserSessionForNetNet; any failure, including
        /// a result that can't be cast to string, gives "".
        /// </summary>
        private string GetOCToken(string strUserCode, string strOCConnstring)
        {

            string token = string.Empty;
            try
            {
                Database database = DatabaseFactory.CreateDatabase(strOCConnstring, true);
                Object objResult = database.ExecuteScalar("stp_GetUserSessionForNetNet", new object[] { strUserCode });
                token = (string)objResult;
                return token;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads the session id stored for the user id; a database error or a non-string result
        /// gives "", which the caller treats as invalid.
        /// </summary>
        private string GetToken(string strUserId, string strOCConstring)
        {
 
            string token = string.Empty;
            try
            {
                Database database = DatabaseFactory.CreateDatabase(strOCConstring, true);
                Object objResult = database.ExecuteScalar("stp_GetSessionId", new object[] { strUserId });
                token = (string)objResult;
                return token;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Maps a known code to its description; an unknown code leaves the dictionary empty.
        /// </summary>
        private void FillResponseData(string strKey)
        {
            objRespData.Clear();
            switch (strKey)
            {
                case SUCCESS_CODE:
                    objRespData.Add(strKey, SUCCESS_CODE_DESC);
                    break;
                case INVALIDUSER_CODE:
                    objRespData.Add(strKey, INVALIDUSER_CODE_DESC);
                    break;
                case NEWS_NOTALLOWED_CODE:
                    objRespData.Add(strKey, NEWS_NOTALLOWED_CODE_DESC);
                    break;
                case NEWS_UNMAPPED_VENDORS_CODE:
                    objRespData.Add(strKey, NEWS_UNMAPPED_VENDORS_CODE_DESC);
                    break;
                case NEWS_UNMAPPED_CATEGORIES_CODE:
                    objRespData.Add(strKey, NEWS_UNMAPPED_CATEGORIES_CODE_DESC);
                    break;                
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns "" unless FillResponseData last stored this exact code.
        /// </summary>
        private string GetResponseDataDesc(string strKey)
        {
            if (!objRespData.ContainsKey(strKey))
                return string.Empty;
            else
            {
                return objRespData[strKey];
            }
        }
    }
}
