/*
 * Carries the reply to an upload: the same upload type, an identifier widened to long and the
 * data, plus a success flag and response text.
 */
namespace LORVETRO.EndUserDetails
{
    /// Response of tagMSMQUpload
    public struct tagMSMQUploadResponse
    {
        private tagMessageHeader MsgHeader;

        public short UploadType { get; set; }

        public long MessageIdentifier { get; set; }

        public char[] UploadData { get; set; }

        public bool SuccessOrFailure { get; set; }

        public char[] ResponseString { get; set; }
    }
}
