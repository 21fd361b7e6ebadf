using System;
using System.Globalization;
using LORVETRO.Constant;
using LORVETRO.GenericBL;
using NetNetSL;
using Tags = LORVETRO.iNetNet.Constants;

namespace WEBBL
{
    /// <summary>
    /// The payment-gateway work behind the REST calls, in DataFetcher's way of working (token checked, request read,
    /// procedure run, rows answered) on the PG database.
    /// </summary>
    public static class PGDataFetcher
    {
        #region User limit (POST /API/NetNet/UpdateUserLimit)

        /// <summary>
        /// Sets the limit of the user whose OC token the request carries (tag=value pairs: C_V_TAG_SESSIONID the token,
        /// C_V_TAG_VALUE the limit, not negative) and answers the user's limit row.
        /// </summary>
        public static WebGenericResponse UpdateUserLimit(object objRequest)
        {
            string strRequest = Convert.ToString(objRequest);
            return DataFetcher.ProcessRequestToken("UpdateUserLimit", strRequest, Constants.RequestProduct.WEBAPI, string.Empty,
                (oSession, dicRequest, oResponse) =>
                {
                    decimal dLimit;
                    if (!decimal.TryParse(DataFetcher.Field(dicRequest, Tags.C_V_TAG_VALUE), NumberStyles.Number, CultureInfo.InvariantCulture, out dLimit) || dLimit < 0)
                    {
                        oResponse.ResponseStatus = false;
                        oResponse.ResponseString = "Invalid limit";
                        return;
                    }
                    DataFetcher.FillResponse(oResponse, DataFetcher.RunProcedure(GenericConfigManager.PG_CONN_STRING, "stp_UpdateUserLimit",
                        oSession.UserId, oSession.GroupId, dLimit));
                    oResponse.ResponseString = "Limit updated";
                });
        }

        #endregion
    }
}
