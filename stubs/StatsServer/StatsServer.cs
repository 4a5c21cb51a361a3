// Stands in for the stats server that StepLoggerManager posts install steps to: a small HTTP server on
// 127.0.0.1 that records each POST to /game/addInitLog (its form fields) and answers {"status":1}.
// Requests reach it as an HTTP proxy (absolute request URI), so the game's URL stays as written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class StatsServer : IDisposable
{
    readonly TcpListener listener;
    readonly List<Dictionary<string, string>> posts = new List<Dictionary<string, string>>();

    public StatsServer(int port = 0)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public int Port
    {
        get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
    }

    /// <summary>The proxy URL that points a host at this server.</summary>
    public string Url
    {
        get { return "http://127.0.0.1:" + Port; }
    }

    /// <summary>A copy of the form fields of each POST to /game/addInitLog so far, in order.</summary>
    public List<Dictionary<string, string>> Posts
    {
        get { lock (posts) return new List<Dictionary<string, string>>(posts); }
    }

    public void Dispose()
    {
        listener.Stop();
    }

    void Serve()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = listener.AcceptTcpClient();
            }
            catch (SocketException)
            {
                return;
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            using (client)
            {
                try
                {
                    Answer(client.GetStream());
                }
                catch (IOException)
                {
                }
            }
        }
    }

    void Answer(NetworkStream stream)
    {
        // Request line and headers up to the blank line, then Content-Length bytes of body.
        MemoryStream head = new MemoryStream();
        while (!EndsWithBlankLine(head))
        {
            int b = stream.ReadByte();
            if (b < 0)
            {
                return;
            }
            head.WriteByte((byte)b);
        }
        string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        string[] request = lines[0].Split(' ');
        int length = 0;
        foreach (string line in lines)
        {
            if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
            {
                length = int.Parse(line.Substring(15).Trim());
            }
        }
        byte[] body = new byte[length];
        for (int read = 0; read < length;)
        {
            int n = stream.Read(body, read, length - read);
            if (n <= 0)
            {
                return;
            }
            read += n;
        }

        string path = request[1].StartsWith("http") ? new Uri(request[1]).AbsolutePath : request[1];
        bool logged = request[0] == "POST" && path == "/game/addInitLog";
        if (logged)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string pair in Encoding.UTF8.GetString(body).Split('&'))
            {
                string[] kv = pair.Split('=');
                form[Unescape(kv[0])] = kv.Length > 1 ? Unescape(kv[1]) : "";
            }
            lock (posts)
            {
                posts.Add(form);
            }
        }
        byte[] reply = Encoding.UTF8.GetBytes(logged ? "{\"status\":1}" : "not found");
        string status = logged ? "200 OK" : "404 Not Found";
        byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/plain\r\nContent-Length: " + reply.Length + "\r\nConnection: close\r\n\r\n");
        stream.Write(header, 0, header.Length);
        stream.Write(reply, 0, reply.Length);
    }

    static bool EndsWithBlankLine(MemoryStream s)
    {
        byte[] b = s.GetBuffer();
        long n = s.Length;
        return n >= 4 && b[n - 4] == '\r' && b[n - 3] == '\n' && b[n - 2] == '\r' && b[n - 1] == '\n';
    }

    static string Unescape(string s)
    {
        return Uri.UnescapeDataString(s.Replace('+', ' '));
    }
}
