/*
 * Wraps a prebuilt string as a Web API action result and returns it in a UTF-8 text/plain response
 * linked to the originating request.
 */
using System.Runtime.Serialization.Json;
using System.Web.Http;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text;
using GenericDBManipulation;
using System.Net.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Threading;
using LORVETRO.GenericBL;
using System.Security.Cryptography;
using System.Resources;
using System.Net.Http.Headers;


namespace NetNet
{
    public class JSONResult : IHttpActionResult
    {
        string _value;
        HttpRequestMessage _request;

        public JSONResult(string value, HttpRequestMessage request)
        {
            _value = value;
            _request = request;
        }

        /// <summary>
        /// The status code is left at its default of 200 OK. Whatever the type's name, the media
        /// type is text/plain, so the body goes out unchanged and is not labelled as JSON.
        /// </summary>
        public System.Threading.Tasks.Task<HttpResponseMessage> ExecuteAsync(System.Threading.CancellationToken cancellationToken)
        {
            var response = new HttpResponseMessage()
            {
                Content = new StringContent(_value, Encoding.UTF8, "text/plain"),// Set encoding to UTF-8 as its standared to support all characters
                RequestMessage = _request
            };

            return System.Threading.Tasks.Task.FromResult(response);
        }
    }
}
