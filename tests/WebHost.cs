using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Xunit;

namespace NetNet.Tests
{
    /// <summary>What a request through the web host came back with.</summary>
    [Serializable]
    public class WebResponse
    {
        public int Status;
        public string Location;
        public string Body;
    }

    /// <summary>
    /// Runs inside the ASP.NET application domain of web/ (its assembly is copied to web/bin): loads the startup
    /// parameters as License.cs does after a licence passes, then runs requests the way ASP.NET runs them. The
    /// session cookie is kept between requests of the runner (ClearCookies starts a new session).
    /// </summary>
    public class WebHostRunner : MarshalByRefObject
    {
        private string strCookie;

        /// <summary>
        /// A null lease keeps the cross-domain proxy alive for the whole run; with the default
        /// lease an idle runner would be released and later calls would fail.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }

        public void LoadStartupParameters(string strConPath)
        {
            LORVETRO.GenericBL.GenericConfigManager.LoadApplicationStartupParams(strConPath, new Dictionary<string, string>(), "1", "");
        }

        public void ClearCookies() { strCookie = null; }

        /// <summary>The session cookie, to go on with an earlier browser session.</summary>
        public string Cookie { get { return strCookie; } set { strCookie = value; } }

        /// <summary>The browser's User-Agent header (null: none).</summary>
        public string UserAgent { get; set; }

        /// <summary>Runs a test's check inside the ASP.NET domain.</summary>
        public T Call<T>(Func<T> fnCheck) { return fnCheck(); }

        public WebResponse Get(string strPage, string strQuery) { return Send(strPage, strQuery, null, null); }

        /// <summary>A request with a Referer and, when strForm is given, a form POST.</summary>
        public WebResponse Send(string strPage, string strQuery, string strReferer, string strForm)
        {
            // The content type is set always but sent only when there is a body.
            return Send(new Worker(strPage, strQuery, new StringWriter(), strCookie) { Referer = strReferer, ContentType = "application/x-www-form-urlencoded",
                Body = strForm == null ? null : System.Text.Encoding.UTF8.GetBytes(strForm), UserAgent = UserAgent });
        }

        /// <summary>A SOAP 1.1 call: the envelope POSTed as text/xml with its SOAPAction.</summary>
        public WebResponse PostSoap(string strPage, string strSoapAction, string strEnvelope)
        {
            return Send(new Worker(strPage, string.Empty, new StringWriter(), strCookie) { SoapAction = strSoapAction, ContentType = "text/xml; charset=utf-8",
                Body = System.Text.Encoding.UTF8.GetBytes(strEnvelope) });
        }

        private WebResponse Send(Worker worker)
        {
            // ProcessRequest can return before the request ends; Done, set in EndOfRequest, is
            // awaited up to two minutes so the body is complete. On time-out the writer is read as
            // it stands.
            HttpRuntime.ProcessRequest(worker);
            worker.Done.WaitOne(120000);
            // A response that sets no cookie keeps the earlier one, so the browser session goes
            // on.
            if (worker.SetCookie != null) strCookie = worker.SetCookie;
            return new WebResponse { Status = worker.Status, Location = worker.Location, Body = worker.Writer.ToString() };
        }

        private class Worker : SimpleWorkerRequest
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public int Status = 200;
            public string Location, SetCookie, Referer, SoapAction, ContentType, UserAgent;
            public byte[] Body;
            public readonly TextWriter Writer;
            private readonly string strCookie, strPage;

            public Worker(string strPage, string strQuery, TextWriter writer, string strCookie) : base(strPage, strQuery, writer)
            {
                Writer = writer;
                this.strCookie = strCookie;
                this.strPage = strPage;
            }

            // pages in sub-folders: the whole page is the file path (no path info)
            public override string GetUriPath() { return "/" + strPage; }
            public override string GetFilePath() { return "/" + strPage; }
            public override string GetPathInfo() { return string.Empty; }
            /// <summary>
            /// Maps the page to its file under the application folder, so pages in sub-folders are
            /// found.
            /// </summary>
            public override string GetFilePathTranslated() { return Path.Combine(HttpRuntime.AppDomainAppPath, strPage); }

            public override string GetKnownRequestHeader(int index)
            {
                if (index == HeaderReferer) return Referer;
                if (index == HeaderUserAgent) return UserAgent;
                // Content-Type and Content-Length go out only with a body, so a GET stays a plain
                // GET.
                if (Body != null && index == HeaderContentType) return ContentType;
                if (Body != null && index == HeaderContentLength) return Body.Length.ToString();
                // The cookie header is the bare name=value kept from the last Set-Cookie.
                return index == HeaderCookie ? strCookie : base.GetKnownRequestHeader(index);
            }

            /// <summary>
            /// Any body turns the request into a POST.
            /// </summary>
            public override string GetHttpVerbName() { return Body == null ? base.GetHttpVerbName() : "POST"; }
            public override string GetUnknownRequestHeader(string name) { return name == "SOAPAction" ? SoapAction : base.GetUnknownRequestHeader(name); }
            /// <summary>
            /// With a SOAPAction set, it is the only unknown header listed.
            /// </summary>
            public override string[][] GetUnknownRequestHeaders() { return SoapAction == null ? base.GetUnknownRequestHeaders() : new[] { new[] { "SOAPAction", SoapAction } }; }
            public override byte[] GetPreloadedEntityBody() { return Body; }
            public override bool IsEntireEntityBodyIsPreloaded() { return Body != null; }

            public override void SendStatus(int statusCode, string statusDescription) { Status = statusCode; }

            public override void SendKnownResponseHeader(int index, string value)
            {
                if (index == HeaderLocation) Location = value;
                // Keeps name=value only, dropping path and flags; a later Set-Cookie in the same
                // response replaces an earlier one.
                if (index == HeaderSetCookie) SetCookie = value.Split(';')[0];
                base.SendKnownResponseHeader(index, value);
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                if (name.Equals("Location", StringComparison.OrdinalIgnoreCase)) Location = value;
                if (name.Equals("Set-Cookie", StringComparison.OrdinalIgnoreCase)) SetCookie = value.Split(';')[0];
                base.SendUnknownResponseHeader(name, value);
            }

            /// <summary>
            /// Done is set only after the base has finished, so Send never reads a half-written
            /// response.
            /// </summary>
            public override void EndOfRequest() { base.EndOfRequest(); Done.Set(); }
        }
    }

    /// <summary>One ASP.NET host over web/ for the test run, behind the licence check.</summary>
    public class WebHostFixture
    {
        public readonly WebHostRunner Runner;

        public WebHostFixture()
        {
            string strAssembly = typeof(WebHostRunner).Assembly.Location;
            // Overwrites so the ASP.NET domain loads this run's build; CreateApplicationHost looks
            // for the runner's assembly in web/bin.
            File.Copy(strAssembly, Path.Combine(TestSettings.WebFolder, "bin", Path.GetFileName(strAssembly)), true);
            Runner = (WebHostRunner)ApplicationHost.CreateApplicationHost(typeof(WebHostRunner), "/", TestSettings.WebFolder);
            // Runs inside the new domain, whose static configuration is separate from the test
            // domain's.
            Runner.LoadStartupParameters(Path.Combine(TestSettings.WebFolder, "SingleConStrings.DAT"));
        }
    }

    /// <summary>
    /// The name must match the Collection attribute on the tests that share this host.
    /// </summary>
    [CollectionDefinition("WebHost")]
    public class WebHostCollection : ICollectionFixture<WebHostFixture> { }
}
