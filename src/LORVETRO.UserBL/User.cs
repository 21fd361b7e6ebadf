namespace LORVETRO.UserBL
{
    /// <summary>
    /// An end user's registration (also imported as FT.UserBL / UserBL), as UserMSMQUpload sends it to ODIN.
    /// MobileNo and EMailId are kept compressed (GenericMethods.UnCompress reads them).
    /// </summary>
    public class User
    {
        public string NewUserRegistrationId { get; set; }
        public string GroupId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Password { get; set; }
        public int Category { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string PINCode { get; set; }
        public string MobileNo { get; set; }
        public string Fax { get; set; }
        public string EMailId { get; set; }
        /// <summary>2: suspended; anything else: active.</summary>
        public int Status { get; set; }
    }
}
