// Stand-in for a speed-test server, because the agent's speed test must not reach real ones from here.
// Speaks the TCP protocol of SpeedTestSocket and CalculateLatency on 127.0.0.1:<tcpPort> (HI -> HELLO,
// DOWNLOAD n -> n bytes, UPLOAD n + data -> OK, PING t -> PONG t, QUIT), one thread per connection,
// and serves the servers list (listing itself) at http://127.0.0.1:<httpPort>/ for NSpeedTest.
// Usage: SpeedTestServer <tcpPort> <httpPort> <name> <sponsor> <lat> <lon>
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace SpeedTestServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            string host = "127.0.0.1:" + args[0];
            byte[] list = Encoding.UTF8.GetBytes(new XElement("settings", new XElement("servers", new XElement("server",
                new XAttribute("url", "http://" + host + "/speedtest/upload.php"), new XAttribute("lat", args[4]), new XAttribute("lon", args[5]),
                new XAttribute("name", args[2]), new XAttribute("country", "Local"), new XAttribute("sponsor", args[3]),
                new XAttribute("id", "1"), new XAttribute("host", host)))).ToString());

            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start(64);
            HttpListener http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + args[1] + "/");
            http.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();

            Console.WriteLine("speed-test server on " + host + ", servers list on http://127.0.0.1:" + args[1] + "/");
            while (true)
            {
                HttpListenerContext context = http.GetContext();
                context.Response.ContentType = "text/xml";
                context.Response.OutputStream.Write(list, 0, list.Length);
                context.Response.Close();
            }
        }

        static void Serve(TcpClient client)
        {
            byte[] data = new byte[65536];
            try
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    string line;
                    while ((line = ReadLine(stream)) != null)
                    {
                        string[] words = line.Split(' ');
                        switch (words[0])
                        {
                            case "HI":
                                Write(stream, "HELLO\n");
                                break;
                            case "PING":
                                Write(stream, "PONG " + words[1] + "\n");
                                break;
                            case "DOWNLOAD":
                                for (long left = long.Parse(words[1]); left > 0; left -= data.Length)
                                {
                                    stream.Write(data, 0, (int)Math.Min(left, data.Length));
                                }
                                break;
                            case "UPLOAD":
                                // n counts the command line too
                                for (long left = long.Parse(words[1]) - line.Length - 1; left > 0; )
                                {
                                    int read = stream.Read(data, 0, (int)Math.Min(left, data.Length));
                                    if (read == 0)
                                    {
                                        return;
                                    }
                                    left -= read;
                                }
                                Write(stream, "OK " + words[1] + " 0\n");
                                break;
                            case "QUIT":
                                return;
                        }
                    }
                }
            }
            catch (IOException)
            {
                // the client closed the connection in the middle of a transfer
            }
        }

        static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != '\n')
            {
                if (b < 0)
                {
                    return null;
                }
                line.Append((char)b);
            }
            return line.ToString();
        }

        static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }
}
