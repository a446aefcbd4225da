// Stand-in for the Unity engine: WWW posts its WWWForm over HTTP (System.Net.Http); a coroutine that
// yields it resumes when the request is done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        volatile bool done;
        string _text = "", _error;

        public WWW(string url, WWWForm form)
        {
            if (!url.Contains("://")) url = "http://" + url;
            var content = new FormUrlEncodedContent(form.fields);
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await client.PostAsync(url, content))
                    {
                        _text = await response.Content.ReadAsStringAsync();
                        if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e) { _error = e.Message; }
                finally { done = true; }
            });
        }

        public string text => done ? _text : "";
        public string error => done ? _error : null;   // null when the request succeeded
        public override bool keepWaiting => !done;
        /// <summary>
        /// Dispose does nothing in this stub, so a request still in flight keeps running; Unity's
        /// WWW aborts an unfinished request when disposed.
        /// </summary>
        public void Dispose() { }   // nothing native to release here
    }
}
