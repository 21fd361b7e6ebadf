/*
 * Holds the seven string fields that BOBPGRequest.GenerateBytes lays into its 120-byte queue
 * record, in the same order as their offsets.
 */
namespace LORVETRO.PaymentGateway
{
    public struct tagBOBPGStruct
    {
        public string MessageCode { get; set; }
        public string UserId { get; set; }
        public string GroupId { get; set; }
        public string Amount { get; set; }
        public string TransactionId { get; set; }
        public string AccountNo { get; set; }
        public string HoldReleaseFlag { get; set; }
    }    
}
