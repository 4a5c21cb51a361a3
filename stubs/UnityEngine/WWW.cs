// Stands in for UnityEngine.WWW and WWWForm. http(s) URLs make a real request through HttpClient (POST when a
// form is given); the env var WWW_PROXY, when set, names an HTTP proxy that every request goes through.
// file://<path> reads that file and jar:file://<zip>!/<entry> reads that entry of the zip. On failure `error`
// is set. A coroutine that yields a WWW waits until it is done.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        public readonly string url;
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        readonly Task request;

        public WWW(string url) : this(url, (WWWForm)null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                request = Fetch(form);
                return;
            }
            // Non-HTTP URLs are read synchronously right here, so isDone is already true when the
            // constructor returns; Unity's WWW loads these in the background as well.
            try
            {
                if (url.StartsWith("jar:file://"))
                {
                    string path = url.Substring("jar:file://".Length);
                    int bang = path.IndexOf("!/");
                    using (ZipArchive zip = ZipFile.OpenRead(path.Substring(0, bang)))
                    {
                        ZipArchiveEntry entry = zip.GetEntry(path.Substring(bang + 2));
                        if (entry == null)
                        {
                            throw new FileNotFoundException("no entry " + path.Substring(bang + 2));
                        }
                        using (Stream s = entry.Open())
                        using (MemoryStream ms = new MemoryStream())
                        {
                            s.CopyTo(ms);
                            bytes = ms.ToArray();
                        }
                    }
                }
                else if (url.StartsWith("file://"))
                {
                    bytes = File.ReadAllBytes(url.Substring("file://".Length));
                }
                else
                {
                    throw new NotSupportedException("unsupported URL");
                }
            }
            catch (Exception e)
            {
                error = "Couldn't open " + url + ": " + e.Message;
            }
        }

        async Task Fetch(WWWForm form)
        {
            string proxy = Environment.GetEnvironmentVariable("WWW_PROXY");
            HttpClientHandler handler = new HttpClientHandler();
            if (!string.IsNullOrEmpty(proxy))
            {
                handler.Proxy = new WebProxy(proxy);
                handler.UseProxy = true;
            }
            try
            {
                using (HttpClient client = new HttpClient(handler))
                {
                    HttpResponseMessage response = form == null
                        ? await client.GetAsync(url).ConfigureAwait(false)
                        : await client.PostAsync(url, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
                    bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public bool isDone
        {
            get { return request == null || request.IsCompleted; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public string text
        {
            // Always decodes as UTF-8; Unity's WWW takes the encoding from the response's charset
            // header when one is given.
            get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); }
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }
    }
}
