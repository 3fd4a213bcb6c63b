// Stand-in for the Unity engine (not Unity's code): WWW as a real HTTP request through HttpClient
// (which honours the http_proxy setting), and JsonUtility over public fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>The request runs to its end when the object is made, so it is done by the next frame.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly byte[] body = Array.Empty<byte>();

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null) request.Content = new ByteArrayContent(postData);
                foreach (KeyValuePair<string, string> header in headers ?? new Dictionary<string, string>())
                {
                    if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null)
                        request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
                    else
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                using HttpResponseMessage response = client.Send(request);
                using MemoryStream buffer = new MemoryStream();
                response.Content.ReadAsStream().CopyTo(buffer);
                body = buffer.ToArray();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException || e is UriFormatException)
            {
                error = e.Message;
            }
        }

        public bool isDone => true;
        public string error { get; }
        public string text => Encoding.UTF8.GetString(body);

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(2, 2);
                t.LoadPng(body);
                return t;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture) => texture.LoadPng(body);
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json also writes public properties and dictionaries, which Unity's
        /// JsonUtility leaves out.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);

        /// <summary>An empty string gives null.</summary>
        public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, options);
    }
}
