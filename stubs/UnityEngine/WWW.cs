// Stand-in for Unity's UnityEngine.WWW and WWWForm (the engine is not here); only what src/ calls.
// Requests are real: System.Net on a worker thread, polled through isDone (and waited on with yield return, as a
// CustomYieldInstruction). LoadFromCacheOrDownload keeps the download in the Caching folder; assetBundle is the
// bundle that the downloaded (or cached) file holds, read as AssetBundle.cs says.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly string m_Url;
        volatile bool m_Done;
        volatile HttpWebRequest m_Request;
        string m_Error;
        byte[] m_Bytes = new byte[0];
        Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        float m_Progress;
        string m_CacheFile;
        AssetBundle m_Bundle;
        Texture2D m_Texture;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Url = url;
            Start(postData, headers);
        }
        WWW(string url, string cacheFile)
        {
            m_Url = url;
            m_CacheFile = cacheFile;
            if (File.Exists(cacheFile)) { m_Bytes = File.ReadAllBytes(cacheFile); m_Progress = 1f; m_Done = true; }
            else Start(null, null);
        }

        void Start(byte[] postData, Dictionary<string, string> headers)
        {
            var thread = new Thread(() => Run(postData, headers)) { IsBackground = true, Name = "WWW" };
            thread.Start();
        }

        void Run(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                WebRequest req = WebRequest.Create(m_Url);
                var http = req as HttpWebRequest;
                if (http != null)
                {
                    m_Request = http;
                    http.Method = postData != null ? "POST" : "GET";
                    if (headers != null)
                        foreach (var kv in headers)
                        {
                            if (string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) http.ContentType = kv.Value;
                            else if (string.Equals(kv.Key, "User-Agent", StringComparison.OrdinalIgnoreCase)) http.UserAgent = kv.Value;
                            else if (string.Equals(kv.Key, "Accept", StringComparison.OrdinalIgnoreCase)) http.Accept = kv.Value;
                            else http.Headers[kv.Key] = kv.Value;
                        }
                    if (postData != null)
                    {
                        if (http.ContentType == null) http.ContentType = "application/x-www-form-urlencoded";
                        http.ContentLength = postData.Length;
                        using (Stream s = http.GetRequestStream()) s.Write(postData, 0, postData.Length);
                    }
                }
                WebResponse resp;
                try { resp = req.GetResponse(); }
                catch (WebException e) when (e.Response != null) { resp = e.Response; }
                using (resp)
                {
                    var h = new Dictionary<string, string>();
                    var hr = resp as HttpWebResponse;
                    if (hr != null)
                    {
                        h["STATUS"] = "HTTP/" + hr.ProtocolVersion + " " + (int)hr.StatusCode + " " + hr.StatusDescription;
                        if ((int)hr.StatusCode >= 400) m_Error = (int)hr.StatusCode + " " + hr.StatusDescription;
                    }
                    foreach (string key in resp.Headers.AllKeys) h[key.ToUpperInvariant()] = resp.Headers[key];
                    var ms = new MemoryStream();
                    using (Stream s = resp.GetResponseStream())
                    {
                        var buf = new byte[16384];
                        long total = resp.ContentLength;
                        int n;
                        while ((n = s.Read(buf, 0, buf.Length)) > 0)
                        {
                            ms.Write(buf, 0, n);
                            if (total > 0) m_Progress = (float)ms.Length / total;
                        }
                    }
                    m_Headers = h;
                    m_Bytes = ms.ToArray();
                }
                if (m_CacheFile != null && m_Error == null) File.WriteAllBytes(m_CacheFile, m_Bytes);
            }
            catch (Exception e)
            {
                m_Error = e is WebException we && we.Status == WebExceptionStatus.RequestCanceled ? "Aborted" : e.Message;
            }
            finally
            {
                m_Progress = 1f;
                m_Done = true;
            }
        }

        public string url { get { return m_Url; } }
        public bool isDone { get { return m_Done; } }
        public float progress { get { return m_Done ? 1f : m_Progress; } }
        public override bool keepWaiting { get { return !m_Done; } }
        public string error { get { return m_Done ? m_Error : null; } }
        public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
        public Dictionary<string, string> responseHeaders { get { return m_Done ? m_Headers : new Dictionary<string, string>(); } }
        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        // The image's size is read from a PNG header; pixels are not decoded here. Anything else gives Unity's 8x8 stand-in.
        public Texture2D texture
        {
            get
            {
                if (m_Texture != null || !m_Done) return m_Texture ?? new Texture2D(8, 8);
                byte[] b = m_Bytes;
                bool png = b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G';
                m_Texture = png ? new Texture2D(BigEndian(b, 16), BigEndian(b, 20)) : new Texture2D(8, 8);
                return m_Texture;
            }
        }
        static int BigEndian(byte[] b, int i) { return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3]; }

        public AssetBundle assetBundle
        {
            get
            {
                if (!m_Done || m_Error != null) return null;
                if (m_Bundle == null) m_Bundle = AssetBundle.Read(Path.GetFileName(new Uri(m_Url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(m_Url).AbsolutePath : m_Url), m_Bytes);
                return m_Bundle;
            }
        }

        public void Dispose()
        {
            HttpWebRequest r = m_Request;
            if (r != null && !m_Done) r.Abort();
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, version, 0u); }
        /// <summary>
        /// The crc argument is ignored here and in the Hash128 overload, so a downloaded bundle is
        /// never checked against it. Unity compares a nonzero crc with the bundle's contents and
        /// gives an error when they do not match.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return Cached(url, version.ToString()); }
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return LoadFromCacheOrDownload(url, hash, 0u); }
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) { return Cached(url, hash.ToString()); }
        static WWW Cached(string url, string version)
        {
            string key = Convert.ToBase64String(Encoding.UTF8.GetBytes(url + "#" + version)).Replace('/', '_').Replace('+', '-');
            if (key.Length > 200) key = key.Substring(key.Length - 200);
            return new WWW(url, Path.Combine(Caching.Folder, key));
        }

        // Letters, digits and "-_." stay; a space becomes '+'; anything else is %XX of its UTF-8 bytes.
        public static string EscapeURL(string s)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
    }

    // A form sent as application/x-www-form-urlencoded. src/ adds no fields (it takes only the form's headers, or
    // posts the form as it is), so a form here is always empty.
    public sealed class WWWForm
    {
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }

        public byte[] data { get { return new byte[0]; } }
    }
}
