/*
 * Groups the string fields of one payment-gateway message, covering user and group, amount,
 * transaction, account and product; as a struct it is copied on assignment.
 */
namespace LORVETRO.PaymentGateway
{
    public struct tagAXISPGStruct
    {
        public string MessageCode { get; set; }
        public string UserId { get; set; }
        public string GroupId { get; set; }
        public string Amount { get; set; }
        public string TransactionId { get; set; }
        public string AccountNo { get; set; }
        public string HoldReleaseFlag { get; set; }
        public string ProductCode { get; set; }
    }
}
