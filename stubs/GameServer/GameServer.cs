using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

// Stand-in for the game's server (the real server is not here): a listener on 127.0.0.1 only, for the tests and the start.
// Each request is answered by the reply registered for the longest path prefix that fits, or 404; the requests it saw are
// kept. A reply is text or bytes, encoded by whoever registers it: the stand-in knows nothing of the game's cipher.
// Asset bundles are served the same way, as the bytes of their file under their path. Point the game at it with
// CVal.URL = server.Url (and CVal.URL_RESOURCE for the bundles).
public sealed class GameServer : IDisposable
{
    public sealed class Request
    {
        public string Method;
        public string Path;
        public string Query;
        public string Body;
        public byte[] BodyBytes;
        public NameValueHeaders Headers;
    }

    public sealed class NameValueHeaders : Dictionary<string, string>
    {
        public NameValueHeaders() : base(StringComparer.OrdinalIgnoreCase) { }
    }

    sealed class Reply
    {
        public int Status;
        public Func<Request, byte[]> Body;
        public Dictionary<string, string> Headers;
    }

    readonly HttpListener m_Listener = new HttpListener();
    readonly Dictionary<string, Reply> m_Replies = new Dictionary<string, Reply>();
    readonly List<Request> m_Requests = new List<Request>();

    public string Url { get; private set; }

    public GameServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = "http://127.0.0.1:" + port + "/";
        m_Listener.Prefixes.Add(Url);
        m_Listener.Start();
        m_Listener.BeginGetContext(OnContext, null);
    }

    /// <summary>Answers requests whose path starts with <paramref name="pathPrefix"/> (no leading slash) with this JSON.</summary>
    public void On(string pathPrefix, string json, int status = 200, Dictionary<string, string> headers = null)
    {
        On(pathPrefix, _ => json, status, headers);
    }

    public void On(string pathPrefix, Func<Request, string> reply, int status = 200, Dictionary<string, string> headers = null)
    {
        On(pathPrefix, r => Encoding.UTF8.GetBytes(reply(r) ?? ""), status, headers);
    }

    /// <summary>Answers with these bytes (a packed reply, a bundle file).</summary>
    public void On(string pathPrefix, byte[] body, int status = 200)
    {
        On(pathPrefix, _ => body, status, null);
    }

    public void On(string pathPrefix, Func<Request, byte[]> reply, int status = 200, Dictionary<string, string> headers = null)
    {
        lock (m_Replies) { m_Replies[pathPrefix.TrimStart('/')] = new Reply { Status = status, Body = reply, Headers = headers }; }
    }

    /// <summary>The requests seen so far, oldest first.</summary>
    public List<Request> Requests
    {
        get { lock (m_Requests) { return new List<Request>(m_Requests); } }
    }

    void OnContext(IAsyncResult ar)
    {
        HttpListenerContext context;
        try { context = m_Listener.EndGetContext(ar); }
        catch (Exception) { return; }
        try { m_Listener.BeginGetContext(OnContext, null); } catch (Exception) { }

        var request = new Request
        {
            Method = context.Request.HttpMethod,
            Path = context.Request.Url.AbsolutePath.TrimStart('/'),
            Query = context.Request.Url.Query,
            Headers = new NameValueHeaders(),
        };
        foreach (string key in context.Request.Headers.AllKeys) request.Headers[key] = context.Request.Headers[key];
        using (var body = new MemoryStream())
        {
            context.Request.InputStream.CopyTo(body);
            request.BodyBytes = body.ToArray();
            request.Body = Encoding.UTF8.GetString(request.BodyBytes);
        }
        lock (m_Requests) { m_Requests.Add(request); }

        Reply reply = null;
        lock (m_Replies)
        {
            string best = null;
            foreach (var pair in m_Replies)
                if (request.Path.StartsWith(pair.Key, StringComparison.Ordinal) && (best == null || pair.Key.Length > best.Length))
                    best = pair.Key;
            if (best != null) reply = m_Replies[best];
        }

        var response = context.Response;
        try
        {
            byte[] bytes = reply == null ? new byte[0] : reply.Body(request) ?? new byte[0];
            response.StatusCode = reply == null ? 404 : reply.Status;
            if (reply != null && reply.Headers != null)
                foreach (var h in reply.Headers) response.Headers[h.Key] = h.Value;
            response.ContentType = "application/octet-stream";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
        catch (Exception) { response.StatusCode = 500; }
        finally { response.Close(); }
    }

    public void Dispose()
    {
        try { m_Listener.Stop(); m_Listener.Close(); } catch (Exception) { }
    }
}
