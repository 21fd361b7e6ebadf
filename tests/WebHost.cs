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

        public override object InitializeLifetimeService() { return null; }

        public void LoadStartupParameters(string strConPath)
        {
            LORVETRO.GenericBL.GenericConfigManager.LoadApplicationStartupParams(strConPath, new Dictionary<string, string>(), "1", "");
        }

        public void ClearCookies() { strCookie = null; }

        public WebResponse Get(string strPage, string strQuery)
        {
            StringWriter writer = new StringWriter();
            Worker worker = new Worker(strPage, strQuery, writer, strCookie);
            HttpRuntime.ProcessRequest(worker);
            worker.Done.WaitOne(120000);
            if (worker.SetCookie != null) strCookie = worker.SetCookie;
            return new WebResponse { Status = worker.Status, Location = worker.Location, Body = writer.ToString() };
        }

        private class Worker : SimpleWorkerRequest
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public int Status = 200;
            public string Location, SetCookie;
            private readonly string strCookie, strPage;

            public Worker(string strPage, string strQuery, TextWriter writer, string strCookie) : base(strPage, strQuery, writer)
            {
                this.strCookie = strCookie;
                this.strPage = strPage;
            }

            // pages in sub-folders: the whole page is the file path (no path info)
            public override string GetUriPath() { return "/" + strPage; }
            public override string GetFilePath() { return "/" + strPage; }
            public override string GetPathInfo() { return string.Empty; }
            public override string GetFilePathTranslated() { return Path.Combine(HttpRuntime.AppDomainAppPath, strPage); }

            public override string GetKnownRequestHeader(int index)
            {
                return index == HeaderCookie ? strCookie : base.GetKnownRequestHeader(index);
            }

            public override void SendStatus(int statusCode, string statusDescription) { Status = statusCode; }

            public override void SendKnownResponseHeader(int index, string value)
            {
                if (index == HeaderLocation) Location = value;
                if (index == HeaderSetCookie) SetCookie = value.Split(';')[0];
                base.SendKnownResponseHeader(index, value);
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                if (name.Equals("Location", StringComparison.OrdinalIgnoreCase)) Location = value;
                if (name.Equals("Set-Cookie", StringComparison.OrdinalIgnoreCase)) SetCookie = value.Split(';')[0];
                base.SendUnknownResponseHeader(name, value);
            }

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
            File.Copy(strAssembly, Path.Combine(TestSettings.WebFolder, "bin", Path.GetFileName(strAssembly)), true);
            Runner = (WebHostRunner)ApplicationHost.CreateApplicationHost(typeof(WebHostRunner), "/", TestSettings.WebFolder);
            Runner.LoadStartupParameters(Path.Combine(TestSettings.WebFolder, "SingleConStrings.DAT"));
        }
    }

    [CollectionDefinition("WebHost")]
    public class WebHostCollection : ICollectionFixture<WebHostFixture> { }
}
