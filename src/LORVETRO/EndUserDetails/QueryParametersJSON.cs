/*
 * Holds the parameters of a JSON request. One constructor pulls the jData payload out of a dynamic
 * parameters object; the other seeds the identifiers with empty strings and a JKey.
 * BasicFieldValidation checks that the token and user, and optionally the group, are present.
 * ValidateJkey decrypts the JKey with TripleDES and compares it to a fixed expected value. Both
 * report problems by adding messages to a RestGenericResponse.
 */
using Microsoft.CSharp.RuntimeBinder;
using NetNetSL;
using System;
using System.Web;

namespace NetNet
{
    /// <summary>
    /// Summary description for QueryParametersJSON
    /// </summary>
    public class QueryParametersJSON
    {
        /// <summary>
        /// Leaves every other property at its default, with null strings and false flags, so
        /// BasicFieldValidation on an object built this way fails unless the caller fills the
        /// fields.
        /// </summary>
        public QueryParametersJSON(dynamic values)
        {
            getParameterValues(values); // sets Request
        }

        public object Request { get; set; }
        public string strOCToken { get; set; }
        public Boolean EncOCToken { get; set; }
        public string strOCTransactionId { get; set; }
        public Boolean isDetailsReq { get; set; }
        public Boolean IsSessionValid { get; set; }
        public LORVETRO.Constant.Constants.RequestProduct ReqProduct { get; set; }

        public string strUserId { get; set; }
        public string strGroupId { get; set; }
        public string strUCCUserId { get; set; }
        public string strUCCGroupId { get; set; }

        public LORVETRO.GenericBL.SITemplate objSITemplate { get; set; }

        public string Jkey { get; set; }

        #region constructor

        /// <summary>
        /// Sets both strOCTransactionId and Jkey to the same value and defaults ReqProduct to
        /// NetNetSL. ValidateJkey later decrypts this Jkey.
        /// </summary>
        public QueryParametersJSON(object request, string jKey)
        {
            this.Request = request;
            strUserId = string.Empty;
            strGroupId = string.Empty;
            strUCCUserId = string.Empty;
            strUCCGroupId = string.Empty;
            strOCToken = string.Empty;
            EncOCToken = false;
            this.ReqProduct = LORVETRO.Constant.Constants.RequestProduct.NetNetSL;
            this.strOCTransactionId = jKey;
            this.isDetailsReq = false;
            Jkey = jKey;
        }
        #endregion constructor

        #region methods

        public void getParameterValues(dynamic values)
        {
            // Member access is resolved at run time against whatever object the caller passes;
            // only parameters.jData is read.
            dynamic jobj = values.parameters;
            Request = jobj.jData;
        }

        public bool BasicFieldValidation(ref RestGenericResponse objResponse, bool bValidateGroupId = true)
        {
            // Every check runs, so a request missing both token and user gets two messages. The
            // result is false if any checked field is empty.
            bool bIsValidRequest = true;
            try
            {
                if (string.IsNullOrEmpty(strOCToken))
                {
                    bIsValidRequest = false;
                    objResponse.Messages.Add("JSessionID Id is not provided");

                }
                if (string.IsNullOrEmpty(strUserId))
                {
                    bIsValidRequest = false;
                    objResponse.Messages.Add("User Id is not provided");
                }
                // Passing false for bValidateGroupId skips only the group check.
                if (bValidateGroupId && string.IsNullOrEmpty(strGroupId))
                {
                    bIsValidRequest = false;
                    objResponse.Messages.Add("Group Id is not provided");
                }
            }
            catch (Exception)
            {
                // On an exception the response status is set false, while the returned flag keeps
                // whatever value it had reached.
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add("Error occured while excecution");
            }

            return bIsValidRequest;

        }

        public bool ValidateJkey(out RestGenericResponse objResponse)
        {
            // A fresh response is always created, so it holds only messages from this check.
            objResponse = new RestGenericResponse();
            // Starts false, so any exception, including one thrown by decryption, yields an
            // invalid result.
            bool bIsvalidJKEY = false;

            try
            {
                string strVerifiedJkey = "<VERIFIED_JKEY>";

                string decryptedJkey = LORVETRO.TradingBL.CommonMethods.DecryptTDES(Jkey, "<TDES_KEY>");
                // This is an exact, case-sensitive string comparison between the decrypted Jkey
                // and the expected value.
                if(decryptedJkey == strVerifiedJkey)
                {
                    bIsvalidJKEY = true;
                }
                else
                {
                    bIsvalidJKEY = false;
                    objResponse.ResponseStatus = false;
                    objResponse.Messages.Add("Invalid JWT Token Provided");
                }
            }
            catch (Exception)
            {
                objResponse.ResponseStatus = false;
                objResponse.Messages.Add("Error occured while excecution");
            }

                return bIsvalidJKEY;
        }

        #endregion methods
    }
}
