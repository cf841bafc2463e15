// Stand-in for Unity's WWW: a real HTTP GET. The environment setting WWW_HOST_MAP
// ("host=127.0.0.1:port,host2=...") points the code's host names at the stand-in web servers on
// this machine; a host that is not mapped is not called and answers with an error.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<string> request;

        public WWW(string url)
        {
            this.url = url;
            request = Get(url);
        }

        public string url { get; }
        public bool isDone => request.IsCompleted;
        public override bool keepWaiting => !request.IsCompleted;
        public string text => request.IsCompletedSuccessfully ? request.Result : "";
        public string error => !request.IsCompleted ? null : request.IsCompletedSuccessfully ? null : request.Exception.GetBaseException().Message;

        static async Task<string> Get(string url)
        {
            Uri uri = new Uri(url);
            string target = Map(uri.Host);
            if (target == null)
            {
                throw new InvalidOperationException("no stand-in server for " + uri.Host + " (set WWW_HOST_MAP)");
            }
            HttpResponseMessage response = await client.GetAsync(uri.Scheme + "://" + target + uri.PathAndQuery);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        }

        static string Map(string host)
        {
            foreach (string pair in (Environment.GetEnvironmentVariable("WWW_HOST_MAP") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split('=');
                if (parts.Length == 2 && string.Equals(parts[0].Trim(), host, StringComparison.OrdinalIgnoreCase))
                {
                    return parts[1].Trim();
                }
            }
            return null;
        }
    }
}
