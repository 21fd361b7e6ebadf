/*
 * Turns depository gateway responses into one flat set of public properties on this object.
 * FormResponse branches on a group code: some groups read flat keys from the collection, one
 * slices fixed-width text, and the rest load an XML payload. Each branch fills header fields,
 * reference numbers and a Result that holds a record count, a count of detail elements, a
 * description or a composed string. FormINGDPResponse reads an XML reply with data and error
 * sections. SetDPUserDetails, which several branches call, looks up user, group and demat account
 * for a client id and writes them onto the same instance. No call clears these properties first,
 * except FormINGDPResponse, which clears Result, so values can carry over from an earlier call.
 */
using System;
using System.Collections.Specialized;
using GenericDBManipulation;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using LORVETRO.GenericBL;
using System.Xml;

public class clsDPResponse
{
    /// <summary>
    /// Backing field for strHoldActionType. The fixed-width branch of FormResponse writes it
    /// directly rather than through the property. The getter trims it, so it starts as an empty
    /// string rather than null.
    /// </summary>
    private string _strHoldActionType = "";
    /// <summary>
    /// Raw date text kept as given; the strDate getter reformats it on every read.
    /// </summary>
    private string _strDate="";
    public clsDPResponse()
	{
	}

    /// <summary>
    /// Response Parameters
    /// </summary>
    public string RespCode { get; set; }
    public string RespBatchId { get; set; }
    public string ErrSource { get; set; }
    public string ErrCode { get; set; }
    public string ErrorDesc { get; set; }
    public string UserId { get; set; }
    public string GroupId { get; set; }
    public int MessageValue { get; set; }
    public string Exchange { get; set; }
    public string TransactionReferenceNo { get; set; }
    public string DateTime { get; set; }
    public string DPBenificiaryId { get; set; }
    public string ClientId { get; set; }
    public string DematAccNo { get;set;}
    public string DPBankId { get; set; }
    public string BrokerId { get; set; }
    public string Result { get; set; }
    public string BankRefNo { get; set; }
    public string MessageType { get; set; }
    public string MessageVersion { get; set; }
    private string RelationID { get; set; }
    private string SystemID { get; set; }
    private string CRefNo { get; set; }
    public string SMID { get; set; }
    public string ClientName { get; set; }
    public int BalType { get; set; }
    public string Remarks { get; set; }
    public string Filler { get; set; }
    public string ISIN { get; set; }
    public string strHolBalType { get; set; }
    public string strHoBal { get; set; }
    public string strFreBalType { get; set; }
    public string strFreBal { get; set; }
    public string strResultCode { get; set; }
    public string strHostMsgId { get; set; }

    /// <summary>
    /// A value that is empty or only spaces reads back as "P"; any other value is returned
    /// unchanged. For example, a stored " " returns "P" and a stored "R" returns "R".
    /// </summary>
    public string strHoldActionType
    {
        set
        {
            _strHoldActionType = value;
        }
        get
        {
            if (_strHoldActionType.Trim() == "")
                return "P";
            else
                return _strHoldActionType;
        }
    }
    /// <summary>
    /// The getter parses the stored text with Convert.ToDateTime, which uses the current culture,
    /// and returns it as eight digits: year, month, day. Blank text returns an empty string. Text
    /// that does not parse as a date makes the read throw FormatException.
    /// </summary>
    public string strDate
    {
        set
        {
            _strDate = value;
        }
        get
        {
            if (_strDate.Trim() != "")
                return System.Convert.ToDateTime(_strDate).ToString("yyyyMMdd");
            else
                return string.Empty;
        }
    }
    public string strProcessCode { get; set; }
    public string strActionId { get; set; }
    public int QuantityAffected { get; set; }
    public string MulScripsBal { get; set; }

    
    /// <summary>
    /// Method to get the value from name value collection
    /// </summary>
    /// <param name="pcolQueryString">NameValueCollection</param>
    /// <param name="strpName">string</param>
    /// <returns>string</returns>
    public string GetValue(NameValueCollection pcolQueryString, string strpName)
    {
        // The NameValueCollection indexer returns null when the key is absent. So every caller
        // must expect null for a missing field.
        return pcolQueryString[strpName];
    }

    /// <summary>
    /// Doubles each single quote so the value stays inside the quoted literal it is concatenated
    /// into, and turns null into an empty string. For example, a'b becomes a''b.
    /// </summary>
    private static string EscapeSqlValue(string strValue)
    {
        return strValue == null ? "" : strValue.Replace("'", "''");
    }
  
       /// <summary>
       /// Fills UserId, GroupId and DematAccNo for a client id. When the first lookup returns no
       /// rows, nothing is assigned and the properties keep whatever they held before. Exactly one
       /// row is copied directly. Several rows trigger a second lookup that uses strBankID, the
       /// only place that argument is used. Every exception is logged and swallowed, so a caller
       /// cannot tell a failed lookup from an empty one; it only sees unchanged properties.
       /// </summary>
       public void SetDPUserDetails(string strDPClientId,string strDPBankId="",string strUserId="",string strBankID="")
        {
            try
            {
                int iRowCount = 0;
                string msError = "";
                // The connection is closed right after the fetch, before any rows are read. The
                // row count and error message returned by reference are not inspected.
                DataFetcher objDF = new DataFetcher(GenericConfigManager.DPGATEWAY_CONN_STRING);
                // Three values are escaped and placed in quotes in the order client id, DP bank
                // id, user id. Defaults of "" are sent as empty quoted strings.
                DataTable dtDet = objDF.ExecuteTable("Exec stp_GetDPUserDetails '" + EscapeSqlValue(strDPClientId) + "', '" + EscapeSqlValue(strDPBankId) + "', '" + EscapeSqlValue(strUserId) + "'", ref iRowCount, ref msError, 0);
                objDF.CloseConnection();
                if (dtDet != null && dtDet.Rows.Count > 0)
                {
                    // More than one match is logged as a duplicate, then resolved by a separate
                    // procedure on the other connection.
                    if (dtDet.Rows.Count > 1)
                    {
                        LORVETRO.LogWriter.WriteLog("clsDPResponse.cs", "SetDPUserDetails ", "Duplicate Client Beneficiary found with DPClientId:" + strDPClientId, "DP");
                        Database objdb = DatabaseFactory.CreateDatabase(GenericConfigManager.WEBADMIN_CONN_STRING,true);
                        DataSet dsUserDet = new DataSet();
                        // The values are passed positionally to the stored procedure's parameters:
                        // the client id first, then the bank id.
                        dsUserDet = objdb.ExecuteDataSet("stp_GetUserDPDetailsForDuplicateClientBeneficiaryNo",strDPClientId, strBankID);
                        if (dsUserDet != null && dsUserDet.Tables.Count > 0 && dsUserDet.Tables[0].Rows.Count > 0)
                        {
                            // Only the first returned row is used. Convert.ToString turns a
                            // database null into an empty string, not null. If this lookup returns
                            // nothing, the three properties stay as they were.
                            UserId = System.Convert.ToString(dsUserDet.Tables[0].Rows[0]["sUserId"]) ;
                            GroupId = System.Convert.ToString(dsUserDet.Tables[0].Rows[0]["sGroupId"]);
                            DematAccNo = System.Convert.ToString(dsUserDet.Tables[0].Rows[0]["sDPClientId"]);
                        }
                    }
                    else
                    {
                        // Single-match path: the same three columns are read from the first
                        // lookup's only row.
                        UserId = System.Convert.ToString(dtDet.Rows[0]["sUserId"]);
                        GroupId = System.Convert.ToString(dtDet.Rows[0]["sGroupId"]);
                        DematAccNo = System.Convert.ToString(dtDet.Rows[0]["sDPClientId"]);
                    }
                }

            }
            catch (Exception e1)
            {
                // The full exception text goes to the log. Execution returns normally to the
                // caller.
                LORVETRO.LogWriter.WriteLog("clsDPResponse.cs", "SetDPUserDetails ", e1.ToString(), "DP");
            }           
        }


    /// <summary>
    /// Method to form NAS response
    /// </summary>
    /// <param name="colpResponse"></param>
    public void FormResponse(NameValueCollection colpResponse, string strpGroupCode, string strpBankId)
    {
        // The group code chooses the response format. A code that matches no case leaves every
        // property untouched, because there is no default branch. Every matched branch sets
        // DPBankId from strpBankId.
        XmlDocument TXNXmlDoc;
        XmlNodeList HdrNodeList;
        XmlNodeList TxnNodeList;
        XmlNodeList datanodes;

        string xml = "";
        switch (strpGroupCode)
        { 
            case "1":
                    // Convert.ToInt32 turns a missing "msg" into 0 and throws FormatException on
                    // non-numeric text.
                    MessageValue = Convert.ToInt32(GetValue(colpResponse, "msg"));
                    ClientId = GetValue(colpResponse, "clid");
                    // The lookup passes a fixed bank code as its fourth argument, so only a
                    // duplicate match uses it.
                    SetDPUserDetails(ClientId, "", "", "PNBHOLD");
                    Result = GetValue(colpResponse, "record");
                    DPBankId = strpBankId;
                    // When no "record" key exists, Result is composed from the approval fields.
                    // With ISIN "X", Qty "10" and approvalcode "000", it becomes "X,10, true ,10";
                    // any other code gives "X,10, false ,10". A missing ISIN or Qty is null here,
                    // so its ToString call throws.
                    if (Result == null)
                    {
                        if (GetValue(colpResponse, "approvalcode") != null)
                        {  //if MessageValue ==4 , replace it with 3 for error horanization
                            if(MessageValue == 4)
                                MessageValue = 3;
                            if (GetValue(colpResponse, "approvalcode").ToString().Trim() == "000")
                            {
                                Result = GetValue(colpResponse, "ISIN").ToString() + "," + GetValue(colpResponse, "Qty").ToString() + ", true ," + GetValue(colpResponse, "Qty").ToString();
                                RespCode = GetValue(colpResponse, "approvalcode").ToString();
                            }
                            else
                            {
                                Result = GetValue(colpResponse, "ISIN").ToString() + "," + GetValue(colpResponse, "Qty").ToString() + ", false ," + GetValue(colpResponse, "Qty").ToString();
                                RespCode = GetValue(colpResponse, "approvalcode").ToString();
                            }
                        
                        }
                    }

                    //this if condition added for hds and hao as file contais tags like,brkid,exc,dpid,pnbtransid,brktransid
                    if (MessageValue != 6)
                    {
                        // These reads overwrite earlier values even when a key is missing, leaving
                        // null.
                        BrokerId = GetValue(colpResponse, "brkid");
                        Exchange = GetValue(colpResponse, "exc");
                        DPBenificiaryId = GetValue(colpResponse, "dpid");
                        TransactionReferenceNo = GetValue(colpResponse, "brktransid");
                        BankRefNo = GetValue(colpResponse, "pnbtransid");
                    }
        
                break;
            case "2":
            case "9":
            case "10":
                    // Groups 2, 9 and 10 carry XML in "ResponseParameter". A null resolver keeps
                    // LoadXml from fetching external DTDs or entities. A missing or malformed
                    // payload makes LoadXml throw.
                    DPBankId = strpBankId;
                    xml = GetValue(colpResponse, "ResponseParameter");
                    TXNXmlDoc = new XmlDocument();
                    TXNXmlDoc.XmlResolver = null;
                    TXNXmlDoc.LoadXml(xml);

                    // GetElementsByTagName searches all descendants. When several TXNHDR elements
                    // exist, the last one's values win.
                    HdrNodeList = TXNXmlDoc.GetElementsByTagName("TXNHDR");

                    foreach (XmlNode node in HdrNodeList)
                    {
                        XmlElement element = (XmlElement)node;
                        // The list indexer returns null when a tag is absent, so a missing MSGVER,
                        // MSGTP, SYSID, EXGCD or SENDTM throws NullReferenceException.
                        MessageVersion = element.GetElementsByTagName("MSGVER")[0].InnerText;
                        MessageType = element.GetElementsByTagName("MSGTP")[0].InnerText;
                        SystemID = element.GetElementsByTagName("SYSID")[0].InnerText;
                        Exchange = element.GetElementsByTagName("EXGCD")[0].InnerText;
                        DateTime = element.GetElementsByTagName("SENDTM")[0].InnerText;

                        // Only HDRP headers carry TXNREFNO and CREFNO. Other types leave
                        // TransactionReferenceNo and CRefNo from before.
                        if (MessageType == "HDRP")
                        {
                            TransactionReferenceNo = element.GetElementsByTagName("TXNREFNO")[0].InnerText;
                            CRefNo = element.GetElementsByTagName("CREFNO")[0].InnerText;
                        }
                    }

                    // Result becomes the last TXNDTL's RECCNT. If there is no TXNDTL, Result keeps
                    // its earlier value. A TXNDTL without RECCNT throws.
                    TxnNodeList = TXNXmlDoc.GetElementsByTagName("TXNDTL");

                    foreach (XmlNode node in TxnNodeList)
                    {
                        XmlElement element = (XmlElement)node;
                        Result = element.GetElementsByTagName("RECCNT")[0].InnerText;
                    }
                break;

            case "3":
                // Fixed-width branch. Exchange is set to a constant, and the whole response string
                // is kept in Result before slicing.
                Exchange="NSE";
                DPBankId = strpBankId;
                Result = GetValue(colpResponse, "ResponseParameter");
                string strReqType = GetValue(colpResponse, "RequestType");
                
                // Layout by zero-based offset: SMID 0–7, broker 8–17, message type 18–25, time
                // 26–39, DP id 40–47, client 48–55, host message id 56–67, then 80-character
                // balance records from 68. Input shorter than 68 characters makes Substring throw
                // ArgumentOutOfRangeException.
                if (strReqType == "BITB106A")
                {
                    SMID = Result.Substring(0, 8).Trim();

                    BrokerId = Result.Substring(8, 10).Trim();
                    MessageType = Result.Substring(18, 8).Trim();
                    DateTime = Result.Substring(26, 14).Trim();
                    DPBenificiaryId = Result.Substring(40,8).Trim();
                    ClientId = Result.Substring(48, 8).Trim();
                    // For this type only, ClientId becomes the 16-character DP id plus client id
                    // before the lookup.
                    ClientId = DPBenificiaryId + ClientId;
                    strHostMsgId = Result.Substring(56, 12).Trim();
                    string strTmpResult = Result.Substring(68);
                    // Only whole 80-character records are kept. For example, 250 characters after
                    // offset 68 give 3 records, and the last 10 characters are left out of
                    // MulScripsBal. The result code is always the final three characters of the
                    // full string.
                    int iBalCount = strTmpResult.Length / 80;
                    MulScripsBal = strTmpResult.Substring(0, 80 * iBalCount);
                    strResultCode = Result.Substring(Result.Length-3);
                    SetDPUserDetails(ClientId, "", "", "");
                }
                  // These three request-type checks are separate ifs, not else-ifs. A null
                  // RequestType passes the first two but throws at the Equals call below.
                  if (strReqType== "BITB203A")
                {
                
                    SMID=Result.Substring(0,8).Trim();

                    BrokerId = Result.Substring(8, 10).Trim();
                    MessageType = Result.Substring(18, 8).Trim();
                    DateTime = Result.Substring(26, 14).Trim();
                    DPBenificiaryId = Result.Substring(40, 8).Trim();
                    ClientId = Result.Substring(48, 8).Trim();
                    strHostMsgId = Result.Substring(56, 12).Trim();
                    string strTmpResult = Result.Substring(68);
                    // The ISIN is the first 12 characters of the balance area and is not trimmed.
                    // So this type needs at least 80 characters. Unlike the previous type,
                    // ClientId is left without the DP prefix.
                    ISIN = Result.Substring(68, 12);
                    int iBalCount = strTmpResult.Length / 80;
                    MulScripsBal = strTmpResult.Substring(0, 80* iBalCount);
                    strResultCode = Result.Substring(Result.Length-3);
                    SetDPUserDetails(ClientId, "", "", "");
           
                    


                }
             if (strReqType.Equals("BITB103A") || strReqType.Equals("BITB104A")) 
               {  //"BITB103A"  Prelim response stringed this for freeze in NSDL
                
                // The SMID is 10 characters here, so every later field sits two positions further
                // on than in the other two types. It doubles as TransactionReferenceNo, and the
                // host message id doubles as BankRefNo. Slicing reaches offset 200, so shorter
                // input throws.
                SMID = Result.Substring(0, 10).Trim();
                TransactionReferenceNo = SMID;

                BrokerId = Result.Substring(10, 10).Trim();
                MessageType = Result.Substring(20, 8).Trim();
                DateTime = Result.Substring(28, 14).Trim();
                DPBenificiaryId = Result.Substring(42, 8).Trim();
                ClientId = Result.Substring(50, 8).Trim();
                strHostMsgId = Result.Substring(58, 12).Trim();
                ISIN = Result.Substring(70, 12).Trim();
                strActionId = Result.Substring(82, 20).Trim();
                // One character from offset 102 goes straight into the backing field. If it is
                // blank, strHoldActionType reads "P".
                _strHoldActionType = Result.Substring(102, 1).Trim();
                // A blank quantity field throws FormatException. A value beyond the int range
                // throws OverflowException.
                QuantityAffected = Convert.ToInt32(Result.Substring(103, 17).Trim());
                BankRefNo=strHostMsgId;
                
                // The 80-character balance block is split on '|'. Piece 0 is ignored. Pieces 1 and
                // 2 each start with a two-character type followed by an amount. For example,
                // "H|011500|02300|000" gives free type "01" with amount "1500", hold type "02"
                // with amount "300", and result code "000". Fewer than three pieces, or a piece
                // shorter than two characters, throws.
                string tmpResult = Result.Substring(120, 80).Trim();
                    if (tmpResult.Trim().Length > 0)//To get balances
                    {
                        string[] bal = tmpResult.Split('|');
                        string balType = bal[1].Substring(0, 2).Trim();
                        strFreBalType = balType;
                        strFreBal = bal[1].Substring(2).Trim();

                        strHolBalType = bal[2].Substring(0, 2).Trim();
                        strHoBal = bal[2].Substring(2).Trim();
                        strResultCode = tmpResult.Substring(tmpResult.Length-3).Trim();
                    }
                SetDPUserDetails(ClientId ,"", "", "");
               }
                break;
            case "5":
            case "7":
                // Groups 5 and 7 parse headers exactly like groups 2, 9 and 10, but read detail
                // fields more tolerantly.
                DPBankId = strpBankId;
                xml = GetValue(colpResponse, "ResponseParameter");
                TXNXmlDoc = new XmlDocument();
                TXNXmlDoc.XmlResolver = null;
                TXNXmlDoc.LoadXml(xml);

                HdrNodeList = TXNXmlDoc.GetElementsByTagName("TXNHDR");

                foreach (XmlNode node in HdrNodeList)
                {
                    XmlElement element = (XmlElement)node;
                    MessageVersion = element.GetElementsByTagName("MSGVER")[0].InnerText;
                    MessageType = element.GetElementsByTagName("MSGTP")[0].InnerText;
                    SystemID = element.GetElementsByTagName("SYSID")[0].InnerText;
                    Exchange = element.GetElementsByTagName("EXGCD")[0].InnerText;
                    DateTime = element.GetElementsByTagName("SENDTM")[0].InnerText;

                    if (MessageType == "HDRP")
                    {
                        TransactionReferenceNo = element.GetElementsByTagName("TXNREFNO")[0].InnerText;
                        CRefNo = element.GetElementsByTagName("CREFNO")[0].InnerText;
                    }
                }

                TxnNodeList = TXNXmlDoc.GetElementsByTagName("TXNDTL");

                foreach (XmlNode node in TxnNodeList)
                {
                    XmlElement element = (XmlElement)node;
                    // RECCNT takes priority over RESPDESC. If neither is present, Result keeps its
                    // earlier value. RESPCD is optional and read independently.
                    if (element.GetElementsByTagName("RECCNT").Count > 0)
                    {
                        Result = element.GetElementsByTagName("RECCNT")[0].InnerText;
                    }
                    else if (element.GetElementsByTagName("RESPDESC").Count > 0)
                    {
                        Result = element.GetElementsByTagName("RESPDESC")[0].InnerText;
                    }

                    if (element.GetElementsByTagName("RESPCD").Count > 0)
                    {
                        RespCode = element.GetElementsByTagName("RESPCD")[0].InnerText;
                    }
                }
                break;

            case "6":
                // Group 6 is handled the same as groups 2, 9 and 10: strict header tags, and
                // RECCNT required in every TXNDTL.
                DPBankId = strpBankId;
                xml = GetValue(colpResponse, "ResponseParameter");
                TXNXmlDoc = new XmlDocument();
                TXNXmlDoc.XmlResolver = null;
                TXNXmlDoc.LoadXml(xml);

                HdrNodeList = TXNXmlDoc.GetElementsByTagName("TXNHDR");

                foreach (XmlNode node in HdrNodeList)
                {
                    XmlElement element = (XmlElement)node;
                    MessageVersion = element.GetElementsByTagName("MSGVER")[0].InnerText;
                    MessageType = element.GetElementsByTagName("MSGTP")[0].InnerText;
                    SystemID = element.GetElementsByTagName("SYSID")[0].InnerText;
                    Exchange = element.GetElementsByTagName("EXGCD")[0].InnerText;
                    DateTime = element.GetElementsByTagName("SENDTM")[0].InnerText;

                    if (MessageType == "HDRP")
                    {
                        TransactionReferenceNo = element.GetElementsByTagName("TXNREFNO")[0].InnerText;
                        CRefNo = element.GetElementsByTagName("CREFNO")[0].InnerText;
                    }
                }

                TxnNodeList = TXNXmlDoc.GetElementsByTagName("TXNDTL");

                foreach (XmlNode node in TxnNodeList)
                {
                    XmlElement element = (XmlElement)node;
                    Result = element.GetElementsByTagName("RECCNT")[0].InnerText;
                }
                break;

            case "8":
                // Group 8 reads header tags from their first occurrence anywhere in the document,
                // not per TXNHDR. It takes no exchange code, and TXNREFNO and CREFNO are required
                // for every message type.
                DPBankId = strpBankId;
                xml = GetValue(colpResponse, "ResponseParameter");
                TXNXmlDoc = new XmlDocument();
                TXNXmlDoc.XmlResolver = null;
                TXNXmlDoc.LoadXml(xml);

                 MessageVersion = TXNXmlDoc.GetElementsByTagName("MSGVER")[0].InnerText;
                 MessageType = TXNXmlDoc.GetElementsByTagName("MSGTP")[0].InnerText;
                 SystemID = TXNXmlDoc.GetElementsByTagName("SYSID")[0].InnerText;
                 DateTime = TXNXmlDoc.GetElementsByTagName("SENDTM")[0].InnerText;
                 TransactionReferenceNo = TXNXmlDoc.GetElementsByTagName("TXNREFNO")[0].InnerText;
                 CRefNo = TXNXmlDoc.GetElementsByTagName("CREFNO")[0].InnerText;

                string strTXNDTL = "TXNDTL";
                // HDRP responses list their details under TXNDTL1 instead of TXNDTL.
                if (MessageType.Trim() == "HDRP")
                {
                    strTXNDTL = "TXNDTL1";
                }

                int iCnt = 0;
                datanodes = TXNXmlDoc.GetElementsByTagName(strTXNDTL);

                foreach (XmlNode node in datanodes)
                {
                         // Result becomes the element count as text; for example, three nodes give
                         // "3". With no nodes, Result is left unchanged rather than set to "0".
                         iCnt = iCnt + 1;
                      
                         Result = iCnt.ToString();
                        
                }

                break;
            case "12":
                // Group 12 has the same header handling as group 8, except for the reference
                // numbers.
                DPBankId = strpBankId;
                xml = GetValue(colpResponse, "ResponseParameter");
                TXNXmlDoc = new XmlDocument();
                TXNXmlDoc.XmlResolver = null;
                TXNXmlDoc.LoadXml(xml);

                MessageVersion = TXNXmlDoc.GetElementsByTagName("MSGVER")[0].InnerText;
                MessageType = TXNXmlDoc.GetElementsByTagName("MSGTP")[0].InnerText;
                SystemID = TXNXmlDoc.GetElementsByTagName("SYSID")[0].InnerText;
                DateTime = TXNXmlDoc.GetElementsByTagName("SENDTM")[0].InnerText;

                // For HDRP, TransactionReferenceNo is taken from CREFNO and CRefNo from TXNREFNO,
                // the opposite pairing from the TXNHDR branches. Other types use BOS_REF_NO and
                // DP_REF_NO, which must exist.
                if (MessageType == "HDRP")
                {
                    TransactionReferenceNo = TXNXmlDoc.GetElementsByTagName("CREFNO")[0].InnerText;
                    CRefNo = TXNXmlDoc.GetElementsByTagName("TXNREFNO")[0].InnerText;
                }
                else
                {
                    TransactionReferenceNo = TXNXmlDoc.GetElementsByTagName("BOS_REF_NO")[0].InnerText;
                    CRefNo = TXNXmlDoc.GetElementsByTagName("DP_REF_NO")[0].InnerText;
           
                
                }

                int iBOBTxnCount = 0;
                TxnNodeList = TXNXmlDoc.GetElementsByTagName("TXNDTL");

                // Result is the count of TXNDTL elements as text. With none, Result is unchanged.
                foreach (XmlNode node in TxnNodeList)
                {
                    iBOBTxnCount = iBOBTxnCount + 1;
                    Result = iBOBTxnCount.ToString();
                }

                break;
            case "13":
            case "14":
                // Groups 13 and 14 follow group 12 step for step.
                DPBankId = strpBankId;
                xml = GetValue(colpResponse, "ResponseParameter");
                TXNXmlDoc = new XmlDocument();
                TXNXmlDoc.XmlResolver = null;
                TXNXmlDoc.LoadXml(xml);

                MessageVersion = TXNXmlDoc.GetElementsByTagName("MSGVER")[0].InnerText;
                MessageType = TXNXmlDoc.GetElementsByTagName("MSGTP")[0].InnerText;
                SystemID = TXNXmlDoc.GetElementsByTagName("SYSID")[0].InnerText;
                DateTime = TXNXmlDoc.GetElementsByTagName("SENDTM")[0].InnerText;

                if (MessageType == "HDRP")
                {
                    TransactionReferenceNo = TXNXmlDoc.GetElementsByTagName("CREFNO")[0].InnerText;
                    CRefNo = TXNXmlDoc.GetElementsByTagName("TXNREFNO")[0].InnerText;
                }
                else
                {
                    TransactionReferenceNo = TXNXmlDoc.GetElementsByTagName("BOS_REF_NO")[0].InnerText;
                    CRefNo = TXNXmlDoc.GetElementsByTagName("DP_REF_NO")[0].InnerText;
                }

                int iAxisTxnCount = 0;
                TxnNodeList = TXNXmlDoc.GetElementsByTagName("TXNDTL");

                foreach (XmlNode node in TxnNodeList)
                {
                    iAxisTxnCount = iAxisTxnCount + 1;
                    Result = iAxisTxnCount.ToString();
                }
                break;
            case "15":
            // Group 15 also follows group 12 step for step, including the reference pairing and
            // the TXNDTL count.
            DPBankId = strpBankId;
            xml = GetValue(colpResponse, "ResponseParameter");
            TXNXmlDoc = new XmlDocument();
            TXNXmlDoc.XmlResolver = null;
            TXNXmlDoc.LoadXml(xml);
            MessageVersion = TXNXmlDoc.GetElementsByTagName("MSGVER")[0].InnerText;
            MessageType = TXNXmlDoc.GetElementsByTagName("MSGTP")[0].InnerText;
            SystemID = TXNXmlDoc.GetElementsByTagName("SYSID")[0].InnerText;
            DateTime = TXNXmlDoc.GetElementsByTagName("SENDTM")[0].InnerText;
            if (MessageType == "HDRP")
            {
                TransactionReferenceNo = TXNXmlDoc.GetElementsByTagName("CREFNO")[0].InnerText;
                CRefNo = TXNXmlDoc.GetElementsByTagName("TXNREFNO")[0].InnerText;
            }
            else
            {
                TransactionReferenceNo = TXNXmlDoc.GetElementsByTagName("BOS_REF_NO")[0].InnerText;
                CRefNo = TXNXmlDoc.GetElementsByTagName("DP_REF_NO")[0].InnerText;
            }
            int iSHCILTxnCount = 0;
            TxnNodeList = TXNXmlDoc.GetElementsByTagName("TXNDTL");
            foreach (XmlNode node in TxnNodeList)
            {
                iSHCILTxnCount = iSHCILTxnCount + 1;
                Result = iSHCILTxnCount.ToString();
            }
            break;

            case "11":
                // Group 11 takes its identifiers from flat keys and its detail XML from the "XML"
                // key rather than "ResponseParameter".
                DPBankId = strpBankId;
                TransactionReferenceNo = GetValue(colpResponse, "ITC");
                UserId = GetValue(colpResponse, "ClientCode");
                ClientId = GetValue(colpResponse, "DMT");
                // The lookup must run before the next line, which reads the DematAccNo it sets. An
                // empty or short account number, such as from a database null, makes Substring
                // throw. A failed lookup keeps any DematAccNo left from an earlier call.
                SetDPUserDetails(ClientId, DPBankId,UserId);
                if (DematAccNo != null)
                    DPBenificiaryId = DematAccNo.Substring(0,8);
                // MessageType is fixed to HDRP because this payload is not read for a header.
                MessageType="HDRP";
                TXNXmlDoc = new XmlDocument();
                TXNXmlDoc.XmlResolver = null;
                TXNXmlDoc.LoadXml(GetValue(colpResponse, "XML"));
                TxnNodeList = TXNXmlDoc.GetElementsByTagName("TXNDTL");
                foreach (XmlNode node in TxnNodeList)
                    {
                        XmlElement element = (XmlElement)node;
                        // Every TXNDTL must contain RECCNT; the last one sets Result.
                        Result = element.GetElementsByTagName("RECCNT")[0].InnerText;
                    }

                break;

        }
    }
    /// <summary>
    /// Method to form INGDP Response
    /// </summary>
    /// <param name="strResponse">string</param>
    /// <param name="strBankId">string</param>
    public void FormINGDPResponse(string strResponse, string strBankId)
    {
        // Result is cleared first, so a reply without usable details reports an empty Result
        // rather than a stale one. Both the data and error sections are processed when both are
        // present.
        DPBankId = strBankId;
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(strResponse);

        XmlNodeList dataNodes = doc.GetElementsByTagName("OpData");
        XmlNodeList errorNodes = doc.GetElementsByTagName("ErrorData");
        String TXNDTL = string.Empty;
        Result = string.Empty;

        if (dataNodes.Count > 0)
        {
            TXNDTL = "TXNDTL";
            foreach (XmlNode node in dataNodes)
            {
                XmlElement element = (XmlElement)node;
                // Header tags are required inside each OpData, and the last OpData wins. CREFNO
                // fills both CRefNo and TransactionReferenceNo, while TXNREFNO goes to BankRefNo.
                MessageVersion = element.GetElementsByTagName("MSGVER")[0].InnerText;
                MessageType = element.GetElementsByTagName("MSGTP")[0].InnerText;
                SystemID = element.GetElementsByTagName("SYSID")[0].InnerText;
                DateTime = element.GetElementsByTagName("SENDTM")[0].InnerText;
                CRefNo = element.GetElementsByTagName("CREFNO")[0].InnerText;
                BankRefNo = element.GetElementsByTagName("TXNREFNO")[0].InnerText;
                TransactionReferenceNo = element.GetElementsByTagName("CREFNO")[0].InnerText;
                // An AERP response switches the detail tag to TXNDTL1. HARP and HRRP responses
                // also require EXGCD. With several OpData elements, the last one's type decides
                // which detail tag is read.
                if (MessageType.Trim() == "AERP")
                {
                    //flag used for Account Enquiry Response Parsing
                    TXNDTL = "TXNDTL1";
                }
                else if(MessageType.Trim() =="HARP" || MessageType.Trim() =="HRRP")
                {
                    Exchange = element.GetElementsByTagName("EXGCD")[0].InnerText;

                }
            }

            XmlNodeList TxnNodeList = doc.GetElementsByTagName(TXNDTL);

            foreach (XmlNode node in TxnNodeList)
            {
                XmlElement element = (XmlElement)node;

                // The same precedence as groups 5 and 7: RECCNT, otherwise RESPDESC, with RESPCD
                // optional.
                if (element.GetElementsByTagName("RECCNT").Count > 0)
                {
                    Result = element.GetElementsByTagName("RECCNT")[0].InnerText;
                }
                else if (element.GetElementsByTagName("RESPDESC").Count > 0)
                {
                    Result = element.GetElementsByTagName("RESPDESC")[0].InnerText;
                }

                if (element.GetElementsByTagName("RESPCD").Count > 0)
                {
                    RespCode = element.GetElementsByTagName("RESPCD")[0].InnerText;
                }
            }
        }

        if (errorNodes.Count > 0)
        {
            foreach (XmlNode node in errorNodes)
            {
                XmlElement element = (XmlElement)node;
                // Each error field is optional. A field missing from every ErrorData element keeps
                // its earlier value, and the last element carrying a tag wins.
                if (element.GetElementsByTagName("Source").Count > 0)
                {
                    ErrSource = element.GetElementsByTagName("Source")[0].InnerText;
                }
                if (element.GetElementsByTagName("Code").Count > 0)
                {
                    ErrCode = element.GetElementsByTagName("Code")[0].InnerText;
                }
                if (element.GetElementsByTagName("Description").Count > 0)
                {
                    ErrorDesc = element.GetElementsByTagName("Description")[0].InnerText;
                }
            }
        }
     
    }

}
