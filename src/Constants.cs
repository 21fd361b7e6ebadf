/*
 * Holds the shared codes of the trading client: exchange and market-segment identifiers, order
 * sides, types, validity and statuses, client/server message codes, message field tags,
 * delimiters, logon results, display texts and colours. Every member is a public const on one
 * class, read as Constants.Name. The compiler copies a const's value into every assembly that uses
 * it, so changing a value here means rebuilding those users too. Many families reuse the same
 * small numbers: 1 is NSE cash, BUY, order entry, market-watch start and more. A raw integer only
 * has meaning together with the field or message it came from.
 */
namespace LORVETRO.iNetNet
{
    /// <summary>
    /// Contains only const members, so an instance carries nothing and every value is reached
    /// through the type name.
    /// </summary>
    public class Constants
    {
        #region java Cosntants
        public const string C_S_WINDOW_TITLE = "iNeT.net";
        #endregion

        #region Constants
        public const string C_S_KEY_FV = "<KEY_PLACEHOLDER>";

        /// <summary>
        /// Numeric exchange identifiers run 1 to 8 with no gaps. The exchange texts below also name
        /// DSE, BSECOMM, NSECOMM, DGCX, BFX and NSE-OTS, which have no numeric exchange id here, so
        /// only the first eight texts pair with a number.
        /// </summary>
        public const int C_V_NSE_EXCHANGE = 1;
        public const int C_V_BSE_EXCHANGE = 2;
        public const int C_V_MCX_EXCHANGE = 3;
        public const int C_V_NCDEX_EXCHANGE = 4;
        public const int C_V_NSEL_EXCHANGE = 5;
        public const int C_V_MSX_EXCHANGE = 6;
        public const int C_V_NSX_EXCHANGE = 7;
        public const int C_V_BSECDX_EXCHANGE = 8;

        public const string C_S_NSE_EXCHANGE_TEXT = "NSE";
        public const string C_S_BSE_EXCHANGE_TEXT = "BSE";
        public const string C_S_MCX_EXCHANGE_TEXT = "MCX";
        public const string C_S_NCDEX_EXCHANGE_TEXT = "NCDEX";
        public const string C_S_NSEL_EXCHANGE_TEXT = "NSEL";
        /// <summary>
        /// The text differs from the name part: the MSX entry reads MCXSX and the NSX entry below
        /// reads NSECDS, so searching the texts for "MSX" or "NSX" finds neither.
        /// </summary>
        public const string C_S_MSX_EXCHANGE_TEXT = "MCXSX";
        public const string C_S_NSX_EXCHANGE_TEXT = "NSECDS";
        public const string C_S_BSECDX_EXCHANGE_TEXT = "BSECDX";
        public const string C_S_DSE_EXCHANGE_TEXT = "DSE";
        public const string C_S_BSECOMM_EXCHANGE_TEXT = "BSECOMM";
        public const string C_S_NSECOMM_EXCHANGE_TEXT = "NSECOMM";
        public const string C_S_DGCX_EXCHANGE_TEXT = "DGCX";
        public const string C_S_BFX_EXCHANGE_TEXT = "BFX";
        public const string C_S_OTS_EXCHANGE_TEXT = "NSE-OTS";
        


        /// <summary>
        /// Market-segment ids are one number per exchange and segment pair and are not declared in
        /// numeric order. 1–12, 15–18, 21–22, 25–26 and 33 appear here, 13–14 and 19–20 further
        /// down, and BSECDX sits apart at 503–504. No constant here uses 23, 24 or 27–32.
        /// </summary>
        public const int C_V_NSE_CASH = 1;
        public const int C_V_NSE_DERIVATIVES = 2;
        public const int C_V_BSE_CASH = 3;
        public const int C_V_BSE_DERIVATIVES = 4;
        public const int C_V_MCX_DERIVATIVES = 5;
        public const int C_V_MCX_SPOT = 6;
        public const int C_V_NCDEX_DERIVATIVES = 7;
        public const int C_V_NCDEX_SPOT = 8;
        public const int C_V_NSEL_DERIVATIVES = 9;
        public const int C_V_NSEL_SPOT = 10;
        public const int C_V_MSX_DERIVATIVES = 11;
        public const int C_V_MSX_SPOT = 12;
        public const int C_V_MSX_CASH = 15;
        public const int C_V_MSX_FAO = 16;
        public const int C_V_DSE_CASH = 17;
        public const int C_V_BSECOMM_DERVIVATIVES = 18;

        public const int C_V_DGCX_DERIVATIVES = 21;
        public const int C_V_DGCX_SPOT = 22;

        public const int C_V_BFX_DERIVATIVES = 25;
        public const int C_V_BFX_SPOT = 26;

        public const int C_V_OFS_IPO_BONDS = 33;

        public const int C_V_NSECOMM_DERIVATIVES = 19;
        public const int C_V_NSECOMM_SPOT = 20;
        public const int C_V_NSX_DERIVATIVES = 13;
        public const int C_V_NSX_SPOT = 14;

        public const int C_V_BSECDX_DERIVATIVES = 503;
        public const int C_V_BSECDX_SPOT = 504;

        /// <summary>
        /// This is a second numbering of the same segments, separate from the plain ids above. From
        /// NSE cash to NCDEX spot each value is a distinct power of two, and BSE derivatives (4)
        /// comes before BSE cash (8). The plain ids put BSE cash at 3 and derivatives at 4. For
        /// example, 8 is NCDEX spot as a plain id but BSE cash as a mapped code, so values from the
        /// two schemes must not be mixed.
        /// </summary>
        public const int C_V_MAPPED_NSE_CASH = 1;
        public const int C_V_MAPPED_NSE_DERIVATIVES = 2;
        public const int C_V_MAPPED_BSE_DERIVATIVES = 4;
        public const int C_V_MAPPED_BSE_CASH = 8;
        public const int C_V_MAPPED_MCX_DERIVATIVES = 16;
        public const int C_V_MAPPED_MCX_SPOT = 32;
        public const int C_V_MAPPED_NCDEX_DERIVATIVES = 64;
        public const int C_V_MAPPED_NCDEX_SPOT = 128;
        public const int C_V_MAPPED_NSEL_DERIVATIVES = 256;
        /// <summary>
        /// 257 is the NSEL derivatives code 256 plus 1, so unlike the codes above it is not a
        /// single power of two. In binary it shares bit 1 with NSE cash and bit 256 with NSEL
        /// derivatives. The DGCX, BFX and NSECOMM spot codes follow the same pattern: 65536+1,
        /// 262144+1 and 32768+1.
        /// </summary>
        public const int C_V_MAPPED_NSEL_SPOT = 257;

        /// <summary>
        /// The four MSX codes are powers of two but are declared out of order: cash 512,
        /// derivatives 1024, spot 2048, FAO 4096.
        /// </summary>
        public const int C_V_MAPPED_MSX_DERIVATIVES = 1024;
        public const int C_V_MAPPED_MSX_SPOT = 2048;
        public const int C_V_MAPPED_MSX_CASH = 512;
        public const int C_V_MAPPED_MSX_FAO = 4096;

        /// <summary>
        /// With NSECOMM derivatives at 32768 declared further down, the single-bit codes continue
        /// 8192, 16384, 32768, 65536 and then 262144, leaving 131072 unused.
        /// </summary>
        public const int C_V_MAPPED_DSE_CASH = 8192;
        public const int C_V_MAPPED_BSECOMM_DERIVATIVES = 16384;

        public const int C_V_MAPPED_DGCX_DERIVATIVES = 65536;
        public const int C_V_MAPPED_DGCX_SPOT = 65537;

        public const int C_V_MAPPED_BFX_DERIVATIVES = 262144;
        public const int C_V_MAPPED_BFX_SPOT = 262145;

        public const int C_V_MAPPED_NSECOMM_DERIVATIVES = 32768;
        public const int C_V_MAPPED_NSECOMM_SPOT = 32769;
        /// <summary>
        /// The NSX and BSECDX mapped codes (7001–7004) are ordinary decimal numbers. They are
        /// neither powers of two nor a derivatives code plus one.
        /// </summary>
        public const int C_V_MAPPED_NSX_DERIVATIVES = 7003;
        public const int C_V_MAPPED_NSX_SPOT = 7004;

        public const int C_V_MAPPED_BSECDX_DERIVATIVES = 7001;
        public const int C_V_MAPPED_BSECDX_SPOT = 7002;

        /// <summary>
        /// Side codes 1 and 2; the string "1" further down (C_V_BUY_VAL) carries the same buy value
        /// as text.
        /// </summary>
        public const int C_V_ORDER_BUY = 1;
        public const int C_V_ORDER_SELL = 2;

        public const string C_S_ORDER_BUY_TEXT = "BUY";
        public const string C_S_ORDER_SELL_TEXT = "SELL";

        /// <summary>
        /// Five distinct one-character separators. Because each differs from the others, splitting
        /// text on one of them does not cut through another. A value that itself contains one of
        /// these characters would be split by any parser using it.
        /// </summary>
        public const string C_S_FIELD_DELIMITER = "|";
        public const string C_S_NAMEVALUE_DELIMITER = "=";
        public const string C_S_RECORD_DELIMITER = "$";
        public const string C_S_ALERT_DELIMITER = "#";
        public const string C_S_MARKET_DELIMITER = ",";


        /// <summary>
        /// Order-type codes 1–4, each with a short text (RL, RL MKT, SL, SL MKT). The market
        /// variant of each pair is its limit code plus one.
        /// </summary>
        public const int C_V_ORDER_REGULARLOT = 1;
        public const int C_V_ORDER_REGULARLOT_MARKET = 2;
        public const int C_V_ORDER_STOPLOSS = 3;
        public const int C_V_ORDER_STOPLOSS_MARKET = 4;

        public const string C_S_ORDER_REGULARLOT_TEXT = "RL";
        public const string C_S_ORDER_REGULARLOT_MARKET_TEXT = "RL MKT";
        public const string C_S_ORDER_STOPLOSS_TEXT = "SL";
        public const string C_S_ORDER_STOPLOSS_MARKET_TEXT = "SL MKT";
        public const string C_S_ORDERTYPE_LIMIT = "Limit";
        public const string C_S_ORDERTYPE_MARKET = "Market";
        public const string C_S_ORDERTYPE_STOPLOSS = "Stop Loss";
        /// <summary>
        /// Held as a string, so it has to be parsed before any arithmetic. The same holds for
        /// CONST_PRICE_CONVERSION ("100") further down.
        /// </summary>
        public const string C_S_PRECISION = "10000";
        /// <summary>
        /// Validity codes 1–4. Their text forms (DAY, GTD, GTC, IOC) are declared further down in a
        /// different order, so pair them by name, not by position.
        /// </summary>
        public const int C_V_ORDER_VALID_TILL_DAY = 1;
        public const int C_V_ORDER_GTD = 2;
        public const int C_V_ORDER_GTC = 3;
        public const int C_V_ORDER_IOC = 4;

        //EOSESS/EOTODY/EOSTLM Expiry Order Types
        public const int C_V_ORDER_EOSESS = 1;
        /// <summary>
        /// These expiry codes reuse 1–3 from the validity codes above: 1 is both DAY and EOSESS.
        /// Which meaning applies depends on the field carrying the number. Their text forms are
        /// declared with the validity texts further down.
        /// </summary>
        public const int C_V_ORDER_EOTODY = 2;
        public const int C_V_ORDER_EOSTLM = 3;


        //ControlMessage request for GURU_Broadcast message
        public const int C_V_INSTRUMENT_EQUITIES = 0;
        /// <summary>
        /// Instrument codes start at 0 for equities, run to 11 and then jump to 35 for FUTIVX.
        /// Since 0 is a real instrument, it cannot stand for "not set". OPTCUR and OPTFUT have
        /// texts below but no numeric code here.
        /// </summary>
        public const int C_V_INSTRUMENT_FUTIDX = 1;
        public const int C_V_INSTRUMENT_FUTSTK = 2;
        public const int C_V_INSTRUMENT_OPTIDX = 3;
        public const int C_V_INSTRUMENT_OPTSTK = 4;
        public const int C_V_INSTRUMENT_FUTCOM = 5;
        public const int C_V_INSTRUMENT_FUTSPT = 6;
        public const int C_V_INSTRUMENT_NCDEX_SPOT = 7;
        public const int C_V_INSTRUMENT_SPTCOM = 8;
        public const int C_V_INSTRUMENT_FUTCUR = 9;
        public const int C_V_INSTRUMENT_CUR = 10;
        public const int C_V_INSTRUMENT_FUTINT = 11;
        public const int C_V_INSTRUMENT_FUTIVX = 35;
        public const string C_S_INSTRUMENT_EQUITIES_TEXT = "EQUITIES";
        public const string C_S_INSTRUMENT_FUTIDX_TEXT = "FUTIDX";
        public const string C_S_INSTRUMENT_FUTIVX_TEXT = "FUTIVX";
        public const string C_S_INSTRUMENT_FUTSTK_TEXT = "FUTSTK";
        public const string C_S_INSTRUMENT_OPTIDX_TEXT = "OPTIDX";
        public const string C_S_INSTRUMENT_OPTSTK_TEXT = "OPTSTK";
        public const string C_S_INSTRUMENT_FUTINT_TEXT = "FUTINT";
        public const string C_S_INSTRUMENT_FUTCOM_TEXT = "FUTCOM";
        public const string C_S_INSTRUMENT_FUTSPT_TEXT = "SPOT";
        public const string C_S_INSTRUMENT_FUTCUR_TEXT = "FUTCUR";
        public const string C_S_INSTRUMENT_CUR_TEXT = "CUR";
        public const string C_S_INSTRUMENT_OPTCUR_TEXT = "OPTCUR";
        public const string C_S_INSTRUMENT_OPTFUT_TEXT = "OPTFUT";

        /// <summary>
        /// Several of these texts repeat. COM serves both MCX and NCDEX spot, and SPOT is shared by
        /// the generic futures-spot, UCX, DGCX and BFX entries. The text alone therefore does not
        /// identify the exchange.
        /// </summary>
        public const string C_S_INSTRUMENT_MCXFUTSPT_TEXT = "COM";
        public const string C_S_INSTRUMENT_NCDEXFUTSPT_TEXT = "COMMODITIES";
        public const string C_S_INSTRUMENT_NCDEXCOMDTY_TEXT = "COMDTY";
        public const string C_S_INSTRUMENT_NCDEXSPOT_TEXT = "COM";
        public const string C_S_INSTRUMENT_NSELSPTCOM_TEXT = "SPTCOM";
        public const string C_S_INSTRUMENT_UCXFUTSPT_TEXT = "SPOT";

        public const string C_S_INSTRUMENT_DGCXFUTSPT_TEXT = "SPOT";
        public const string C_S_INSTRUMENT_BFXFUTSPT_TEXT = "SPOT";

        public const int C_V_ALLOWED_DECIMALS = 2;

        // Client Codes for MSG

        // C --> Client
        // S --> Server

        public const int C_V_MSGCODES_LOGINREQUEST = 101;       // C --> S
        /// <summary>
        /// Requests and replies mostly take consecutive codes (101/102, 125/126, 141/142). The
        /// download families use four in a row: request, start response, response, end response.
        /// Examples are 129–132, 133–136, 143–146 and 151–154.
        /// </summary>
        public const int C_V_MSGCODES_LOGONRESPONSE = 102;      // S --> C

        /// <summary>
        /// Shares the value 255 with C_V_MSGCODES_LOGINREQUEST_INTEGRATED further down, so a 255
        /// matches both names.
        /// </summary>
        public const int C_V_MSGCODES_LOGINREQUEST_MULTIOC = 255;   // C --> S

        public const int C_V_MSGCODES_ORDERTRADEDOWNLOAD_REQUEST = 103; // C --> S
        public const int C_V_MSGCODES_ORDERTRADEDOWNLOAD_RESPONSE = 104; // S --> C, Download Request Start Confirmation
        public const int C_V_MSGCODES_ORDERSDOWNLOAD_RESPONSE = 105; // S --> C
        public const int C_V_MSGCODES_TRADESDOWNLOAD_RESPONSE = 106; // S --> C
        public const int C_V_MSGCODES_ORDERSTRADESDOWNLOAD_ENDRESPONSE = 107; // S --> C, Download Complete
        public const int C_V_MSGCODES_LOGOFFREQUEST = 108;		// C --> S
        public const int C_V_MSGCODES_LOGOFFRESPONSE = 109;		// S --> C
        public const int C_V_MSGCODES_MARKETSTATUS_REPONSE = 110;		// S --> C
        public const int C_V_MSGCODES_SCRIPPROFILEUPDATE_REQUEST = 117;	// C --> S
        public const int C_V_MSGCODES_SCRIPPROFILEUPDATE_CONFIRMATION = 118; // S --> C	

        public const int C_V_MSGCODES_ORDERENTRYMODIFYCANCEL_REQUEST = 121; // C --> S
        public const int C_V_MSGCODES_ORDER_RESPONSE = 122;			// S --> C
        public const int C_V_MSGCODES_ORDER_ACKNOWLEDGEMENT = 123;	 	// C --> S
        public const int C_V_MSGCODES_TRADE_RESPONSE = 124;				// S --> C

        public const int C_V_MSGCODES_SYMBOLLOOKUP_REQUEST = 125;		// C --> S
        public const int C_V_MSGCODES_SYMBOLLOOKUP_RESPONSE = 126;		// S --> C

        public const int C_V_MSGCODES_BESTFIVE_REQUEST = 127;			// C --> S
        public const int C_V_MSGCODES_BESTFIVE_RESPONSE = 128;			// S --> C

        /// <summary>
        /// Codes 205–222 form a block apart from 101–160. Within it, 207, 208, 210–213 and 216–221
        /// have no name here.
        /// </summary>
        public const int C_V_MSGCODES_MARKETWATCHSTARTSTOP_REQUEST = 205; // C --> S
        public const int C_V_MSGCODES_MULTIPLE_TOUCHLINE_REQUEST = 206;    // C --> S
        public const int C_V_MSGCODES_MARKETWATCH_RESPONSE = 209;         // S --> C

        public const int C_V_MSGCODES_SNAPSHOTSTARTSTOP_REQUEST = 214; // C --> S
        public const int C_V_MSGCODES_SNAPSHOT_RESPONSE = 215;         // S --> C

        /// <summary>
        /// The index request and response codes further down are strings ("224", "225"), not ints.
        /// Comparing them with this int code needs a conversion first.
        /// </summary>
        public const int C_V_MSGCODES_INDEXINFO = 222;

        public const int C_V_MSGCODES_SCRIPDOWNLOAD_REQUEST = 129;			// C --> S
        public const int C_V_MSGCODES_SCRIPDOWNLOADSTARTRESPONSE = 130;		// S --> C	
        public const int C_V_MSGCODES_SCRIPDOWNLOADRESPONSE = 131;			// S --> C
        public const int C_V_MSGCODES_SCRIPDOWNLOADENDRESPONSE = 132;		// S --> C

        public const int C_V_MSGCODES_SCRIPPROFILEDOWNLOADREQUEST = 133;	// C --> S
        public const int C_V_MSGCODES_SCRIPPROFILEDOWNLOADSTARTRESPONSE = 134;  // S --> C
        public const int C_V_MSGCODES_SCRIPPROFILEDOWNLOADRESPONSE = 135;	// S --> C
        public const int C_V_MSGCODES_SCRIPPROFILEDOWNLOADENDRESPONSE = 136;	// S --> C

        public const int C_V_MSGCODES_GETQUOTE_REQUEST = 141;			// C --> S
        public const int C_V_MSGCODES_GETQUOTE_RESPONSE = 142;			// S --> C

        public const int C_V_MSGCODES_EXPL_DOWNLOADREQUEST = 143;			// C --> S
        public const int C_V_MSGCODES_EXPL_DOWNLOADSTARTRESPONSE = 144;  // S --> C
        public const int C_V_MSGCODES_EXPL_DOWNLOADRESPONSE = 145;	// S --> C
        public const int C_V_MSGCODES_EXPL_DOWNLOADENDRESPONSE = 146;	// S --> C
        public const int C_V_MSGCODES_EXPL_ENTRYMODIFYCANCELREQUEST = 147;	// C --> S
        public const int C_V_MSGCODES_EXPL_RESPONSE = 148;					// S --> C
        public const int C_V_MSGCODES_EXPL_ACKNOWLEDGMENT = 149;			// C --> S
        public const int C_V_MSGCODES_SLTRIGGER_RESPONSE = 150;				// S --> C
        public const int C_V_MSGCODES_CUMULATIVEOI_REQUEST = 151;			// C --> S
        public const int C_V_MSGCODES_CUMULATIVEOI_START_RESPONSE = 152;	// S --> C
        public const int C_V_MSGCODES_CUMULATIVEOI_RESPONSE = 153;			// S --> C
        public const int C_V_MSGCODES_CUMULATIVEOI_END_RESPONSE = 154;		// S --> C

        public const int C_V_MSGCODES_TOPGAINERSLOSERSREQUEST = 157;    // C --> S
        public const int C_V_MSGCODES_TOPGAINERSLOSERSRESPONSE = 158;   // S --> C

        public const int C_V_MSGCODES_MOSTACTIVESECURITIESREQUEST = 159;    // C --> S
        public const int C_V_MSGCODES_MOSTACTIVESECURITIESRESPONSE = 160;   // S --> C

        /// <summary>
        /// Entry 1 and error 4 lie far below the other message codes. Both numbers are also used by
        /// unrelated families, such as NSE cash and BUY for 1. The request, acknowledgement and
        /// response are 250, 251 and 252, declared out of numeric order.
        /// </summary>
        public const int C_V_MSGCODES_POSITION_CONVERSION_ENTRY = 1;               // C --> S
        public const int C_V_MSGCODES_POSITION_CONVERSION_ERROR = 4;               // S --> C  
        public const int C_V_MSGCODES_POSITION_CONVERSION_REQUEST = 250;            // C --> S
        public const int C_V_MSGCODES_POSITION_CONVERSION_RESPONSE = 252;            // S --> C  
        public const int C_V_MSGCODES_POSITION_CONVERSION_ACK = 251;   

        public const int C_V_MSGCODES_ADMINMESSAGE = 907;			// S --> C
        public const int C_V_MSGCODES_SUCCESSFUL_CONNECT = 9001;	// S --> C
        public const int C_V_MSGCODES_KEEPALIVE = 1000;		// Broker Java Applet or Client and Broker Sniper Gateway
        public const int C_V_MSGCODES_BROADCASTPORTOPENREQUEST = 1001;		// Broker Java Applet or Client and Broker Sniper Gateway
        public const int C_V_MSGCODES_INDEXSUBSCRIPTION = 1002;           // Broker Java Applet or Client and Broker Sniper Gateway



        // Message Tags used...

        public const int C_V_TAG_MKTSEGID = 1;
        /// <summary>
        /// Most field tags run 1–99 in declaration order, with 24 skipped, but some stand far away:
        /// 253, 1111, 110011 and 9992007. Leaving aside the value constants named
        /// C_V_TAG_MARKETTYPE_* and C_V_TAG_PRODUCTTYPE_*, no two tag constants share a number. A
        /// new tag needs a number not already taken.
        /// </summary>
        public const int C_V_TAG_BUYQTY = 2;
        public const int C_V_TAG_BUYPRICE = 3;
        public const int C_V_TAG_SESSIONID = 4;
        public const int C_V_TAG_SELLQTY = 5;
        public const int C_V_TAG_SELLPRICE = 6;
        public const int C_V_TAG_SCRIPTOKEN = 7;
        public const int C_V_TAG_LTP = 8;
        public const int C_V_TAG_LTQ = 9;
        public const int C_V_TAG_CLIENTORDERNO = 10;
        public const int C_V_TAG_BUYORSELL = 11;
        public const int C_V_TAG_ORIGQTY = 12;
        public const int C_V_TAG_TRADQTY = 253;
        public const int C_V_TAG_DISCLOSEDQTY = 13;
        public const int C_V_TAG_ORDPRICE = 14;
        public const int C_V_TAG_SCRIPDESC = 1111;
        public const int C_V_TAG_TRIGPRICE = 15;
        public const int C_V_TAG_VALIDITY = 16;
        public const int C_V_TAG_DOWNLOADTYPE = 17;
        public const int C_V_TAG_ORDEXCHORDERNO = 18;
        public const int C_V_TAG_ORDERRORSTRING = 19;
        public const int C_V_TAG_ORDSTATUS = 20;
        public const int C_V_TAG_ORDGTD = 21;
        public const int C_V_TAG_ORDREQUEST_TYPE = 22;
        public const int C_V_TAG_ORDRESPONSE_TYPE = 23;
        public const int C_V_TAG_TRADENO = 25;
        public const int C_V_TAG_INDEXTYPE = 26;
        public const int C_V_TAG_INDEXVALUE = 27;
        public const int C_V_TAG_GATEWAYORDERNO = 28;
        public const int C_V_TAG_INSTRUMENTNAME = 29;
        public const int C_V_TAG_SYMBOLSEARCHSTRING = 30;
        public const int C_V_TAG_SYMBOL = 31;
        public const int C_V_TAG_SERIES = 32;
        public const int C_V_TAG_EXPIRYDATE = 33;
        public const int C_V_TAG_STRIKEPRICE = 34;
        public const int C_V_TAG_OPTIONTYPE = 35;
        public const int C_V_TAG_NOOFRECORDS = 36;
        public const int C_V_TAG_BEST5NOOFORDERS = 37;
        public const int C_V_TAG_MARKETTYPE = 38;
        /// <summary>
        /// Despite the C_V_TAG_ prefix, these hold 1 and 7, the same numbers as the segment-id and
        /// scrip-token tags. Treat them as values, not as tag numbers.
        /// </summary>
        public const int C_V_TAG_MARKETTYPE_NORMAL = 1;
        public const int C_V_TAG_MARKETTYPE_AMO = 7;
        public const int C_V_TAG_PAGENO = 39;
        public const int C_V_TAG_TOTALPAGES = 40;
        public const int C_V_TAG_CLOSING_INDEX_VALUE = 41;
        public const int C_V_TAG_SYMLKUP_SRC = 42;
        public const int C_V_TAG_INSTRUMENTID = 43;
        public const int C_V_TAG_EXPL_CALEVEL = 44;
        public const int C_V_TAG_EXPL_FLAG = 45;
        public const int C_V_TAG_EXPL_EXTYPE = 46;
        public const int C_V_TAG_MARKETLOT = 47;
        public const int C_V_TAG_PRICETICK = 48;
        public const int C_V_TAG_CUMULATIVEOI = 49;
        public const int C_V_TAG_SCRIPNAMESEARCHSTRING = 50;
        public const int C_V_TAG_CONNECTION_TYPE = 51;
        public const int C_V_TAG_SEQUENCENUMBER = 52;
        public const int C_V_TAG_MSGDOWNLOADTYPE = 53;
        public const int C_V_TAG_NETCHANGEFROMPREVCLOSE = 54;
        public const int C_V_TAG_USERMARKS = 55;
        public const int C_V_TAG_OPENORCLOSE = 56;
        public const int C_V_TAG_COVERUNCOVER = 57;
        public const int C_V_TAG_EXGIVEUPFLAG = 58;
        public const int C_V_TAG_CLIENTID = 59;
        public const int C_V_TAG_PARTICIPANTID = 60;
        public const int C_V_TAG_DEFAULTPROFILE = 61;
        public const int C_V_TAG_BROADCASTSPEED = 62;

        public const int C_V_TAG_MSGVERSION = 63;
        public const int C_V_TAG_MSGCODE = 64;
        public const int C_V_TAG_MSGLENGTH = 65;
        public const int C_V_TAG_MSGTIME = 66;
        public const int C_V_TAG_USERID = 67;
        public const int C_V_TAG_PWD = 68;
        public const int C_V_TAG_NEWPWD = 69;
        public const int C_V_TAG_LOGONSTATUS = 70;
        public const int C_V_TAG_TIME = 71;
        public const int C_V_TAG_ORDERTYPE = 72;
        public const int C_V_TAG_LTT = 73;
        public const int C_V_TAG_LUT = 74;
        public const int C_V_TAG_OPENPRICE = 75;
        public const int C_V_TAG_CLOSEPRICE = 76;
        public const int C_V_TAG_HIGHPRICE = 77;
        public const int C_V_TAG_LOWPRICE = 78;
        public const int C_V_TAG_VOLUME = 79;
        public const int C_V_TAG_ATP = 80;
        public const int C_V_TAG_TOTBUYQTY = 81;
        public const int C_V_TAG_TOTSELLQTY = 82;
        public const int C_V_TAG_PROFILEID = 83;
        public const int C_V_TAG_PROFILENAME = 84;
        public const int C_V_TAG_FLAG = 85;
        public const int C_V_TAG_MSGTYPE = 86;

        public const int C_V_TAG_CHANGEINDICATOR = 87;
        public const int C_V_TAG_OPENINTEREST = 88;
        public const int C_V_TAG_PRICEQUOTATIONUNIT = 89;
        public const int C_V_TAG_QUOTATIONLOT = 90;
        public const int C_V_TAG_VALUE = 91;

        public const int C_V_TAG_PREVCLOSEPRICE = 92;
        public const int C_V_TAG_LIFETIMEHIGH = 93;
        public const int C_V_TAG_LIFETIMELOW = 94;
        public const int C_V_TAG_BCASTREQTYPE = 95;
        public const int C_V_TAG_SECURITYDESCRIPTION = 96;
        public const int C_V_TAG_DAYS_TO_EXPIRE = 97;
        public const int C_V_TAG_ORDERUSERID = 98;
        public const int C_V_TAG_PERCENTAGECHANGE = 99;
        public const int C_V_TAG_CONSTTRADEVALUE = 101;


        /// <summary>
        /// The tags jump here from 101 to the 229–254 range and then to the 300s. New numbers in
        /// these ranges should be checked against all the existing ones.
        /// </summary>
        public const int C_V_TAG_SETTLEMENTPRICE = 229;
        public const int C_V_TAG_OPERATIONTYPE = 230;
        public const int C_V_TAG_SECUIRITYSTATUS = 232;
        public const int C_V_TAG_ORDERTIME = 254;

        public const int C_V_TAG_DEALERID = 300;
        public const int C_V_TAG_ORDERBROKERID = 302;
        public const int C_V_TAG_BSESERVERORDERNO = 303;
        public const int C_V_TAG_RISKREDUCING = 304;
        public const int C_V_TAG_CLEARINGMEMBERID = 305;
        public const int C_V_TAG_PRICENUMERATOR = 306;
        public const int C_V_TAG_PRICEDENOMENATOR = 307;
        public const int C_V_TAG_AMOID = 383;
        public const int C_V_TAG_WAREHOUSE_LOCATION = 315;
        public const int C_V_TAG_DEMATERIALIZED = 316;

        public const int C_V_TAG_COUNTERPARTY_TM_ID = 317;
        public const int C_V_TAG_COUNTERPARTY_CLIENT_CODE = 318;
        public const int C_V_TAG_COUNTERPARTY_PARTICIPANTID = 319;

        public const int C_V_TAG_MINVALUE = 309;
        public const int C_V_TAG_MAXVALUE = 310;
        public const int C_V_TAG_PENDINGQTY = 250;

        public const int C_V_TAG_HIDDEN = 110011;
        public const int C_V_TAG_CANCELCOLID = 110012;
        public const int C_V_TAG_NETCHANGEINRS = 393;
        public const int C_V_TAG_IPADDRESS = 395;
        public const int C_V_TAG_GROUPID = 396;
        public const int C_V_TAG_USERCODE = 397;
        public const int C_V_TAG_DECIMALLOCATOR = 399;
        public const int C_V_TAG_IWINLOGONTAG = 400;
        public const int C_V_TAG_SEGMENTSALLOWED = 401;

        /// <summary>
        /// Request kinds 1–3 for entry, modify and cancel. These differ from the string codes
        /// "2000", "2040" and "2070" further down, which name the same three requests.
        /// </summary>
        public const int C_V_ORDER_REQUEST_ENTRY = 1;
        public const int C_V_ORDER_REQUEST_MODIFY = 2;
        public const int C_V_ORDER_REQUEST_CANCEL = 3;

        /// <summary>
        /// Status codes run 0 to 19 without gaps. Offline (0) has neither a display text nor a
        /// colour below. The AMO statuses 18 and 19 have texts but no colour. The texts add TRADED,
        /// PARTIAL, XMITTED and OFF, which have no numeric status.
        /// </summary>
        public const int C_V_ORDERSTATUS_OFFLINE = 0;
        public const int C_V_ORDERSTATUS_DEVICEXMITTED = 1; //Request to Broker XMITTED.
        public const int C_V_ORDERSTATUS_GATEWAYXMITTED = 2; // Odered accepted by Broker
        public const int C_V_ORDERSTATUS_OMSXMITTED = 3; // Odered accepted by OMS
        public const int C_V_ORDERSTATUS_EXCHANGEXMITTED = 4; // Order XMITTED to Exchange.
        public const int C_V_ORDERSTATUS_PENDING = 5;
        public const int C_V_ORDERSTATUS_CANCELLED = 6;
        public const int C_V_ORDERSTATUS_EXECUTED = 7;
        public const int C_V_ORDERSTATUS_ADMINPENDING = 8;
        public const int C_V_ORDERSTATUS_GATEWAYREJECT = 9;
        public const int C_V_ORDERSTATUS_OMSREJECT = 10;
        public const int C_V_ORDERSTATUS_ORDERERROR = 11;
        public const int C_V_ORDERSTATUS_FROZEN = 12;
        public const int C_V_ORDERSTATUS_MINIADMINPENDING = 13;
        public const int C_V_ORDERSTATUS_ADMINACCEPT = 14;
        public const int C_V_ORDERSTATUS_ADMINREJECT = 15;
        public const int C_V_ORDERSTATUS_ADMINMODIFY = 16; //Pending Modify
        public const int C_V_ORDERSTATUS_ADMINCANCEL = 17;
        public const int C_V_ORDERSTATUS_AMOSUBMITTED = 18; //AMO Submitted before market closing time
        public const int C_V_ORDERSTATUS_AMOCANCELLED = 19; //AMO Cancelled before market closing time


        public const string C_S_ORDERSTATUS_DEVICEXMITTED_TEXT = "CLIENT XMITTED";
        public const string C_S_ORDERSTATUS_XMITTED_TEXT = "XMITTED";
        public const string C_S_ORDERSTATUS_PENDING_TEXT = "PENDING";
        public const string C_S_ORDERSTATUS_TRADED_TEXT = "TRADED";
        public const string C_S_ORDERSTATUS_PARTIAL_TEXT = "PARTIAL";
        public const string C_S_ORDERSTATUS_CANCEL_TEXT = "CANCELLED";
        public const string C_S_ORDERSTATUS_EXECUTED_TEXT = "EXECUTED";
        public const string C_S_ORDERSTATUS_ADMINPENDING_TEXT = "ADMIN PENDING";
        public const string C_S_ORDERSTATUS_GATEWAYREJECT_TEXT = "GATEWAY REJECT";
        public const string C_S_ORDERSTATUS_OMSREJECT_TEXT = "OMS REJECT";
        /// <summary>
        /// This text starts with a space, unlike the other status texts. An exact comparison with
        /// "ORDER ERROR" does not match unless the value is trimmed.
        /// </summary>
        public const string C_S_ORDERSTATUS_ORDERERROR_TEXT = " ORDER ERROR";
        public const string C_S_ORDERSTATUS_OMSXMITTED_TEXT = "OMS XMITTED";
        public const string C_S_ORDERSTATUS_GATEWAYXMITTED_TEXT = "GATEWAY XMITTED";
        public const string C_S_ORDERSTATUS_EXCHANGEXMITTED_TEXT = "EXCHANGE XMITTED";
        public const string C_S_ORDERSTATUS_FROZEN_TEXT = "FROZEN";
        /// <summary>
        /// "OFF" is also the value of C_S_GET_QUOTE_DISABLED and C_S_QUOTE_OPTION_STATUS, so these
        /// three strings compare equal.
        /// </summary>
        public const string C_S_ORDERSTATUS_AMO_MARKET = "OFF";
        public const string C_S_ORDERSTATUS_AMOSUBMITTED_TEXT = "AMO SUBMITTED";
        public const string C_S_ORDERSTATUS_AMOCANCELLED_TEXT = "AMO CANCELLED";
        public const string C_S_ORDERSTATUS_MINIADMINPENDING_TEXT = "M.PENDING";
        public const string C_S_ORDERSTATUS_ADMINACCEPT_TEXT = "A.ACCEPT";
        public const string C_S_ORDERSTATUS_ADMINREJECT_TEXT = "A.REJECT";
        public const string C_S_ORDERSTATUS_ADMINMODIFY_TEXT = "A.MODIFY";
        public const string C_S_ORDERSTATUS_ADMINCANCEL_TEXT = "A.CANCEL";

        /// <summary>
        /// In the option codes, the first letter picks put or call and the second European or
        /// American, as the four texts below spell out.
        /// </summary>
        public const string C_S_PE_VALUE = "PE";
        public const string C_S_PA_VALUE = "PA";
        public const string C_S_CE_VALUE = "CE";
        public const string C_S_CA_VALUE = "CA";
        public const string C_S_PE_TEXT = "Put European";
        public const string C_S_PA_TEXT = "Put American";
        public const string C_S_CE_TEXT = "Call European";
        public const string C_S_CA_TEXT = "Call American";


        /// <summary>
        /// These are the five-digit logon results; 10004, 10012, 10014 and 10015 have no name here.
        /// They sit beside the short logon statuses 1–6 below, so a reply must be read in its own
        /// scheme. For example, 1 is success in the short scheme, while 10001 is a failure in the
        /// long one.
        /// </summary>
        public const int C_V_SUCCESSFUL_LOGON_NEW = 10000;
        public const int C_V_INCORRECTID_PASSWORD_NEW = 10001;
        public const int C_V_INCORRECT_PASSWORD = 10002;
        public const int C_V_LOCK_STATUS = 10003;
        public const int C_V_INCORRECT_PASSWORD_LOCKED = 10005;
        public const int C_V_NEWPASSWORD_CHANGED_NEW = 10006;
        public const int C_V_PASSWORD_EXPIRED = 10007;
        public const int C_V_USER_ALREADYLOGGED_NEW = 10008;
        public const int C_V_PASSWORD_INVALID = 10009;
        public const int C_V_INVALID_LICENSE = 10010;
        public const int C_V_INVALID_CONNECTIONTYPE = 10011;
        public const int C_V_LOGIN_NEWPASSWORD_SAMEAS_LASTN = 10013;
        public const int C_V_LOGIN_USER_SUSPENDED = 10016;
        public const int C_V_LOGIN_USER_DELETED = 10017;

        // Logon Status
        public const int C_V_SUCCESSFUL_LOGON = 1;
        /// <summary>
        /// In the short logon statuses, success is 1, not the C_V_SUCCESS value 0 declared further
        /// down.
        /// </summary>
        public const int C_V_INCORRECTID_PASSWORD = 2;
        public const int C_V_USER_SUSPENDED = 3;
        public const int C_V_USER_LOGGEDIN = 4;
        public const int C_V_USER_ALREADYLOGGED = 5;
        public const int C_V_NEWPASSWORD_CHANGED = 6;

        /// <summary>
        /// Start/stop and buy/sell both use 1 and 2, so the field decides which pair a 1 belongs
        /// to.
        /// </summary>
        public const int C_V_BESTFIVE_START = 1;
        public const int C_V_BESTFIVE_STOP = 2;
        public const int C_V_BEST5_BUY = 1;
        public const int C_V_BEST5_SELL = 2;

        public const int C_V_MARKETWATCH_START = 1;
        public const int C_V_MARKETWATCH_STOP = 2;

        public const int C_V_SCRIPDOWNLOAD_FULL = 1;
        public const int C_V_SCRIPDOWNLOAD_INCREMENTAL = 2;

        public const int C_V_INDEXSUBSCRIPT_START = 1;
        public const int C_V_INDEXSUBSCRIPT_STOP = 2;



        // Error Messages

        public const string C_S_MSG_INSTANTIATION_ERROR = " Your request could not be processed. Error Code: 10001. Please try after some time. If the problem persists, contact the broker ";
        /// <summary>
        /// The error numbers quoted inside these texts (10001–10006) equal logon result numbers
        /// above, but they appear only as text and no constant links them. Each message carries a
        /// leading and a trailing space.
        /// </summary>
        public const string C_S_MSG_CONNECTION_ERROR = " Your request could not be processed. Error Code: 10002 Please try after some time. If the problem persists, contact the broker ";
        public const string C_S_MSG_SQLQUERY_ERROR = " Your request could not be processed. Error Code: 10003. Please try after some time. If the problem persists, contact the broker ";
        public const string C_S_MSG_LOADINGPAGE_ERROR = " Your request could not be processed. Error Code: 10004. Please try after some time. If the problem persists, contact the broker ";
        public const string C_S_OPTCALC_CREATEOBJ_ERROR = " Your request could not be processed. Error Code: 10005. Please try after some time. If the problem persists, contact the broker ";
        public const string C_S_OPTCALC_FUNCTIONCALL_ERROR = " Your request could not be processed. Error Code: 10006. Please try after some time. If the problem persists, contact the broker ";
        public const string C_S_MSG_SESSION_TIMEDOUT = " Your Session has timed out or you do not have access to this market ";

        /// <summary>
        /// Success is 0 and failure −1, so a status of this kind cannot be tested as a boolean with
        /// 1 meaning success.
        /// </summary>
        public const int C_V_SUCCESS = 0;
        public const int C_V_FAILURE = -1;


        public const string C_S_MSG_NO_SECURITIES_FOUND = " No Securities/Contracts found for the selected combination!";


        public const string C_S_MSG_ENTER_SYMBOL_SERIES_CODE = "Please Enter Symbol and Series OR Scrip Code";

        /// <summary>
        /// ON and OFF as text. The quote option status is set to the same "OFF" as the disabled
        /// value.
        /// </summary>
        public const string C_S_GET_QUOTE_ENABLED = "ON";
        public const string C_S_GET_QUOTE_DISABLED = "OFF";

        public const string C_S_QUOTE_OPTION_STATUS = "OFF";


        /// <summary>
        /// The listed column widths add up to 49 (11+4+1+7+8+15+2+1), against a trade-book table
        /// width of 390.
        /// </summary>
        public const int C_V_COLWIDTH_SYMBOL = 11;
        public const int C_V_COLWIDTH_SERIES = 4;
        public const int C_V_COLWIDTH_BUYORSELL = 1;
        public const int C_V_COLWIDTH_ORIGQTY = 7;
        public const int C_V_COLWIDTH_ORDPRICE = 8;
        public const int C_V_COLWIDTH_ORDEXCHORDERNO = 15;
        public const int C_V_COLWIDTH_TRADENO = 2;
        public const int C_V_COLWIDTH_BLANK = 1;
        public const int C_V_TABLEWIDTH_TRADEBOOK = 390;

        public const int C_V_CUMULATIVE_COUNT = 250;
        public const int C_V_BIG_TIMER = 500;
        public const int C_V_SMALL_TIMER = 0;
        public const int C_V_CUMULATIVE_COUNT_INCREMENT = 30;

        public const int C_V_GETRESPONSE_COUNT = 3;
        public const int C_V_GETBCAST_COUNT = 1;
        public const int C_V_GETREQUESTBCAST_COUNT = 1;

        /// <summary>
        /// Types 0 and 1 with the texts "DEx" and "Ex". The two text constants use different
        /// prefixes (C_S_ and CONST_), so a search by one prefix finds only one of them.
        /// </summary>
        public const int C_V_EXTYPE_DEX = 0;
        public const int C_V_EXTYPE_EX = 1;
        public const string C_S_EXTYPE_DEX_STR = "DEx";
        public const string CONST_EXTYPE_EX_STR = "Ex";

        public const string CONST_CONNECTION_VALUE = "4";

        /// <summary>
        /// Gainers/losers and by-volume/by-value both use 1 and 2, so the request field decides the
        /// meaning.
        /// </summary>
        public const int C_V_GAINERS = 1;
        public const int C_V_LOSERS = 2;


        public const int C_V_BYVOLUME = 1;
        public const int C_V_BYVALUE = 2;

        /// <summary>
        /// Colours are #RRGGBB hex strings, one for each order status 1–17 plus partially traded.
        /// The sell colour further down is lowercase, so text comparisons of colours should ignore
        /// case.
        /// </summary>
        public const string C_S_ORDERSTATUS_DEVICEXMITTED_COLOR = "#D9E6FF";
        public const string C_S_ORDERSTATUS_GATEWAYXMITTED_COLOR = "#BEDDEB";
        public const string C_S_ORDERSTATUS_OMSXMITTED_COLOR = "#EFEFDE";
        public const string C_S_ORDERSTATUS_EXCHANGEXMITTED_COLOR = "#EED0D0";
        public const string C_S_ORDERSTATUS_PENDING_COLOR = "#FFFFE1";
        public const string C_S_ORDERSTATUS_CANCELLED_COLOR = "#955A61";
        public const string C_S_ORDERSTATUS_EXECUTED_COLOR = "#B8C7C1";
        public const string C_S_ORDERSTATUS_ADMINPENDING_COLOR = "#B6B1A0";
        public const string C_S_ORDERSTATUS_GATEWAYREJECT_COLOR = "#EEBB9F";
        public const string C_S_ORDERSTATUS_OMSREJECT_COLOR = "#FFECFF";
        public const string C_S_ORDERSTATUS_ORDERERROR_COLOR = "#C9EAEA";
        public const string C_S_ORDERSTATUS_FROZEN_COLOR = "#C7D8E2";
        public const string C_S_ORDERSTATUS_MINIADMINPENDING_COLOR = "#B8C3E2";
        public const string C_S_ORDERSTATUS_ADMINACCEPT_COLOR = "#E3BFFF";
        public const string C_S_ORDERSTATUS_ADMINREJECT_COLOR = "#FFD8D8";
        public const string C_S_ORDERSTATUS_ADMINMODIFY_COLOR = "#E8CFBD";
        public const string C_S_ORDERSTATUS_ADMINCANCEL_COLOR = "#D9FAED";
        public const string C_S_ORDERSTATUS_PARTIALTRADED_COLOR = "#B5DCDC";


        /// <summary>
        /// The buy colour and the order-entry colour are the same string, so a row's colour alone
        /// cannot tell a buy from an order entry.
        /// </summary>
        public const string C_S_BUYORDER_COLOR = "#EFF5FD";
        public const string C_S_SELLORDER_COLOR = "#fa8072";
        public const string C_S_ORDERENTRY_COLOR = "#EFF5FD";
        public const string C_S_OTHER_COLOR = "#E3E2C9";
        public const string C_S_ERROR_COLOR = "#FDE6FD";
        public const string C_S_PENDING_COLOR_BUY = "#D4F5FF";
        public const string C_S_PENDING_COLOR_SELL = "#F8A88F";

        public const string C_S_PARTIAL_COLOR_BUY = "#CCDDF5";
        public const string C_S_PARTIAL_COLOR_SELL = "#FD9E9E";

        public const string C_S_EXECUTED_COLOR_BUY = "#D4EBFC";
        public const string C_S_EXECUTED_COLOR_SELL = "#F7A4A4";

        /// <summary>
        /// Ranks are not declared in numeric order: other 0, order entry 1, pending 2, error 3,
        /// partial 4, executed 5. Sorting by rank therefore places errors between pending and
        /// partial rows.
        /// </summary>
        public const int C_V_OTHER_RANK = 0;
        public const int C_V_ORDERENTRY_RANK = 1;
        public const int C_V_PENDING_RANK = 2;
        public const int C_V_PARTIAL_RANK = 4;
        public const int C_V_EXECUTED_RANK = 5;
        public const int C_V_ERROR_RANK = 3;

        public const int C_V_KEEPALIVE_TIME = 120000;
        public const string C_S_PUNCHLINE = "Powering e-Xchange Markets";

        public const int C_V_TAG_DPR = 380;
        /// <summary>
        /// Base product types are single bits: margin 1, delivery 2, margin-plus 4, MTF 8, PTST 64.
        /// The AMO variants are 9 and 10, which are 8+1 and 8+2 in binary. A bitwise test for the
        /// MTF bit (8) would also match both AMO types.
        /// </summary>
        public const int C_V_TAG_PRODUCTTYPE = 368;
        public const int C_V_TAG_PRODUCTTYPE_MARGIN = 1;
        public const int C_V_TAG_PRODUCTTYPE_DELIVERY = 2;
        public const int C_V_TAG_PRODUCTTYPE_MTF = 8;
        public const int C_V_TAG_PRODUCTTYPE_MP = 4;
        public const int C_V_TAG_PRODUCTTYPE_PTST = 64;
        public const int C_V_TAG_PRODUCTTYPE_AMOMARGIN = 9;
        public const int C_V_TAG_PRODUCTTYPE_AMODELIVERY = 10;
        public const string C_S_PRODUCTTYPE_MARGIN_TEXT = "MARGIN";
        public const string C_S_PRODUCTTYPE_DELIVERY_TEXT = "DELIVERY";
        public const string C_S_PRODUCTTYPE_MTF_TEXT = "MTF";
        public const string C_S_PRODUCTTYPE_MP_TEXT = "MARGINPLUS";
        public const string C_S_PRODUCTTYPE_PTST_TEXT = "PTST";
        /// <summary>
        /// Short value forms: M, D, MF, MP, PT, with AM and AD for the AMO variants. Each pairs by
        /// name with a display text.
        /// </summary>
        public const string C_S_PRODUCTTYPE_MARGIN_VALUE = "M";
        public const string C_S_PRODUCTTYPE_DELIVERY_VALUE = "D";
        public const string C_S_PRODUCTTYPE_MTF_VALUE = "MF";
        public const string C_S_PRODUCTTYPE_MP_VALUE = "MP";
        public const string C_S_PRODUCTTYPE_PTST_VALUE = "PT";
        public const string C_S_PRODUCTTYPE_AMO_MARGIN_TEXT = "AMO MARGIN";
        public const string C_S_PRODUCTTYPE_AMO_DELIVERY_TEXT = "AMO DELIVERY";
        public const string C_S_PRODUCTTYPE_AMO_MARGIN_VALUE = "AM";
        public const string C_S_PRODUCTTYPE_AMO_DELIVERY_VALUE = "AD";

        /// <summary>
        /// The format codes 981–986 are strings. Their numbers fall in the gap between the int tags
        /// 974–980 and 991–999.
        /// </summary>
        public const string C_S_FORMAT_EXCHANGE = "981";
        public const string C_S_FORMAT_SERIES = "982";
        public const string C_S_FORMAT_INST = "983";
        public const string C_S_FORMAT_OPTTYPE = "984";
        public const string C_S_FORMAT_STRIKEPRICE = "985";
        public const string C_S_FORMAT_EXPDATE = "986";
        public const int C_V_TAG_MKTCAPITALIZATION = 102;
        public const int C_V_TAG_INDEXNAME = 100;
        public const string C_S_MSGCODES_INDEXREQUEST = "224";
        public const string C_S_MSGCODES_INDEXRESPONSE = "225";
        public const int C_V_TAG_LASTLOGONDATETIME = 326;
        /// <summary>
        /// A string "381", separate from the sequence-number tag C_V_TAG_SEQUENCENUMBER, whose
        /// value is the int 52.
        /// </summary>
        public const string C_S_SEQUENCE_NO = "381";
        public const string CONST_PRICE_CONVERSION = "100";
        public const int C_V_TAG_MTM = 991;
        public const int C_V_TAG_REFRESH = 992;
        public const int C_V_TAG_SQUAREOFF = 900900;
        public const int C_V_TAG_MODIFY = 900931;
        public const int C_V_TAG_BUYVALUE = 993;
        public const int C_V_TAG_AVGBUYPRICE = 994;
        public const int C_V_TAG_SELLVALUE = 995;
        public const int C_V_TAG_AVGSELLPRICE = 996;
        public const int C_V_TAG_AVGNETPRICE = 997;
        public const int C_V_TAG_NETVALUE = 998;
        public const int C_V_TAG_NETQTY = 999;
        public const int C_V_TAG_ROWID = 9992007;
        public const int C_V_TAG_AVGPRICEMTM = 9992008;
        public const int C_V_TAG_REGULARLOT = 976;
        public const int C_V_TAG_GENNUM = 977;
        public const int C_V_TAG_GENDEN = 978;
        public const int C_V_TAG_PRICENUM = 979;
        public const int C_V_TAG_PRICEDEN = 980;
        public const int C_V_TAG_NETBUYPRICE = 974;
        public const int C_V_TAG_NETSELLPRICE = 975;
        //POPULATE_ORDER MODIFY,CANCELLAL PAGES
        public const int C_V_POPULATEORDER_FRMMKTWATCH_PAGENO = 1;
        public const int C_V_POPULATEORDER_FRMBESTFIVE_PAGENO = 2;
        public const int C_V_POPULATEORDER_FRMSYMBOLLOOKUP_PAGENO = 3;
        public const int C_V_POPULATEORDER_FRMNETPOSITION_PAGENO = 4;
        public const int C_V_POPULATEORDER_FRMSTOCKVIEW_PAGENO = 5;

        /// <summary>
        /// The exchange and instrument page sets share 1–3 with matching meanings. Only the
        /// instrument set adds 4 for best five.
        /// </summary>
        public const int C_V_SYMBOLLOOKUP_EXCHANGE_ALL_PAGENO = 1;
        public const int C_V_SYMBOLLOOKUP_EXCHANGE_CONTRACTINFO_PAGENO = 2;
        public const int C_V_SYMBOLLOOKUP_EXCHANGE_EX_PAGENO = 3;

        public const int C_V_SYMBOLLOOKUP_INSTRUMENT_ALL_PAGENO = 1;
        public const int C_V_SYMBOLLOOKUP_INSTRUMENT_CONTRACTINFO_PAGENO = 2;
        public const int C_V_SYMBOLLOOKUP_INSTRUMENT_EX_PAGENO = 3;
        public const int C_V_SYMBOLLOOKUP_INSTRUMENT_BESTFIVE = 4;

        public const string C_S_NSE_EQ_SHORT_DESC = "NSE EQ";
        public const string C_S_NSE_DERV_SHORT_DESC = "NSE DERV";
        public const string C_S_BSE_EQ_SHORT_DESC = "BSE EQ";
        public const string C_S_BSE_DERV_SHORT_DESC = "BSE DERV";
        public const string C_S_MCX_FUTURES_SHORT_DESC = "MCX FUT";
        public const string C_S_MCX_COMDTY_SHORT_DESC = "MCX COM";
        public const string C_S_NCDEX_FUTURES_SHORT_DESC = "NCDEX FUT";
        public const string C_S_NCDEX_COMDTY_SHORT_DESC = "NCDEX COM";
        public const string C_S_DGCX_FUTURES_SHORT_DESC = "DGCX FUT";
        public const string C_S_DGCX_COMDTY_SHORT_DESC = "DGCX COM";
        public const string C_S_BFX_FUTURES_SHORT_DESC = "BFX FUT";
        public const string C_S_BFX_COMDTY_SHORT_DESC = "BFX COM";


        /// <summary>
        /// The column-profile page numbers are a separate set from the order-population pages
        /// above, even where the values are equal.
        /// </summary>
        public const int C_V_COLUMN_PROFILE_ORDERBOOK_PAGENO = 1;
        public const int C_V_COLUMN_PROFILE_TRADEBOOK_PAGENO = 2;
        public const int C_V_COLUMN_PROFILE_MARKETWATCH_PAGENO = 3;
        public const int C_V_COLUMN_PROFILE_NETPOSITION_PAGENO = 4;
        public const int C_V_COLUMN_PROFILE_STOCKVIEW_PAGENO = 5;
        public const int C_V_NO_SCRIPS_MKTWTCH = 20;
        public const int C_V_EXCHNAME = 200;
        /// <summary>
        /// These string codes sit in the 2000s except for the admin codes 15–17, batch cancel 9002
        /// and position conversion 30160/30161. Most have a display text among the C_S_SHOW_
        /// constants below. C_V_ORDER_ERROR and C_V_POSITIONCONVERSION have none, and "Submitted
        /// to" has no code.
        /// </summary>
        public const string C_V_ORDER_CONFIRMATION = "2073";
        public const string C_V_ORDER_MODIFICATION_CONFIRMATION = "2074";
        public const string C_V_ORDER_CANCELLED = "2075";
        public const string C_V_TRADE_CONFIRMATION = "2222";
        public const string C_V_SL_ORDER_TRIGGERED = "2212";
        public const string C_V_ORDER_ENTRY_REQUEST = "2000";
        public const string C_V_ORDER_MODIFY_REQUEST = "2040";
        public const string C_V_ORDER_CANCEL_REQUEST = "2070";
        public const string C_V_ORDER_FREEZE = "2170";
        public const string C_V_ORDER_ERROR = "2231";
        public const string C_V_ORDER_MODIFICATION_ERROR = "2042";
        public const string C_V_ORDER_CANCEL_ERROR = "2072";
        /// <summary>
        /// As strings these are "15", "16" and "17". The same numbers as int order statuses mean
        /// admin reject, admin modify and admin cancel. A value of 15 therefore reads as admin
        /// pending here but admin reject there.
        /// </summary>
        public const string C_V_ORDER_ADMIN_PENDING = "15";
        public const string C_V_ORDER_ADMIN_ACCEPTED = "16";
        public const string C_V_ORDER_ADMIN_REJECTED = "17";
        public const string C_V_BATCH_ORDER_CANCEL = "9002";
        public const string C_V_POSITIONCONVERSION = "30161";
        public const string C_V_POSITIONCONVERSION_REQ = "30160";

        public const string C_S_SHOW_ORDER_CONFIRMATION = "Order confirmed";
        public const string C_S_SHOW_MODIFICATION_CONFIRMATION = "MODIFY order confirmed";
        public const string C_S_SHOW_CANCELLED = "Order cancelled";
        public const string C_S_SHOW_TRADE_CONFIRMATION = "Traded";
        public const string C_S_SHOW_SL_ORDER_TRIGGERED = "SL triggered";
        public const string C_S_SHOW_ENTRY_REQUEST = "Order entry request";
        public const string C_S_SHOW_MODIFY_REQUEST = "Modification request";
        public const string C_S_SHOW_CANCEL_REQUEST = "Cancellation request";
        public const string C_S_SHOW_ORDER_FREEZE = "Order frozen";
        public const string C_S_SHOW_CANCEL_ERROR = "Cancellation error";
        public const string C_S_SHOW_MODIFICATION_ERROR = "Modification error";
        public const string C_S_SHOW_ORDER_ADMIN_ACCEPTED = "Order accepted by ADMIN";
        public const string C_S_SHOW_ADMIN_PENDING = "Admin pending";
        public const string C_S_SHOW_ADMIN_REJECTED = "Admin rejected";
        public const string C_S_SHOW_SUBMITTED = "Submitted to";
        public const string C_S_SHOW_BATCH_ORDER_CANCEL = "Outstanding order cancelled";
        public const string C_S_SHOW_POSITIONCONVERSION_REQ = "Position Conversion Request";

        /// <summary>
        /// The validity texts match the numeric codes by name: DAY 1, GTD 2, GTC 3, IOC 4.
        /// </summary>
        public const string C_S_VALUE_IOC = "IOC";
        public const string C_S_VALUE_GTC = "GTC";
        public const string C_S_VALUE_DAY = "DAY";
        public const string C_S_VALUE_GTD = "GTD";

        public const string C_S_VALUE_EOSESS = "EOSESS";
        public const string C_S_VALUE_EOTODY = "EOTODY";
        public const string C_S_VALUE_EOSTLM = "EOSTLM";

        /// <summary>
        /// Kinds 1 and 3 agree with the order-type codes above (regular lot, stop loss). Kind 2,
        /// however, is special terms here and regular-lot market there.
        /// </summary>
        public const int C_V_REG_LOT = 1;
        public const int C_V_SPL_TERMS = 2;
        public const int C_V_STOP_LOSS = 3;
        public const int C_V_NEGOTIATED = 4;
        public const int C_V_ODD_LOT = 5;
        public const int C_V_SPOT = 6;
        public const int C_V_AUCTION = 7;

        /// <summary>
        /// NSE SPOS takes 12, leaving 8–11 unused between auction and it.
        /// </summary>
        public const int C_V_NSESPOS = 12;

        /// <summary>
        /// These strings carry the same numbers as C_V_ORDER_REGULARLOT_MARKET (2) and
        /// C_V_ORDER_BUY (1), in text form.
        /// </summary>
        public const string C_V_ORDERTYPE_MARKET_VAL = "2";
        public const string C_V_BUY_VAL = "1";

        public const string C_S_VALUE_BUY = "BUY";
        public const string C_S_VALUE_SELL = "SELL";

        public const string C_S_ORDERTYPE_SPECIALTERMS = "Special Terms";
        public const string C_S_ORDERTYPE_NEGOTIATED = "Negotiated";
        public const string C_S_ORDERTYPE_ODDLOT = "Odd Lot";
        public const string C_S_ORDERTYPE_SPOT = "Spot";
        public const string C_S_ORDERTYPE_AUCTION = "Auction";
        public const string C_S_ORDERTYPE_NSESPOS = "NSE SPOS";

        /// <summary>
        /// These strings match the mapped segment codes for NSE, BSE, MCX, NCDEX, NSEL, MSX, DGCX
        /// and BFX. They do not match for NSX and BSECDX: 4096/4097 and 512/513 here, against
        /// mapped 7003/7004 and 7001/7002. Also, "4096" is the MSX FAO code and "512" the MSX cash
        /// code, so those strings collide with mapped MSX values.
        /// </summary>
        public const string C_V_EXCHANGE_NSE_CASH = "1";
        public const string C_V_EXCHANGE_NSE_DERIVATIVES = "2";
        public const string C_V_EXCHANGE_BSE_CASH = "8";
        public const string C_V_EXCHANGE_BSE_DERIVATIVES = "4";
        public const string C_V_EXCHANGE_MCX_SPOT = "32";
        public const string C_V_EXCHANGE_MCX_FUTURES = "16";
        public const string C_V_EXCHANGE_NDX_SPOT = "128";
        public const string C_V_EXCHANGE_NDX_FUTURES = "64";
        public const string C_V_EXCHANGE_NSEL_SPOT = "257";
        public const string C_V_EXCHANGE_NSEL_FUTURES = "256";
        public const string C_V_EXCHANGE_MSX_SPOT = "2048";
        public const string C_V_EXCHANGE_MSX_FUTURES = "1024";
        public const string C_V_EXCHANGE_NSX_SPOT = "4097";
        public const string C_V_EXCHANGE_NSX_FUTURES = "4096";
        public const string C_V_EXCHANGE_BSECDX_SPOT = "513";
        public const string C_V_EXCHANGE_BSECDX_DERIVATIVES = "512";
        public const string C_V_EXCHANGE_DGCX_SPOT = "65537";
        public const string C_V_EXCHANGE_DGCX_FUTURES = "65536";
        public const string C_V_EXCHANGE_BFX_SPOT = "262145";
        public const string C_V_EXCHANGE_BFX_FUTURES = "262144";

        public const int C_V_TAG_LOGONTRANSACTIONID = 391;
        /// <summary>
        /// The index ids include a negative value (−31), so no sign test or zero check can serve as
        /// a "no index" marker across them.
        /// </summary>
        public const int C_V_SP_CNX_NIFTY = 26000;
        public const int C_V_SENSEX = -31;
        public const int C_V_MCX_COMDEX = 323;
        public const int C_V_NCDEX_AGRI = 103;

        public const string C_S_SP_CNX_NIFTY = "NIFTY";
        public const string C_S_SENSEX = "SENSEX";
        public const string C_S_MCX_COMDEX = "MCX COMDEX";
        public const string C_S_NCDEX_AGRI = "NCDEX AGRI";
        public const string C_S_MSX_INDEX = "MSX";


        /// <summary>
        /// The same value as C_V_MSGCODES_LOGINREQUEST_MULTIOC, so the two names are
        /// interchangeable as numbers.
        /// </summary>
        public const int C_V_MSGCODES_LOGINREQUEST_INTEGRATED = 255;

        public const int C_V_ACTIVEX = 1;
        public const int C_V_MSAPPLET = 2;
        public const int C_V_SUNAPPLET = 3;
        public const int C_V_IBMAPPLET = 4;

        public const string C_S_COMP_MODE = "P0003";
        public const string C_S_PROXY_DETAILS = "P0004";
        public const string C_S_LOGIN_MODE = "P0005";
        public const string C_S_MODE_LITE = "LITE";
        public const string C_S_MODE_STREAMING = "STREAMING";
        public const string C_S_MODE_LITEPLUS = "LITEPLUS";

        /// <summary>
        /// Modes 1–3 match the texts LITE, STREAMING and LITEPLUS by name and in the same order.
        /// </summary>
        public const int C_V_MODE_LITE = 1;
        public const int C_V_MODE_STREAMING = 2;
        public const int C_V_MODE_LITEPLUS = 3;
        #endregion
    }
}
