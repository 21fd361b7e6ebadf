/*
 * Exposes a single Web API POST endpoint that changes a user's limit. It passes the request to
 * PGDataFetcher and returns that response, reshaped for HTML5 clients, as JSON.
 */
using LORVETRO.GenericBL;
using WEBBL;
using Newtonsoft.Json;
using System.Web.Http;

namespace NetNet.Controllers
{
    [RoutePrefix("API/NetNet")]
    public class NetNetController : ApiController
    {
        [HttpPost]
        [Route("UpdateUserLimit")]
        public JSONResult UpdateUserLimit(dynamic request)
        {
            // The dynamic body is wrapped so that PGDataFetcher receives it through
            // parameters.Request rather than as raw JSON.
            var parameters = new QueryParametersJSON(request);
            NetNetSL.WebGenericResponse response = PGDataFetcher.UpdateUserLimit(parameters.Request);
            string jsonResponse = JsonConvert.SerializeObject(CommonMethods.ProcessResponseForHTML5(response));
            return new JSONResult(jsonResponse, this.Request);
        }
    }
}
