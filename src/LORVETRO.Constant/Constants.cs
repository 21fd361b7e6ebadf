namespace LORVETRO.Constant
{
    /// <summary>
    /// Constants shared by the trading business layer (also imported as FT.Constant).
    /// </summary>
    public class Constants
    {
        #region Request products

        /// <summary>The client product a service request comes from; it selects how a request is read and answered.</summary>
        public enum RequestProduct
        {
            SL = 1,
            SILVERLIGHT = 2,
            NetNetSL = 3,
            SingleLevel = 4,
            BRIDGE = 5,
            WEBAPI = 6,
            /// <summary>Collateral (haircut) credit: its limit goes to the OMS as a miscellaneous deposit.</summary>
            COLLATERALHAIRCUT = 7
        }

        #endregion

        #region DP banks

        /// <summary>The bank id of the UCO hold-sync DP bank (DP bank code 11).</summary>
        public const string C_S_BANK_ID_UCOHOLDSYNC = "UCOHOLDSYNC";

        #endregion
    }
}
