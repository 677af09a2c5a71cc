// Stand-in for the Unity engine (UnityEngine.dll): WWW over file:// (and plain paths), done on a later frame, as Unity's
// loader thread is (a caller that waits for it in a loop, without yielding, sees it done after a few polls), and over
// http(s):// with HttpClient off the main thread (isDone is polled, as in Unity).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW : IDisposable, IEngineWaitable
    {
        static readonly HttpClient s_Http = new HttpClient();
        readonly string m_Url;
        volatile bool m_IsDone;
        int m_ReadyFrame;
        int m_Polls;
        byte[] m_Bytes;
        string m_Error;
        string m_Text;
        Texture2D m_Texture;
        AssetBundle m_Bundle;
        Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
        bool m_Disposed;

        public WWW(string url) : this(url, (byte[])null, (Dictionary<string, string>)null) { }

        public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data, form == null ? null : form.headers) { }

        public WWW(string url, byte[] postData) : this(url, postData, (Dictionary<string, string>)null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Url = url ?? "";
            Start(postData, headers);
        }

        public WWW(string url, byte[] postData, System.Collections.Hashtable headers)
            : this(url, postData, ToDict(headers)) { }

        static Dictionary<string, string> ToDict(System.Collections.Hashtable h)
        {
            if (h == null) return null;
            var d = new Dictionary<string, string>();
            foreach (System.Collections.DictionaryEntry e in h) d[e.Key.ToString()] = e.Value == null ? "" : e.Value.ToString();
            return d;
        }

        /// <summary>The file path a file:// URL or plain path names; a jar:file://…!/assets/X URL (inside the APK) names
        /// streamingAssetsPath/X, as on Android; null for a network URL.</summary>
        internal static string LocalPath(string url)
        {
            if (url.StartsWith("jar:", StringComparison.OrdinalIgnoreCase))
            {
                int i = url.IndexOf("!/assets/", StringComparison.Ordinal);
                if (i < 0) return null;
                return Application.streamingAssetsPath + "/" + Uri.UnescapeDataString(url.Substring(i + 9)).TrimStart('/');
            }
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string p = Uri.UnescapeDataString(url.Substring(7));
                if (p.Length > 2 && p[0] == '/' && p[2] == ':') p = p.Substring(1);
                while (p.StartsWith("//")) p = p.Substring(1);
                return p;
            }
            if (url.Contains("://")) return null;
            return url;
        }

        void Start(byte[] postData, Dictionary<string, string> headers)
        {
            string path = LocalPath(m_Url);
            if (path != null)
            {
                try { m_Bytes = File.ReadAllBytes(path); }
                catch (Exception) { m_Error = "Couldn't open file " + path; }
                m_ReadyFrame = Time.frameCount + 1;
                m_IsDone = true;
                return;
            }
            if (!m_Url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !m_Url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                m_Error = "Unsupported URL";
                m_IsDone = true;
                return;
            }
            Task.Run(async () =>
            {
                try
                {
                    var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, m_Url);
                    if (postData != null)
                    {
                        req.Content = new ByteArrayContent(postData);
                        string ct;
                        if (headers == null || !headers.TryGetValue("Content-Type", out ct)) ct = "application/x-www-form-urlencoded";
                        req.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
                    }
                    if (headers != null)
                        foreach (var kv in headers)
                            if (kv.Key != "Content-Type") req.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                    using (var resp = await s_Http.SendAsync(req).ConfigureAwait(false))
                    {
                        var h = new Dictionary<string, string>();
                        h["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        foreach (var kv in resp.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(",", kv.Value);
                        foreach (var kv in resp.Content.Headers) h[kv.Key.ToUpperInvariant()] = string.Join(",", kv.Value);
                        m_ResponseHeaders = h;
                        m_Bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (!resp.IsSuccessStatusCode) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    m_Error = e.InnerException != null ? e.InnerException.Message : e.Message;
                }
                finally { m_IsDone = true; }
            });
        }

        public string url { get { return m_Url; } }
        public bool isDone { get { return m_IsDone && (Time.frameCount >= m_ReadyFrame || ++m_Polls > 100); } }
        bool IEngineWaitable.IsReady { get { return m_IsDone && Time.frameCount >= m_ReadyFrame; } }
        /// <summary>
        /// This is only ever 0 or 1 because the stub has no partial progress; Unity's progress
        /// rises through fractional values as the download proceeds.
        /// </summary>
        public float progress { get { return m_IsDone ? 1f : 0f; } }
        public float uploadProgress { get { return m_IsDone ? 1f : 0f; } }
        /// <summary>
        /// Stays 0 until the whole body has arrived, because m_Bytes is set only at the end; in
        /// Unity this count grows during the download.
        /// </summary>
        public int bytesDownloaded { get { return m_Bytes == null ? 0 : m_Bytes.Length; } }
        public string error { get { return m_IsDone ? m_Error : null; } }
        public Dictionary<string, string> responseHeaders { get { return m_ResponseHeaders; } }
        public ThreadPriority threadPriority { get; set; }

        public byte[] bytes { get { return m_IsDone && m_Bytes != null ? m_Bytes : new byte[0]; } }

        public string text
        {
            get
            {
                if (!m_IsDone || m_Bytes == null) return "";
                if (m_Text == null)
                {
                    int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                    m_Text = Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
                }
                return m_Text;
            }
        }

        /// <summary>The old (Unity 3) name of text.</summary>
        public string data { get { return text; } }

        public Texture2D texture
        {
            get
            {
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(2, 2);
                    if (m_IsDone && m_Bytes != null && !m_Texture.LoadImage(m_Bytes)) m_Texture.SetPlaceholderSize(m_Bytes);
                }
                return m_Texture;
            }
        }

        public Texture2D textureNonReadable { get { return texture; } }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (tex != null && m_IsDone && m_Bytes != null && !tex.LoadImage(m_Bytes)) tex.SetPlaceholderSize(m_Bytes);
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && m_IsDone && m_Bytes != null && m_Error == null)
                {
                    m_Bundle = AssetBundle.LoadFromMemory(m_Bytes);
                    m_Bundle.name = Path.GetFileNameWithoutExtension(m_Url);
                }
                return m_Bundle;
            }
        }

        public AudioClip audioClip { get { return m_IsDone && m_Bytes != null ? AudioClip.FromFile(m_Bytes, Path.GetExtension(m_Url).ToLowerInvariant()) : null; } }
        public AudioClip GetAudioClip(bool threeD) { return audioClip; }
        public AudioClip GetAudioClip(bool threeD, bool stream) { return audioClip; }

        /// <summary>
        /// Only sets a flag: the HTTP task is not cancelled and the loaded data stay readable,
        /// whereas Unity's Dispose aborts the request and frees its data.
        /// </summary>
        public void Dispose() { m_Disposed = true; }

        /// <summary>
        /// Ignores version (and crc in the overload below): every call downloads anew with no cache
        /// or CRC check. Unity instead serves a cached bundle of the same version and checks the
        /// CRC.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }

        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(((int)b).ToString("x2"));
            }
            return sb.ToString();
        }

        public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
        /// <summary>
        /// The Encoding argument is ignored because Uri.UnescapeDataString always decodes %-escapes
        /// as UTF-8, while Unity decodes them with the given encoding.
        /// </summary>
        public static string UnEscapeURL(string s, Encoding e) { return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' ')); }
    }

    public partial class WWWForm
    {
        readonly List<string> m_Names = new List<string>();
        readonly List<byte[]> m_Values = new List<byte[]>();
        readonly List<string> m_FileNames = new List<string>();
        readonly List<string> m_Types = new List<string>();
        readonly string m_Boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);
        bool m_Multipart;

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }

        public void AddField(string fieldName, string value, Encoding e)
        {
            m_Names.Add(fieldName);
            m_Values.Add(e.GetBytes(value ?? ""));
            m_FileNames.Add(null);
            m_Types.Add("text/plain; charset=\"" + e.WebName + "\"");
        }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            m_Multipart = true;
            m_Names.Add(fieldName);
            m_Values.Add(contents ?? new byte[0]);
            m_FileNames.Add(fileName ?? fieldName + ".dat");
            m_Types.Add(mimeType ?? "application/octet-stream");
        }

        public Dictionary<string, string> headers
        {
            get
            {
                var h = new Dictionary<string, string>();
                h["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                if (!m_Multipart)
                {
                    for (int i = 0; i < m_Names.Count; i++)
                    {
                        // Each stored value is decoded as UTF-8 and then escaped again, so bytes
                        // added with another Encoding are not carried through as they are; Unity
                        // escapes a field's stored bytes directly.
                        string part = (i > 0 ? "&" : "") + WWW.EscapeURL(m_Names[i]) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(m_Values[i]));
                        byte[] b = Encoding.UTF8.GetBytes(part);
                        ms.Write(b, 0, b.Length);
                    }
                    return ms.ToArray();
                }
                for (int i = 0; i < m_Names.Count; i++)
                {
                    var sb = new StringBuilder();
                    sb.Append("--").Append(m_Boundary).Append("\r\n");
                    sb.Append("Content-Type: ").Append(m_Types[i]).Append("\r\n");
                    sb.Append("Content-disposition: form-data; name=\"").Append(m_Names[i]).Append('"');
                    if (m_FileNames[i] != null) sb.Append("; filename=\"").Append(m_FileNames[i]).Append('"');
                    sb.Append("\r\n\r\n");
                    byte[] head = Encoding.UTF8.GetBytes(sb.ToString());
                    ms.Write(head, 0, head.Length);
                    ms.Write(m_Values[i], 0, m_Values[i].Length);
                    ms.Write(new byte[] { 13, 10 }, 0, 2);
                }
                byte[] end = Encoding.UTF8.GetBytes("--" + m_Boundary + "--\r\n");
                ms.Write(end, 0, end.Length);
                return ms.ToArray();
            }
        }
    }
}
