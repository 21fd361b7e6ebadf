/*
 * Turns depository responses to holding-view, hold and release requests into database rows,
 * manager notifications and a redirect back to the page that started the request.
 * ProcessDPResponse and ProcessINGResponse choose a parse path by bank id and message type. They
 * load the response into a DataTable and pass it to one of the Insert methods. Those methods look
 * up the real user and group, write each row, and call InsertDPBankResponse and
 * SendResponseToManager per row before redirecting with an encrypted query string. The dfDPResp
 * and objUser fields and the clsDPResponse object are shared and changed along this path, and most
 * failures are logged and redirected to Error.aspx.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Specialized;
using System.Xml;
using System.Collections;
using System.Text;
using LORVETRO;
using LORVETRO.GenericBL;
using LORVETRO.Constant;
using Microsoft.Practices.EnterpriseLibrary.Data;
using LORVETRO.TradingBL;
using GenericDBManipulation;

/// <summary>
/// Instances keep state between calls. A second response handled by the same instance reuses the
/// objUser built for the first response, along with that user's connection strings and manager
/// version.
/// </summary>
public class AllDPResponse
{
    /// <summary>
    /// Nearly every method replaces this field with a new DataFetcher, including methods called
    /// from inside another method's row loop. The caller's next statement then runs on the callee's
    /// fetcher, and in those loops both use the gateway connection string. Each finally block
    /// closes whatever fetcher the field holds at that moment if it is still connected.
    /// </summary>
    private GenericDBManipulation.DataFetcher dfDPResp = null;
    /// <summary>
    /// Built lazily from the response's UserId and GroupId the first time any method needs it, and
    /// never rebuilt. This holds even after the Insert methods replace UserId and GroupId with
    /// looked-up values. Its OMConString chooses the database for client lookups, and its
    /// ManagerVersion, UserCode and OMIP feed the manager and request records.
    /// </summary>
    LORVETRO.TradingBL.User objUser = null;
    public AllDPResponse()
    {
    }
    /// <summary>
    /// Must be set before ProcessINGResponse, which copies it to RespBatchId. InsertDPHoldResponse
    /// trims it for the BatchId pair of bank id "ING", so a null value there throws and ends on
    /// Error.aspx.
    /// </summary>
    public string ReqBatchId
    {
        get;
        set;
    }

    /// <summary>
    /// Doubles every single quote so a value can sit inside a quoted literal of the concatenated
    /// EXEC strings: it's becomes it''s. A null value becomes an empty string instead of throwing.
    /// </summary>
    private static string QuoteSql(string strValue)
    {
        return strValue == null ? string.Empty : strValue.Replace("'", "''");
    }

    /// <summary>
    /// As with any NameValueCollection lookup, a missing key returns null and a repeated key
    /// returns its values joined by commas. Callers pass the result straight into LoadXml or Result
    /// without checking.
    /// </summary>
    public string GetValue(NameValueCollection pcolQueryString, string strpName)
    {
        return pcolQueryString[strpName];
    }
    /// <summary>
    /// Parses a response without saving anything or redirecting. Bank id "PNB" gets code "1" and
    /// every other id "0", FormResponse fills a new object, and the object is returned. Any
    /// exception is logged and null is returned, so callers must test for null.
    /// </summary>
    public clsDPResponse ProcessDPPNBCNTResponse(string strBankId, NameValueCollection colpResponse)
    {
        try
        {
            string strBankCode = "0";
            if (strBankId == "PNB")
            {
                strBankCode = "1";
            }
            clsDPResponse objAllDPResponse = new clsDPResponse();
            objAllDPResponse.FormResponse(colpResponse, strBankCode, strBankId);
            return objAllDPResponse;
        }
        catch (Exception ex)
        {
            LogWriter.WriteLog("AllDPResponse.cs", "ProcessDPPNBCNTResponse ", ex.ToString(), "DP");
            return null;
        }
    }
    /// <summary>
    /// Entry point for every form-posted bank response. It maps strBankId to a numeric code, lets
    /// FormResponse parse colpResponse, then runs the branch for that code; each branch builds a
    /// DataTable and hands it to an Insert method, which does the database work and the redirect.
    /// objDPRequest is read only in the "HDFC"/"BOB" branch, where it must not be null, and in the
    /// "SHCIL" branch, where null falls back to the response's CLIKEY.
    /// </summary>
    public void ProcessDPResponse(string strBankId, NameValueCollection colpResponse, clsDPSendRequest objDPRequest = null)
    {
        try
        {
            // An unrecognised id keeps code "0", which matches no branch below. Then only
            // FormResponse runs, and nothing is saved or redirected. Code "4" for "ING" has no
            // branch here either; that bank's XML is handled by ProcessINGResponse.
            string strBankCode = "0";
            if (strBankId == "PNB")
            {
                strBankCode = "1";
            }
            else if (strBankId == "BOM")
            {
                strBankCode = "2";
            }
            else if (strBankId == "FED")
            {
                strBankCode = "3";
            }
            else if (strBankId == "ING")
            {
                strBankCode = "4";
            }
            else if (strBankId == "SIB")
            {
                strBankCode = "5";
            }
            else if (strBankId == "CBI")
            {
                strBankCode = "6";
            }
            else if (strBankId == "OBC")
            {
                strBankCode = "7";
            }
            else if (strBankId == "HDFC")
            {
                strBankCode = "8";
            }
            else if (strBankId == "ANDHRA")
            {
                strBankCode = "9";
            }
            else if (strBankId == "UBI")
            {
                strBankCode = "10";
            }
            else if (strBankId == Constants.C_S_BANK_ID_UCOHOLDSYNC)
            {
                strBankCode = "11";
            }
            else if (strBankId == "BOB")
            {
                strBankCode = "12";
            }
            else if (strBankId == "AXISNSDL")
            {
                strBankCode = "13";
            }
            else if (strBankId == "AXISCDSL")
            {
                strBankCode = "14";
            }
            else if (strBankId == "SHCIL")
            {
                strBankCode = "15";
            }
            // The branches read MessageValue, MessageType, Result and strResultCode from this
            // object, so they depend on what FormResponse sets. Several branches then overwrite
            // fields such as DPBankId, ClientId, UserId and Result before anything is saved.
            clsDPResponse objAllDPResponse = new clsDPResponse();
            objAllDPResponse.FormResponse(colpResponse, strBankCode, strBankId);

            // Result arrives URL-encoded, in places twice: %252C and %257C are a comma and a pipe
            // encoded twice, %2C and %7C once, and + stands for a space. For example
            // "INE0%2CABC+LTD%2C10" becomes "INE0,ABC LTD,10". After decoding, records are
            // separated by | and fields by commas.
            if (strBankCode == "1") //PNB
            {
                objAllDPResponse.Result = objAllDPResponse.Result.Replace("%252C", ",");
                objAllDPResponse.Result = objAllDPResponse.Result.Replace("%257C", "|");
                objAllDPResponse.Result = objAllDPResponse.Result.Replace("+", " ");
                objAllDPResponse.Result = objAllDPResponse.Result.Replace("%2C", ",");
                objAllDPResponse.Result = objAllDPResponse.Result.Replace("%7C", "|");

                // When Result is blank after trimming, InsertDPHoldingView still runs, with an
                // empty table and "N". No rows are written, but the user lookup and redirect still
                // happen.
                if (objAllDPResponse.MessageValue == 6)//HLDVIEW RESPONSE
                {
                    if (objAllDPResponse.Result.Trim() != "")
                    {
                        // Each record must have at least five comma fields: ISIN, name and three
                        // quantities. Otherwise the array index throws and the outer catch sends
                        // the user to Error.aspx. A quantity that fails Validation.IsNumeric is
                        // stored as 0 instead of failing.
                        string[] strHoldings = objAllDPResponse.Result.Split('|');

                        DataTable dtHoldings = new DataTable();
                        dtHoldings.Columns.Add(new DataColumn("ISIN", typeof(string)));
                        dtHoldings.Columns.Add(new DataColumn("ScripName", typeof(string)));
                        dtHoldings.Columns.Add(new DataColumn("FreeQty", typeof(int)));
                        dtHoldings.Columns.Add(new DataColumn("BlockedQty", typeof(int)));
                        dtHoldings.Columns.Add(new DataColumn("AvailableQty", typeof(int)));

                        for (int intCount = 0; intCount < strHoldings.Length; intCount++)
                        {
                            DataRow dr = dtHoldings.NewRow();
                            string strRec = strHoldings[intCount].ToString();
                            string[] strRecFlds = strRec.Split(',');
                            string strISIN = strRecFlds[0].ToString().Trim();
                            string strScripName = strRecFlds[1].ToString().Trim();
                            string strQty1 = strRecFlds[2].ToString().Trim();
                            string strQty2 = strRecFlds[3].ToString().Trim();
                            string strQty3 = strRecFlds[4].ToString().Trim();

                            int intQty1 = 0;
                            int intQty2 = 0;
                            int intQty3 = 0;
                            if (Validation.IsNumeric(strQty1))
                            {
                                intQty1 = Convert.ToInt32(strQty1);
                            }
                            if (Validation.IsNumeric(strQty2))
                            {
                                intQty2 = Convert.ToInt32(strQty2);
                            }
                            if (Validation.IsNumeric(strQty3))
                            {
                                intQty3 = Convert.ToInt32(strQty3);
                            }

                            // The three quantities go to FreeQty, BlockedQty and AvailableQty in
                            // the order received, with no arithmetic, unlike the XML branches
                            // below.
                            dr["ISIN"] = strISIN;
                            dr["ScripName"] = strScripName;
                            dr["FreeQty"] = intQty1;
                            dr["BlockedQty"] = intQty2;
                            dr["AvailableQty"] = intQty3;
                            dtHoldings.Rows.Add(dr);
                            dr = null;
                        }

                        InsertDPHoldingView(objAllDPResponse, dtHoldings, "Y");
                    }  // "Result" for HLDVIEW RESPONSE
                    else
                    {
                        DataTable dtHoldings = new DataTable();
                        InsertDPHoldingView(objAllDPResponse, dtHoldings, "N");
                    }  // "No Result" for HLDVIEW RESPONSE
                } // HLDVIEW RESPONSE
                else if (objAllDPResponse.MessageValue == 3 || objAllDPResponse.MessageValue == 4) //HLD/RELEASE RESPONSE
                {
                    if (objAllDPResponse.Result.Trim() != "")
                    {
                        string[] strHoldings = objAllDPResponse.Result.Split('|');
                        DataTable dtHoldings = new DataTable();
                        dtHoldings.Columns.Add(new DataColumn("ISIN", typeof(string)));
                        dtHoldings.Columns.Add(new DataColumn("QtySent", typeof(int)));
                        dtHoldings.Columns.Add(new DataColumn("Status", typeof(bool)));
                        dtHoldings.Columns.Add(new DataColumn("QtyReceived", typeof(int)));

                        for (int intHolding = 0; intHolding < strHoldings.Length; intHolding++)
                        {
                            DataRow dr = dtHoldings.NewRow();
                            string strRec = strHoldings[intHolding].ToString();
                            string[] strRecFlds = strRec.Split(',');
                            string strISIN = strRecFlds[0].ToString().Trim();
                            string strQtySent = strRecFlds[1].ToString().Trim();
                            // Passed to Convert.ToBoolean without the Trim used on the other
                            // fields. It must read True or False (letter case is ignored), and any
                            // other text throws and ends in the catch.
                            bool blSuccess = Convert.ToBoolean(strRecFlds[2]);
                            string strQtyReceived = strRecFlds[3].ToString().Trim();

                            int intQtySent = 0;
                            int intQtyReceived = 0;
                            if (Validation.IsNumeric(strQtySent))
                            {
                                intQtySent = Convert.ToInt32(strQtySent);
                            }
                            if (Validation.IsNumeric(strQtyReceived))
                            {
                                intQtyReceived = Convert.ToInt32(strQtyReceived);
                            }
                            dr["ISIN"] = strISIN;
                            dr["QtySent"] = intQtySent;
                            dr["Status"] = blSuccess;
                            dr["QtyReceived"] = intQtyReceived;
                            dtHoldings.Rows.Add(dr);
                            dr = null;
                        }

                        // 3 goes to the hold path and 4 to the release path. The release path
                        // sends the quantity unsigned for "PNB" only.
                        if (objAllDPResponse.MessageValue == 3)
                        {
                            InsertDPHoldResponse(objAllDPResponse, dtHoldings, "Y");
                        }
                        else
                        {
                            InsertDPReleaseResponse(objAllDPResponse, dtHoldings, "Y");
                        }
                    }
                    else
                    {
                        // With nothing in Result, the Insert methods still run with an empty table
                        // and "N". That skips their row loops but keeps the user lookup and
                        // redirect.
                        DataTable dtHoldings = new DataTable();
                        if (objAllDPResponse.MessageValue == 3)
                        {
                            InsertDPHoldResponse(objAllDPResponse, dtHoldings, "N");
                        }
                        else
                        {
                            InsertDPReleaseResponse(objAllDPResponse, dtHoldings, "N");
                        }
                    }
                }
            } // "PNB"
            else if (strBankCode == "2" || strBankCode == "5" || strBankCode == "6" || strBankCode == "7" || strBankCode == "9" || strBankCode == "10") //BOM and SIB and CBI and OBC and ANDHRA BANK
            {
                string strClientKey = string.Empty;
                string sXmDocument = GetValue(colpResponse, "ResponseParameter");
                XmlDocument objXmlDoc = new XmlDocument();
                // The XML is loaded before the message type is checked. Missing or malformed XML
                // therefore fails for every message type and lands in the catch.
                objXmlDoc.LoadXml(sXmDocument);
                objAllDPResponse.DPBankId = strBankId;

                // HDRP is a holding view; HARP and HRRP are handled further down. Any other
                // message type falls through with nothing saved and no redirect.
                if (objAllDPResponse.MessageType == "HDRP") //HLDVIEW RESPONSE
                {
                    if (objAllDPResponse.Result != "")
                    {
                        // Only the first CLIKEY in the document is used. Its first eight
                        // characters become DPBenificiaryId and the remainder becomes ClientId, so
                        // "1234567890123456" gives "12345678" and "90123456". A key shorter than
                        // eight characters makes Substring throw.
                        XmlElement objCLIKEY = (XmlElement)objXmlDoc.GetElementsByTagName("CLIKEY")[0];
                        strClientKey = objCLIKEY.InnerText.Trim();

                        objAllDPResponse.DPBenificiaryId = strClientKey.Substring(0, 8);
                        objAllDPResponse.ClientId = strClientKey.Substring(8);
                        objAllDPResponse.SetDPUserDetails(objAllDPResponse.ClientId, "", "", "");
                        DataTable dtHoldings = new DataTable();
                        dtHoldings.Columns.Add(new DataColumn("ISIN", typeof(string)));
                        dtHoldings.Columns.Add(new DataColumn("ScripName", typeof(string)));
                        dtHoldings.Columns.Add(new DataColumn("FreeQty", typeof(int)));
                        dtHoldings.Columns.Add(new DataColumn("BlockedQty", typeof(int)));
                        dtHoldings.Columns.Add(new DataColumn("AvailableQty", typeof(int)));
                        // Only "SIB" gets a PRICE column. InsertDPHoldingView checks whether that
                        // column exists to decide whether to append price arguments.
                        if (strBankId == "SIB")
                        {
                            dtHoldings.Columns.Add(new DataColumn("PRICE", typeof(decimal)));
                        }

                        int TotFreeQty = 0;
                        int TotBlockQty = 0;
                        decimal dcPrice = 0;
                        string strISIN = string.Empty;
                        string strInstName = string.Empty;
                        string strQty = string.Empty;
                        string strBlockQty = string.Empty;
                        string strPrice = string.Empty;

                        // One row is built per HDRPDTL element. Each element must contain
                        // ISIN_CODE, ISIN_NAME, QUANTITY and TOT_BLOCK_QTY: a missing one makes
                        // the [0] lookup null, reading InnerText throws, and control goes to the
                        // catch.
                        XmlNodeList xnlOrders = objXmlDoc.GetElementsByTagName("HDRPDTL");
                        foreach (XmlNode xn in xnlOrders)
                        {
                            DataRow dr = dtHoldings.NewRow();
                            XmlElement objHoldings = (XmlElement)xn;
                            strISIN = objHoldings.GetElementsByTagName("ISIN_CODE")[0].InnerText;
                            strInstName = objHoldings.GetElementsByTagName("ISIN_NAME")[0].InnerText;
                            strQty = objHoldings.GetElementsByTagName("QUANTITY")[0].InnerText;
                            strBlockQty = objHoldings.GetElementsByTagName("TOT_BLOCK_QTY")[0].InnerText;

                            strPrice = string.Empty;
                            if (strBankId == "SIB")
                            {
                                strPrice = objHoldings.GetElementsByTagName("PRICE")[0].InnerText;
                            }

                            // Quantities may carry decimals. They are parsed as double and then
                            // rounded by Convert.ToInt32, which rounds halves to even, so "10.5"
                            // becomes 10 and "11.5" becomes 12. Text that fails
                            // Validation.IsNumeric counts as 0.
                            TotFreeQty = 0;
                            TotBlockQty = 0;
                            if (Validation.IsNumeric(strQty))
                            {
                                TotFreeQty = Convert.ToInt32(Convert.ToDouble(strQty));
                            }
                            if (Validation.IsNumeric(strBlockQty))
                            {
                                TotBlockQty = Convert.ToInt32(Convert.ToDouble(strBlockQty));
                            }
                            if (strBankId == "SIB")
                            {
                                if (Validation.IsNumeric(strPrice))
                                {
                                    dcPrice = Convert.ToDecimal(strPrice);
                                }
                            }

                            dr["ISIN"] = strISIN;
                            dr["ScripName"] = strInstName;
                            // QUANTITY is treated as the free balance here. FreeQty holds QUANTITY
                            // plus TOT_BLOCK_QTY, and AvailableQty holds QUANTITY alone. With
                            // QUANTITY 100 and TOT_BLOCK_QTY 20 the row reads 120, 20, 100.
                            dr["FreeQty"] = TotFreeQty + TotBlockQty;
                            dr["BlockedQty"] = TotBlockQty;
                            dr["AvailableQty"] = TotFreeQty;
                            if (strBankId == "SIB")
                            {
                                dr["PRICE"] = dcPrice;

                            }
                            dtHoldings.Rows.Add(dr);
                            dr = null;


                        }

                        // The table goes to InsertDPHoldingView with "Y", which writes every row
                        // and then redirects to the calling page.
                        InsertDPHoldingView(objAllDPResponse, dtHoldings, "Y");
                    }
                    else
                    {
                        DataTable dtHoldings = new DataTable();
                        InsertDPHoldingView(objAllDPResponse, dtHoldings, "N");
                    }

                }
                else if (objAllDPResponse.MessageType == "HARP" || objAllDPResponse.MessageType == "HRRP") //HLD/RELEASE RESPONSE
                {
                    if (objAllDPResponse.Result != "")
                    {
                        DataTable dtHoldings = new DataTable();
                        dtHoldings.Columns.Add(new DataColumn("ISIN", typeof(string)));
                        dtHoldings.Columns.Add(new DataColumn("QtySent", typeof(int)));
                        dtHoldings.Columns.Add(new DataColumn("Status", typeof(bool)));
                        dtHoldings.Columns.Add(new DataColumn("QtyReceived", typeof(int)));
                        dtHoldings.Columns.Add(new DataColumn("ResponseCode", typeof(string)));
                        dtHoldings.Columns.Add(new DataColumn("ResponseDesc", typeof(string)));
                        XmlNodeList list = null;
                        if (objAllDPResponse.MessageType == "HARP")
                        {
                            list = objXmlDoc.GetElementsByTagName("HARPDTL");
                        }
                        else if (objAllDPResponse.MessageType == "HRRP")
                        {
                            list = objXmlDoc.GetElementsByTagName("HRRPDTL");
                        }
                        int intQtySent = 0;
                        int intQtyReceived = 0;
                        bool blSuccess = false;
                        string strISIN = string.Empty;
                        string strQty = string.Empty;
                        string strRespCode = string.Empty;
                        string strRespDesc = string.Empty;
                        string strRespQty = string.Empty;
                        string strTransReqNo = string.Empty;
                        string strDPRefNo = string.Empty;
                        // Each detail must carry all eight elements read below, or a null lookup
                        // throws. CLIKEY, BOS_REF_NO and DP_REF_NO are read on every pass, but
                        // only the last node's values survive the loop and are stored on the
                        // response.
                        foreach (XmlNode xn in list)
                        {
                            DataRow dr = dtHoldings.NewRow();
                            XmlElement objHoldings = (XmlElement)xn;
                            strISIN = objHoldings.GetElementsByTagName("ISIN")[0].InnerText;
                            strQty = objHoldings.GetElementsByTagName("REQQTY")[0].InnerText;
                            strRespCode = objHoldings.GetElementsByTagName("RESPCD")[0].InnerText;
                            strRespDesc = objHoldings.GetElementsByTagName("RESPDESC")[0].InnerText;
                            strRespQty = objHoldings.GetElementsByTagName("RESPQTY")[0].InnerText;
                            strClientKey = objHoldings.GetElementsByTagName("CLIKEY")[0].InnerText;
                            strTransReqNo = objHoldings.GetElementsByTagName("BOS_REF_NO")[0].InnerText;
                            strDPRefNo = objHoldings.GetElementsByTagName("DP_REF_NO")[0].InnerText;

                            // The per-row values are reset here so that a field failing the
                            // numeric check gives 0 rather than the previous node's number.
                            intQtySent = 0;
                            intQtyReceived = 0;
                            blSuccess = false;

                            if (Validation.IsNumeric(strQty))
                            {
                                intQtySent = Convert.ToInt32(Convert.ToDouble(strQty));
                            }
                            if (Validation.IsNumeric(strRespQty))
                            {
                                intQtyReceived = Convert.ToInt32(Convert.ToDouble(strRespQty));
                            }
                            // Only the exact text "0000" marks a row successful. The row keeps its
                            // code and description either way, and the Insert methods use Status
                            // to choose between updating holdings and recording a failure.
                            if (strRespCode == "0000")
                            {
                                blSuccess = true;
                            }
                            dr["ISIN"] = strISIN;
                            dr["QtySent"] = intQtySent;
                            dr["Status"] = blSuccess;
                            dr["QtyReceived"] = intQtyReceived;
                            dr["ResponseCode"] = strRespCode;
                            dr["ResponseDesc"] = strRespDesc;
                            dtHoldings.Rows.Add(dr);
                            dr = null;
                        }

                        // These assignments run after the loop. With no detail elements
                        // strClientKey is still empty, Substring(0, 8) throws, and the user goes
                        // to Error.aspx.
                        objAllDPResponse.DPBenificiaryId = strClientKey.Substring(0, 8);
                        objAllDPResponse.ClientId = strClientKey.Substring(8);
                        objAllDPResponse.TransactionReferenceNo = strTransReqNo;
                        objAllDPResponse.BankRefNo = strDPRefNo;
                        objAllDPResponse.SetDPUserDetails(objAllDPResponse.ClientId, "", "", "");

                        if (objAllDPResponse.MessageType == "HARP")
                        {
                            InsertDPHoldResponse(objAllDPResponse, dtHoldings, "Y");
                        }
                        else
                        {
                            InsertDPReleaseResponse(objAllDPResponse, dtHoldings, "Y");
                        }


                    }
                    else
                    {
                        // Without a Result, the matching Insert method still performs the lookup
                        // and redirect with an empty table and "N".
                        DataTable dtHoldings = new DataTable();
                        if (objAllDPResponse.MessageType == "HARP")
                        {
                            InsertDPHoldResponse(objAllDPResponse, dtHoldings, "N");
                        }
                        else if (objAllDPResponse.MessageType == "HRRP")
                        {
                            InsertDPReleaseResponse(objAllDPResponse, dtHoldings, "N");
                        }
                    }
                }
            }   // BOM AND SIB AND CBI  AND OBC AND ANDHRA BANK
            else if (strBankCode == "11")   //UCO HOLD SYNC BANK RESPONSE
            {
                string sXmDocument = GetValue(colpResponse, "XML");
                XmlDocument objXmlDoc = new XmlDocument();
                objXmlDoc.LoadXml(sXmDocument);
                objAllDPResponse.DPBankId = strBankId; // Indicates UCO //
                objAllDPResponse.MessageValue = 1;

                if (objAllDPResponse.MessageType == "HDRP" && objAllDPResponse.Result != "") //HLDVIEW RESPONSE
                {
                    DataTable dtHoldings = new DataTable();
                    dtHoldings.Columns.Add(new DataColumn("ISIN", typeof(string)));
                    dtHoldings.Columns.Add(new DataColumn("QtySent", typeof(int)));
                    dtHoldings.Columns.Add(new DataColumn("Status", typeof(bool)));
                    dtHoldings.Columns.Add(new DataColumn("QtyReceived", typeof(int)));
                    dtHoldings.Columns.Add(new DataColumn("ResponseCode", typeof(string)));
                    dtHoldings.Columns.Add(new DataColumn("ResponseDesc", typeof(string)));
                    XmlNodeList list = null;
                    list = objXmlDoc.GetElementsByTagName("HDRPDTL");
                    int intQtySent = 0;
                    int intQtyReceived = 0;
                    bool blSuccess = false;
                    string strISIN = string.Empty;
                    string strQty = string.Empty;
                    string strRespCode = string.Empty;
                    string strRespDesc = string.Empty;
                    string strRespQty = string.Empty;

                    foreach (XmlNode xn in list)
                    {
                        DataRow dr = dtHoldings.NewRow();
                        XmlElement objHoldings = (XmlElement)xn;
                        // Each holding is recorded as a confirmed hold. Both QtySent and
                        // QtyReceived come from BLOCK_QTY, the response code is fixed at "0000",
                        // and so Status is always true and ResponseDesc stays empty.
                        strISIN = objHoldings.GetElementsByTagName("ISIN_CODE")[0].InnerText;
                        strQty = objHoldings.GetElementsByTagName("BLOCK_QTY")[0].InnerText;
                        strRespCode = "0000";
                        strRespQty = objHoldings.GetElementsByTagName("BLOCK_QTY")[0].InnerText;
                        intQtySent = 0;
                        intQtyReceived = 0;
                        blSuccess = false;

                        if (Validation.IsNumeric(strQty))
                        {
                            intQtySent = Convert.ToInt32(Convert.ToDouble(strQty));
                        }
                        if (Validation.IsNumeric(strRespQty))
                        {
                            intQtyReceived = Convert.ToInt32(Convert.ToDouble(strRespQty));
                        }
                        if (strRespCode == "0000")
                        {
                            blSuccess = true;
                        }
                        dr["ISIN"] = strISIN;
                        dr["QtySent"] = intQtySent;
                        dr["Status"] = blSuccess;
                        dr["QtyReceived"] = intQtyReceived;
                        dr["ResponseCode"] = strRespCode;
                        dr["ResponseDesc"] = strRespDesc;
                        dtHoldings.Rows.Add(dr);
                        dr = null;
                    }
                    // Each row is written both as a holding and as a hold response by
                    // InsertDPUCOHoldSyncResponse, which also redirects.
                    InsertDPUCOHoldSyncResponse(objAllDPResponse, dtHoldings, "Y");
                }
            }   //UCO HOLD SYNC BANK RESPONSE
            else if (strBankCode == "3")
            {
                objAllDPResponse.DPBankId = "FED";
                objAllDPResponse.Result = GetValue(colpResponse, "ResponseParameter");
                if (objAllDPResponse.Result.Trim().Length > 0)
                {
                    if (objAllDPResponse.strResultCode.Length > 0 && objAllDPResponse.strResultCode != "000")
                    {
                        LogWriter.WriteLog("AllDPResponse.cs", "ProcessDPResponse ", GetResponseErrorDesc(objAllDPResponse.strResultCode), "DP");
                    }
                    else
                    {
                        // BITB206A carries balances for several ISINs in MulScripsBal. When that
                        // string is empty nothing happens, including no redirect.
                        if (objAllDPResponse.MessageType == "BITB206A")
                        {
                            DataTable dtHoldings = new DataTable();
                            dtHoldings.Columns.Add(new DataColumn("ISIN", typeof(string)));
                            dtHoldings.Columns.Add(new DataColumn("ScripName", typeof(string)));
                            dtHoldings.Columns.Add(new DataColumn("FreeQty", typeof(int)));
                            dtHoldings.Columns.Add(new DataColumn("BlockedQty", typeof(int)));
                            dtHoldings.Columns.Add(new DataColumn("AvailableQty", typeof(int)));

                            if (objAllDPResponse.MulScripsBal.Length > 0)
                            {
                                DataRow dr = null;
                                int intFreeQty = 0;
                                int intBlockedQty = 0;
                                int intAvailableQty = 0;
                                string[] strAryMultipleScripsBal;
                                string strRecordType = string.Empty;
                                string strRecord;
                                string strMulScripsBal = objAllDPResponse.MulScripsBal;
                                // MulScripsBal is read as a run of fixed 80-character records.
                                // Integer division drops any tail, so 250 characters give 3
                                // records and the last 10 are ignored.
                                int TotalRecords = strMulScripsBal.Length / 80;
                                StringBuilder strBuilder = new StringBuilder("<ISINs>");
                                for (int intMulScrips = 0; intMulScrips < TotalRecords; intMulScrips++)
                                {
                                    strRecord = objAllDPResponse.MulScripsBal.Substring(intMulScrips * 80, 80);
                                    // Each record splits on |. Field 0 is the ISIN; fields 1 and 2
                                    // each start with a two-character type followed by a
                                    // 14-character number at positions 2 to 15. A record with
                                    // fewer than three fields, or a field shorter than 16
                                    // characters, throws.
                                    strAryMultipleScripsBal = strRecord.Split('|');
                                    strBuilder.Append("<ISIN><Value>" + strAryMultipleScripsBal[0].Trim() + "</Value></ISIN>");
                                    strMulScripsBal = strAryMultipleScripsBal[1];

                                    // Type "11" sets the free quantity and "BO" the blocked
                                    // quantity; any other type changes neither. The two fields may
                                    // come in either order.
                                    strRecordType = strMulScripsBal.Substring(0, 2);
                                    if (Validation.IsNumeric(strMulScripsBal.Substring(2, 14)))
                                    {
                                        if (strRecordType == "11")
                                        {
                                            // A 14-digit value above 2147483647 overflows
                                            // Convert.ToInt32, which throws and ends in the catch.
                                            intFreeQty = Convert.ToInt32(strMulScripsBal.Substring(2, 14));
                                        }
                                        else if (strRecordType == "BO")
                                        {
                                            intBlockedQty = Convert.ToInt32(strMulScripsBal.Substring(2, 14));

                                        }

                                    }
                                    strMulScripsBal = strAryMultipleScripsBal[2];
                                    strRecordType = strMulScripsBal.Substring(0, 2);
                                    if (Validation.IsNumeric(strMulScripsBal.Substring(2, 14)))
                                    {
                                        if (strRecordType == "11")
                                        {
                                            intFreeQty = Convert.ToInt32(strMulScripsBal.Substring(2, 14));
                                        }
                                        else if (strRecordType == "BO")
                                        {
                                            intBlockedQty = Convert.ToInt32(strMulScripsBal.Substring(2, 14));
                                        }
                                    }
                                    // Available is free minus blocked: free 500 and blocked 120
                                    // give 380.
                                    intAvailableQty = intFreeQty - intBlockedQty;
                                    dr = dtHoldings.NewRow();
                                    dr["ISIN"] = strAryMultipleScripsBal[0].Trim();
                                    dr["ScripName"] = string.Empty;
                                    dr["FreeQty"] = intFreeQty;
                                    dr["BlockedQty"] = intBlockedQty;
                                    dr["AvailableQty"] = intAvailableQty;
                                    dtHoldings.Rows.Add(dr);
                                }
                                if (dtHoldings != null)
                                {
                                    if (dtHoldings.Rows.Count > 0)
                                    {
                                        int result = 0;
                                        // The ISIN document is closed only once at least one row
                                        // exists. It then reads
                                        // <ISINs><ISIN><Value>…</Value></ISIN>…</ISINs> and is
                                        // sent whole to stp_GetScripNameFromISIN, with the path
                                        // /ISINs/ISIN, to fetch every name in one call.
                                        strBuilder.Append("</ISINs>");
                                        string strError = string.Empty;
                                        // Exchange "NSE" is sent as "1" and any other value as
                                        // "8".
                                        string strExchange = objAllDPResponse.Exchange.Equals("NSE") ? "1" : "8";
                                        if (objUser == null)
                                        {
                                            objUser = new LORVETRO.TradingBL.User(objAllDPResponse.UserId, objAllDPResponse.GroupId);
                                        }
                                        // The name lookup runs on the user's OM database, not the
                                        // gateway database, so objUser is created here if no
                                        // earlier call built it.
                                        dfDPResp = new DataFetcher(objUser.UserInfo.OMConString);
                                        string strReqISINScrips = "EXEC stp_GetScripNameFromISIN '" + strExchange + "', '/ISINs/ISIN', '" + QuoteSql(strBuilder.ToString()) + "'";
                                        DataTable dtISINScrips = dfDPResp.ExecuteTable(strReqISINScrips, ref result, ref strError);
                                        // If the name lookup fails or returns no rows, the
                                        // holdings keep an empty ScripName and are still saved
                                        // below.
                                        if (result == 0)
                                        {
                                            if (dtISINScrips != null)
                                            {
                                                if (dtISINScrips.Rows.Count > 0 && dtHoldings != null)
                                                {
                                                    DataRow drHoldings = null;
                                                    DataRow drISINScrips = null;
                                                    // Names are joined to holdings by ISIN through a
                                                    // Hashtable. A duplicate ISIN in the lookup result
                                                    // makes Add throw. A holding whose ISIN has no name
                                                    // gets an empty string, because the missing key
                                                    // yields null and Convert.ToString(null) is empty.
                                                    Hashtable htISINScripsName = new Hashtable();
                                                    int intRecCount = 0;
                                                    for (intRecCount = 0; intRecCount < dtISINScrips.Rows.Count; intRecCount++)
                                                    {
                                                        drISINScrips = dtISINScrips.Rows[intRecCount];
                                                        htISINScripsName.Add(Convert.ToString(drISINScrips["ISIN"]), Convert.ToString(drISINScrips["ScripName"]));
                                                    }
                                                    for (intRecCount = 0; intRecCount < dtHoldings.Rows.Count; intRecCount++)
                                                    {
                                                        drHoldings = dtHoldings.Rows[intRecCount];
                                                        dtHoldings.Rows[intRecCount]["ScripName"] = Convert.ToString(htISINScripsName[drHoldings["ISIN"].ToString()]);

                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // Runs whether or not names were found, once MulScripsBal is
                                // non-empty. If it was shorter than 80 characters, the table is
                                // empty and only the lookup and redirect happen.
                                InsertDPHoldingView(objAllDPResponse, dtHoldings, "Y");
                            }
                        }
                        else  if (objAllDPResponse.MessageType == "BITB203A" || objAllDPResponse.MessageType == "BITB204A")
                        {
                            // BITB203A and BITB204A describe a single ISIN and QuantityAffected.
                            // The table gets one row marked successful, with that quantity as both
                            // sent and received. InsertDPBankResponse later maps these types to
                            // message values 1 and 2.
                            DataTable dtHoldings = new DataTable();
                            dtHoldings.Columns.Add(new DataColumn("ISIN", typeof(string)));
                            dtHoldings.Columns.Add(new DataColumn("QtySent", typeof(int)));
                            dtHoldings.Columns.Add(new DataColumn("Status", typeof(bool)));
                            dtHoldings.Columns.Add(new DataColumn("QtyReceived", typeof(int)));
                            DataRow dr = dtHoldings.NewRow();
                            dr["ISIN"] = objAllDPResponse.ISIN;
                            dr["Status"] = true;
                            dr["QtyReceived"] = objAllDPResponse.QuantityAffected;
                            dr["QtySent"] = objAllDPResponse.QuantityAffected;
                            dtHoldings.Rows.Add(dr);

                            if (objAllDPResponse.MessageType == "BITB203A")
                            {
                                InsertDPHoldResponse(objAllDPResponse, dtHoldings, "Y");
                            }
                            else if (objAllDPResponse.MessageType == "BITB204A")
                            {
                                InsertDPReleaseResponse(objAllDPResponse, dtHoldings, "Y");
                            }
                        }
                    }
                }
            }
            else if (strBankCode == "8" || strBankCode == "12")
            {
                string strClientKey = string.Empty;
                string sXmDocument = GetValue(colpResponse, "ResponseParameter");
                XmlDocument objXmlDoc = new XmlDocument();
                objXmlDoc.LoadXml(sXmDocument);
                objAllDPResponse.DPBankId = strBankId;

                if (objAllDPResponse.MessageType == "HDRP") //HLDVIEW RESPONSE
                {
                    if (objAllDPResponse.Result != "")
                    {
                        XmlElement objCLIKEY = (XmlElement)objXmlDoc.GetElementsByTagName("CLIKEY")[0];
                        strClientKey = objCLIKEY.InnerText.Trim();

                        objAllDPResponse.DPBenificiaryId = strClientKey.Substring(0, 8);
                        objAllDPResponse.ClientId = strClientKey.Substring(8);
                        objAllDPResponse.UserId = objDPRequest.UserId;
                        objAllDPResponse.GroupId = objDPRequest.GroupId;
                        objAllDPResponse.DematAccNo = objDPRequest.DematAccNo;
                        DataTable dtHoldings = new DataTable();
                        dtHoldings.Columns.Add(new DataColumn("ISIN", typeof(string)));
                        dtHoldings.Columns.Add(new DataColumn("ScripName", typeof(string)));
                        dtHoldings.Columns.Add(new DataColumn("FreeQty", typeof(int)));
                        dtHoldings.Columns.Add(new DataColumn("BlockedQty", typeof(int)));
                        dtHoldings.Columns.Add(new DataColumn("AvailableQty", typeof(int)));
                        if (strBankId == "BOB")
                        {
                            dtHoldings.Columns.Add(new DataColumn("UPQty", typeof(int)));
                        }

                        int TotFreeQty = 0;
                        int TotBlockQty = 0;
                        int TotUPQty = 0;
                        int TotUPTransQty = 0;
                        string strISIN = string.Empty;
                        string strInstName = string.Empty;
                        string strFreeQty = string.Empty;
                        string strBlockQty = string.Empty;
                        string strQty = string.Empty;

                        XmlNodeList xnlOrders = null;
                        // "BOB" sends HDRPDTL elements like the other XML banks. "HDFC" sends
                        // AERPDTL elements with ISIN, CONAME, FBAL and ONHOLD.
                        if (strBankId == "BOB")
                        {
                            xnlOrders = objXmlDoc.GetElementsByTagName("HDRPDTL");
                        }
                        else
                        {
                            xnlOrders = objXmlDoc.GetElementsByTagName("AERPDTL");
                        }

                        foreach (XmlNode xn in xnlOrders)
                        {
                            DataRow dr = dtHoldings.NewRow();
                            XmlElement objHoldings = (XmlElement)xn;
                            if (strBankId == "BOB")
                            {
                                strISIN = objHoldings.GetElementsByTagName("ISIN_CODE")[0].InnerText;
                                strInstName = objHoldings.GetElementsByTagName("ISIN_NAME")[0].InnerText;
                                strQty = objHoldings.GetElementsByTagName("QUANTITY")[0].InnerText;
                                strBlockQty = objHoldings.GetElementsByTagName("TOT_BLOCK_QTY")[0].InnerText;
                            }
                            else
                            {
                                strISIN = objHoldings.GetElementsByTagName("ISIN")[0].InnerText;
                                strInstName = objHoldings.GetElementsByTagName("CONAME")[0].InnerText;
                                strFreeQty = objHoldings.GetElementsByTagName("FBAL")[0].InnerText;
                                strBlockQty = objHoldings.GetElementsByTagName("ONHOLD")[0].InnerText;
                            }
                            TotFreeQty = 0;
                            TotBlockQty = 0;
                            TotUPQty = 0;

                            // Only the variables the current bank fills hold text; the others stay
                            // empty and parse to 0. For "HDFC" TotUPQty is 0, and for "BOB"
                            // TotFreeQty is 0 until it is recomputed below.
                            if (Validation.IsNumeric(strFreeQty))
                            {
                                TotFreeQty = Convert.ToInt32(Convert.ToDouble(strFreeQty));
                            }
                            if (Validation.IsNumeric(strBlockQty))
                            {
                                TotBlockQty = Convert.ToInt32(Convert.ToDouble(strBlockQty));
                            }
                            if (Validation.IsNumeric(strQty))
                            {
                                TotUPQty = Convert.ToInt32(Convert.ToDouble(strQty));
                            }

                            dr["ISIN"] = strISIN;
                            dr["ScripName"] = strInstName;
                            // For "HDFC", FreeQty is FBAL plus ONHOLD and AvailableQty is FBAL. So
                            // FBAL 80 and ONHOLD 20 give 100, 20, 80.
                            dr["FreeQty"] = TotFreeQty + TotBlockQty;
                            dr["BlockedQty"] = TotBlockQty;
                            dr["AvailableQty"] = TotFreeQty;
                            // For "BOB" the row is rewritten from QUANTITY: FreeQty becomes
                            // QUANTITY plus block, AvailableQty becomes QUANTITY, and UPQTY
                            // receives TotUPTransQty, which is 0 throughout. With QUANTITY 100 and
                            // block 20 the row is 120, 20, 100, 0. The UPQTY name reaches the
                            // UPQty column because DataTable matches column names
                            // case-insensitively when there is no exact match.
                            if (strBankId == "BOB")
                            {
                                TotFreeQty = TotUPQty + TotBlockQty;

                                dr["FreeQty"] = TotFreeQty;
                                dr["BlockedQty"] = TotBlockQty;
                                dr["UPQTY"] = TotUPTransQty;
                                dr["AvailableQty"] = TotUPQty;

                            }
                            dtHoldings.Rows.Add(dr);
                            dr = null;
                        }

                        InsertDPHoldingView(objAllDPResponse, dtHoldings, "Y");
                    }
                    else
                    {
                        DataTable dtHoldings = new DataTable();
                        InsertDPHoldingView(objAllDPResponse, dtHoldings, "N");
                    }
                }
                else if (objAllDPResponse.MessageType == "HARP" || objAllDPResponse.MessageType == "HRRP") //HLD/RELEASE RESPONSE
                {
                    if (objAllDPResponse.Result != "")
                    {
                        DataTable dtHoldings = new DataTable();
                        dtHoldings.Columns.Add(new DataColumn("ISIN", typeof(string)));
                        dtHoldings.Columns.Add(new DataColumn("QtySent", typeof(int)));
                        dtHoldings.Columns.Add(new DataColumn("Status", typeof(bool)));
                        dtHoldings.Columns.Add(new DataColumn("QtyReceived", typeof(int)));
                        dtHoldings.Columns.Add(new DataColumn("ResponseCode", typeof(string)));
                        dtHoldings.Columns.Add(new DataColumn("ResponseDesc", typeof(string)));
                        XmlNodeList list = null;
                        // "BOB" reads HARPDTL or HRRPDTL with REQQTY, RESPQTY and both reference
                        // numbers. "HDFC" reads TXNDTL with IREQQTY and IRESPQTY, and its
                        // TransactionReferenceNo and BankRefNo are left as they were.
                        if (objAllDPResponse.DPBankId == "BOB")
                        {
                            if (objAllDPResponse.MessageType == "HARP")
                            {
                                list = objXmlDoc.GetElementsByTagName("HARPDTL");
                            }
                            else if (objAllDPResponse.MessageType == "HRRP")
                            {
                                list = objXmlDoc.GetElementsByTagName("HRRPDTL");
                            }

                        }
                        else
                        {
                            list = objXmlDoc.GetElementsByTagName("TXNDTL");
                        }
                        int intQtySent = 0;
                        int intQtyReceived = 0;
                        bool blSuccess = false;
                        string strISIN = string.Empty;
                        string strQty = string.Empty;
                        string strRespCode = string.Empty;
                        string strRespDesc = string.Empty;
                        string strRespQty = string.Empty;
                        string strTransReqNo = string.Empty;
                        string strDPRefNo = string.Empty;
                        foreach (XmlNode xn in list)
                        {
                            DataRow dr = dtHoldings.NewRow();
                            XmlElement objHoldings = (XmlElement)xn;
                            strClientKey = objHoldings.GetElementsByTagName("CLIKEY")[0].InnerText;
                            strISIN = objHoldings.GetElementsByTagName("ISIN")[0].InnerText;
                            if (objAllDPResponse.DPBankId == "BOB")
                            {
                                strQty = objHoldings.GetElementsByTagName("REQQTY")[0].InnerText;

                            }
                            else
                            {
                                strQty = objHoldings.GetElementsByTagName("IREQQTY")[0].InnerText;

                            }
                            if (objAllDPResponse.DPBankId == "BOB")
                            {
                                strRespQty = objHoldings.GetElementsByTagName("RESPQTY")[0].InnerText;

                            }
                            else
                            {
                                strRespQty = objHoldings.GetElementsByTagName("IRESPQTY")[0].InnerText;
                            }
                            strRespCode = objHoldings.GetElementsByTagName("RESPCD")[0].InnerText;
                            strRespDesc = objHoldings.GetElementsByTagName("RESPDESC")[0].InnerText;
                            if (objAllDPResponse.DPBankId == "BOB")
                            {
                                strTransReqNo = objHoldings.GetElementsByTagName("BOS_REF_NO")[0].InnerText;
                                strDPRefNo = objHoldings.GetElementsByTagName("DP_REF_NO")[0].InnerText;

                            }
                            intQtySent = 0;
                            intQtyReceived = 0;
                            blSuccess = false;

                            if (Validation.IsNumeric(strQty))
                            {
                                intQtySent = Convert.ToInt32(Convert.ToDouble(strQty));
                            }
                            if (Validation.IsNumeric(strRespQty))
                            {
                                intQtyReceived = Convert.ToInt32(Convert.ToDouble(strRespQty));
                            }
                            if (strRespCode == "0000")
                            {
                                blSuccess = true;
                            }

                            dr["ISIN"] = strISIN;
                            dr["QtySent"] = intQtySent;
                            dr["Status"] = blSuccess;
                            dr["QtyReceived"] = intQtyReceived;
                            dr["ResponseCode"] = strRespCode;
                            dr["ResponseDesc"] = strRespDesc;
                            dtHoldings.Rows.Add(dr);
                            dr = null;
                        }

                        // As in the other branches, the client key is taken from the last detail
                        // node after the loop. An empty list leaves it empty and Substring throws.
                        objAllDPResponse.DPBenificiaryId = strClientKey.Substring(0, 8);
                        objAllDPResponse.ClientId = strClientKey.Substring(8);
                        if (objAllDPResponse.DPBankId == "BOB")
                        {
                            objAllDPResponse.TransactionReferenceNo = strTransReqNo;
                            objAllDPResponse.BankRefNo = strDPRefNo;
                        }
                        objAllDPResponse.UserId = objDPRequest.UserId;
                        objAllDPResponse.GroupId = objDPRequest.GroupId;
                        objAllDPResponse.DematAccNo = objDPRequest.DematAccNo;

                        if (objAllDPResponse.MessageType == "HARP")
                        {
                            InsertDPHoldResponse(objAllDPResponse, dtHoldings, "Y");
                        }
                        else
                        {
                            InsertDPReleaseResponse(objAllDPResponse, dtHoldings, "Y");
                        }
                    }
                    else
                    {
                        DataTable dtHoldings = new DataTable();
                        if (objAllDPResponse.MessageType == "HARP")
                        {
                            InsertDPHoldResponse(objAllDPResponse, dtHoldings, "N");
                        }
                        else if (objAllDPResponse.MessageType == "HRRP")
                        {
                            InsertDPReleaseResponse(objAllDPResponse, dtHoldings, "N");
                        }
                    }
                }
            }// HDFC // BOB
            else if (strBankCode == "13" || strBankCode == "14" || strBankCode == "15")
            {
                string strClientKey = string.Empty;
                string sXmDocument = GetValue(colpResponse, "ResponseParameter");
                XmlDocument objXmlDoc = new XmlDocument();
                objXmlDoc.LoadXml(sXmDocument);
                objAllDPResponse.DPBankId = strBankId;

                if (objAllDPResponse.MessageType == "HDRP") //HLDVIEW RESPONSE
                {
                    if (objAllDPResponse.Result != "")
                    {
                        XmlElement objCLIKEY = (XmlElement)objXmlDoc.GetElementsByTagName("CLIKEY")[0];
                        strClientKey = objCLIKEY.InnerText.Trim();

                        // For "SHCIL" with a request object, the key comes from
                        // objDPRequest.ClientKey instead of the CLIKEY just read. It is split the
                        // same way: the first eight characters, then the rest.
                        if (strBankCode == "15" && objDPRequest != null)
                        {
                            strClientKey = objDPRequest.ClientKey;
                            objAllDPResponse.DPBenificiaryId = strClientKey.Substring(0, 8);
                            objAllDPResponse.ClientId = strClientKey.Substring(8);
                        }
                        else
                        {
                            objAllDPResponse.DPBenificiaryId = strClientKey.Substring(0, 8);
                            objAllDPResponse.ClientId = strClientKey.Substring(8);
                        }
                        objAllDPResponse.SetDPUserDetails(objAllDPResponse.ClientId, "", "", "");
                        DataTable dtHoldings = new DataTable();
                        dtHoldings.Columns.Add(new DataColumn("ISIN", typeof(string)));
                        dtHoldings.Columns.Add(new DataColumn("ScripName", typeof(string)));
                        dtHoldings.Columns.Add(new DataColumn("FreeQty", typeof(int)));
                        dtHoldings.Columns.Add(new DataColumn("BlockedQty", typeof(int)));
                        dtHoldings.Columns.Add(new DataColumn("AvailableQty", typeof(int)));

                        int TotFreeQty = 0;
                        int TotBlockQty = 0;
                        int TotAvailQty = 0;
                        string strISIN = string.Empty;
                        string strInstName = string.Empty;
                        string strQty = string.Empty;
                        string strBlockQty = string.Empty;

                        XmlNodeList xnlOrders = objXmlDoc.GetElementsByTagName("HDRPDTL");
                        foreach (XmlNode xn in xnlOrders)
                        {
                            DataRow dr = dtHoldings.NewRow();
                            XmlElement objHoldings = (XmlElement)xn;
                            strISIN = objHoldings.GetElementsByTagName("ISIN_CODE")[0].InnerText;
                            strInstName = objHoldings.GetElementsByTagName("ISIN_NAME")[0].InnerText;
                            strQty = objHoldings.GetElementsByTagName("QUANTITY")[0].InnerText;
                            if (strBankCode == "15")
                            {
                                strBlockQty = objHoldings.GetElementsByTagName("BLOCK_QTY")[0].InnerText;
                            }
                            else
                            {
                                strBlockQty = objHoldings.GetElementsByTagName("TOT_BLOCK_QTY")[0].InnerText;
                            }

                            TotFreeQty = 0;
                            TotBlockQty = 0;
                            TotAvailQty = 0;
                            if (Validation.IsNumeric(strQty))
                            {
                                TotFreeQty = Convert.ToInt32(Convert.ToDouble(strQty));
                            }
                            if (Validation.IsNumeric(strBlockQty))
                            {
                                TotBlockQty = Convert.ToInt32(Convert.ToDouble(strBlockQty));
                            }

                            // Here QUANTITY is the total and the block is subtracted. QUANTITY 100
                            // and block 20 give FreeQty 100, BlockedQty 20 and AvailableQty 80,
                            // unlike the 120, 20, 100 of the other XML branches.
                            TotAvailQty = TotFreeQty - TotBlockQty;

                            dr["ISIN"] = strISIN;
                            dr["ScripName"] = strInstName;
                            dr["FreeQty"] = TotFreeQty;
                            dr["BlockedQty"] = TotBlockQty;
                            dr["AvailableQty"] = TotAvailQty;
                            dtHoldings.Rows.Add(dr);
                            dr = null;
                        }

                        InsertDPHoldingView(objAllDPResponse, dtHoldings, "Y");
                    }
                    else
                    {
                        DataTable dtHoldings = new DataTable();
                        InsertDPHoldingView(objAllDPResponse, dtHoldings, "N");
                    }

                }
                else if (objAllDPResponse.MessageType == "HARP" || objAllDPResponse.MessageType == "HRRP") //HLD/RELEASE RESPONSE
                {
                    if (objAllDPResponse.Result != "")
                    {
                        DataTable dtHoldings = new DataTable();
                        dtHoldings.Columns.Add(new DataColumn("ISIN", typeof(string)));
                        dtHoldings.Columns.Add(new DataColumn("QtySent", typeof(int)));
                        dtHoldings.Columns.Add(new DataColumn("Status", typeof(bool)));
                        dtHoldings.Columns.Add(new DataColumn("QtyReceived", typeof(int)));
                        dtHoldings.Columns.Add(new DataColumn("ResponseCode", typeof(string)));
                        dtHoldings.Columns.Add(new DataColumn("ResponseDesc", typeof(string)));
                        XmlNodeList list = null;
                        if (objAllDPResponse.MessageType == "HARP")
                        {
                            list = objXmlDoc.GetElementsByTagName("HARPDTL");
                        }
                        else if (objAllDPResponse.MessageType == "HRRP")
                        {
                            list = objXmlDoc.GetElementsByTagName("HRRPDTL");
                        }
                        int intQtySent = 0;
                        int intQtyReceived = 0;
                        bool blSuccess = false;
                        string strISIN = string.Empty;
                        string strQty = string.Empty;
                        string strRespCode = string.Empty;
                        string strRespDesc = string.Empty;
                        string strRespQty = string.Empty;
                        string strTransReqNo = string.Empty;
                        string strDPRefNo = string.Empty;
                        foreach (XmlNode xn in list)
                        {
                            DataRow dr = dtHoldings.NewRow();
                            XmlElement objHoldings = (XmlElement)xn;
                            strISIN = objHoldings.GetElementsByTagName("ISIN")[0].InnerText;
                            strQty = objHoldings.GetElementsByTagName("REQQTY")[0].InnerText;
                            strRespCode = objHoldings.GetElementsByTagName("RESPCD")[0].InnerText;
                            strRespDesc = objHoldings.GetElementsByTagName("RESPDESC")[0].InnerText;
                            strRespQty = objHoldings.GetElementsByTagName("RESPQTY")[0].InnerText;
                            strClientKey = objHoldings.GetElementsByTagName("CLIKEY")[0].InnerText;
                            strTransReqNo = objHoldings.GetElementsByTagName("BOS_REF_NO")[0].InnerText;
                            strDPRefNo = objHoldings.GetElementsByTagName("DP_REF_NO")[0].InnerText;

                            intQtySent = 0;
                            intQtyReceived = 0;
                            blSuccess = false;

                            if (Validation.IsNumeric(strQty))
                            {
                                intQtySent = Convert.ToInt32(Convert.ToDouble(strQty));
                            }
                            if (Validation.IsNumeric(strRespQty))
                            {
                                intQtyReceived = Convert.ToInt32(Convert.ToDouble(strRespQty));
                            }
                            // The five-zero code is accepted only for code "15"; every other bank
                            // in this group needs exactly "0000".
                            if (strRespCode == "0000" || (strBankCode == "15" && strRespCode == "00000"))
                            {
                                blSuccess = true;
                            }
                            dr["ISIN"] = strISIN;
                            dr["QtySent"] = intQtySent;
                            dr["Status"] = blSuccess;
                            dr["QtyReceived"] = intQtyReceived;
                            dr["ResponseCode"] = strRespCode;
                            dr["ResponseDesc"] = strRespDesc;
                            dtHoldings.Rows.Add(dr);
                            dr = null;
                        }
                        // The request's key, when present for "SHCIL", replaces the CLIKEY from
                        // the last detail node. The reference numbers still come from that last
                        // node.
                        if (strBankCode == "15" && objDPRequest != null)
                        {
                            strClientKey = objDPRequest.ClientKey;
                            objAllDPResponse.DPBenificiaryId = strClientKey.Substring(0, 8);
                            objAllDPResponse.ClientId = strClientKey.Substring(8);
                        }
                        else
                        {
                            objAllDPResponse.DPBenificiaryId = strClientKey.Substring(0, 8);
                            objAllDPResponse.ClientId = strClientKey.Substring(8);
                        }
                        objAllDPResponse.TransactionReferenceNo = strTransReqNo;
                        objAllDPResponse.BankRefNo = strDPRefNo;
                        objAllDPResponse.SetDPUserDetails(objAllDPResponse.ClientId, "", "", "");

                        if (objAllDPResponse.MessageType == "HARP")
                        {
                            InsertDPHoldResponse(objAllDPResponse, dtHoldings, "Y");
                        }
                        else
                        {
                            InsertDPReleaseResponse(objAllDPResponse, dtHoldings, "Y");
                        }
                    }
                    else
                    {
                        DataTable dtHoldings = new DataTable();
                        if (objAllDPResponse.MessageType == "HARP")
                        {
                            InsertDPHoldResponse(objAllDPResponse, dtHoldings, "N");
                        }
                        else if (objAllDPResponse.MessageType == "HRRP")
                        {
                            InsertDPReleaseResponse(objAllDPResponse, dtHoldings, "N");
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            LogWriter.WriteLog("AllDPResponse.cs", "ProcessDPResponse ", ex.ToString(), "DP");
            // Redirect with false does not end the request. The method returns normally and the
            // redirect is sent when the response completes.
            HttpContext.Current.Response.Redirect("Error.aspx", false);
        }
    }
    /// <summary>
    /// Handles a raw XML string rather than a form collection. FormINGDPResponse parses it, the
    /// whole string becomes Result, and ReqBatchId is copied so the redirect can carry it. Unlike
    /// the other banks, ClientId keeps the full CLIKEY, and only DPBenificiaryId takes the first
    /// eight characters. Exceptions are logged and the browser goes to Error.aspx.
    /// </summary>
    public void ProcessINGResponse(string strResponse)
    {
        clsDPResponse objAllDPResponse = new clsDPResponse();
        try
        {

            objAllDPResponse.FormINGDPResponse(strResponse, "ING");
            string strClientKey = string.Empty;
            XmlDocument objXmlDoc = new XmlDocument();
            objXmlDoc.LoadXml(strResponse);
            objAllDPResponse.DPBankId = "ING";
            objAllDPResponse.Result = strResponse;
            objAllDPResponse.RespBatchId = ReqBatchId;
            // AERP is the holding-view type for this bank. HARP and HRRP are hold and release, and
            // any other type does nothing.
            if (objAllDPResponse.MessageType == "AERP") //HLDVIEW RESPONSE
            {
                if (objAllDPResponse.Result.Trim() != "")
                {
                    XmlElement objCLIKEY = (XmlElement)objXmlDoc.GetElementsByTagName("CLIKEY")[0];
                    strClientKey = objCLIKEY.InnerText.Trim();
                    objAllDPResponse.DPBenificiaryId = strClientKey.Substring(0, 8);
                    objAllDPResponse.ClientId = strClientKey;
                    objAllDPResponse.SetDPUserDetails(objAllDPResponse.ClientId, "", "", "");
                    DataTable dtHoldings = new DataTable();
                    dtHoldings.Columns.Add(new DataColumn("ISIN", typeof(string)));
                    dtHoldings.Columns.Add(new DataColumn("ScripName", typeof(string)));
                    dtHoldings.Columns.Add(new DataColumn("FreeQty", typeof(int)));
                    dtHoldings.Columns.Add(new DataColumn("BlockedQty", typeof(int)));
                    dtHoldings.Columns.Add(new DataColumn("UPQty", typeof(int)));
                    dtHoldings.Columns.Add(new DataColumn("AvailableQty", typeof(int)));

                    int TotFreeQty = 0;
                    int TotBlockQty = 0;
                    int TotUPQty = 0;
                    int TotAvailQty = 0;
                    string strISIN = string.Empty;
                    string strInstName = string.Empty;
                    string strFreeQty = string.Empty;
                    string strBlockQty = string.Empty;
                    string strUPQty = string.Empty;



                    // Each AERPDTL element must carry ISIN, CONAME, FBAL, ONHOLD and UPQTY, or the
                    // null lookup throws.
                    XmlNodeList xnlOrders = objXmlDoc.GetElementsByTagName("AERPDTL");
                    foreach (XmlNode xn in xnlOrders)
                    {
                        DataRow dr = dtHoldings.NewRow();
                        XmlElement objHoldings = (XmlElement)xn;
                        strISIN = objHoldings.GetElementsByTagName("ISIN")[0].InnerText;
                        strInstName = objHoldings.GetElementsByTagName("CONAME")[0].InnerText;
                        strFreeQty = objHoldings.GetElementsByTagName("FBAL")[0].InnerText;
                        strBlockQty = objHoldings.GetElementsByTagName("ONHOLD")[0].InnerText;
                        strUPQty = objHoldings.GetElementsByTagName("UPQTY")[0].InnerText;

                        TotFreeQty = 0;
                        TotBlockQty = 0;
                        TotUPQty = 0;
                        TotAvailQty = 0;
                        if (Validation.IsNumeric(strFreeQty))
                        {
                            TotFreeQty = Convert.ToInt32(Convert.ToDouble(strFreeQty));
                        }
                        if (Validation.IsNumeric(strBlockQty))
                        {
                            TotBlockQty = Convert.ToInt32(Convert.ToDouble(strBlockQty));
                        }
                        if (Validation.IsNumeric(strUPQty))
                        {
                            TotUPQty = Convert.ToInt32(Convert.ToDouble(strUPQty));
                        }
                        // Available is FBAL minus ONHOLD minus UPQTY: 100, 20 and 5 give 75. The
                        // UPQTY index reaches the column created as UPQty because DataTable column
                        // lookups fall back to a case-insensitive match.
                        TotAvailQty = TotFreeQty - TotBlockQty - TotUPQty;
                        dr["ISIN"] = strISIN;
                        dr["ScripName"] = strInstName;
                        dr["FreeQty"] = TotFreeQty;
                        dr["BlockedQty"] = TotBlockQty;
                        dr["UPQTY"] = TotUPQty;
                        dr["AvailableQty"] = TotAvailQty;
                        dtHoldings.Rows.Add(dr);
                        dr = null;


                    }

                    InsertDPHoldingView(objAllDPResponse, dtHoldings, "Y");
                    // The full response text is logged only after the holdings have been passed on
                    // for saving.
                    LogWriter.WriteLog("AllDPResponse", "ProcessINGResponse", "Holding View Received:" + objAllDPResponse.Result);
                }
                else
                {
                    DataTable dtHoldings = new DataTable();
                    InsertDPHoldingView(objAllDPResponse, dtHoldings, "N");
                }

            }
            else if (objAllDPResponse.MessageType == "HARP" || objAllDPResponse.MessageType == "HRRP") //HLD/RELEASE RESPONSE
            {
                if (objAllDPResponse.Result != "")
                {
                    DataTable dtHoldings = new DataTable();
                    dtHoldings.Columns.Add(new DataColumn("ISIN", typeof(string)));
                    dtHoldings.Columns.Add(new DataColumn("QtySent", typeof(int)));
                    dtHoldings.Columns.Add(new DataColumn("Status", typeof(bool)));
                    dtHoldings.Columns.Add(new DataColumn("QtyReceived", typeof(int)));
                    dtHoldings.Columns.Add(new DataColumn("ResponseCode", typeof(string)));
                    dtHoldings.Columns.Add(new DataColumn("ResponseDesc", typeof(string)));
                    XmlNodeList list = null;
                    // Both HARP and HRRP read TXNDTL here. The outer branch already limits the
                    // type to those two, so list is never left null.
                    if (objAllDPResponse.MessageType == "HARP" || objAllDPResponse.MessageType == "HRRP")
                    {
                        list = objXmlDoc.GetElementsByTagName("TXNDTL");
                    }
                    int intQtySent = 0;
                    int intQtyReceived = 0;
                    bool blSuccess = false;

                    string strISIN = string.Empty;
                    string strQty = string.Empty;
                    string strRespCode = string.Empty;
                    string strRespDesc = string.Empty;
                    string strRespQty = string.Empty;
                    foreach (XmlNode xn in list)
                    {
                        DataRow dr = dtHoldings.NewRow();
                        XmlElement objHoldings = (XmlElement)xn;
                        strISIN = objHoldings.GetElementsByTagName("ISIN")[0].InnerText;
                        strQty = objHoldings.GetElementsByTagName("IREQQTY")[0].InnerText;
                        strRespCode = objHoldings.GetElementsByTagName("RESPCD")[0].InnerText;
                        strRespDesc = objHoldings.GetElementsByTagName("RESPDESC")[0].InnerText;
                        // This bank's response quantity element is IRESQTY, which differs from the
                        // IRESPQTY name used for "HDFC" above.
                        strRespQty = objHoldings.GetElementsByTagName("IRESQTY")[0].InnerText;
                        strClientKey = objHoldings.GetElementsByTagName("CLIKEY")[0].InnerText;

                        intQtySent = 0;
                        intQtyReceived = 0;
                        blSuccess = false;

                        if (Validation.IsNumeric(strQty))
                        {
                            intQtySent = Convert.ToInt32(Convert.ToDouble(strQty));
                        }
                        if (Validation.IsNumeric(strRespQty))
                        {
                            intQtyReceived = Convert.ToInt32(Convert.ToDouble(strRespQty));

                        }
                        if (strRespCode == "0000")
                        {
                            blSuccess = true;
                        }

                        dr["ISIN"] = strISIN;
                        dr["QtySent"] = intQtySent;
                        dr["Status"] = blSuccess;
                        dr["QtyReceived"] = intQtyReceived;
                        dr["ResponseCode"] = strRespCode;
                        dr["ResponseDesc"] = strRespDesc;
                        dtHoldings.Rows.Add(dr);
                        dr = null;
                    }
                    // As in the holding view, ClientId keeps the full key and only DPBenificiaryId
                    // is shortened.
                    objAllDPResponse.DPBenificiaryId = strClientKey.Substring(0, 8);
                    objAllDPResponse.ClientId = strClientKey;
                    objAllDPResponse.SetDPUserDetails(objAllDPResponse.ClientId, "", "", "");

                    if (objAllDPResponse.MessageType == "HARP")
                    {
                        InsertDPHoldResponse(objAllDPResponse, dtHoldings, "Y");
                    }
                    else
                    {
                        InsertDPReleaseResponse(objAllDPResponse, dtHoldings, "Y");
                    }


                    LogWriter.WriteLog("AllDPResponse", "ProcessINGResponse", "Response Received:" + objAllDPResponse.Result);
                }
                else
                {
                    DataTable dtHoldings = new DataTable();
                    if (objAllDPResponse.MessageType == "HARP")
                    {
                        InsertDPHoldResponse(objAllDPResponse, dtHoldings, "N");
                    }
                    else if (objAllDPResponse.MessageType == "HRRP")
                    {
                        InsertDPReleaseResponse(objAllDPResponse, dtHoldings, "N");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            LogWriter.WriteLog("AllDPResponse.cs", "ProcessINGResponse", ex.ToString(), "DP");
            HttpContext.Current.Response.Redirect("Error.aspx", false);
        }
    }
    /// <summary>
    /// Saves a hold-sync batch. It finds the user, group and DP id by ClientId. Then, for each row,
    /// it writes a holding-view row carrying only the blocked quantity and records the hold through
    /// stp_InsertDPUCOHoldSyncResponse. When that returns a positive id, it also writes the bank
    /// response and notifies the manager. After a successful lookup it redirects to the calling
    /// page, and on any exception to Error.aspx.
    /// </summary>
    public void InsertDPUCOHoldSyncResponse(clsDPResponse objDPResponse, DataTable dtHoldings, string strRecordsPresent)
    {
        try
        {
            int result = 0;
            string strError = string.Empty;
            string strUserId = objDPResponse.UserId;

            if (objUser == null)
            {
                objUser = new LORVETRO.TradingBL.User(objDPResponse.UserId, objDPResponse.GroupId);
            }

            // Called with the response's original user and group, before the lookup below replaces
            // them. Element 0 becomes the ProductId pair and element 1 the redirect target.
            string[] strAryRequestInitiatedFrom = GetDPRequestInitiatedFrom(objDPResponse.UserId.Trim(), objDPResponse.GroupId.Trim());
            string strProdId = strAryRequestInitiatedFrom[0];
            string strCallingPage = strAryRequestInitiatedFrom[1];

            // The client lookup runs on the user's OM database, while every write below goes to
            // the gateway database.
            dfDPResp = new DataFetcher(objUser.UserInfo.OMConString);
            string strReq = "Exec stp_GetODINDPGatewayDetails '" + QuoteSql(objDPResponse.ClientId) + "', '', ''";
            DataTable dtClientId = dfDPResp.ExecuteTable(strReq, ref result, ref strError);
            dfDPResp.CloseConnection();
            // A failed lookup, or one with no rows, ends the method quietly: nothing is written
            // and no redirect is issued.
            if (result == 0)
            {
                if (dtClientId != null && dtClientId.Rows.Count > 0)
                {
                    strUserId = dtClientId.Rows[0]["sClientId"].ToString().Trim();
                    objDPResponse.UserId = strUserId;

                    string strGroupId = dtClientId.Rows[0]["sGroupId"].ToString().Trim();
                    objDPResponse.GroupId = strGroupId;

                    string strDPId = dtClientId.Rows[0]["sDPId"].ToString().Trim();

                    if (strRecordsPresent == "Y")
                    {
                        dfDPResp = new DataFetcher(GenericConfigManager.DPGATEWAY_CONN_STRING);
                        string strFlag = "N";
                        for (int intRowCount = 0; intRowCount < dtHoldings.Rows.Count; intRowCount++)
                        {
                            // The first row of the batch is sent with flag "D" and every later row
                            // with "N". An empty table sends no row at all, and so never sends
                            // "D".
                            if (intRowCount == 0)
                            {
                                strFlag = "D";
                            }
                            else
                            {
                                strFlag = "N";
                            }
                            // For this path the procedure receives a blank scrip name, 0 as free,
                            // the received quantity as blocked, and 0 as available.
                            strReq = "Exec stp_InsertHoldingView '" + strFlag + "', '" + QuoteSql(strUserId) + "', '" + QuoteSql(strGroupId) + "', '" + QuoteSql(objDPResponse.DPBankId) + "', ";
                            strReq += "'" + QuoteSql(objDPResponse.ClientId) + "', '" + QuoteSql(strDPId) + "', ' ', ";
                            strReq += "'" + QuoteSql(dtHoldings.Rows[intRowCount]["ISIN"].ToString().Trim()) + "', 0 , ";
                            strReq += dtHoldings.Rows[intRowCount]["QtyReceived"].ToString().Trim() + ", 0 ";
                            result = 0;
                            strError = "";
                            dfDPResp.ExecuteQuery(strReq, ref result, ref strError);
                            dfDPResp.CloseConnection();
                            if (result != 0)
                            {
                                LogWriter.WriteLog("AllDPResponse.cs", "InsertDPHoldingView", strError, "DP");
                            }

                            // A separate Enterprise Library Database on the same gateway string
                            // records the hold. Convert.ToInt32 turns a null scalar into 0, which
                            // skips the bank-response and manager steps for that row.
                            Database db = DatabaseFactory.CreateDatabase(GenericConfigManager.DPGATEWAY_CONN_STRING, true);
                            object objOutValue = db.ExecuteScalar("stp_InsertDPUCOHoldSyncResponse", objDPResponse.MessageValue,
                             objDPResponse.TransactionReferenceNo, strUserId, strGroupId, objDPResponse.Exchange,
                             objDPResponse.DPBankId, objDPResponse.ClientId, objDPResponse.DPBenificiaryId, "",
                             Convert.ToString(dtHoldings.Rows[intRowCount]["ISIN"]).Trim(), Convert.ToInt32(dtHoldings.Rows[intRowCount]["QtyReceived"]), "HOLD RESPONSE SUCCESS");
                            int intDPAppId = Convert.ToInt32(objOutValue);

                            if (intDPAppId > 0)
                            {
                                try
                                {
                                    InsertDPBankResponse(string.Empty, strUserId, strGroupId, dtHoldings.Rows[intRowCount]["ISIN"].ToString().Trim(),
                                         intDPAppId, objDPResponse, 0, "HOLD RESPONSE SUCCESS");
                                }
                                catch (Exception ex)
                                {
                                    LogWriter.WriteLog("AllDPResponse.cs", "InsertDPHoldResponse ", ex.ToString(), "DP");
                                }
                                // Manager Response//
                                int intMsgCode = Convert.ToInt32(ConfigManager.DP_ALLOCATION_MSGCODE);
                                // Each follow-up call has its own try/catch, so a failure is
                                // logged and the loop moves on to the next row. The configured
                                // message code is converted just before this try, so a non-numeric
                                // setting throws outside it and ends the whole method in the outer
                                // catch.
                                try
                                {
                                    SendResponseToManager(intMsgCode, strUserId, strGroupId, dtHoldings.Rows[intRowCount]["ISIN"].ToString().Trim(),
                                         intDPAppId, objDPResponse, "HOLD RESPONSE SUCCESS");

                                }
                                catch (Exception ex)
                                {
                                    LogWriter.WriteLog("AllDPResponse.cs", "InsertDPHoldResponse ", ex.ToString(), "DP");
                                }
                            }
                        }
                    }
                    // The redirect carries msg, UserId, GroupId, BankId and ProductId, encrypted
                    // by CryptoQueryStringHandler. UserId and GroupId are the looked-up values,
                    // not the ones the response arrived with.
                    if (objDPResponse.DPBankId == Constants.C_S_BANK_ID_UCOHOLDSYNC)
                    {
                        NameValueCollection colValues = new NameValueCollection();
                        colValues.Add("msg", objDPResponse.MessageType.ToString());
                        colValues.Add("UserId", objDPResponse.UserId.Trim());
                        colValues.Add("GroupId", objDPResponse.GroupId.Trim());
                        colValues.Add("BankId", objDPResponse.DPBankId.Trim());
                        colValues.Add("ProductId", strProdId);
                        string strEncQueryStrings = "?" + CryptoQueryStringHandler.EncryptQueryStrings(colValues, "<QUERYSTRING_PASSWORD>");
                        HttpContext.Current.Response.Redirect(string.Format("{0}{1}", strCallingPage, strEncQueryStrings), false);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception, including one from a malformed row or a missing configuration value,
            // lands here. The request then ends on Error.aspx.
            LogWriter.WriteLog("AllDPResponse.cs", "InsertDPUCOHoldSyncResponse ", ex.ToString(), "DP");
            HttpContext.Current.Response.Redirect("Error.aspx", false);
        }
        finally
        {
            // Closes whichever fetcher the field holds last, which may be one created by
            // InsertDPBankResponse during the loop.
            if (dfDPResp != null)
            {
                if (dfDPResp.IsConnected)
                {
                    dfDPResp.CloseConnection();
                }
            }

        }
    }
    /// <summary>
    /// Writes a user's holdings from the table and redirects to the calling page. Holdings are
    /// keyed by the user, group and DP id found by ClientId. When strRecordsPresent is not "Y", the
    /// rows are skipped but the lookup and redirect still happen. A failed lookup redirects to
    /// Error.aspx, while a lookup that succeeds with no rows ends without any redirect.
    /// </summary>
    public void InsertDPHoldingView(clsDPResponse objDPResponse, DataTable dtHoldings, string strRecordsPresent)
    {
        try
        {
            int result = 0;
            string strError = string.Empty;
            string strUserId = objDPResponse.UserId;
            if (objUser == null)
            {
                objUser = new LORVETRO.TradingBL.User(objDPResponse.UserId, objDPResponse.GroupId);
            }

            // Like the other Insert methods, this reads the calling page using the response's user
            // and group as they arrived, before the lookup replaces them.
            string[] strAryRequestInitiatedFrom = GetDPRequestInitiatedFrom(objDPResponse.UserId.Trim(), objDPResponse.GroupId.Trim());
            string strProdId = strAryRequestInitiatedFrom[0];
            string strCallingPage = strAryRequestInitiatedFrom[1];

            dfDPResp = new DataFetcher(objUser.UserInfo.OMConString);
            string strReq = "Exec stp_GetODINDPGatewayDetails '" + QuoteSql(objDPResponse.ClientId) + "', '', ''";
            DataTable dtClientId = dfDPResp.ExecuteTable(strReq, ref result, ref strError);
            dfDPResp.CloseConnection();

            // More than one match for the ClientId is logged and settled by a second lookup on
            // UserId and GroupId, and the first row of that result is used. The retry's result
            // code replaces the first lookup's, so the check below reflects whichever lookup ran
            // last.
            if (dtClientId != null && dtClientId.Rows.Count > 1)
            {
                LogWriter.WriteLog("AllDPResponse.cs", "InsertDPHoldingView: duplicate benificiarynumber count " + dtClientId.Rows.Count.ToString() + "|" + objDPResponse.UserId, "", "DP");

                strReq = "Exec stp_GetODINDPGatewayDetails '', '" + QuoteSql(objDPResponse.UserId) + "', '" + QuoteSql(objDPResponse.GroupId) + "'";
                dtClientId = dfDPResp.ExecuteTable(strReq, ref result, ref strError);
                dfDPResp.CloseConnection();
            }

            if (result == 0)
            {
                if (dtClientId != null && dtClientId.Rows.Count > 0)
                {
                    // The looked-up values are written back onto the response object, so the
                    // redirect and any later use carry them instead of the original ones.
                    strUserId = dtClientId.Rows[0]["sClientId"].ToString().Trim();
                    objDPResponse.UserId = strUserId;

                    string strGroupId = dtClientId.Rows[0]["sGroupId"].ToString().Trim();
                    objDPResponse.GroupId = strGroupId;

                    string strDPId = dtClientId.Rows[0]["sDPId"].ToString().Trim();
                    if (strRecordsPresent == "Y")
                    {
                        dfDPResp = new DataFetcher(GenericConfigManager.DPGATEWAY_CONN_STRING);
                        string strFlag = "N";
                        for (int intRowCount = 0; intRowCount < dtHoldings.Rows.Count; intRowCount++)
                        {
                            if (intRowCount == 0)
                            {
                                strFlag = "D";
                            }
                            else
                            {
                                strFlag = "N";
                            }
                            strReq = "Exec stp_InsertHoldingView '" + strFlag + "', '" + QuoteSql(strUserId) + "', '" + QuoteSql(strGroupId) + "', '" + QuoteSql(objDPResponse.DPBankId) + "', ";
                            // Scrip names have ' replaced by a backtick instead of doubled, so a
                            // name such as A'B is stored as A`B. The quantities are inserted as
                            // bare numbers.
                            strReq += "'" + QuoteSql(objDPResponse.ClientId) + "', '" + QuoteSql(strDPId) + "', '" + Convert.ToString(dtHoldings.Rows[intRowCount]["ScripName"]).Trim().Replace("'", "`") + "', ";
                            strReq += "'" + QuoteSql(Convert.ToString(dtHoldings.Rows[intRowCount]["ISIN"]).Trim()) + "', " + Convert.ToString(dtHoldings.Rows[intRowCount]["FreeQty"]).Trim() + ", ";
                            strReq += Convert.ToString(dtHoldings.Rows[intRowCount]["BlockedQty"]).Trim() + ", " + Convert.ToString(dtHoldings.Rows[intRowCount]["AvailableQty"]).Trim() + " ";

                            // The procedure receives 11 arguments, plus UPQTY when that column
                            // exists, plus PRICE after it. A table with PRICE but no UPQTY sends 0
                            // in the UPQTY position so that PRICE keeps its place. "SIB" tables
                            // therefore end with ", 0, price", and "ING" and "BOB" tables end with
                            // the UPQTY value only.
                            if (dtHoldings.Columns.Contains("UPQTY"))
                            {
                                strReq += ", " + Convert.ToString(dtHoldings.Rows[intRowCount]["UPQTY"]).Trim();
                                WEBBL.ErrorLogInfo.WriteInfoLog("UPQTY.cs ** " + dtHoldings.Rows[intRowCount]["UPQTY"]);
                                if (dtHoldings.Columns.Contains("PRICE"))
                                {
                                    strReq += ", " + Convert.ToDecimal(dtHoldings.Rows[intRowCount]["PRICE"]);
                                }
                            }
                            else if (dtHoldings.Columns.Contains("PRICE"))
                            {
                                strReq += ",0, " + Convert.ToDecimal(dtHoldings.Rows[intRowCount]["PRICE"]);
                            }
                            result = 0;
                            strError = "";
                            // A failed row is logged and the loop continues, so a batch can be
                            // stored partly.
                            dfDPResp.ExecuteQuery(strReq, ref result, ref strError);
                            dfDPResp.CloseConnection();
                            if (result != 0)
                            {
                                LogWriter.WriteLog("AllDPResponse.cs", "InsertDPHoldingView", strError, "DP");
                            }
                        }
                    }
                    // "PNB" responses pass the numeric MessageValue as msg; every other bank
                    // passes MessageType.
                    NameValueCollection colValues = new NameValueCollection();
                    if (objDPResponse.DPBankId == "PNB")
                    {
                        colValues.Add("msg", objDPResponse.MessageValue.ToString());
                    }
                    else
                    {
                        colValues.Add("msg", objDPResponse.MessageType.ToString());
                    }

                    colValues.Add("UserId", objDPResponse.UserId.Trim());
                    colValues.Add("GroupId", objDPResponse.GroupId.Trim());
                    colValues.Add("BankId", objDPResponse.DPBankId.Trim());
                    colValues.Add("ProductId", strProdId);
                    string strEncQueryStrings = "?" + CryptoQueryStringHandler.EncryptQueryStrings(colValues, "<QUERYSTRING_PASSWORD>");
                    HttpContext.Current.Response.Redirect(string.Format("{0}{1}", strCallingPage, strEncQueryStrings), false);

                }
            }
            else
            {
                // A failed lookup leaves no rows written and sends the user to the error page
                // instead of the calling page.
                LogWriter.WriteLog("AllDPResponse.cs", "InsertDPHoldingView", strError, "DP");
                HttpContext.Current.Response.Redirect("Error.aspx", false);
            }
        }
        catch (Exception ex)
        {
            LogWriter.WriteLog("AllDPResponse.cs", "InsertDPHoldingView ", ex.ToString(), "DP");
            HttpContext.Current.Response.Redirect("Error.aspx", false);
        }
        finally
        {
            if (dfDPResp != null)
            {
                if (dfDPResp.IsConnected)
                {
                    dfDPResp.CloseConnection();
                }
            }
        }
    }
    /// <summary>
    /// Applies a hold response. For each successful row it updates the stored holding by the
    /// received quantity, records the bank response and notifies the manager. For each failed row
    /// it only records the response with code 1. It then redirects by bank id. The lookup and error
    /// rules match InsertDPHoldingView, without the duplicate-client retry.
    /// </summary>
    public void InsertDPHoldResponse(clsDPResponse objDPResponse, DataTable dtHoldings, string strRecordsPresent)
    {
        try
        {
            string strReq = string.Empty, strError = string.Empty;
            int intResult = 0;
            bool blResult = true;
            string strUserId = objDPResponse.UserId;

            // Reads RespCode as it came in, before InsertDPBankResponse overwrites it in the loop.
            // A three-character code on a "PNB" response suppresses the final redirect.
            if (objDPResponse.RespCode != null && objDPResponse.RespCode.Length == 3)
            {
                if (objDPResponse.DPBankId == "PNB")
                {
                    blResult = false;
                }
            }

            if (objUser == null)
            {
                objUser = new LORVETRO.TradingBL.User(objDPResponse.UserId, objDPResponse.GroupId);
            }

            string[] strAryRequestInitiatedFrom = GetDPRequestInitiatedFrom(objDPResponse.UserId.Trim(), objDPResponse.GroupId.Trim());
            string strProdId = strAryRequestInitiatedFrom[0];
            string strCallingPage = strAryRequestInitiatedFrom[1];

            dfDPResp = new DataFetcher(objUser.UserInfo.OMConString);
            strReq = "Exec stp_GetODINDPGatewayDetails '" + QuoteSql(objDPResponse.ClientId) + "', '', ''";
            DataTable dtClientId = dfDPResp.ExecuteTable(strReq, ref intResult, ref strError);
            dfDPResp.CloseConnection();
            if (intResult == 0)
            {
                if (dtClientId != null && dtClientId.Rows.Count > 0)
                {
                    // Unlike the other Insert methods, sClientId and sGroupId are not trimmed
                    // here.
                    strUserId = Convert.ToString(dtClientId.Rows[0]["sClientId"]);
                    objDPResponse.UserId = strUserId;

                    string strGroupId = Convert.ToString(dtClientId.Rows[0]["sGroupId"]);
                    objDPResponse.GroupId = strGroupId;


                    if (strRecordsPresent == "Y")
                    {
                        // All row updates and the follow-up calls below use the gateway database.
                        dfDPResp = new DataFetcher(GenericConfigManager.DPGATEWAY_CONN_STRING);

                        for (int intRowCount = 0; intRowCount < dtHoldings.Rows.Count; intRowCount++)
                        {
                            // Status decides the path. When true, stp_UpdateHoldingView receives
                            // the received quantity as a positive amount. When false, nothing
                            // changes in the holdings and only the failure is recorded.
                            if (Convert.ToBoolean(dtHoldings.Rows[intRowCount]["Status"]))
                            {
                                strReq = "Exec stp_UpdateHoldingView '" + QuoteSql(strUserId) + "', '" + QuoteSql(strGroupId) + "', '" + QuoteSql(objDPResponse.DPBankId) + "', ";
                                strReq += "'" + QuoteSql(objDPResponse.ClientId) + "', '" + QuoteSql(objDPResponse.DPBenificiaryId) + "', '" + QuoteSql(Convert.ToString(dtHoldings.Rows[intRowCount]["ISIN"]).Trim()) + "', ";
                                strReq += Convert.ToString(dtHoldings.Rows[intRowCount]["QtyReceived"]).Trim() + " ";
                                intResult = 0;
                                strError = "";
                                dfDPResp.ExecuteQuery(strReq, ref intResult, ref strError);
                                dfDPResp.CloseConnection();
                                if (intResult != 0)
                                {
                                    LogWriter.WriteLog("AllDPResponse.cs", "InsertDPHoldResponse", strError, "DP");
                                }

                                // Additional Details Table Entry //
                                try
                                {
                                    // InsertDPBankResponse replaces dfDPResp with its own gateway
                                    // fetcher and closes it. The next iteration's update therefore
                                    // runs on that fetcher.
                                    InsertDPBankResponse(string.Empty, strUserId, strGroupId, Convert.ToString(dtHoldings.Rows[intRowCount]["ISIN"]).Trim(),
                                         Convert.ToInt32(dtHoldings.Rows[intRowCount]["QtyReceived"]), objDPResponse, 0, "HOLD RESPONSE SUCCESS");
                                }
                                catch (Exception ex)
                                {
                                    LogWriter.WriteLog("AllDPResponse.cs", "InsertDPHoldResponse ", ex.ToString(), "DP");
                                }
                                // Manager Response//
                                int intMsgCode = Convert.ToInt32(ConfigManager.DP_ALLOCATION_MSGCODE);

                                // Runs only for successful rows. The manager receives the received
                                // quantity and the fixed message text for a successful hold.
                                try
                                {
                                    SendResponseToManager(intMsgCode, strUserId, strGroupId, Convert.ToString(dtHoldings.Rows[intRowCount]["ISIN"]).Trim(),
                                        Convert.ToInt32(dtHoldings.Rows[intRowCount]["QtyReceived"]), objDPResponse, "HOLD RESPONSE SUCCESS");

                                }
                                catch (Exception ex)
                                {
                                    LogWriter.WriteLog("AllDPResponse.cs", "InsertDPHoldResponse ", ex.ToString(), "DP");
                                }
                            }
                            else
                            {
                                try
                                {
                                    InsertDPBankResponse(string.Empty, strUserId, strGroupId, Convert.ToString(dtHoldings.Rows[intRowCount]["ISIN"]).Trim(),
                                        Convert.ToInt32(dtHoldings.Rows[intRowCount]["QtyReceived"]), objDPResponse, 1, "HOLD RESPONSE FAILURE");
                                }

                                catch (Exception ex)
                                {
                                    LogWriter.WriteLog("AllDPResponse.cs", "InsertDPHoldResponse ", ex.ToString(), "DP");
                                }
                            }
                        }
                    }

                    // Every bank id gets the same encrypted redirect, with two exceptions. "PNB"
                    // sends MessageValue, and only when blResult is true. "ING" also sends BatchId
                    // from RespBatchId. An id missing from this chain, or "PNB" with blResult
                    // false, returns with no redirect.
                    if (objDPResponse.DPBankId == "PNB")
                    {
                        if (blResult == true)
                        {
                            NameValueCollection colValues = new NameValueCollection();
                            colValues.Add("msg", objDPResponse.MessageValue.ToString());
                            colValues.Add("UserId", objDPResponse.UserId.Trim());
                            colValues.Add("GroupId", objDPResponse.GroupId.Trim());
                            colValues.Add("BankId", objDPResponse.DPBankId.Trim());
                            colValues.Add("ProductId", strProdId);
                            string strEncQueryStrings = "?" + CryptoQueryStringHandler.EncryptQueryStrings(colValues, "<QUERYSTRING_PASSWORD>");
                            HttpContext.Current.Response.Redirect(string.Format("{0}{1}", strCallingPage, strEncQueryStrings), false);
                        }
                        
                    }
                    else if (objDPResponse.DPBankId == "BOM")
                    {
                        NameValueCollection colValues = new NameValueCollection();
                        colValues.Add("msg", objDPResponse.MessageType.ToString());
                        colValues.Add("UserId", objDPResponse.UserId.Trim());
                        colValues.Add("GroupId", objDPResponse.GroupId.Trim());
                        colValues.Add("BankId", objDPResponse.DPBankId.Trim());
                        colValues.Add("ProductId", strProdId);
                        string strEncQueryStrings = "?" + CryptoQueryStringHandler.EncryptQueryStrings(colValues, "<QUERYSTRING_PASSWORD>");
                        HttpContext.Current.Response.Redirect(string.Format("{0}{1}", strCallingPage, strEncQueryStrings), false);
                    }
                    else if (objDPResponse.DPBankId == "SIB")
                    {
                        NameValueCollection colValues = new NameValueCollection();
                        colValues.Add("msg", objDPResponse.MessageType.ToString());
                        colValues.Add("UserId", objDPResponse.UserId.Trim());
                        colValues.Add("GroupId", objDPResponse.GroupId.Trim());
                        colValues.Add("BankId", objDPResponse.DPBankId.Trim());
                        colValues.Add("ProductId", strProdId);
                        string strEncQueryStrings = "?" + CryptoQueryStringHandler.EncryptQueryStrings(colValues, "<QUERYSTRING_PASSWORD>");
                        HttpContext.Current.Response.Redirect(string.Format("{0}{1}", strCallingPage, strEncQueryStrings), false);
                    }
                    else if (objDPResponse.DPBankId == "CBI")
                    {
                        NameValueCollection colValues = new NameValueCollection();
                        colValues.Add("msg", objDPResponse.MessageType.ToString());
                        colValues.Add("UserId", objDPResponse.UserId.Trim());
                        colValues.Add("GroupId", objDPResponse.GroupId.Trim());
                        colValues.Add("BankId", objDPResponse.DPBankId.Trim());
                        colValues.Add("ProductId", strProdId);
                        string strEncQueryStrings = "?" + CryptoQueryStringHandler.EncryptQueryStrings(colValues, "<QUERYSTRING_PASSWORD>");
                        HttpContext.Current.Response.Redirect(string.Format("{0}{1}", strCallingPage, strEncQueryStrings), false);
                    }
                    else if (objDPResponse.DPBankId == "HDFC")
                    {
                        NameValueCollection colValues = new NameValueCollection();
                        colValues.Add("msg", objDPResponse.MessageType.ToString());
                        colValues.Add("UserId", objDPResponse.UserId.Trim());
                        colValues.Add("GroupId", objDPResponse.GroupId.Trim());
                        colValues.Add("BankId", objDPResponse.DPBankId.Trim());
                        colValues.Add("ProductId", strProdId);
                        string strEncQueryStrings = "?" + CryptoQueryStringHandler.EncryptQueryStrings(colValues, "<QUERYSTRING_PASSWORD>");
                        HttpContext.Current.Response.Redirect(string.Format("{0}{1}", strCallingPage, strEncQueryStrings), false);
                    }
                    else if (objDPResponse.DPBankId == "ANDHRA")
                    {
                        NameValueCollection colValues = new NameValueCollection();
                        colValues.Add("msg", objDPResponse.MessageType.ToString());
                        colValues.Add("UserId", objDPResponse.UserId.Trim());
                        colValues.Add("GroupId", objDPResponse.GroupId.Trim());
                        colValues.Add("BankId", objDPResponse.DPBankId.Trim());
                        colValues.Add("ProductId", strProdId);
                        string strEncQueryStrings = "?" + CryptoQueryStringHandler.EncryptQueryStrings(colValues, "<QUERYSTRING_PASSWORD>");
                        HttpContext.Current.Response.Redirect(string.Format("{0}{1}", strCallingPage, strEncQueryStrings), false);
                    }
                    else if (objDPResponse.DPBankId == "UBI")
                    {
                        NameValueCollection colValues = new NameValueCollection();
                        colValues.Add("msg", objDPResponse.MessageType.ToString());
                        colValues.Add("UserId", objDPResponse.UserId.Trim());
                        colValues.Add("GroupId", objDPResponse.GroupId.Trim());
                        colValues.Add("BankId", objDPResponse.DPBankId.Trim());
                        colValues.Add("ProductId", strProdId);
                        string strEncQueryStrings = "?" + CryptoQueryStringHandler.EncryptQueryStrings(colValues, "<QUERYSTRING_PASSWORD>");
                        HttpContext.Current.Response.Redirect(string.Format("{0}{1}", strCallingPage, strEncQueryStrings), false);
                    }
                    else if (objDPResponse.DPBankId == "BOB")
                    {
                        NameValueCollection colValues = new NameValueCollection();
                        colValues.Add("msg", objDPResponse.MessageType.ToString());
                        colValues.Add("UserId", objDPResponse.UserId.Trim());
                        colValues.Add("GroupId", objDPResponse.GroupId.Trim());
                        colValues.Add("BankId", objDPResponse.DPBankId.Trim());
                        colValues.Add("ProductId", strProdId);
                        string strEncQueryStrings = "?" + CryptoQueryStringHandler.EncryptQueryStrings(colValues, "<QUERYSTRING_PASSWORD>");
                        HttpContext.Current.Response.Redirect(string.Format("{0}{1}", strCallingPage, strEncQueryStrings), false);
                    }
                    else if (objDPResponse.DPBankId == "AXISNSDL")
                    {
                        NameValueCollection colValues = new NameValueCollection();
                        colValues.Add("msg", objDPResponse.MessageType.ToString());
                        colValues.Add("UserId", objDPResponse.UserId.Trim());
                        colValues.Add("GroupId", objDPResponse.GroupId.Trim());
                        colValues.Add("BankId", objDPResponse.DPBankId.Trim());
                        colValues.Add("ProductId", strProdId);
                        string strEncQueryStrings = "?" + CryptoQueryStringHandler.EncryptQueryStrings(colValues, "<QUERYSTRING_PASSWORD>");
                        HttpContext.Current.Response.Redirect(string.Format("{0}{1}", strCallingPage, strEncQueryStrings), false);
                    }
                    else if (objDPResponse.DPBankId == "AXISCDSL")
                    {
                        NameValueCollection colValues = new NameValueCollection();
                        colValues.Add("msg", objDPResponse.MessageType.ToString());
                        colValues.Add("UserId", objDPResponse.UserId.Trim());
                        colValues.Add("GroupId", objDPResponse.GroupId.Trim());
                        colValues.Add("BankId", objDPResponse.DPBankId.Trim());
                        colValues.Add("ProductId", strProdId);
                        string strEncQueryStrings = "?" + CryptoQueryStringHandler.EncryptQueryStrings(colValues, "<QUERYSTRING_PASSWORD>");
                        HttpContext.Current.Response.Redirect(string.Format("{0}{1}", strCallingPage, strEncQueryStrings), false);
                    }
                    else if (objDPResponse.DPBankId == "FED")
                    {
                        NameValueCollection colValues = new NameValueCollection();
                        colValues.Add("msg", objDPResponse.MessageType.ToString());
                        colValues.Add("UserId", objDPResponse.UserId.Trim());
                        colValues.Add("GroupId", objDPResponse.GroupId.Trim());
                        colValues.Add("BankId", objDPResponse.DPBankId.Trim());
                        colValues.Add("ProductId", strProdId);
                        string strEncQueryStrings = "?" + CryptoQueryStringHandler.EncryptQueryStrings(colValues, "<QUERYSTRING_PASSWORD>");
                        HttpContext.Current.Response.Redirect(string.Format("{0}{1}", strCallingPage, strEncQueryStrings), false);
                    }
                    else if (objDPResponse.DPBankId == "ING")
                    {
                        NameValueCollection colValues = new NameValueCollection();
                        colValues.Add("msg", objDPResponse.MessageType.ToString());
                        colValues.Add("UserId", objDPResponse.UserId.Trim());
                        colValues.Add("GroupId", objDPResponse.GroupId.Trim());
                        colValues.Add("BankId", objDPResponse.DPBankId.Trim());
                        colValues.Add("BatchId", objDPResponse.RespBatchId.Trim());
                        colValues.Add("ProductId", strProdId);
                        string strEncQueryStrings = "?" + CryptoQueryStringHandler.EncryptQueryStrings(colValues, "<QUERYSTRING_PASSWORD>");
                        HttpContext.Current.Response.Redirect(string.Format("{0}{1}", strCallingPage, strEncQueryStrings), false);
                    }
                    else if (objDPResponse.DPBankId == "SHCIL")
                    {
                        NameValueCollection colValues = new NameValueCollection();
                        colValues.Add("msg", objDPResponse.MessageType.ToString());
                        colValues.Add("UserId", objDPResponse.UserId.Trim());
                        colValues.Add("GroupId", objDPResponse.GroupId.Trim());
                        colValues.Add("BankId", objDPResponse.DPBankId.Trim());
                        colValues.Add("ProductId", strProdId);
                        string strEncQueryStrings = "?" + CryptoQueryStringHandler.EncryptQueryStrings(colValues, "<QUERYSTRING_PASSWORD>");
                        HttpContext.Current.Response.Redirect(string.Format("{0}{1}", strCallingPage, strEncQueryStrings), false);
                    }
                }
            }
            else
            {
                // Reached when the client lookup reports an error. Nothing has been written at
                // that point.
                LogWriter.WriteLog("AllDPResponse.cs", "InsertDPHoldResponse", strError, "DP");
                HttpContext.Current.Response.Redirect("Error.aspx", false);
            }
        }
        catch (Exception ex)
        {
            LogWriter.WriteLog("AllDPResponse.cs", "InsertDPHoldResponse ", ex.ToString(), "DP");
            HttpContext.Current.Response.Redirect("Error.aspx", false);
        }
        finally
        {
            if (dfDPResp != null)
            {
                if (dfDPResp.IsConnected)
                {
                    dfDPResp.CloseConnection();
                }
            }
        }
    }
    /// <summary>
    /// Applies a release response. Each successful row updates the stored holding through
    /// stp_UpdateHoldingView, and each failed row notifies the manager instead. Every row is then
    /// recorded through InsertDPBankResponse; when that succeeds, the row's status is marked "Y"
    /// through UpdateDPResponseStatus. Lookup failures follow the same rules as
    /// InsertDPHoldingView.
    /// </summary>
    public void InsertDPReleaseResponse(clsDPResponse objDPResponse, DataTable dtHoldings, string strRecordsPresent)
    {
        try
        {
            int result = 0;
            string strError = string.Empty;
            string strUserId = objDPResponse.UserId;
            if (objUser == null)
            {
                objUser = new LORVETRO.TradingBL.User(objDPResponse.UserId, objDPResponse.GroupId);
            }

            string[] strAryRequestInitiatedFrom = GetDPRequestInitiatedFrom(objDPResponse.UserId.Trim(), objDPResponse.GroupId.Trim());
            string strProdId = strAryRequestInitiatedFrom[0];
            string strCallingPage = strAryRequestInitiatedFrom[1];

            dfDPResp = new DataFetcher(objUser.UserInfo.OMConString);
            string strReq = "Exec stp_GetODINDPGatewayDetails '" + QuoteSql(objDPResponse.ClientId) + "', '', ''";
            DataTable dtClientId = dfDPResp.ExecuteTable(strReq, ref result, ref strError);
            dfDPResp.CloseConnection();

            if (result == 0)
            {
                if (dtClientId != null && dtClientId.Rows.Count > 0)
                {
                    strUserId = dtClientId.Rows[0]["sClientId"].ToString().Trim();
                    objDPResponse.UserId = strUserId;
                    string strGroupId = dtClientId.Rows[0]["sGroupId"].ToString().Trim();
                    objDPResponse.GroupId = strGroupId;


                    if (strRecordsPresent == "Y")
                    {
                        int intQtyReceived = 0;
                        int intQty = 0;
                        int intResponseCode = 0;
                        string strISIN = string.Empty;
                        string strMsg = string.Empty;

                        // Read once before the loop. A non-numeric configuration value throws
                        // here, so no row is processed and the method ends on Error.aspx.
                        int intMsgCode = Convert.ToInt32(ConfigManager.DP_ALLOCATION_MSGCODE);

                        dfDPResp = new DataFetcher(GenericConfigManager.DPGATEWAY_CONN_STRING);
                        for (int intRowCount = 0; intRowCount < dtHoldings.Rows.Count; intRowCount++)
                        {
                            strISIN = dtHoldings.Rows[intRowCount]["ISIN"].ToString().Trim();
                            intQtyReceived = Convert.ToInt32(dtHoldings.Rows[intRowCount]["QtyReceived"].ToString().Trim());

                            // "PNB" sends the quantity as received and every other bank sends its
                            // negative. With QtyReceived 50, the update gets 50 for "PNB" and -50
                            // otherwise. The manager call on a failed row uses this signed value,
                            // while InsertDPBankResponse gets the unsigned one.
                            if (objDPResponse.DPBankId == "PNB")
                            {
                                intQty = intQtyReceived;
                            }
                            else
                            {
                                intQty = -1 * intQtyReceived;
                            }


                            if (Convert.ToBoolean(dtHoldings.Rows[intRowCount]["Status"]))
                            {
                                strReq = "Exec stp_UpdateHoldingView '" + QuoteSql(strUserId) + "', '" + QuoteSql(strGroupId) + "', '" + QuoteSql(objDPResponse.DPBankId) + "', ";
                                strReq += "'" + QuoteSql(objDPResponse.ClientId) + "', '" + QuoteSql(objDPResponse.DPBenificiaryId) + "', '" + QuoteSql(strISIN) + "', ";
                                strReq += intQty.ToString() + " ";
                                result = 0;
                                // The response code and message are set on both paths, because the
                                // bank-response record below is written for every row, successful
                                // or not.
                                intResponseCode = 0;
                                strError = string.Empty;
                                strMsg = "RELEASE RESPONSE SUCCESS";

                                dfDPResp.ExecuteQuery(strReq, ref result, ref strError);
                                dfDPResp.CloseConnection();
                                if (result != 0)
                                {
                                    LogWriter.WriteLog("AllDPResponse.cs", "InsertDPReleaseResponse", strError, "DP");
                                }
                            }
                            else
                            {
                                intResponseCode = 1;
                                strMsg = "RELEASE RESPONSE FAILURE";
                                try
                                {
                                    SendResponseToManager(intMsgCode, strUserId, strGroupId, strISIN, intQty, objDPResponse, "HOLD RESPONSE SUCCESS");

                                }
                                catch (Exception ex)
                                {
                                    LogWriter.WriteLog("AllDPResponse.cs", "InsertDPReleaseResponse ", ex.ToString(), "DP");
                                }

                            }
                            // The status update depends only on InsertDPBankResponse not throwing.
                            // A nonzero procedure result inside it is logged but still counts as
                            // success.
                            bool blDPBankResponse = false;
                            try
                            {
                                blDPBankResponse = InsertDPBankResponse(string.Empty, strUserId, strGroupId, strISIN,
                                    intQtyReceived, objDPResponse, intResponseCode, strMsg);
                            }
                            catch (Exception ex)
                            {
                                LogWriter.WriteLog("AllDPResponse.cs", "InsertDPReleaseResponse ", ex.ToString(), "DP");
                            }

                            if (blDPBankResponse)
                            {
                                UpdateDPResponseStatus(strUserId, strGroupId, dtHoldings.Rows[intRowCount]["ISIN"].ToString().Trim(),
                                    objDPResponse, "Y");
                            }

                        }
                    }
                    // msg is MessageValue for "PNB" and MessageType for the listed ids. Any other
                    // id, such as "HDFC" or "FED", redirects without a msg pair.
                    NameValueCollection colValues = new NameValueCollection();
                    if (objDPResponse.DPBankId == "PNB")
                    {
                        colValues.Add("msg", objDPResponse.MessageValue.ToString());
                    }
                    else if (objDPResponse.DPBankId == "BOM" || objDPResponse.DPBankId == "SIB" || objDPResponse.DPBankId == "CBI" ||
                    objDPResponse.DPBankId == "ANDHRA" || objDPResponse.DPBankId == "UBI" || objDPResponse.DPBankId == "ING" ||
                    objDPResponse.DPBankId == "BOB" || objDPResponse.DPBankId == "AXISNSDL" || objDPResponse.DPBankId == "AXISCDSL" ||
                    objDPResponse.DPBankId == "SHCIL")
                    {
                        colValues.Add("msg", objDPResponse.MessageType.ToString());
                    }
                    colValues.Add("UserId", objDPResponse.UserId.Trim());
                    colValues.Add("GroupId", objDPResponse.GroupId.Trim());
                    colValues.Add("BankId", objDPResponse.DPBankId.Trim());
                    colValues.Add("ProductId", strProdId);
                    string strEncQueryStrings = "?" + CryptoQueryStringHandler.EncryptQueryStrings(colValues, "<QUERYSTRING_PASSWORD>");
                    HttpContext.Current.Response.Redirect(string.Format("{0}{1}", strCallingPage, strEncQueryStrings), false);
                }
            }
            else
            {
                LogWriter.WriteLog("AllDPResponse.cs", "InsertDPReleaseResponse", strError, "DP");
                HttpContext.Current.Response.Redirect("Error.aspx", false);
            }
        }
        catch (Exception ex)
        {
            LogWriter.WriteLog("AllDPResponse.cs", "InsertDPReleaseResponse ", ex.ToString(), "DP");
            HttpContext.Current.Response.Redirect("Error.aspx", false);
        }
        finally
        {
            if (dfDPResp != null)
            {
                if (dfDPResp.IsConnected)
                {
                    dfDPResp.CloseConnection();
                }
            }
        }
    }

    /// <summary>
    /// Writes one row through stp_InsertDPBankResponse, and for the hold-sync id also a request row
    /// through stp_InsertDPBankRequest. The second argument is chosen per bank. The call also
    /// changes objDPResponse: RespCode becomes intResponseCode except for "ING", and for "FED" the
    /// MessageValue and both reference numbers are replaced. It returns false only when an
    /// exception is thrown.
    /// </summary>
    public bool InsertDPBankResponse(string strAppId, string strUserId, string strGroupId, string strISINNo, int intQuantity, clsDPResponse objDPResponse,
    int intResponseCode, string strResponseMsg)
    {
        bool blstatus = true;
        try
        {
            int result = 0;
            string strError = string.Empty;
            string strReq = string.Empty;
            string strFlag = string.Empty;
            dfDPResp = new DataFetcher(GenericConfigManager.DPGATEWAY_CONN_STRING);
            if (objDPResponse.DPBankId == "PNB")
            {
                strReq = "Exec stp_InsertDPBankResponse '" + QuoteSql(strAppId) + "', '" + objDPResponse.MessageValue + "', ";
            }
            else if (objDPResponse.DPBankId == "BOM" || objDPResponse.DPBankId == "ING" || objDPResponse.DPBankId == "SIB" || objDPResponse.DPBankId == "CBI" ||
            objDPResponse.DPBankId == "HDFC" || objDPResponse.DPBankId == "ANDHRA" || objDPResponse.DPBankId == "UBI" || objDPResponse.DPBankId == "BOB" ||
            objDPResponse.DPBankId == "AXISNSDL" || objDPResponse.DPBankId == "AXISCDSL" || objDPResponse.DPBankId == "SHCIL")
            {
                // For the listed ids, HARP sends "1", HRRP sends "2", and any other message type
                // sends an empty flag.
                if (objDPResponse.MessageType.Equals("HARP"))
                {
                    strFlag = "1";
                }
                else if (objDPResponse.MessageType.Equals("HRRP"))
                {
                    strFlag = "2";
                }

                strReq = "Exec stp_InsertDPBankResponse '" + QuoteSql(strAppId) + "', '" + strFlag + "', ";
            }
            else if (objDPResponse.DPBankId == Constants.C_S_BANK_ID_UCOHOLDSYNC)
            {
                strFlag = "1";
                strReq = "Exec stp_InsertDPBankResponse '" + QuoteSql(strAppId) + "', '" + strFlag + "', ";
            }
            else if (objDPResponse.DPBankId == "FED")
            {
                // "FED" maps BITB203A to 1 and BITB204A to 2 and stores the result in
                // MessageValue. SMID and strHostMsgId become the transaction and bank references.
                // These values stay on the shared object for later calls such as
                // SendResponseToManager and UpdateDPResponseStatus.
                if (objDPResponse.MessageType == "BITB203A")
                {
                    objDPResponse.MessageValue = 1;
                }
                else if (objDPResponse.MessageType == "BITB204A")
                {
                    objDPResponse.MessageValue = 2;
                }
                strReq = "Exec stp_InsertDPBankResponse '" + QuoteSql(strAppId) + "', '" + objDPResponse.MessageValue + "', ";
                objDPResponse.TransactionReferenceNo = objDPResponse.SMID;
                objDPResponse.BankRefNo = objDPResponse.strHostMsgId;
            }
            // "ING" keeps the code from its own response. Every other bank's RespCode becomes "0"
            // or "1", overwriting the original after InsertDPHoldResponse has already tested it.
            if (objDPResponse.DPBankId != "ING")
            {
                objDPResponse.RespCode = Convert.ToString(intResponseCode);
            }

            // After the flag, the arguments are: transaction reference, user, group, exchange,
            // bank, client, beneficiary, ISIN, quantity, bank reference, numeric response code,
            // message text and RespCode.
            strReq += "'" + QuoteSql(objDPResponse.TransactionReferenceNo) + "', '" + QuoteSql(strUserId) + "', '" + QuoteSql(strGroupId) + "', ";
            strReq += "'" + QuoteSql(objDPResponse.Exchange) + "', '" + QuoteSql(objDPResponse.DPBankId) + "', ";
            strReq += "'" + QuoteSql(objDPResponse.ClientId) + "', '" + QuoteSql(objDPResponse.DPBenificiaryId) + "', ";
            strReq += "'" + QuoteSql(strISINNo) + "', " + intQuantity + ", ";
            strReq += "'" + QuoteSql(objDPResponse.BankRefNo) + "', " + intResponseCode + ", '" + QuoteSql(strResponseMsg) + "', '" + QuoteSql(objDPResponse.RespCode) + "' ";
            dfDPResp.ExecuteQuery(strReq, ref result, ref strError);
            if (result != 0)
            {
                LogWriter.WriteLog("AllDPResponse.cs", "InsertDPBankResponse", strError, "DP");
            }
            if (objDPResponse.DPBankId == Constants.C_S_BANK_ID_UCOHOLDSYNC)
            {
                // The request row reuses MessageValue, which the hold-sync branch set to 1, and
                // reads UserCode and OMIP from objUser. objUser must therefore exist already;
                // InsertDPUCOHoldSyncResponse creates it before reaching here.
                strReq = "Exec stp_InsertDPBankRequest '" + QuoteSql(strAppId) + "', '" + objDPResponse.MessageValue + "', ";
                strReq += "'" + QuoteSql(objDPResponse.TransactionReferenceNo) + "', '" + QuoteSql(strUserId) + "', '" + QuoteSql(strGroupId) + "', '" + QuoteSql(objUser.UserCode) + "', ";
                strReq += "'" + QuoteSql(objUser.UserInfo.OMIP) + "', '" + QuoteSql(objDPResponse.Exchange) + "', '" + QuoteSql(objDPResponse.DPBankId) + "', ";
                strReq += "'" + QuoteSql(objDPResponse.ClientId) + "', '" + QuoteSql(objDPResponse.DPBenificiaryId) + "', ' ', ";
                strReq += "'" + QuoteSql(strISINNo) + "', " + intQuantity + ", ' ', ' '";
                dfDPResp.ExecuteQuery(strReq, ref result, ref strError);
                if (result != 0)
                {
                    LogWriter.WriteLog("AllDPResponse.cs", "InsertDPBankResponse", strError, "DP");
                }
            }
            // Both statements run on the one fetcher created above, which is closed here and again
            // in finally if still connected.
            dfDPResp.CloseConnection();
        }
        catch (Exception ex)
        {
            blstatus = false;
            LogWriter.WriteLog("AllDPResponse.cs", "InsertDPBankResponse", ex.ToString(), "DP");
        }
        finally
        {
            if (dfDPResp != null)
            {
                if (dfDPResp.IsConnected)
                {
                    dfDPResp.CloseConnection();
                }
            }
        }
        return blstatus;
    }

    /// <summary>
    /// Passes a changed holding on to the manager side. It reads the manager and dealer for the
    /// transaction reference and ISIN. For "AXISNSDL" and "AXISCDSL" it queues deposit entries;
    /// every other bank gets an allocation request through clsDPOMSRequest. Exceptions, including
    /// an empty lookup result, are logged and make the return value false.
    /// </summary>
    public bool SendResponseToManager(int intDPMessageCode, string strUserId, string strGroupId, string strISINNo, int intQuantity, clsDPResponse objDPResponse, string strResponseMsg)
    {
        bool blstatus = true;
        try
        {
            if (objUser == null)
            {
                objUser = new LORVETRO.TradingBL.User(objDPResponse.UserId, objDPResponse.GroupId);
            }
            Database dbDPGateWay = DatabaseFactory.CreateDatabase(GenericConfigManager.DPGATEWAY_CONN_STRING, true);
            DataSet dsFetchOMSDetails = dbDPGateWay.ExecuteDataSet("stp_GetDPOMSDetails", objDPResponse.TransactionReferenceNo, strISINNo);
            if (dsFetchOMSDetails != null)
            {
                if (dsFetchOMSDetails.Tables.Count > 0)
                {
                    // Only the first row of the first table is used. With no rows, Rows[0] throws
                    // and the catch returns false.
                    string strMgrId = Convert.ToString(dsFetchOMSDetails.Tables[0].Rows[0]["sManagerId"]);
                    string strDealerCode = Convert.ToString(dsFetchOMSDetails.Tables[0].Rows[0]["sDealerCode"]);
                    string strOMSConnString = objUser.UserInfo.OMConString;
                    string strSystemConnString = GenericConfigManager.DPGATEWAY_CONN_STRING;
                    if (objDPResponse.DPBankId == "AXISNSDL" || objDPResponse.DPBankId == "AXISCDSL")
                    {
                        String strProductId = Convert.ToString(dsFetchOMSDetails.Tables[0].Rows[0]["nProductId"]);

                        LORVETRO.PG.OMSDepositStruct.PGDeposit objPGDeposit = new LORVETRO.PG.OMSDepositStruct.PGDeposit(objUser.UserInfo.PGMsmqpath, short.Parse("13015"));

                        Database dbPGGateWay = DatabaseFactory.CreateDatabase(GenericConfigManager.PG_CONN_STRING, true);
                        // One deposit entry is considered per periodicity row returned for the
                        // product id, the value "1" and the user's manager version.
                        DataSet dsfetchManagerMapping = dbPGGateWay.ExecuteDataSet("stp_GetMappedPGPeriodicity", strProductId, "1", objUser.ManagerVersion);

                        if (PGConfigManager.PG_LIMITS_FLAG == "ON")
                        {
                            // An entry is built only when the session holds a DPAXISHoldScrips
                            // table with rows. The collateral value is looked up by ISIN in that
                            // table.
                            for (int i = 0; i < dsfetchManagerMapping.Tables[0].Rows.Count; i++)
                            {
                                DataTable dtHoldingScrips = new DataTable();
                                if (System.Web.HttpContext.Current.Session["DPAXISHoldScrips"] != null)
                                {
                                    dtHoldingScrips = (DataTable)System.Web.HttpContext.Current.Session["DPAXISHoldScrips"];
                                }

                                if (dtHoldingScrips != null && dtHoldingScrips.Rows.Count > 0)
                                {
                                    LORVETRO.PG.OMSDepositStruct.tagDepositStruct objPGDepositDetails = new LORVETRO.PG.OMSDepositStruct.tagDepositStruct();
                                    objPGDepositDetails.DealerId = objDPResponse.UserId;
                                    objPGDepositDetails.Periodicity = long.Parse(Convert.ToString(dsfetchManagerMapping.Tables[0].Rows[i]["nPGPeriodicityId"]));
                                    decimal dcCollateralValue = 0;
                                    DataRow drDataRow = dtHoldingScrips.AsEnumerable().Where(r => r.Field<string>("ISIN") == strISINNo).FirstOrDefault();
                                    if (drDataRow != null)
                                    {
                                        // nCollateralValue is multiplied by 100 and cast to long,
                                        // which drops any fraction: 1234.567 becomes 123456.
                                        dcCollateralValue = Convert.ToDecimal(drDataRow["nCollateralValue"]);
                                        dcCollateralValue *= 100; // To Convert to paisa
                                    }
                                    // Product id "5" books the amount as MiscDeposit; any other
                                    // product id books it as NotionalDeposit.
                                    if (strProductId == "5") // if Its Specialrate / Misc
                                    {
                                        objPGDepositDetails.MiscDeposit = (long)dcCollateralValue;
                                    }
                                    else // Otherwise Marginable / Notional
                                    {
                                        objPGDepositDetails.NotionalDeposit = (long)dcCollateralValue;
                                    }
                                    objPGDepositDetails.GroupId = objDPResponse.GroupId;
                                    objPGDepositDetails.ManagerId = strMgrId;
                                    objPGDepositDetails.TransactionId = objDPResponse.TransactionReferenceNo;
                                    objPGDepositDetails.RequestStatusFlag = "Y";
                                    objPGDepositDetails.ManagerVersion = objUser.ManagerVersion;
                                    objPGDepositDetails.Reserved = string.Empty;
                                    // RequestStatusFlag stays "Y" unless the manager version is in
                                    // the configured list and the response-check setting is "ON".
                                    // In that case it is sent empty.
                                    if (GenericConfigManager.MANAGER_VERSION_10XPLUS_SSO_LIST.ContainsKey(objUser.ManagerVersion) && PGConfigManager.PG_LIMITUPDATE_RESPONSECHECK_FROM_ODIN == "ON")
                                    {
                                        objPGDepositDetails.RequestStatusFlag = string.Empty;
                                    }
                                    // An ISIN missing from the session table, or one with zero
                                    // collateral, adds no entry.
                                    if (dcCollateralValue > 0)
                                    {
                                        objPGDeposit.Add(objPGDepositDetails);
                                    }
                                }
                            }
                            // Runs once after the loop, whether or not any entry was added, and
                            // only when PG_LIMITS_FLAG is "ON". With the flag off nothing is sent
                            // for these two bank ids.
                            objPGDeposit.SendDataToOMS();
                        }
                    }
                    else
                    {
                        // Every other bank sends one allocation request. It carries the signed
                        // quantity from the caller, intDPMessageCode and the message text.
                        clsDPOMSRequest DPOMSReq = new clsDPOMSRequest();
                        DPOMSReq.DPAllocDeallocRequest(strMgrId, strOMSConnString, strSystemConnString, strUserId,
                            strGroupId, objDPResponse.Exchange, objDPResponse.DPBankId, strISINNo,
                            objDPResponse.DPBenificiaryId, intQuantity, 0,
                        strDealerCode, 0, 0, intDPMessageCode, strResponseMsg, objDPResponse.TransactionReferenceNo, objUser.ManagerVersion);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            blstatus = false;
            LogWriter.WriteLog("AllDPResponse.cs", "SendHoldResponseToManager", ex.ToString(), "DP");
        }
        finally
        {
            // This method never assigns dfDPResp, so the finally closes whatever fetcher a caller
            // left in the field.
            if (dfDPResp != null)
            {
                if (dfDPResp.IsConnected)
                {
                    dfDPResp.CloseConnection();
                }
            }
        }
        return blstatus;
    }

    /// <summary>
    /// Maps a result code to fixed text for the log. Codes are matched as exact strings, so "1"
    /// does not match "001", and an unknown code gives an empty string.
    /// </summary>
    private string GetResponseErrorDesc(string strRespCode)
    {
        string strDesc = string.Empty;
        switch (strRespCode)
        {
            case "001":
                strDesc = "Invalid Message Format";
                break;
            case "114":
                strDesc = "Invalid Account Number";
                break;
            case "115":
                strDesc = "Function not supported";
                break;
            case "116":
                strDesc = "Funds Insufficient";
                break;
            case "119":
                strDesc = "Transaction not allowed on account";
                break;
            case "121":
                strDesc = "Withdrawal Limit exceeded";
                break;
            case "180":
                strDesc = "Transfer Limit exceeded";
                break;
            case "181":
                strDesc = "All cheque not in same book";
                break;
            case "182":
                strDesc = "Could not stop all cheque";
                break;
            case "183":
                strDesc = "All cheque not of same acct";
                break;
            case "902":
                strDesc = "Please contact admin";
                break;
            case "904":
                strDesc = "Please contact admin";
                break;
            case "906":
                strDesc = "Cutover in progress";
                break;
            case "907":
                strDesc = "Host not available";
                break;
            case "908":
                strDesc = "Host not available";
                break;
            case "909":
                strDesc = "System malfunction";
                break;
            case "911":
                strDesc = "Host not available";
                break;
            case "913":
                strDesc = "Duplicate transaction";
                break;
            case "999":
                strDesc = "Failed";
                break;
            case "X01":
                strDesc = "Invalid Signature or certificate details";
                break;
            case "X02":
                strDesc = "Invalid or Inactive Corporate Id";
                break;
            case "X03":
                strDesc = "Corporate is not allowed for selected Message";
                break;
            case "X05":
                strDesc = "Invalid Length (Response ISO message)";
                break;
            case "X09":
                strDesc = "Invalid Fund Transfer Enquiry";
                break;
            case "X11":
                strDesc = "Invalid Length (Input Corporate message)";
                break;
            case "X12":
                strDesc = "Invalid Debit Account No ";
                break;
            case "X13":
                strDesc = "Message already transfered";
                break;
            case "X14":
                strDesc = "Remark field is empty";
                break;
            case "X15":
                strDesc = "Invalid IFSC Code";
                break;
            case "X16":
                strDesc = "Missing RTGS Corporate setup details";
                break;
            case "X17":
                strDesc = "Invalid RTGS Message Characters";
                break;
            case "X18":
                strDesc = "RTGS Rejection - QPH";
                break;
            case "X19":
                strDesc = "RTGS Rejection - PI";
                break;
            case "X20":
                strDesc = "RTGS Rejction - Other bank";
                break;
            case "186":
                strDesc = "Block Amount not available";
                break;
            case "X21":
                strDesc = "RTGS Message Generation - System Error";
                break;
            case "X22":
                strDesc = "Action Message - Mandatory Fields Missing";
                break;
            case "X23":
                strDesc = "Action Message - Invalid Beneficiary Account";
                break;
            case "X24":
                strDesc = "DD Message - Invalid DD Payable City";
                break;
            case "X25":
                strDesc = "Message Invalid Values";
                break;
            case "X26":
                strDesc = "---";
                break;
            case "X27":
                strDesc = "DP Error BackOffice Description";
                break;
            case "X28":
                strDesc = "NEFT - Senders Customer ID cannot be blank";
                break;
            default:
                strDesc = string.Empty;
                break;
        }
        return strDesc;
    }
    /// <summary>
    /// Marks one ISIN of a transaction with strFlag through stp_DPUpdateResponseStatus, keyed by
    /// user, group, ISIN and TransactionReferenceNo. Failures are only logged, so the caller's loop
    /// continues.
    /// </summary>
    private void UpdateDPResponseStatus(string strUserId, string strGroupId,
    string strISINNo, clsDPResponse objResp, string strFlag)
    {
        try
        {
            string strReq = "";
            int result = 0;
            string strError = "";
            // Replaces the shared fetcher with a gateway one. The release loop that calls this
            // method then continues on it.
            dfDPResp = new DataFetcher(GenericConfigManager.DPGATEWAY_CONN_STRING);
            strReq = "Exec stp_DPUpdateResponseStatus '" + QuoteSql(strUserId) + "', '" + QuoteSql(strGroupId) + "', ";
            strReq += "'" + QuoteSql(strISINNo) + "', '" + QuoteSql(objResp.TransactionReferenceNo) + "', '" + QuoteSql(strFlag) + "' ";
            dfDPResp.ExecuteQuery(strReq, ref result, ref strError);
            dfDPResp.CloseConnection();

            if (result != 0)
            {
                LogWriter.WriteLog("AllDPResponse.cs", "UpdateDPResponseStatus", strError, "DP");
            }
        }
        catch (Exception ex)
        {
            LogWriter.WriteLog("AllDPResponse.cs", "UpdateDPResponseStatus", ex.ToString(), "DP");
        }
        finally
        {
            if (dfDPResp != null)
            {
                if (dfDPResp.IsConnected)
                {
                    dfDPResp.CloseConnection();
                }
            }
        }
    }
    /// <summary>
    /// Returns a two-element array, product id then calling page, from the first row of
    /// stp_DPGetRequestInitiatedFrom. If the call fails or returns no rows, the error is logged and
    /// both entries stay null. The redirect then goes to an empty page path, since string.Format
    /// renders null as empty, with a null ProductId.
    /// </summary>
    private string[] GetDPRequestInitiatedFrom(string strUserId, string strGroupId)
    {
        string[] strAryReqDetails = new string[2];
        DataSet dsStatus = new DataSet();
        try
        {
            Database dbDPGateway = DatabaseFactory.CreateDatabase(GenericConfigManager.DPGATEWAY_CONN_STRING, true);
            dsStatus = dbDPGateway.ExecuteDataSet("stp_DPGetRequestInitiatedFrom", strUserId, strGroupId);
            DataTable dtIntAppDetails = dsStatus.Tables[0];
            strAryReqDetails[0] = dtIntAppDetails.Rows[0]["sCallingProduct"].ToString();
            strAryReqDetails[1] = dtIntAppDetails.Rows[0]["sCallingPage"].ToString();
        }
        catch (Exception ex)
        {
            LogWriter.WriteLog("AllDPResponse.cs", "GetDPRequestInitiatedFrom", ex.ToString(), "DP");
        }
        // The array always has two elements, so callers can index 0 and 1 without a length check.
        return strAryReqDetails;
    }
}
