/*
 * Checks that RequestManager.GetNameValueCollection gives the fields of a form POST body and those
 * of the query string in one collection. The check runs inside the ASP.NET host through
 * WebHostRunner.Call. There, PostedFields puts an HttpContext built over a hand-made worker
 * request into HttpContext.Current and reads one value from each source.
 */
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;
using Xunit;

namespace NetNet.Tests
{
    /// <summary>The dealer portal's request values, read in the ASP.NET domain of web/.</summary>
    [Collection("WebHost")]
    public class DealerPortalTests
    {
        private readonly WebHostRunner runner;

        public DealerPortalTests(WebHostFixture fixture) { runner = fixture.Runner; }

        [Fact]
        public void PostedFieldsComeWithTheQueryString()
        {
            Assert.Equal("HDFC 500", runner.Call(PostedFields));
        }

        private static string PostedFields()
        {
            // GetNameValueCollection takes no arguments, so the request it reads is the one placed
            // in HttpContext.Current here.
            HttpContext.Current = new HttpContext(new PostWorker());
            NameValueCollection nvc = LORVETRO.RequestManager.GetNameValueCollection();
            return nvc["BankId"] + " " + nvc["Amount"];
        }

        /// <summary>A form POST of Amount=500 to an address that carries BankId=HDFC.</summary>
        private class PostWorker : SimpleWorkerRequest
        {
            /// <summary>
            /// The form body. Its byte length is also what the worker reports as Content-Length.
            /// </summary>
            private readonly byte[] bBody = Encoding.ASCII.GetBytes("Amount=500");

            public PostWorker() : base("Default.aspx", "BankId=HDFC", new StringWriter()) { }

            public override string GetHttpVerbName() { return "POST"; }
            public override byte[] GetPreloadedEntityBody() { return bBody; }
            /// <summary>
            /// With the whole body marked as preloaded, the form is parsed from bBody alone.
            /// </summary>
            public override bool IsEntireEntityBodyIsPreloaded() { return true; }

            public override string GetKnownRequestHeader(int index)
            {
                // The url-encoded content type lets Amount be parsed as a form field. Every header
                // other than type and length falls back to the base worker.
                if (index == HeaderContentType) return "application/x-www-form-urlencoded";
                return index == HeaderContentLength ? bBody.Length.ToString() : base.GetKnownRequestHeader(index);
            }
        }
    }
}
