namespace LORVETRO.Constant
{
    /// <summary>
    /// The tags of the mobile/terminal login requests (tag=value pairs split by '|'), as NetNetWCF reads them.
    /// User and group take the tags of src/Constants.cs (C_V_TAG_USERID, C_V_TAG_GROUPID).
    /// </summary>
    public class iMobileCommunication
    {
        public enum RequestFields
        {
            C_USERNAME = 67,
            C_GROUPID = 396,
            C_ACCESSTOKEN = 500,
            C_CLICKSOURCE = 501,
            C_ISPASSWORDFLOW = 502,
            C_ISRICHPRODUCT = 503,
            C_AUTHCIPHERDETAILS = 504,
            C_CYPHERID = 505,
            // password settings and the client's mails to the broker (NetNetWCF)
            C_SECRETQUESTION = 506,
            C_SECRETANSWER = 507,
            C_MAILCATEGORY = 508,
            C_MAILSUBJECT = 509,
            C_MAILMESSAGE = 510
        }
    }
}
