// Stand-in for the Unity engine: WWW and WWWForm, web requests over HttpClient (and file:// reads), done in the
// background: isDone turns true when the answer is in; texture is a Texture2D of the answer's image size. The environment variable WWW_REDIRECT (for example
// http://127.0.0.1:5080) sends every http(s) request there instead, keeping path and query.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        volatile bool done;
        byte[] body = new byte[0];

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Task.Run(() => Fetch(postData, headers ?? new Dictionary<string, string>()));
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; }

        public bool isDone
        {
            get { return done; }
        }

        public byte[] bytes
        {
            get { return body; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(body); }
        }

        /// <summary>A new texture made from the downloaded bytes with LoadImage; null while loading, after an error, or when the bytes are no image.</summary>
        public Texture2D texture
        {
            get
            {
                if (!done || error != null)
                {
                    return null;
                }
                Texture2D image = new Texture2D(2, 2);
                return image.LoadImage(body) ? image : null;
            }
        }

        public override bool keepWaiting
        {
            get { return !done; }
        }

        public void Dispose()
        {
        }

        async Task Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    body = File.ReadAllBytes(uri.LocalPath);
                    return;
                }
                string redirect = Environment.GetEnvironmentVariable("WWW_REDIRECT");
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                request.Headers.ConnectionClose = true;
                if (!string.IsNullOrEmpty(redirect))
                {
                    UriBuilder target = new UriBuilder(redirect) { Path = uri.AbsolutePath, Query = uri.Query.TrimStart('?') };
                    request.RequestUri = target.Uri;
                }
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                }
                foreach (KeyValuePair<string, string> header in headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                    {
                        request.Content.Headers.Remove(header.Key);
                        request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    body = await response.Content.ReadAsByteArrayAsync();
                    int code = (int)response.StatusCode;
                    responseHeaders["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + code + " " + response.ReasonPhrase;
                    foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
                    {
                        responseHeaders[header.Key] = string.Join(", ", header.Value);
                    }
                    foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
                    {
                        responseHeaders[header.Key] = string.Join(", ", header.Value);
                    }
                    if (code >= 400)
                    {
                        error = code + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                error = e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
            }
            finally
            {
                done = true;
            }
        }
    }

    public class WWWForm
    {
        readonly StringBuilder fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (fields.Length > 0)
            {
                fields.Append('&');
            }
            fields.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? string.Empty));
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(fields.ToString()); }
        }
    }
}
