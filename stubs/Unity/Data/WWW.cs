// Stands in for Unity's WWW and WWWForm: a real HTTP request (HttpClient); UNITY_HOSTS sends a named host elsewhere.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }
    }

    public class WWW
    {
        /// <summary>
        /// Every WWW shares this one client, so any request still unanswered after 30 seconds ends
        /// with the exception's message as its error; Unity's WWW has no timeout setting like this.
        /// </summary>
        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly Task<(string text, string error)> _request;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            _request = Send(Redirect(url), form);
        }

        public string text => _request.IsCompleted ? _request.Result.text : "";

        public string error => _request.IsCompleted ? _request.Result.error : null;

        // A pending request gets a moment each frame, so that a local answer is in within a frame or two.
        internal bool KeepWaiting => !_request.Wait(20);

        private static async Task<(string, string)> Send(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null
                    ? await _client.GetAsync(url).ConfigureAwait(false)
                    : await _client.PostAsync(url, new FormUrlEncodedContent(form._fields)).ConfigureAwait(false);
                string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    return (body, (int)response.StatusCode + " " + response.ReasonPhrase);
                return (body, null);
            }
            catch (Exception e)
            {
                return ("", e.Message);
            }
        }

        // UNITY_HOSTS = "name=host:port,...": a URL to a named host goes, over http, to that address.
        private static string Redirect(string url)
        {
            string hosts = Environment.GetEnvironmentVariable("UNITY_HOSTS");
            if (string.IsNullOrEmpty(hosts) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
                return url;
            foreach (string entry in hosts.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                string[] parts = entry.Split('=', 2);
                if (parts.Length != 2 || !string.Equals(parts[0], uri.Host, StringComparison.OrdinalIgnoreCase))
                    continue;
                UriBuilder target = new UriBuilder(uri) { Scheme = "http" };
                string[] address = parts[1].Split(':');
                target.Host = address[0];
                target.Port = address.Length > 1 ? int.Parse(address[1]) : 80;
                return target.Uri.ToString();
            }
            return url;
        }
    }
}
