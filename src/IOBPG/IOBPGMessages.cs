/*
 * Plain string-only messages of the IOB payment-gateway token and transaction calls. Their
 * lower-case property names are the JSON keys that JsonConvert writes and reads, so renaming a
 * property changes the wire format. When these are read through JSonHelper, a key absent from the
 * JSON leaves its property null and an unknown key is ignored, so no field here is enforced as
 * required.
 */
namespace IOBPG
{
    /// <summary>
    /// The token request; totalamt is text, so its number format is whatever the caller puts in.
    /// </summary>
    public class TokenReq
    {
        public string merchantid
        {
            get;
            set;
        }
        public string merchantsubid
        {
            get;
            set;
        }
        public string action
        {
            get;
            set;
        }
        public string feetype
        {
            get;
            set;
        }
        public string totalamt
        {
            get;
            set;
        }
        public string replyurl
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Holds the DataExchange envelope fields plus requestid, errorcd and errormsg. A reply
    /// carrying either encrypted data with its hmac or an error fills the matching properties and
    /// leaves the others null.
    /// </summary>
    public class TokenHmacRes
    {
        public string merchantid
        {
            get;
            set;
        }
        public string merchantsubid
        {
            get;
            set;
        }
        public string action
        {
            get;
            set;
        }
        public string data
        {
            get;
            set;
        }
        public string hmac
        {
            get;
            set;
        }
        public string requestid
        {
            get;
            set;
        }
        public string errorcd
        {
            get;
            set;
        }
        public string errormsg
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Repeats every TokenReq field and adds tokenid, validitydttime and tokenstatus; the validity
    /// time and the status stay as the text received and are not parsed here.
    /// </summary>
    public class TokenRes
    {
        public string merchantid
        {
            get;
            set;
        }
        public string merchantsubid
        {
            get;
            set;
        }
        public string action
        {
            get;
            set;
        }
        public string feetype
        {
            get;
            set;
        }
        public string totalamt
        {
            get;
            set;
        }
        public string tokenid
        {
            get;
            set;
        }
        public string validitydttime
        {
            get;
            set;
        }
        public string replyurl
        {
            get;
            set;
        }
        public string tokenstatus
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Carries a tokenid like the one in TokenRes, together with the amount and fee type, plus
    /// merchanttxnid, three free udf fields and debitacno.
    /// </summary>
    public class TxnInitReq
    {
        public string merchantid
        {
            get;
            set;
        }
        public string merchantsubid
        {
            get;
            set;
        }
        public string action
        {
            get;
            set;
        }
        public string feetype
        {
            get;
            set;
        }
        public string totalamt
        {
            get;
            set;
        }
        public string tokenid
        {
            get;
            set;
        }
        public string merchanttxnid
        {
            get;
            set;
        }
        public string udf1
        {
            get;
            set;
        }
        public string udf2
        {
            get;
            set;
        }
        public string udf3
        {
            get;
            set;
        }
        public string debitacno
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Has the same fields as DataExchange plus requestid, declared in a different order.
    /// JsonConvert writes properties in declaration order, but it reads them by name, so the order
    /// matters only to the serialized text.
    /// </summary>
    public class TxnInitRes
    {
        public string hmac
        {
            get;
            set;
        }
        public string merchantsubid
        {
            get;
            set;
        }
        public string data
        {
            get;
            set;
        }
        public string action
        {
            get;
            set;
        }
        public string requestid
        {
            get;
            set;
        }
        public string merchantid
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Has no data or hmac field, so it maps an unwrapped JSON object rather than an envelope;
    /// txndt and txnstatus stay as unparsed strings.
    /// </summary>
    public class TxnInitFinalRes
    {
        public string txnstatus
        {
            get;
            set;
        }
        public string totalamt
        {
            get;
            set;
        }
        public string merchantsubid
        {
            get;
            set;
        }
        public string merchanttxnid
        {
            get;
            set;
        }
        public string action
        {
            get;
            set;
        }
        public string tokenid
        {
            get;
            set;
        }
        public string trackid
        {
            get;
            set;
        }
        public string feetype
        {
            get;
            set;
        }
        public string txndt
        {
            get;
            set;
        }
        public string merchantid
        {
            get;
            set;
        }
    }
}
