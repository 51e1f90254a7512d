// The tests share one database and one user's preferences: they run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Web;
    using System.Web.Hosting;
    using Welririx.Core;
    using Welririx.MeterManagement.Water;

    /// <summary>
    /// Runs requests through the real ASP.NET pipeline of the web root (src/) in its own application domain.
    /// </summary>
    public class AspNetHost : MarshalByRefObject
    {
        private static readonly object s_lock = new object();
        private static AspNetHost s_host;

        public static AspNetHost Instance
        {
            get
            {
                // Tests of several classes run at once: they must all share the one host (and its sessions).
                lock (s_lock)
                {
                    if (s_host == null)
                    {
                        string webRoot = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(AspNetHost).Assembly.Location), "..", "..", "src"));
                        s_host = (AspNetHost)ApplicationHost.CreateApplicationHost(typeof(AspNetHost), "/", webRoot);
                    }
                    return s_host;
                }
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// In the web application's domain, raises the reader-code work order of the analysis row as the
        /// controls that the licence check hides do; the row's WorkOrder cell afterwards.
        /// </summary>
        public string AddReaderCodeWorkOrderRequest(int p_iWaterMeterAnalysisKey)
        {
            IWaterMeterAnalysis oWMA = ServerApplication.NewComponent<IWaterMeterAnalysis>();
            oWMA.WaterMeterAnalysisKey = p_iWaterMeterAnalysisKey;
            Result result = oWMA.LoadByKey();
            result += oWMA.AddReaderCodeWorkOrderRequest();
            return result.IsSuccess ? oWMA.WorkOrder : result.Description;
        }

        /// <summary>Runs one request; returns status, the response headers (name: value lines) and the body.</summary>
        public string[] Process(string verb, string pathAndQuery, string body, string cookie)
        {
            string path = pathAndQuery, query = "";
            int mark = pathAndQuery.IndexOf('?');
            if (mark >= 0)
            {
                path = pathAndQuery.Substring(0, mark);
                query = pathAndQuery.Substring(mark + 1);
            }
            StringWriter output = new StringWriter();
            Request request = new Request(path.TrimStart('/'), query, output, verb, body, cookie);
            HttpRuntime.ProcessRequest(request);
            request.Done.WaitOne(TimeSpan.FromSeconds(120));
            return new[] { request.Status.ToString(), request.Headers.ToString(), output.ToString() };
        }

        private class Request : SimpleWorkerRequest
        {
            private readonly string m_verb;
            private readonly byte[] m_body;
            private readonly string m_cookie;
            public readonly StringBuilder Headers = new StringBuilder();
            public readonly System.Threading.ManualResetEvent Done = new System.Threading.ManualResetEvent(false);
            public int Status = 200;

            public Request(string page, string query, TextWriter output, string verb, string body, string cookie)
                : base(page, query, output)
            {
                m_verb = verb;
                m_body = Encoding.UTF8.GetBytes(body ?? "");
                m_cookie = cookie;
            }

            public override string GetHttpVerbName() { return m_verb; }

            public override void SendStatus(int statusCode, string statusDescription) { Status = statusCode; }

            public override void SendKnownResponseHeader(int index, string value)
            {
                Headers.Append(GetKnownResponseHeaderName(index)).Append(": ").Append(value).Append('\n');
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                Headers.Append(name).Append(": ").Append(value).Append('\n');
            }

            public override string GetKnownRequestHeader(int index)
            {
                switch (index)
                {
                    case HeaderCookie: return m_cookie;
                    case HeaderContentType: return m_verb == "POST" ? "application/x-www-form-urlencoded" : null;
                    case HeaderContentLength: return m_verb == "POST" ? m_body.Length.ToString() : null;
                    default: return base.GetKnownRequestHeader(index);
                }
            }

            public override byte[] GetPreloadedEntityBody() { return m_body; }

            public override bool IsEntireEntityBodyIsPreloaded() { return true; }

            public override void EndOfRequest()
            {
                base.EndOfRequest();
                Done.Set();
            }
        }
    }
}
