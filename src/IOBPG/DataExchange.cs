namespace IOBPG
{
    /// <summary>
    /// Envelope of an IOB payment-gateway call: the encrypted data and its HMAC.
    /// </summary>
    public class DataExchange
    {
        public string merchantid { get; set; }
        public string merchantsubid { get; set; }
        public string action { get; set; }
        public string data { get; set; }
        public string hmac { get; set; }
    }
}
