using System.Collections.Generic;
using LORVETRO.Constant;
using NetNetSL;
using Tags = LORVETRO.iNetNet.Constants;

namespace WEBBL
{
    /// <summary>
    /// The terminal's requests in the order manager's message form (tag=value with a message code), done on the OM database of
    /// the session that the request carries (tag C_V_TAG_SESSIONID), the way DataFetcher does its jobs.
    /// </summary>
    public static class CommDataFetcher
    {
        #region Public Methods

        /// <summary>
        /// A position conversion request (message code C_V_MSGCODES_POSITION_CONVERSION_REQUEST): qty (ORIGQTY) of today's bought or
        /// sold side (BUYORSELL) of the scrip moves into the product type of the request from the other one. The answer's
        /// ResponseDictionary carries the message code of the response (or of the error).
        /// </summary>
        public static WebGenericResponse ProcessCommRequest(string strRequest, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return DataFetcher.ProcessRequestToken("ProcessCommRequest", strRequest, eProduct, strOCTransactionId, (oSession, dicRequest, oResponse) =>
            {
                string strMsgCode = DataFetcher.Field(dicRequest, Tags.C_V_TAG_MSGCODE);
                if (strMsgCode != Tags.C_V_MSGCODES_POSITION_CONVERSION_REQUEST.ToString())
                {
                    oResponse.ResponseStatus = false;
                    oResponse.ResponseString = "Unknown message code " + strMsgCode;
                    return;
                }
                DataFetcher.Result(DataFetcher.Rows("stp_ConvertPosition", true, Tags.C_V_TAG_MKTSEGID, Tags.C_V_TAG_SCRIPTOKEN, Tags.C_V_TAG_BUYORSELL,
                    Tags.C_V_TAG_PRODUCTTYPE, Tags.C_V_TAG_ORIGQTY))(oSession, dicRequest, oResponse);
                oResponse.ResponseDictionary = new Dictionary<string, string> { { Tags.C_V_TAG_MSGCODE.ToString(), (oResponse.ResponseStatus
                    ? Tags.C_V_MSGCODES_POSITION_CONVERSION_RESPONSE : Tags.C_V_MSGCODES_POSITION_CONVERSION_ERROR).ToString() } };
            });
        }

        /// <summary>
        /// The margin-plus parameters of an order of the request's scrip, side, qty and price (LTP when none): margin rate and amount,
        /// and the range the cover stop-loss trigger must lie in; ResponseString the margin required.
        /// </summary>
        public static WebGenericResponse SubmitMarginPlus(string strRequest, Constants.RequestProduct eProduct, string strOCTransactionId)
        {
            return DataFetcher.ProcessRequestToken("SubmitMarginPlus", strRequest, eProduct, strOCTransactionId, DataFetcher.Answer(DataFetcher.Rows("stp_SubmitMarginPlus", false,
                Tags.C_V_TAG_MKTSEGID, Tags.C_V_TAG_SCRIPTOKEN, Tags.C_V_TAG_BUYORSELL, Tags.C_V_TAG_ORIGQTY, Tags.C_V_TAG_ORDPRICE), "nMarginRequired"));
        }

        #endregion
    }
}
