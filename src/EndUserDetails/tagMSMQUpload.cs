/*
 * Holds one upload message: an assembly-internal message header plus a public upload type, integer
 * message identifier and character payload.
 */
namespace LORVETRO.EndUserDetails
{
    public struct tagMSMQUpload
    {
        private tagMessageHeader tMsgHeader;

        internal tagMessageHeader MsgHeader
        {
            get
            {
                return tMsgHeader;
            }
            set
            {
                tMsgHeader = value;
            }
        }

        public short UploadType { get; set; }

        public int MessageIdentifier { get; set; }

        public char[] UploadData { get; set; }
    }
}
