/*
 * Builds the outbound request text for a depository hold, release or holdings enquiry, and records
 * each request in the gateway database. A caller fills the public properties for one request
 * format, then calls FormQueryString with a group code. The group code picks the format: an
 * ampersand-joined query string, a fixed-width positional record, or XML assembled from
 * CreateElementXML fragments. GetDPTransactionRefNo and GetDPSMID read counters through stored
 * procedures, and GetDPSMID also writes the next trace value back and sets TransactionReferenceNo
 * on this instance. InsertDPBankRequest writes one row per security, and
 * InsertDPRequestInitiatedFrom logs where a request came from; every public method except
 * GetDPSMID logs exceptions instead of throwing them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Security;
using System.Xml;
using LORVETRO;
using GenericDBManipulation;

/// <summary>
/// Summary description for DPSendRequest
/// </summary>
public class clsDPSendRequest
{

    #region VARIABLE DECLARATION

    // Object for executing queries
    private DataFetcher df;

    // Private fields to set each DP BANK FTF HEADER value
    private string _strHoldActionType = string.Empty;
    /// <summary>
    /// Raw date text exactly as assigned. The strDate getter reformats it, but the fixed-width hold
    /// records in FormQueryString append this raw value directly, padded to eight characters.
    /// </summary>
    private string _strDate = string.Empty;
    /// <summary>
    /// Scratch XML objects used by CreateElementXML. Each call replaces all three, so nothing
    /// carries over from one fragment to the next.
    /// </summary>
    XmlDocument xmlDoc = null;
    XmlNode xmlRoot = null;
    XmlNode xmlNode = null;

    // Hold Release DATA TABLE Calling page should return this DATA TABLE with columns "ISIN" and "Quantity"
    private DataTable _HoldReleaseValue;
    /// <summary>
    /// Read by position in group 1 of FormQueryString, with the first column as the ISIN and the
    /// second as the quantity. The group 3 hold records sum its 'Quantity' column by name, and
    /// InsertDPBankRequest's first branch also reads 'ISIN' and 'ScripName' from it.
    /// </summary>
    public DataTable HoldReleaseValue
    {
        get { return _HoldReleaseValue; }
        set { _HoldReleaseValue = value; }
    }
    /// <summary>
    /// Numeric message code. Group 1 chooses its query layout on it, where 5 gives the short form,
    /// and InsertDPBankRequest's first branch stores it as the message type.
    /// </summary>
    public int MessageValue { get; set; }

    /// <summary>
    /// Case-sensitive code that selects the message inside a group. Only group 4 trims it when
    /// choosing its branch, so stray spaces make the other groups fall through to an empty result.
    /// </summary>
    public string MessageType { get; set; }

    /// <summary>
    /// Sent as MSGVER in every XML header.
    /// </summary>
    public string MessageVersion { get; set; }

    public string Exchange { get; set; }

    /// <summary>
    /// Carried into request headers, or into each detail row as BOS_REF_NO. GetDPSMID overwrites
    /// it, and InsertDPBankRequest's second branch replaces it on objDPReq with each row's
    /// TransRefNo.
    /// </summary>
    public string TransactionReferenceNo { get; set; }

    /// <summary>
    /// Send time, copied verbatim into every format. Group 3 hold records pad it to 14 characters;
    /// PadRight never shortens text, so a longer value shifts every later field.
    /// </summary>
    public string DateTime { get; set; }

    /// <summary>
    /// Trimmed in group 1, so it must be non-null there. Group 3 records place it unpadded, so its
    /// own length decides where the next field starts.
    /// </summary>
    public string ClientId { get; set; }

    /// <summary>
    /// Selects the InsertDPBankRequest branch; FormQueryString does not read it.
    /// </summary>
    public string DPBankId { get; set; }

    public string DPBankName { get; set; }

    /// <summary>
    /// Used in group 1, padded to 10 characters in group 3 hold records, and sent as PID in group
    /// 11.
    /// </summary>
    public string BrokerId { get; set; }

    public string DPBenificiaryId { get; set; }

    //Only use with HoldRelease

    public string ISIN { get; set; }

    //Only use with HoldRelease
    private int Quantity { get; set; }

    //Only use with sending Request to Axis Bank
    public string ReturnUrl { get; set; }

    #region Unique For MKSC Bank
    /// <summary>
    /// Only stored with each request row by InsertDPBankRequest; FormQueryString does not read it.
    /// </summary>
    public string ManagerId { get; set; }
    /// <summary>
    /// Group 3 pads this to 20 characters and InsertDPBankRequest stores it. Group 3 calls PadRight
    /// on it, so a null value throws there and ends that build.
    /// </summary>
    public string Description { get; set; }
    #endregion

    #region Unique For PNB Bank, FED Bank
    /// <summary>
    /// Added as AUTHCODE to group 4 headers only.
    /// </summary>
    public string AuthCode { get; set; }

    /// <summary>
    /// Sent as CLIKEY in most XML groups. Group 15 sends UserId in that element instead.
    /// </summary>
    public string ClientKey { get; set; }

    /// <summary>
    /// Sent as PAGENO, formatted with Convert.ToString, in the group 4 AERQ and group 8 HDRQ
    /// enquiries.
    /// </summary>
    public int CurrentPageNo { get; set; }
    #endregion

    //Batch Id to indentify that unique row or uniqur batch calling table row
    public string BatchId { get; set; }

    #region Unique For ING Bank
    /// <summary>
    /// RELID in every XML header.
    /// </summary>
    public string RelationID { get; set; }

    /// <summary>
    /// SYSID in every XML header.
    /// </summary>
    public string SystemID { get; set; }

    /// <summary>
    /// Written as RECCNT in batched hold or release XML. It is not derived from HoldReleaseDetails,
    /// so the caller sets it to the number of detail rows for the count to agree with the emitted
    /// details.
    /// </summary>
    public int RecordCount { get; set; }

    /// <summary>
    /// Written as TOTREQ in batched messages and as IREQQTY in group 4's single-security request.
    /// It is never computed here from the rows.
    /// </summary>
    public int TotalBlockedQty { get; set; }
    #endregion

    #region Unique For Eastern Bank

    /// <summary>
    /// Leading field of every group 3 record. It is padded to 8 characters in the hold records but
    /// left unpadded in the BITB106A record.
    /// </summary>
    public string SMID { get; set; }

    /// <summary>
    /// Padded to 40 characters in group 3 hold records and unpadded in the BITB106A record.
    /// </summary>
    public string ClientName { get; set; }

    /// <summary>
    /// Placed only in the BITB106A record, right after a 12-space filler.
    /// </summary>
    public string BalanceType { get; set; }

    public string Filler2 { get; set; }

    /// <summary>
    /// Falls back to "P" when the stored value is empty or whitespace; any other value is returned
    /// as stored, without trimming.
    /// </summary>
    public string strHoldActionType
    {
        get
        {
            return (_strHoldActionType.Trim() == "" ? "P" : _strHoldActionType);
        }
        set
        {
            _strHoldActionType = value;
        }
    }

    /// <summary>
    /// Last field of group 3 hold records, padded to nine characters. The final Trim in
    /// FormQueryString then removes that trailing padding again.
    /// </summary>
    public string strProcessCode { get; set; }

    /// <summary>
    /// Blank input yields an empty string. Otherwise the text is parsed by Convert.ToDateTime under
    /// the current culture and rendered as eight digits (year, month, day), so text that does not
    /// parse throws FormatException from this getter.
    /// </summary>
    public string strDate
    {
        get
        {
            return (_strDate.Trim() != "" ? Convert.ToDateTime(_strDate).ToString("yyyyMMdd") : string.Empty);
        }
        set
        {
            _strDate = value;
        }
    }

    public string strActionId { get; set; }
    #endregion

    #region Unique For Federal Bank
    /// <summary>
    /// Fills a different field in each format: the user slot of group 3 records, HOLDCUSTID in
    /// groups 4 and 8, ClientCode in group 11, and CLIKEY in group 15.
    /// </summary>
    public string UserId { get; set; }
    #endregion

    #region Unique For ING & AXIS Bank
    /// <summary>
    /// Calling page should return this DATA TABLE with columns "SRNO", "ISIN" and "Quantity"
    /// </summary>
    public DataTable HoldReleaseDetails
    {
        // Batched XML groups read SRNO, ISIN, Quantity, AllowPart (HARQ only) and DuplicateFlag by
        // name; group 8 reads only ISIN and Quantity. InsertDPBankRequest also reads ScripName,
        // and in one branch TransRefNo, plus SegmentId, nLCP, nHairCutPer and nCollateralValue for
        // two bank codes.
        get;
        set;
    }

    //Calling Source Page should send account no
    public string BankAccountNo { get; set; }
    #endregion

    public string GroupId { get; set; }
    public string DematAccNo { get; set; }

    #endregion

    #region C'tor

    public clsDPSendRequest()
    {
    }

    #endregion

    /// <summary>
    /// Create XML Query String For DP Request
    /// Note : Calling page must assign all the properties related to specific bank before calling this function
    /// </summary>
    /// <returns>DP Request will return as XML String</returns>
    public string FormQueryString(string strGroupCode, string strReturnURL)
    {
        // Set default value to empty
        string strFinalQueryString = string.Empty;

        // Picks the layout from the trimmed group code, so " 5 " still selects group 5, and in
        // most groups then from MessageType. An unknown group or message type leaves the result
        // empty. Any exception, such as a null property reaching Trim or a column absent from a
        // table, is caught and logged, and the method returns whatever had been assigned before
        // the failure: an empty string or the opening DPIFTXN tag.
        try
        {
            switch (strGroupCode.Trim())
            {
                case "1": // MKSC DP BANK Request Format
                    // FHD Message
                    if (this.MessageValue == 5) // msg = 5 use for find total no of shares in demat accounts
                    {
                        // Example: MessageValue 5, ClientId "C1", BrokerId "B1" and
                        // DPBenificiaryId "D1" give msg=5&clid=C1&brkid=B1&dpid=D1. Values are
                        // trimmed but not URL-encoded.
                        strFinalQueryString = "msg=" + this.MessageValue + "&clid=" + this.ClientId.Trim()
                            + "&brkid=" + this.BrokerId.Trim() + "&dpid=" + this.DPBenificiaryId.Trim();
                    }
                    else // Other request
                    {
                        // Every other MessageValue builds the full form. Exchange,
                        // TransactionReferenceNo and DateTime are each trimmed, so all of them
                        // must be set.
                        strFinalQueryString = "msg=" + this.MessageValue + "&dpid=" + this.DPBenificiaryId.Trim()
                                + "&clid=" + this.ClientId.Trim() + "&exc=" + this.Exchange.Trim()
                                + "&brktransid=" + this.TransactionReferenceNo.Trim() + "&sendingtime="
                                + this.DateTime.Trim();

                        // ISIN and Qty pair values
                        //NOTE : Optional Parameter give support to call HoldRelease with more than Multiple securities
                        foreach (DataRow drow in HoldReleaseValue.Rows)
                        {
                            // Each row appends one isin/qty pair, so rows (X, 10) and (Y, 5) give
                            // &isin=X&qty=10&isin=Y&qty=5. A null HoldReleaseValue throws at the
                            // loop and ends in the catch block.
                            strFinalQueryString += "&isin=" + drow[0].ToString().Trim()
                                                    + "&qty=" + drow[1].ToString().Trim();
                        }


                        // brkid is appended after every pair, so all pairs sit between sendingtime
                        // and brkid.
                        strFinalQueryString += "&brkid=" + this.BrokerId.Trim();

                    }
                    break;

                case "2": // MARKET INDIA DP BANK Request Format
                    // HDRQ Message

                    if (MessageType == "HDRQ")
                    {
                        // Holdings enquiry: one TXNHDR fragment and one HDRQDTL fragment, with the
                        // detail nested inside TXNDTL.
                        Dictionary<string, string> dcNodeValue = new Dictionary<string, string>();
                        dcNodeValue.Add("MSGVER", this.MessageVersion);
                        dcNodeValue.Add("MSGTP", this.MessageType);
                        dcNodeValue.Add("RELID", this.RelationID);
                        dcNodeValue.Add("SYSID", this.SystemID);
                        dcNodeValue.Add("EXGCD", this.Exchange);
                        dcNodeValue.Add("SENDTM", this.DateTime);
                        dcNodeValue.Add("TXNREFNO", this.TransactionReferenceNo);
                        dcNodeValue.Add("CREFNO", string.Empty);

                        // Produces text such as <TXNHDR><MSGVER>…</MSGVER>…</TXNHDR>.
                        // CreateElementXML calls ToString on each value, so an unset property such
                        // as RelationID throws and ends the build in the catch block.
                        string strHDRQ = CreateElementXML("TXNHDR", dcNodeValue);

                        // The same dictionary is cleared and refilled for the detail. The header
                        // text is already captured in strHDRQ, so clearing does not change it.
                        dcNodeValue.Clear();

                        dcNodeValue.Add("CLIKEY", this.ClientKey);
                        dcNodeValue.Add("ISIN", this.ISIN);

                        string strHRQDTL = CreateElementXML("HDRQDTL", dcNodeValue);

                        // Result shape:
                        // <DPIFTXN><TXNHDR>…</TXNHDR><TXNDTL><HDRQDTL>…</HDRQDTL></TXNDTL></DPIFTXN>.
                        strFinalQueryString = "<DPIFTXN>" + strHDRQ + "<TXNDTL>" + strHRQDTL + "</TXNDTL></DPIFTXN>";
                    }

                    // HARQ & HRRQ Message
                    else if (MessageType == "HARQ" || MessageType == "HRRQ")
                    {
                        // The full assignment after the loop replaces this opening tag. The tag
                        // alone is returned only if something in between throws.
                        strFinalQueryString = "<DPIFTXN>";

                        Dictionary<string, string> dcNodeValue = new Dictionary<string, string>();
                        dcNodeValue.Add("MSGVER", this.MessageVersion);
                        dcNodeValue.Add("MSGTP", this.MessageType);
                        dcNodeValue.Add("RELID", this.RelationID);
                        dcNodeValue.Add("SYSID", this.SystemID);
                        dcNodeValue.Add("EXGCD", this.Exchange);
                        dcNodeValue.Add("SENDTM", this.DateTime);

                        // The batched header has no TXNREFNO or CREFNO; the reference number goes
                        // into each detail row as BOS_REF_NO instead.
                        string strHARQTXNHDR = CreateElementXML("TXNHDR", dcNodeValue);

                        //Sub String for HARQ and HRRQ DETAILS
                        string strHARQ_HRRQDTL = string.Empty;

                        // Emits one detail fragment per row, joined in row order. HARQ rows add
                        // ALLOWPART and are tagged HARQDTL; HRRQ rows are tagged HRRQDTL. An empty
                        // table gives no detail elements but still emits RECCNT and TOTREQ.
                        foreach (DataRow drow in HoldReleaseDetails.Rows)
                        {
                            // The dictionary that held the header is cleared for reuse;
                            // strHARQTXNHDR keeps its text.
                            dcNodeValue.Clear();

                            dcNodeValue.Add("SRNO", drow["SRNO"].ToString().Trim());
                            dcNodeValue.Add("CLIKEY", this.ClientKey);
                            dcNodeValue.Add("ISIN", drow["ISIN"].ToString().Trim());
                            dcNodeValue.Add("REQQTY", drow["Quantity"].ToString().Trim());

                            if (MessageType == "HARQ")
                            {
                                dcNodeValue.Add("ALLOWPART", drow["AllowPart"].ToString().Trim());
                            }

                            dcNodeValue.Add("BOS_REF_NO", this.TransactionReferenceNo);
                            dcNodeValue.Add("DP_REF_NO", string.Empty);
                            dcNodeValue.Add("DUPLICATE_REQ_FLAG", drow["DuplicateFlag"].ToString().Trim());

                            if (MessageType == "HARQ")
                            {
                                strHARQ_HRRQDTL = strHARQ_HRRQDTL + CreateElementXML("HARQDTL", dcNodeValue);
                            }
                            else if (MessageType == "HRRQ")
                            {
                                strHARQ_HRRQDTL = strHARQ_HRRQDTL + CreateElementXML("HRRQDTL", dcNodeValue);
                            }
                        }

                        // RECCNT and TOTREQ come from RecordCount and TotalBlockedQty, not from
                        // the rows. For example, three rows of 10, 20 and 5 need RecordCount 3 and
                        // TotalBlockedQty 35 from the caller for the totals to match the details.
                        strFinalQueryString = "<DPIFTXN>" + strHARQTXNHDR + "<TXNDTL><RECCNT>" + this.RecordCount +
                                              "</RECCNT><TOTREQ>" + this.TotalBlockedQty + "</TOTREQ>" +
                                              strHARQ_HRRQDTL + "</TXNDTL></DPIFTXN>";
                    }
                    break;

                case "3": //Eastern BANK
                    // Group 3 builds plain positional records with no delimiters and no XML. Field
                    // widths come only from PadRight, which pads short values and leaves longer
                    // ones intact, so one over-length value moves every later field.
                    if (this.MessageType == "BITB106A")
                    {
                        // This record joins most fields without padding. It adds a 12-space run
                        // before BalanceType and a 9-space run at the end, both from _cFiller, and
                        // pads only Description, to 20 characters.
                        strFinalQueryString = this.SMID +
                                              this.BrokerId +
                                              this.MessageType +
                                              this.DateTime +
                                              this.DPBenificiaryId +
                                              this.ClientId +
                                              this.UserId +
                                              this.ClientName +
                                              new string(_cFiller, 12) +
                                              this.BalanceType +
                                              this.Description.PadRight(20) +
                                              new string(_cFiller, 9);
                    }
                    else if (this.MessageType == "BITB103A")
                    {
                        // Quantity is recomputed as the sum of the 'Quantity' column, so rows of
                        // 100 and 250 give 350. With a null or empty table it keeps its previous
                        // value, which is 0 on a new instance. A non-numeric cell throws
                        // FormatException, and the record is not built.
                        if (this.HoldReleaseValue != null && this.HoldReleaseValue.Rows.Count > 0)
                        {
                            int intQty = 0;
                            
                            foreach (DataRow drow in HoldReleaseValue.Rows)
                            {
                                intQty += Convert.ToInt32(Convert.ToString(drow["Quantity"]).Trim());
                            }
                            this.Quantity = intQty;
                        }

                        // Layout: SMID 8, BrokerId 10, MessageType, DateTime 14, DPBenificiaryId
                        // 8, ClientId, UserId 16, ClientName 40, ISIN 12, a fixed 20-character
                        // literal, block type P, quantity left-aligned in 17, raw _strDate 8,
                        // Description 20 and strProcessCode 9. MessageType and ClientId are
                        // unpadded, so their lengths decide where later fields start.
                        strFinalQueryString = SMID.PadRight(8) +
                                              BrokerId.PadRight(10) + MessageType +
                                              DateTime.PadRight(14) + DPBenificiaryId.PadRight(8) + ClientId +
                                              UserId.PadRight(16) + ClientName.PadRight(40) + ISIN.PadRight(12) +
                                              "BRKTESTBLOCK00001   ".PadRight(20) + "P" + //BlockType
                                              Convert.ToString(this.Quantity).PadRight(17) +
                                              _strDate.PadRight(8) + //Unblockdate
                                              Description.PadRight(20) + //Narrative
                                              strProcessCode.PadRight(9);



                    }
                    else if (this.MessageType == "BITB104A")
                    {
                        // Sums 'Quantity' the same way as the BITB103A branch; a single row of 40
                        // gives 40.
                        if (this.HoldReleaseValue != null && this.HoldReleaseValue.Rows.Count > 0)
                        {
                            int intQty = 0;
                            
                            foreach (DataRow drow in HoldReleaseValue.Rows)
                            {
                                intQty += Convert.ToInt32(Convert.ToString(drow["Quantity"]).Trim());
                            }
                            this.Quantity = intQty;
                        }

                        // Uses the same leading fields as BITB103A but block type T. After the
                        // quantity it adds a fixed 17-character literal, eight spaces and eight
                        // zeros, then the raw date, Description and process code.
                        strFinalQueryString = SMID.PadRight(8) +
                                              BrokerId.PadRight(10) + MessageType +
                                              DateTime.PadRight(14) + DPBenificiaryId.PadRight(8) + ClientId +
                                              UserId.PadRight(16) + ClientName.PadRight(40) + ISIN.PadRight(12) +
                                              "BRKTESTBLOCK00001   ".PadRight(20) + "T" + //BlockType
                                              Convert.ToString(this.Quantity).PadRight(17) +
                                              "IN545678200603113" + " ".PadRight(8) + "00000000" +
                                              _strDate.PadRight(8) + 
                                              Description.PadRight(20) +
                                              strProcessCode.PadRight(9);                        
                    }
                    else if (this.MessageType == "BITB203A")
                    {
                        // Third copy of the quantity sum, with the same outcomes for empty or
                        // non-numeric input.
                        if (this.HoldReleaseValue != null && this.HoldReleaseValue.Rows.Count > 0)
                        {
                            int intQty = 0;
                            
                            foreach (DataRow drow in HoldReleaseValue.Rows)
                            {
                                intQty += Convert.ToInt32(Convert.ToString(drow["Quantity"]).Trim());
                            }
                            this.Quantity = intQty;
                        }

                        // Same layout as the BITB104A record; in the output only the MessageType
                        // text differs.
                        strFinalQueryString = SMID.PadRight(8) +
                                              BrokerId.PadRight(10) + MessageType +
                                              DateTime.PadRight(14) + DPBenificiaryId.PadRight(8) + ClientId +
                                              UserId.PadRight(16) + ClientName.PadRight(40) + ISIN.PadRight(12) +
                                              "BRKTESTBLOCK00001   ".PadRight(20) + "T" + //BlockType
                                              Convert.ToString(this.Quantity).PadRight(17) +
                                              "IN545678200603113" + " ".PadRight(8) + "00000000" +
                                              _strDate.PadRight(8) + 
                                              Description.PadRight(20) +
                                              strProcessCode.PadRight(9);                                                
                    }

                    break;

                // Group 4 trims MessageType before comparing, so values with surrounding spaces
                // still match here.
                case "4": // Punjab National Bank (PNB)

                    // HDRQ Message
                    if (MessageType.Trim() == "AERQ")
                    {
                        // AERQ enquiry. The header carries HOLDCUSTID and AUTHCODE but no EXGCD.
                        // The detail is a bare TXNDTL holding CLIKEY and PAGENO, with no inner
                        // detail element.
                        Dictionary<string, string> dcNodeValue = new Dictionary<string, string>();
                        dcNodeValue.Add("MSGVER", this.MessageVersion);
                        dcNodeValue.Add("MSGTP", this.MessageType);
                        dcNodeValue.Add("RELID", this.RelationID);
                        dcNodeValue.Add("SYSID", this.SystemID);
                        dcNodeValue.Add("SENDTM", this.DateTime);
                        dcNodeValue.Add("TXNREFNO", this.TransactionReferenceNo);                        
                        dcNodeValue.Add("HOLDCUSTID", this.UserId);
                        dcNodeValue.Add("AUTHCODE", this.AuthCode);

                        string strHDRQ = CreateElementXML("TXNHDR", dcNodeValue);

                        dcNodeValue.Clear();

                        dcNodeValue.Add("CLIKEY", this.ClientKey);
                        dcNodeValue.Add("PAGENO", Convert.ToString(this.CurrentPageNo));

                        string strHRQDTL = CreateElementXML("TXNDTL", dcNodeValue);

                        strFinalQueryString = "<DPIFTXN>" + strHDRQ + strHRQDTL + "</DPIFTXN>";
                    }


                    // HARQ & HRRQ Message
                    else if (MessageType.Trim() == "HARQ" || MessageType.Trim() == "HRRQ")
                    {
                        // Single-security hold or release. The header always includes DUPFLG set
                        // to N, an empty CREFNO, HOLDCUSTID and AUTHCODE, and for HARQ only it
                        // adds SOURCE set to O.
                        Dictionary<string, string> dcNodeValue = new Dictionary<string, string>();
                        dcNodeValue.Add("MSGVER", this.MessageVersion);
                        dcNodeValue.Add("MSGTP", this.MessageType);
                        dcNodeValue.Add("RELID", this.RelationID);
                        dcNodeValue.Add("SYSID", this.SystemID);
                        dcNodeValue.Add("EXGCD", this.Exchange);
                        dcNodeValue.Add("SENDTM", this.DateTime);
                        dcNodeValue.Add("TXNREFNO", this.TransactionReferenceNo);
                        dcNodeValue.Add("DUPFLG", "N");
                        if (MessageType.Trim() == "HARQ")
                            dcNodeValue.Add("SOURCE", "O");
                        
                        dcNodeValue.Add("CREFNO", string.Empty);
                        dcNodeValue.Add("HOLDCUSTID", this.UserId);
                        dcNodeValue.Add("AUTHCODE", this.AuthCode);

                        string strHARQTXNHDR = CreateElementXML("TXNHDR", dcNodeValue);

                        dcNodeValue.Clear();
                        
                        dcNodeValue.Add("CLIKEY", this.ClientKey);
                        dcNodeValue.Add("ISIN", this.ISIN);
                        // Quantity comes from TotalBlockedQty and the security from the ISIN
                        // property; this group never reads HoldReleaseDetails. HARQ alone adds
                        // ALLPHOLD set to N.
                        dcNodeValue.Add("IREQQTY", Convert.ToString(this.TotalBlockedQty));
                        
                        if(MessageType.Trim() == "HARQ")
                            dcNodeValue.Add("ALLPHOLD", "N");
                        
                        string strHARQ_HRRQTXNDTL = CreateElementXML("TXNDTL", dcNodeValue);

                        // HARQ output is wrapped in an extra FCRTXN element and HRRQ output is
                        // not. The empty-string fallback cannot be reached, because the enclosing
                        // test already limits MessageType to these two values.
                        strFinalQueryString = MessageType.Trim() == "HARQ" ? 
                            "<FCRTXN><DPIFTXN>" + strHARQTXNHDR + strHARQ_HRRQTXNDTL + "</DPIFTXN></FCRTXN>" : 
                            MessageType.Trim() == "HRRQ" ? "<DPIFTXN>" + strHARQTXNHDR + strHARQ_HRRQTXNDTL + "</DPIFTXN>" : "";                     
                    }

                    break;

                case "5": // Federal Bank (FED)

                    // HDRQ Message
                    if (MessageType == "HDRQ")
                    {
                        // Same enquiry layout as group 2, with ISIN taken from the property.
                        Dictionary<string, string> dcNodeValue = new Dictionary<string, string>();
                        dcNodeValue.Add("MSGVER", this.MessageVersion);
                        dcNodeValue.Add("MSGTP", this.MessageType);
                        dcNodeValue.Add("RELID", this.RelationID);
                        dcNodeValue.Add("SYSID", this.SystemID);
                        dcNodeValue.Add("EXGCD", this.Exchange);
                        dcNodeValue.Add("SENDTM", this.DateTime);
                        dcNodeValue.Add("TXNREFNO", this.TransactionReferenceNo);
                        dcNodeValue.Add("CREFNO", string.Empty);

                        string strHDRQ = CreateElementXML("TXNHDR", dcNodeValue);

                        dcNodeValue.Clear();

                        dcNodeValue.Add("CLIKEY", this.ClientKey);
                        dcNodeValue.Add("ISIN", this.ISIN);

                        string strHRQDTL = CreateElementXML("HDRQDTL", dcNodeValue);

                        strFinalQueryString = "<DPIFTXN>" + strHDRQ + "<TXNDTL>" + strHRQDTL + "</TXNDTL></DPIFTXN>";
                    }


                    // HARQ & HRRQ Message
                    else if (MessageType == "HARQ" || MessageType == "HRRQ")
                    {
                        // As in group 2, this opening tag is replaced after the loop and is
                        // returned alone only if the loop throws.
                        strFinalQueryString = "<DPIFTXN>";

                        Dictionary<string, string> dcNodeValue = new Dictionary<string, string>();
                        dcNodeValue.Add("MSGVER", this.MessageVersion);
                        dcNodeValue.Add("MSGTP", this.MessageType);
                        dcNodeValue.Add("RELID", this.RelationID);
                        dcNodeValue.Add("SYSID", this.SystemID);
                        dcNodeValue.Add("EXGCD", this.Exchange);
                        dcNodeValue.Add("SENDTM", this.DateTime);

                        string strHARQTXNHDR = CreateElementXML("TXNHDR", dcNodeValue);

                        //Sub String for HARQ and HRRQ DETAILS
                        string strHARQ_HRRQDTL = string.Empty;

                        // Row handling matches group 2: columns are trimmed, ALLOWPART is added
                        // for HARQ, and rows are joined in table order.
                        foreach (DataRow drow in HoldReleaseDetails.Rows)
                        {
                            dcNodeValue.Clear();

                            dcNodeValue.Add("SRNO", drow["SRNO"].ToString().Trim());
                            dcNodeValue.Add("CLIKEY", this.ClientKey);
                            dcNodeValue.Add("ISIN", drow["ISIN"].ToString().Trim());
                            dcNodeValue.Add("REQQTY", drow["Quantity"].ToString().Trim());
                            
                            if (MessageType == "HARQ")
                            {
                                dcNodeValue.Add("ALLOWPART", drow["AllowPart"].ToString().Trim());
                            }

                            dcNodeValue.Add("BOS_REF_NO", this.TransactionReferenceNo);
                            dcNodeValue.Add("DP_REF_NO", string.Empty);
                            dcNodeValue.Add("DUPLICATE_REQ_FLAG", drow["DuplicateFlag"].ToString().Trim());

                            if (MessageType == "HARQ")
                            {
                                strHARQ_HRRQDTL = strHARQ_HRRQDTL + CreateElementXML("HARQDTL", dcNodeValue);
                            }
                            else if (MessageType == "HRRQ")
                            {
                                strHARQ_HRRQDTL = strHARQ_HRRQDTL + CreateElementXML("HRRQDTL", dcNodeValue);
                            }
                        }

                        // Totals come from the caller-set properties, as in group 2, not from
                        // counting rows.
                        strFinalQueryString = "<DPIFTXN>" + strHARQTXNHDR + "<TXNDTL><RECCNT>" + this.RecordCount +
                                              "</RECCNT><TOTREQ>" + this.TotalBlockedQty + "</TOTREQ>" +
                                              strHARQ_HRRQDTL + "</TXNDTL></DPIFTXN>";
                    }

                    break;

                case "6":
                    {
                        // Group 6 builds the six shared header entries once. The HDRQ path adds
                        // TXNREFNO and CREFNO to that dictionary and uses a separate one for the
                        // detail; the HARQ/HRRQ path ignores dcHeaderValue and builds its own
                        // header.
                        Dictionary<string, string> dcHeaderValue = new Dictionary<string, string>();
                        dcHeaderValue.Add("MSGVER", this.MessageVersion);
                        dcHeaderValue.Add("MSGTP", this.MessageType);
                        dcHeaderValue.Add("RELID", this.RelationID);
                        dcHeaderValue.Add("SYSID", this.SystemID);
                        dcHeaderValue.Add("EXGCD", this.Exchange);
                        dcHeaderValue.Add("SENDTM", this.DateTime);

                        // HDRQ Message
                        if (MessageType == "HDRQ")
                        {
                            dcHeaderValue.Add("TXNREFNO", this.TransactionReferenceNo);
                            dcHeaderValue.Add("CREFNO", string.Empty);

                            string strHDRQ = CreateElementXML("TXNHDR", dcHeaderValue);

                            Dictionary<string, string> dcDetailValue = new Dictionary<string, string>();
                            dcDetailValue.Add("CLIKEY", this.ClientKey);
                            dcDetailValue.Add("ISIN", this.ISIN);

                            string strHRQDTL = CreateElementXML("HDRQDTL", dcDetailValue);

                            strFinalQueryString = "<DPIFTXN>" + strHDRQ + "<TXNDTL>" + strHRQDTL + "</TXNDTL></DPIFTXN>";
                        }

                        // HARQ & HRRQ Message
                        else if (MessageType == "HARQ" || MessageType == "HRRQ")
                        {
                            strFinalQueryString = "<DPIFTXN>";

                            Dictionary<string, string> dcNodeValue = new Dictionary<string, string>();
                            dcNodeValue.Add("MSGVER", this.MessageVersion);
                            dcNodeValue.Add("MSGTP", this.MessageType);
                            dcNodeValue.Add("RELID", this.RelationID);
                            dcNodeValue.Add("SYSID", this.SystemID);
                            dcNodeValue.Add("EXGCD", this.Exchange);
                            dcNodeValue.Add("SENDTM", this.DateTime);

                            string strHARQTXNHDR = CreateElementXML("TXNHDR", dcNodeValue);

                            //Sub String for HARQ and HRRQ DETAILS
                            string strHARQ_HRRQDTL = string.Empty;

                            foreach (DataRow drow in HoldReleaseDetails.Rows)
                            {
                                dcNodeValue.Clear();

                                dcNodeValue.Add("SRNO", drow["SRNO"].ToString().Trim());
                                dcNodeValue.Add("CLIKEY", this.ClientKey);
                                dcNodeValue.Add("ISIN", drow["ISIN"].ToString().Trim());
                                dcNodeValue.Add("REQQTY", drow["Quantity"].ToString().Trim());

                                if (MessageType == "HARQ")
                                {
                                    dcNodeValue.Add("ALLOWPART", drow["AllowPart"].ToString().Trim());
                                }

                                dcNodeValue.Add("BOS_REF_NO", this.TransactionReferenceNo);
                                dcNodeValue.Add("DP_REF_NO", string.Empty);
                                dcNodeValue.Add("DUPLICATE_REQ_FLAG", drow["DuplicateFlag"].ToString().Trim());

                                if (MessageType == "HARQ")
                                {
                                    strHARQ_HRRQDTL = strHARQ_HRRQDTL + CreateElementXML("HARQDTL", dcNodeValue);
                                }
                                else
                                {
                                    // Given the enclosing test, any value that is not HARQ here is
                                    // HRRQ, so a plain else gives the same result as the explicit
                                    // checks in other groups.
                                    strHARQ_HRRQDTL = strHARQ_HRRQDTL + CreateElementXML("HRRQDTL", dcNodeValue);
                                }
                            }

                            strFinalQueryString = "<DPIFTXN>" + strHARQTXNHDR + "<TXNDTL><RECCNT>" + this.RecordCount +
                                                  "</RECCNT><TOTREQ>" + this.TotalBlockedQty + "</TOTREQ>" +
                                                  strHARQ_HRRQDTL + "</TXNDTL></DPIFTXN>";
                        }
                    }

                    break;

                case "8": // UTI

                    // HDRQ Message
                    if (MessageType == "HDRQ")
                    {
                        // Resembles group 4's AERQ enquiry: there is no EXGCD, HOLDCUSTID comes
                        // from UserId, and the detail is a bare TXNDTL with CLIKEY and PAGENO, but
                        // there is no AUTHCODE.
                        Dictionary<string, string> dcNodeValue = new Dictionary<string, string>();
                        dcNodeValue.Add("MSGVER", this.MessageVersion);
                        dcNodeValue.Add("MSGTP", this.MessageType);
                        dcNodeValue.Add("RELID", this.RelationID);
                        dcNodeValue.Add("SYSID", this.SystemID);
                        dcNodeValue.Add("SENDTM", this.DateTime);
                        dcNodeValue.Add("TXNREFNO", this.TransactionReferenceNo);
                        dcNodeValue.Add("HOLDCUSTID", this.UserId);

                        string strHDRQ = CreateElementXML("TXNHDR", dcNodeValue);

                        dcNodeValue.Clear();

                        dcNodeValue.Add("CLIKEY", this.ClientKey);
                        dcNodeValue.Add("PAGENO", Convert.ToString(this.CurrentPageNo));

                        string strHRQDTL = CreateElementXML("TXNDTL", dcNodeValue);

                        strFinalQueryString = "<DPIFTXN>" + strHDRQ + strHRQDTL + "</DPIFTXN>";
                    }


                    // HARQ & HRRQ Message
                    else if (MessageType == "HARQ" || MessageType == "HRRQ")
                    {


                        Dictionary<string, string> dcNodeValue = new Dictionary<string, string>();
                        dcNodeValue.Add("MSGVER", this.MessageVersion);
                        dcNodeValue.Add("MSGTP", this.MessageType);
                        dcNodeValue.Add("RELID", this.RelationID);
                        dcNodeValue.Add("SYSID", this.SystemID);
                        dcNodeValue.Add("EXGCD", this.Exchange);
                        dcNodeValue.Add("SENDTM", this.DateTime);
                        dcNodeValue.Add("TXNREFNO", this.TransactionReferenceNo);
                        dcNodeValue.Add("DUPFLG", "N");
                        dcNodeValue.Add("CREFNO", string.Empty);

                        // HOLDCUSTID is added to the header only for HARQ.
                        if (MessageType.Trim() == "HARQ")
                            dcNodeValue.Add("HOLDCUSTID", this.UserId);

                        string strHARQTXNHDR = CreateElementXML("TXNHDR", dcNodeValue);

                        dcNodeValue.Clear();

                        string strHARQ_HRRQTXNDTL = string.Empty;

                        // Each row becomes its own TXNDTL element holding CLIKEY, ISIN and
                        // IREQQTY, plus ALLPHOLD N for HARQ. There is no SRNO, RECCNT or TOTREQ.
                        // Values pass through Convert.ToString without Trim, so DBNull cells
                        // become empty text and surrounding spaces are kept.
                        foreach (DataRow drow in HoldReleaseDetails.Rows)
                        {
                            dcNodeValue.Clear();

                            dcNodeValue.Add("CLIKEY", this.ClientKey);
                            dcNodeValue.Add("ISIN", Convert.ToString(drow["ISIN"]));
                            dcNodeValue.Add("IREQQTY", Convert.ToString(drow["Quantity"]));

                            if (MessageType.Trim() == "HARQ")
                                dcNodeValue.Add("ALLPHOLD", "N");

                            strHARQ_HRRQTXNDTL = strHARQ_HRRQTXNDTL + CreateElementXML("TXNDTL", dcNodeValue);
                        }

                        if (MessageType.Trim() == "HARQ")
                        {
                            // Two rows give
                            // <FCRTXN><DPIFTXN><TXNHDR>…</TXNHDR><TXNDTL>…</TXNDTL><TXNDTL>…</TXNDTL></DPIFTXN></FCRTXN>;
                            // HRRQ uses the same content without the FCRTXN wrapper.
                            strFinalQueryString = "<FCRTXN><DPIFTXN>" + strHARQTXNHDR + strHARQ_HRRQTXNDTL + "</DPIFTXN></FCRTXN>";
                        }
                        else if (MessageType.Trim() == "HRRQ")
                        {
                            strFinalQueryString = "<DPIFTXN>" + strHARQTXNHDR + strHARQ_HRRQTXNDTL + "</DPIFTXN>";
                        }
                    }

                    break;

                // AXIS BANK
                case "9":
                // Both group codes share one format, which matches group 2 element for element.
                case "10":

                    // HDRQ Message
                    if (MessageType == "HDRQ")
                    {
                        Dictionary<string, string> dcNodeValue = new Dictionary<string, string>();
                        dcNodeValue.Add("MSGVER", this.MessageVersion);
                        dcNodeValue.Add("MSGTP", this.MessageType);
                        dcNodeValue.Add("RELID", this.RelationID);
                        dcNodeValue.Add("SYSID", this.SystemID);
                        dcNodeValue.Add("EXGCD", this.Exchange);
                        dcNodeValue.Add("SENDTM", this.DateTime);
                        dcNodeValue.Add("TXNREFNO", this.TransactionReferenceNo);
                        dcNodeValue.Add("CREFNO", string.Empty);

                        string strHDRQ = CreateElementXML("TXNHDR", dcNodeValue);

                        dcNodeValue.Clear();

                        dcNodeValue.Add("CLIKEY", this.ClientKey);
                        dcNodeValue.Add("ISIN", this.ISIN);

                        string strHRQDTL = CreateElementXML("HDRQDTL", dcNodeValue);

                        strFinalQueryString = "<DPIFTXN>" + strHDRQ + "<TXNDTL>" + strHRQDTL + "</TXNDTL></DPIFTXN>";
                    }


                    // HARQ & HRRQ Message
                    else if (MessageType == "HARQ" || MessageType == "HRRQ")
                    {
                        strFinalQueryString = "<DPIFTXN>";

                        Dictionary<string, string> dcNodeValue = new Dictionary<string, string>();
                        dcNodeValue.Add("MSGVER", this.MessageVersion);
                        dcNodeValue.Add("MSGTP", this.MessageType);
                        dcNodeValue.Add("RELID", this.RelationID);
                        dcNodeValue.Add("SYSID", this.SystemID);
                        dcNodeValue.Add("EXGCD", this.Exchange);
                        dcNodeValue.Add("SENDTM", this.DateTime);

                        string strHARQTXNHDR = CreateElementXML("TXNHDR", dcNodeValue);

                        //Sub String for HARQ and HRRQ DETAILS
                        string strHARQ_HRRQDTL = string.Empty;

                        foreach (DataRow drow in HoldReleaseDetails.Rows)
                        {
                            dcNodeValue.Clear();

                            dcNodeValue.Add("SRNO", drow["SRNO"].ToString().Trim());
                            dcNodeValue.Add("CLIKEY", this.ClientKey);
                            dcNodeValue.Add("ISIN", drow["ISIN"].ToString().Trim());
                            dcNodeValue.Add("REQQTY", drow["Quantity"].ToString().Trim());

                            if (MessageType == "HARQ")
                            {
                                dcNodeValue.Add("ALLOWPART", drow["AllowPart"].ToString().Trim());
                            }

                            dcNodeValue.Add("BOS_REF_NO", this.TransactionReferenceNo);
                            dcNodeValue.Add("DP_REF_NO", string.Empty);
                            dcNodeValue.Add("DUPLICATE_REQ_FLAG", drow["DuplicateFlag"].ToString().Trim());

                            if (MessageType == "HARQ")
                            {
                                strHARQ_HRRQDTL = strHARQ_HRRQDTL + CreateElementXML("HARQDTL", dcNodeValue);
                            }
                            else if (MessageType == "HRRQ")
                            {
                                strHARQ_HRRQDTL = strHARQ_HRRQDTL + CreateElementXML("HRRQDTL", dcNodeValue);
                            }
                        }

                        strFinalQueryString = "<DPIFTXN>" + strHARQTXNHDR + "<TXNDTL><RECCNT>" + this.RecordCount +
                                              "</RECCNT><TOTREQ>" + this.TotalBlockedQty + "</TOTREQ>" +
                                              strHARQ_HRRQDTL + "</TXNDTL></DPIFTXN>";
                    }

                    break;

                case "11": //Kotak Bank

                    // Group 11 ignores MessageType and builds a fixed parameter string.
                    // TransactionReferenceNo is sent twice, as ITC and PRN. The return address
                    // comes from the strReturnURL argument, not the ReturnUrl property. Nothing is
                    // URL-encoded, and BankAccountNo and strReturnURL are untrimmed; a null in
                    // either appends nothing after its key.
                    strFinalQueryString = "BankId=028&USER_LANG_ID=001&AppType=retail&UserType=1&CG=N&MD=P" +
                                                   "&PID=" + this.BrokerId.Trim() +
                                                   "&ITC=" + this.TransactionReferenceNo.Trim() +
                                                   "&PRN=" + this.TransactionReferenceNo.Trim() +
                                                   "&AMT=0&DMT=" + this.DPBenificiaryId.Trim() +
                                                   "&ACT=" + this.BankAccountNo +
                                                   "&ClientCode=" + this.UserId.Trim() +
                                                   "&CRN=INR&REQTYPE=S" +
                                                   "&RU=" + strReturnURL;
                    break;

                case "13":
                // Codes 12 and 13 share one format. Its enquiry always sends an empty ISIN,
                // whatever the ISIN property holds.
                case "12":

                    // HDRQ Message
                    if (MessageType == "HDRQ")
                    {
                        Dictionary<string, string> dcNodeValue = new Dictionary<string, string>();
                        dcNodeValue.Add("MSGVER", this.MessageVersion);
                        dcNodeValue.Add("MSGTP", this.MessageType);
                        dcNodeValue.Add("RELID", this.RelationID);
                        dcNodeValue.Add("SYSID", this.SystemID);
                        dcNodeValue.Add("EXGCD", this.Exchange);
                        dcNodeValue.Add("SENDTM", this.DateTime);
                        dcNodeValue.Add("TXNREFNO", this.TransactionReferenceNo);
                        dcNodeValue.Add("CREFNO", string.Empty);

                        string strHDRQ = CreateElementXML("TXNHDR", dcNodeValue);

                        dcNodeValue.Clear();

                        dcNodeValue.Add("CLIKEY", this.ClientKey);
                        dcNodeValue.Add("ISIN", string.Empty);

                        string strHRQDTL = CreateElementXML("HDRQDTL", dcNodeValue);

                        strFinalQueryString = "<DPIFTXN>" + strHDRQ + "<TXNDTL>" + strHRQDTL + "</TXNDTL></DPIFTXN>";
                    }

                    // HARQ & HRRQ Message
                    else if (MessageType == "HARQ" || MessageType == "HRRQ")
                    {
                        // Detail values use Convert.ToString without Trim, so DBNull cells become
                        // empty text and spaces are kept, unlike the trimmed values in group 2.
                        strFinalQueryString = "";

                        Dictionary<string, string> dcNodeValue = new Dictionary<string, string>();
                        dcNodeValue.Add("MSGVER", this.MessageVersion);
                        dcNodeValue.Add("MSGTP", this.MessageType);
                        dcNodeValue.Add("RELID", this.RelationID);
                        dcNodeValue.Add("SYSID", this.SystemID);
                        dcNodeValue.Add("EXGCD", this.Exchange);
                        dcNodeValue.Add("SENDTM", this.DateTime);

                        string strHARQTXNHDR = CreateElementXML("TXNHDR", dcNodeValue);
                        string strHARQ_HRRQDTL = string.Empty;

                        foreach (DataRow drow in HoldReleaseDetails.Rows)
                        {
                            dcNodeValue.Clear();

                            dcNodeValue.Add("SRNO", Convert.ToString(drow["SRNO"]));
                            dcNodeValue.Add("CLIKEY", this.ClientKey);
                            dcNodeValue.Add("ISIN", Convert.ToString(drow["ISIN"]));
                            dcNodeValue.Add("REQQTY", Convert.ToString(drow["Quantity"]));

                            if (MessageType == "HARQ")
                            {
                                dcNodeValue.Add("ALLOWPART", Convert.ToString(drow["AllowPart"]));
                            }

                            dcNodeValue.Add("BOS_REF_NO", this.TransactionReferenceNo);
                            dcNodeValue.Add("DP_REF_NO", string.Empty);
                            dcNodeValue.Add("DUPLICATE_REQ_FLAG", Convert.ToString(drow["DuplicateFlag"]));


                            if (MessageType == "HARQ")
                            {
                                strHARQ_HRRQDTL = strHARQ_HRRQDTL + CreateElementXML("HARQDTL", dcNodeValue);
                            }
                            else if (MessageType == "HRRQ")
                            {
                                strHARQ_HRRQDTL = strHARQ_HRRQDTL + CreateElementXML("HRRQDTL", dcNodeValue);
                            }
                        }

                        strFinalQueryString = "<DPIFTXN>" + strHARQTXNHDR +
                            "<TXNDTL><RECCNT>" + this.RecordCount + "</RECCNT><TOTREQ>" + this.TotalBlockedQty + "</TOTREQ>" +
                        strHARQ_HRRQDTL + "</TXNDTL>" + "</DPIFTXN>";
                    }
                    break;

                case "15": // CENTRAL BANK

                    // HDRQ Message
                    if (MessageType == "HDRQ")
                    {
                        Dictionary<string, string> dcNodeValue = new Dictionary<string, string>();
                        dcNodeValue.Add("MSGVER", this.MessageVersion);
                        dcNodeValue.Add("MSGTP", this.MessageType);
                        dcNodeValue.Add("RELID", this.RelationID);
                        dcNodeValue.Add("SYSID", this.SystemID);
                        dcNodeValue.Add("EXGCD", this.Exchange);
                        dcNodeValue.Add("SENDTM", this.DateTime);
                        dcNodeValue.Add("TXNREFNO", this.TransactionReferenceNo);
                        dcNodeValue.Add("CREFNO", string.Empty);

                        string strHDRQ = CreateElementXML("TXNHDR", dcNodeValue);

                        dcNodeValue.Clear();

                        // Group 15 sends UserId as CLIKEY, both here and in every detail row;
                        // ClientKey is not read in this group.
                        dcNodeValue.Add("CLIKEY", this.UserId);
                        dcNodeValue.Add("ISIN", string.Empty);

                        string strHRQDTL = CreateElementXML("HDRQDTL", dcNodeValue);

                        strFinalQueryString = "<DPIFTXN>" + strHDRQ + "<TXNDTL>" + strHRQDTL + "</TXNDTL></DPIFTXN>";
                    }

                    // HARQ & HRRQ Message
                    else if (MessageType == "HARQ" || MessageType == "HRRQ")
                    {
                        strFinalQueryString = "";

                        Dictionary<string, string> dcNodeValue = new Dictionary<string, string>();
                        dcNodeValue.Add("MSGVER", this.MessageVersion);
                        dcNodeValue.Add("MSGTP", this.MessageType);
                        dcNodeValue.Add("RELID", this.RelationID);
                        dcNodeValue.Add("SYSID", this.SystemID);
                        dcNodeValue.Add("EXGCD", this.Exchange);
                        dcNodeValue.Add("SENDTM", this.DateTime);

                        string strHARQTXNHDR = CreateElementXML("TXNHDR", dcNodeValue);
                        string strHARQ_HRRQDTL = string.Empty;

                        foreach (DataRow drow in HoldReleaseDetails.Rows)
                        {
                            dcNodeValue.Clear();

                            dcNodeValue.Add("SRNO", Convert.ToString(drow["SRNO"]));
                            dcNodeValue.Add("CLIKEY", this.UserId);
                            dcNodeValue.Add("ISIN", Convert.ToString(drow["ISIN"]));
                            dcNodeValue.Add("REQQTY", Convert.ToString(drow["Quantity"]));

                            if (MessageType == "HARQ")
                            {
                                dcNodeValue.Add("ALLOWPART", Convert.ToString(drow["AllowPart"]));
                            }

                            dcNodeValue.Add("BOS_REF_NO", this.TransactionReferenceNo);
                            dcNodeValue.Add("DP_REF_NO", string.Empty);
                            dcNodeValue.Add("DUPLICATE_REQ_FLAG", Convert.ToString(drow["DuplicateFlag"]));


                            if (MessageType == "HARQ")
                            {
                                strHARQ_HRRQDTL = strHARQ_HRRQDTL + CreateElementXML("HARQDTL", dcNodeValue);
                            }
                            else if (MessageType == "HRRQ")
                            {
                                strHARQ_HRRQDTL = strHARQ_HRRQDTL + CreateElementXML("HRRQDTL", dcNodeValue);
                            }
                        }

                        strFinalQueryString = "<DPIFTXN>" + strHARQTXNHDR +
                            "<TXNDTL><RECCNT>" + this.RecordCount + "</RECCNT><TOTREQ>" + this.TotalBlockedQty + "</TOTREQ>" +
                        strHARQ_HRRQDTL + "</TXNDTL>" + "</DPIFTXN>";
                    }
                    break;

                default:
                    // Codes with no case above, such as 7 or 14, produce an empty request.
                    strFinalQueryString = string.Empty;
                    break;
            }
        }
        catch (Exception exp)
        {
            // The full exception text goes to the DP log and is not rethrown. Execution continues
            // to the trimmed return, which also strips the trailing padding of the last field in
            // group 3 records.
            LogWriter.WriteLog("clsDPSendRequest.cs", "FormQueryString", exp.ToString(), "DP");
        }

        //Trim leading or trailing spaces and send 
        return strFinalQueryString.Trim();
    }

    /// <summary>
    /// COMMON MODULE THAT CREATE XML FORMAT USING TAG NAME AND AS WELL AS INNER VALUES FROM DICTIONARY
    /// </summary>
    /// <param name="strRootNodeName"></param>
    /// <param name="dcNodeValuePair"></param>
    /// <returns></returns>
    private string CreateElementXML(string strRootNodeName, Dictionary<string, string> dcNodeValuePair)
    {
        // Wraps the dictionary pairs as child elements of one root in a fresh XmlDocument and
        // returns its markup; for example, root HDRQDTL with ISIN=X1 gives
        // <HDRQDTL><ISIN>X1</ISIN></HDRQDTL>. Assigning InnerText escapes characters such as & and
        // < in values. A null value makes ToString throw, and FormQueryString's catch handles it.
        xmlDoc = new XmlDocument();
        // The empty namespace URI leaves the elements unqualified, so no xmlns attribute appears
        // in the returned text.
        xmlRoot = xmlDoc.CreateNode(XmlNodeType.Element, strRootNodeName, string.Empty);


        foreach (KeyValuePair<string, string> pair in dcNodeValuePair)
        {
            xmlNode = xmlDoc.CreateElement(pair.Key.ToString());
            xmlNode.InnerText = pair.Value.ToString();

            xmlRoot.AppendChild(xmlNode);
        }

        // The root is attached only after all its children, becoming the document element. No XML
        // declaration is created, so InnerXml holds the element markup alone.
        xmlDoc.AppendChild(xmlRoot);

        return xmlDoc.InnerXml;
    }

    /// <summary>
    /// Create UNIQUE DP TRANSACTION REFRENCE NO FOR EACH TRANSFER DETAILS
    /// NOTE : It has STORED PROCEDURE It will automaticcaly create id and retrun incremented id
    /// </summary>
    /// <param name="strUserId"></param>
    /// <returns>Return TRANS ID</returns>
    public string GetDPTransactionRefNo(string strUserId)
    {
        // Starts at "0", and that is what the caller gets if the procedure reports an error code
        // or anything throws. Otherwise the scalar from stp_GetUniqueDPID is returned as text; a
        // null scalar becomes an empty string through Convert.ToString.
        string strTransactionRefNo = "0";

        try
        {
            string strSqlQuery = "";
            int intErrorCode = 0;
            string strErrorMsg = "";


            // Assigns the shared df field, which InsertDPBankRequest also assigns. The connection
            // is closed right after the single scalar call.
            df = new DataFetcher(LORVETRO.GenericBL.GenericConfigManager.DPGATEWAY_CONN_STRING);

            strSqlQuery = "Exec stp_GetUniqueDPID";

            object objValue = df.ExecuteScalar(strSqlQuery, ref intErrorCode, ref strErrorMsg);

            df.CloseConnection();

            // A non-zero code from DataFetcher means failure: the message is logged and "0" stays
            // as the result.
            if (intErrorCode == 0)
            {
                strTransactionRefNo = Convert.ToString(objValue);
            }
            else
            {
                LogWriter.WriteLog("clsDPSendRequest.cs", "GetDPTransactionRefNo", strErrorMsg, "DP");
            }
        }
        catch (Exception exp)
        {
            LogWriter.WriteLog("clsDPSendRequest.cs", "GetDPTransactionRefNo", exp.ToString(), "DP");
        }


        return strTransactionRefNo;
    }

    /// <summary>
    /// Fetch latest DP SMaster Id for Bank Status Request -> DEPRECATED NO LONGER USE THIS METHOD
    /// </summary>
    /// <returns></returns>
    public string GetDPSMID(string strUserId, string strBankId)
    {
        // Runs three steps in order: it fetches a new reference into TransactionReferenceNo, reads
        // the bank's current trace value with stp_GetDPTraceNo, and stores the incremented value
        // with that reference through stp_SetDPTraceNo. A read failure is logged and returns an
        // empty string before anything is written. There is no try/catch, so exceptions from the
        // increment or a null scalar reach the caller.
        int nErrorStatus = 0;
        string strErrorDesc = string.Empty;
        string strDPSMID = string.Empty;

        //Crreate Transaction Refno

        TransactionReferenceNo = GetDPTransactionRefNo(strUserId);

        //Create DPSMID

        string strQuery = "EXEC stp_GetDPTraceNo '" + EscapeSqlValue(strBankId) + "'";

        // This local DataFetcher shadows the df field, so the method leaves the field untouched.
        DataFetcher df = new DataFetcher(LORVETRO.GenericBL.GenericConfigManager.DPGATEWAY_CONN_STRING);

        object objValue = df.ExecuteScalar(strQuery, ref nErrorStatus, ref strErrorDesc);

        // The connection is closed between the read and the write; the later ExecuteQuery call
        // goes through this same object.
        df.CloseConnection();

        if (nErrorStatus != 0)
        {
            LogWriter.WriteLog("clsDPSendRequest.cs", "GetDPSMID", strErrorDesc, "DP");
            strDPSMID = string.Empty;
            return strDPSMID;
        }

        // GetIncrementalDPSMID can only parse this value if it has at least eight characters: four
        // uppercase letters, then four digits.
        string strCurrentDPSMID = objValue.ToString();

        // Create New DP SMaster Id
        strDPSMID = GetIncrementalDPSMID(strCurrentDPSMID);


        // Update DP SMaster Id Into Database table
        strQuery = "EXEC stp_SetDPTraceNo '" + EscapeSqlValue(strBankId) + "', '" + EscapeSqlValue(TransactionReferenceNo) + "', '" + EscapeSqlValue(strDPSMID) + "'";

        df.ExecuteQuery(strQuery, ref nErrorStatus, ref strErrorDesc);
       

        return strDPSMID;
    }

    /// <summary>
    /// DEPRECATED NO LONGER USE THIS METHOD
    /// Private Module that take current id and return next incremented id -> (BUG FIXED)
    /// </summary>
    /// <param name="strCurrentDPSMID"></param>
    /// <returns></returns>
    private string GetIncrementalDPSMID(string strCurrentDPSMID)
    {
        // Treats the value as four letters A–Z followed by a four-digit counter. Below 9999 only
        // the counter increments, so ABCD0042 gives ABCD0043. At 9999 the counter resets to 0000
        // and the letters advance like an odometer from the right: ABCD9999 gives ABCE0000,
        // ABCZ9999 gives ABDA0000, ABZZ9999 gives ACAA0000, and ZZZZ9999 wraps to AAAA0000.
        string strReturnMsterDPSMID = string.Empty;

        // Collect 4 Chracter 
        string strData = strCurrentDPSMID.Substring(0, 4);

        // Collect number from the remaining
        int intNumeric = Convert.ToInt32(strCurrentDPSMID.Substring(4, 4));

        // Add Increement for number
        intNumeric = intNumeric + 1;

        // Check intNumeric greater than allowed value
        if (intNumeric < 10000)
        {
            //Fomat intNumeric
            string strNumeric = "000" + intNumeric.ToString();
            // Prefixing three zeros and keeping the last four characters pads to width four: 43
            // becomes 00043, then 0043.
            strReturnMsterDPSMID = strData + strNumeric.Substring(strNumeric.Length - 4);

        }
        else // intNumeric Cross its limit Need Fix (BUG FIXED)
        {
            // Builds two lookups, letter to position 1–26 and position back to letter, to step a
            // letter forward. A prefix letter outside uppercase A–Z throws KeyNotFoundException.
            string strConvertor = "A|B|C|D|E|F|G|H|I|J|K|L|M|N|O|P|Q|R|S|T|U|V|W|X|Y|Z";
            string[] convertedArray = strConvertor.Split(new char[] { '|' });
            Dictionary<string, int> alphaIndex = new Dictionary<string, int>();
            Dictionary<int, string> numIndex = new Dictionary<int, string>();

            for (int intIndex = 0; intIndex < convertedArray.Length; intIndex++)
            {
                alphaIndex.Add(convertedArray[intIndex].ToString(), intIndex + 1);
                numIndex.Add(intIndex + 1, convertedArray[intIndex].ToString());
            }

            // The rightmost letter is tried first. A letter further left advances only when every
            // letter to its right is Z, and those letters reset to A.
            int intPosition = alphaIndex[strData.Substring(3, 1)];

            if (intPosition != 26)
            {
                intPosition++;
                strReturnMsterDPSMID = strData.Substring(0, 3) + numIndex[intPosition].ToString() + "0000";
            }
            else
            {
                intPosition = alphaIndex[strData.Substring(2, 1)];

                if (intPosition != 26)
                {
                    intPosition++;
                    strReturnMsterDPSMID = strData.Substring(0, 2) + numIndex[intPosition].ToString() + "A0000";
                }
                else
                {
                    intPosition = alphaIndex[strData.Substring(1, 1)];

                    if (intPosition != 26)
                    {
                        intPosition++;
                        strReturnMsterDPSMID = strData.Substring(0, 1) + numIndex[intPosition] + "AA0000";
                    }
                    else
                    {
                        intPosition = alphaIndex[strData.Substring(0, 1)];

                        if (intPosition != 26)
                        {
                            intPosition++;
                            strReturnMsterDPSMID = numIndex[intPosition] + "AAA0000";
                        }
                        else
                        {
                            // All four letters were Z, so the sequence restarts from the first
                            // prefix and earlier values come round again.
                            strReturnMsterDPSMID = "AAAA0000";
                        }
                    }
                }
            }

            //Execute Temp Memory
            convertedArray = null;
            alphaIndex = null;
            numIndex = null;
        }

        return strReturnMsterDPSMID;
    }

    /// <summary>
    /// Insert Records Into DP Bank Request Agaisnt sucess Ftf sending
    /// </summary>
    /// <param name="strAppId"></param>
    /// <param name="strUserId"></param>
    /// <param name="strGroupId"></param>
    /// <param name="strDealerCode"></param>
    /// <param name="objDPReq"></param>
    public void InsertDPBankRequest(string strAppId, string strUserId, string strGroupId, string strDealerCode, clsDPSendRequest objDPReq, string CNTDealerId = "")
    {
        // Picks the row source by objDPReq.DPBankId. The first two bank codes walk
        // HoldReleaseValue and store MessageValue plus CNTDealerId. The third code walks
        // HoldReleaseDetails and uses each row's TransRefNo. Any other code walks
        // HoldReleaseDetails and adds segment and valuation figures. Each row becomes one
        // stp_InsertDPBankRequest call; BatchId is read from this instance, not from objDPReq.
        // Database error codes are logged and the loop continues, but an exception stops the
        // remaining rows.
        try
        {
            string strSqlQuery = "";
            int intErrorCode = 0;
            string strErrorMsg = "";

            // Assigns the shared df field; the finally block closes it if an exception leaves it
            // open.
            df = new DataFetcher(LORVETRO.GenericBL.GenericConfigManager.DPGATEWAY_CONN_STRING);

            // Only One row inserted (for any bank HOLD request / EXCEPT FOR ING. For ING open another if condition)
            if (objDPReq.DPBankId == "PNB" || objDPReq.DPBankId == "FED")
            {
                if (objDPReq.HoldReleaseValue != null && objDPReq.HoldReleaseValue.Rows.Count > 0)
                {
                    for (int intIndex = 0; intIndex < objDPReq.HoldReleaseValue.Rows.Count; intIndex++)
                    {
                        // Needs 'ISIN', 'Quantity' and 'ScripName' columns. Convert.ToInt32 throws
                        // on a DBNull or non-numeric quantity, which ends the whole insert in the
                        // catch block.
                        string strISIN = Convert.ToString(objDPReq.HoldReleaseValue.Rows[intIndex]["ISIN"]);
                        int intQty = Convert.ToInt32(objDPReq.HoldReleaseValue.Rows[intIndex]["Quantity"]);
                        string strScripName = Convert.ToString(objDPReq.HoldReleaseValue.Rows[intIndex]["ScripName"]);

                        // Arguments go in procedure order: app, message type, reference, user,
                        // group, dealer, manager, exchange, bank, client, beneficiary, scrip name,
                        // ISIN, unquoted quantity, description, batch, then CNTDealerId. Text
                        // passes through EscapeSqlValue, except the scrip name, whose single
                        // quotes become backticks, so the stored name differs from the source
                        // text.
                        strSqlQuery = "Exec stp_InsertDPBankRequest '" + EscapeSqlValue(strAppId) + "', '" + objDPReq.MessageValue + "', ";
                        strSqlQuery = strSqlQuery + "'" + EscapeSqlValue(objDPReq.TransactionReferenceNo) + "', '" + EscapeSqlValue(strUserId) + "', '" + EscapeSqlValue(strGroupId) + "', '" + EscapeSqlValue(strDealerCode) + "', ";
                        strSqlQuery = strSqlQuery + "'" + EscapeSqlValue(objDPReq.ManagerId) + "', '" + EscapeSqlValue(objDPReq.Exchange) + "', '" + EscapeSqlValue(objDPReq.DPBankId) + "', ";
                        strSqlQuery = strSqlQuery + "'" + EscapeSqlValue(objDPReq.ClientId) + "', '" + EscapeSqlValue(objDPReq.DPBenificiaryId) + "', '" + (strScripName.Replace("'", "`")) + "', ";
                        strSqlQuery = strSqlQuery + "'" + EscapeSqlValue(strISIN) + "', " + intQty + ", '" + EscapeSqlValue(objDPReq.Description) + "', '" + EscapeSqlValue(BatchId) + "','" + EscapeSqlValue(CNTDealerId) + "'";


                        // Every row's call is followed by CloseConnection. The error code is
                        // checked right after each call.
                        df.ExecuteQuery(strSqlQuery, ref intErrorCode, ref strErrorMsg);

                        df.CloseConnection();

                        if (intErrorCode != 0)
                        {
                            LogWriter.WriteLog("clsDPSendRequest.cs", "InsertDPBankRequest", strErrorMsg, "DP");
                        }
                    }
                }
            }

            else if (objDPReq.DPBankId == "ING")
            {
                if (objDPReq.HoldReleaseDetails != null && objDPReq.HoldReleaseDetails.Rows.Count > 0)
                {
                    int intQty = 0;
                    string strISIN = string.Empty;
                    string strScripName = string.Empty;
                    string strMessageType = string.Empty;
                    string strTransRefNo = string.Empty;
                    for (int intIndex = 0; intIndex < objDPReq.HoldReleaseDetails.Rows.Count; intIndex++)
                    {
                        strISIN = objDPReq.HoldReleaseDetails.Rows[intIndex]["ISIN"].ToString();
                        intQty = Convert.ToInt32(objDPReq.HoldReleaseDetails.Rows[intIndex]["Quantity"]);
                        strScripName = objDPReq.HoldReleaseDetails.Rows[intIndex]["ScripName"].ToString();
                        strTransRefNo = Convert.ToString(objDPReq.HoldReleaseDetails.Rows[intIndex]["TransRefNo"]);
                        // Overwrites the caller's objDPReq.TransactionReferenceNo with this row's
                        // value, so after the loop it holds the last row's reference.
                        objDPReq.TransactionReferenceNo = strTransRefNo;
                        // HARQ maps to "1" and HRRQ to "2". Any other type keeps the previous
                        // row's code, which is empty on the first row.
                        if (objDPReq.MessageType.Trim().Equals("HARQ"))
                        {
                            strMessageType = "1";
                        }
                        else if (objDPReq.MessageType.Trim().Equals("HRRQ"))
                        {
                            strMessageType = "2";
                        }
                        strSqlQuery = "Exec stp_InsertDPBankRequest '" + EscapeSqlValue(strAppId) + "', '" + strMessageType + "', ";
                        strSqlQuery = strSqlQuery + "'" + EscapeSqlValue(objDPReq.TransactionReferenceNo) + "', '" + EscapeSqlValue(strUserId) + "', '" + EscapeSqlValue(strGroupId) + "', '" + EscapeSqlValue(strDealerCode) + "', ";
                        strSqlQuery = strSqlQuery + "'" + EscapeSqlValue(objDPReq.ManagerId) + "', '" + EscapeSqlValue(objDPReq.Exchange) + "', '" + EscapeSqlValue(objDPReq.DPBankId) + "', ";
                        strSqlQuery = strSqlQuery + "'" + EscapeSqlValue(objDPReq.ClientId) + "', '" + EscapeSqlValue(objDPReq.DPBenificiaryId) + "', '" + (strScripName.Replace("'", "`")) + "', ";
                        // Same argument list as the first branch, without the trailing dealer
                        // argument.
                        strSqlQuery = strSqlQuery + "'" + EscapeSqlValue(strISIN) + "', " + intQty + ", '" + EscapeSqlValue(objDPReq.Description) + "', '" + EscapeSqlValue(BatchId) + "'";


                        df.ExecuteQuery(strSqlQuery, ref intErrorCode, ref strErrorMsg);

                        df.CloseConnection();

                        if (intErrorCode != 0)
                        {
                            LogWriter.WriteLog("clsDPSendRequest.cs", "InsertDPBankRequest", strErrorMsg, "DP");
                        }
                    }
                }
            }
            else // Other DP Bank
            {
                // For each row inserted for each ISIN
                if (objDPReq.HoldReleaseDetails != null && objDPReq.HoldReleaseDetails.Rows.Count > 0)
                {
                    int intQty = 0;
                    string strISIN = string.Empty;
                    string strScripName = string.Empty;
                    string strMessageType = string.Empty;
                    int intSegmentId = 0;
                    double dblLCP = 0;
                    double dblHairCutPer = 0;
                    double dblCollateralValue = 0;

                    for (int intIndex = 0; intIndex < objDPReq.HoldReleaseDetails.Rows.Count; intIndex++)
                    {
                        strISIN = objDPReq.HoldReleaseDetails.Rows[intIndex]["ISIN"].ToString();
                        intQty = Convert.ToInt32(objDPReq.HoldReleaseDetails.Rows[intIndex]["Quantity"]);
                        strScripName = objDPReq.HoldReleaseDetails.Rows[intIndex]["ScripName"].ToString();

                        // The segment and valuation columns are read only for the two bank codes
                        // tested here; for other banks they stay 0. DPBankId does not change
                        // within a call, so every row is handled the same way.
                        if (objDPReq.DPBankId == "AXISNSDL" || objDPReq.DPBankId == "AXISCDSL")
                        {
                            intSegmentId = Convert.ToInt32(objDPReq.HoldReleaseDetails.Rows[intIndex]["SegmentId"]);
                            dblLCP = Convert.ToDouble(objDPReq.HoldReleaseDetails.Rows[intIndex]["nLCP"]);
                            dblHairCutPer = Convert.ToDouble(objDPReq.HoldReleaseDetails.Rows[intIndex]["nHairCutPer"]);
                            dblCollateralValue = Convert.ToDouble(objDPReq.HoldReleaseDetails.Rows[intIndex]["nCollateralValue"]);
                        }

                        if (objDPReq.MessageType.Trim().Equals("HARQ"))
                        {
                            strMessageType = "1";
                        }
                        else if (objDPReq.MessageType.Trim().Equals("HRRQ"))
                        {
                            strMessageType = "2";
                        }

                        strSqlQuery = "Exec stp_InsertDPBankRequest '" + EscapeSqlValue(strAppId) + "', '" + strMessageType + "', ";
                        strSqlQuery = strSqlQuery + "'" + EscapeSqlValue(objDPReq.TransactionReferenceNo) + "', '" + EscapeSqlValue(strUserId) + "', '" + EscapeSqlValue(strGroupId) + "', '" + EscapeSqlValue(strDealerCode) + "', ";
                        strSqlQuery = strSqlQuery + "'" + EscapeSqlValue(objDPReq.ManagerId) + "', '" + EscapeSqlValue(objDPReq.Exchange) + "', '" + EscapeSqlValue(objDPReq.DPBankId) + "', ";
                        strSqlQuery = strSqlQuery + "'" + EscapeSqlValue(objDPReq.ClientId) + "', '" + EscapeSqlValue(objDPReq.DPBenificiaryId) + "', '" + (strScripName.Replace("'", "`")) + "', ";
                        // Sends an empty string in the dealer position, then segment id, LCP,
                        // haircut and collateral value as unquoted numbers formatted by the
                        // current culture.
                        strSqlQuery = strSqlQuery + "'" + EscapeSqlValue(strISIN) + "', " + intQty + ", '" + EscapeSqlValue(objDPReq.Description) + "', '" + EscapeSqlValue(BatchId) + "', '', ";
                        strSqlQuery = strSqlQuery + "" + intSegmentId + ", " + dblLCP + ", " + dblHairCutPer + ", " + dblCollateralValue;


                        df.ExecuteQuery(strSqlQuery, ref intErrorCode, ref strErrorMsg);

                        df.CloseConnection();

                        if (intErrorCode != 0)
                        {
                            LogWriter.WriteLog("clsDPSendRequest.cs", "InsertDPBankRequest", strErrorMsg, "DP");
                        }
                    }
                }
            }
        }
        catch (Exception exp)
        {
            LogWriter.WriteLog("clsDPSendRequest.cs", "InsertDPBankRequest", exp.ToString(), "DP");
        }
        finally
        {
            // Closes only if still connected. This covers an exception thrown between an insert
            // and its CloseConnection.
            if (df != null && df.IsConnected)
                df.CloseConnection();
        }
    }

    /// <summary>
    /// Insert Hit Information for DP. So can we get the hits from which page
    /// </summary>
    /// <param name="strUserId"></param>
    /// <param name="strGroupId"></param>
    /// <param name="strDealerCode"></param>
    /// <param name="strGroupCode"></param>
    /// <param name="strBankId"></param>
    /// <param name="strCallingProduct"></param>
    /// <param name="strCallingPage"></param>
    public void InsertDPRequestInitiatedFrom(string strUserId, string strGroupId, string strDealerCode, string strGroupCode, string strBankId, string strCallingProduct, string strCallingPage, bool bisMobileDevice)
    {
        try
        {
            // The Enterprise Library ExecuteNonQuery overload that takes a procedure name and a
            // value list discovers the procedure's parameters and assigns these values by
            // position. The argument order here must therefore match the procedure's parameter
            // order. Failures are logged and not rethrown.
            Microsoft.Practices.EnterpriseLibrary.Data.Database db = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(LORVETRO.GenericBL.GenericConfigManager.DPGATEWAY_CONN_STRING, true);

            db.ExecuteNonQuery("stp_DPInsertRequestInitiatedFrom",
                strUserId, strGroupId, strDealerCode, strGroupCode, strBankId, strCallingProduct, strCallingPage, bisMobileDevice);
        }
        catch (Exception exp)
        {
            LogWriter.WriteLog("clsDPSendRequest.cs", "InsertDPRequestInitiatedFrom", exp.ToString(), "DP");
        }
    }

    /// <summary>
    /// Doubles single quotes so a value can be placed inside a quoted SQL literal
    /// </summary>
    /// <param name="strValue"></param>
    /// <returns></returns>
    private static string EscapeSqlValue(string strValue)
    {
        // Doubles each single quote, so it's becomes it''s, and returns null for null.
        // Concatenating that null into a query adds nothing, leaving the surrounding quotes as an
        // empty literal.
        return strValue == null ? null : strValue.Replace("'", "''");
    }

    /// <summary>
    /// Filler for group 3 records: new string(_cFiller, n) yields n spaces.
    /// </summary>
    char _cFiller = ' ';

}
