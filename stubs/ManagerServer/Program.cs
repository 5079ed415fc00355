// A stand-in for the agent's manager server (and for CloudShark's upload API), because the real servers can't
// be had here. It speaks the XML protocol the agent builds and parses (shared/GAPS.md) over HTTPS on
// 127.0.0.1:<port> with a self-signed certificate for localhost, made with openssl on its first start.
// Usage: mono ManagerServer.exe <port> [folder]; the folder (default: the current one) holds
//   profiles/*.xml  one <TestProfile> per file, the profiles it hands out
//   state.txt       the agent's state that the user edits and heartbeats are answered from
//   output/         each result, e-mail, sign-out and capture it receives (also printed)
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;

namespace ManagerServer
{
    public static class Program
    {
        static string folder;
        static string StatePath => Path.Combine(folder, "state.txt");
        static readonly Encoding latin1 = Encoding.GetEncoding(28591);

        public static void Main(string[] args)
        {
            folder = Path.GetFullPath(args.Length > 1 ? args[1] : ".");
            if (!File.Exists(Path.Combine(folder, "localhost.pfx")))
            {
                // a subject of its own: Mono's cert-sync --user drops an older certificate of the same subject along with the new one
                Openssl("req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost/OU=stand-in-" + DateTime.Now.Ticks + " -addext subjectAltName=DNS:localhost,IP:127.0.0.1 -keyout localhost.key -out localhost.pem");
                Openssl("pkcs12 -export -in localhost.pem -inkey localhost.key -out localhost.pfx -passout pass: -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
            }
            var cert = new X509Certificate2(Path.Combine(folder, "localhost.pfx"), "");
            Directory.CreateDirectory(Path.Combine(folder, "output"));
            var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("Listening on https://localhost:" + args[0] + "/ with certificate " + Path.Combine(folder, "localhost.pem"));
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try { Serve(client, cert); }
                    catch (Exception e) { Console.WriteLine("connection failed: " + e.Message); }
                }
            }
        }

        static void Openssl(string arguments)
        {
            Process.Start(new ProcessStartInfo("openssl", arguments) { WorkingDirectory = folder, UseShellExecute = false }).WaitForExit();
        }

        // One HTTP/1.1 request per connection: headers, Content-Length body, reply, close
        static void Serve(TcpClient client, X509Certificate2 cert)
        {
            client.ReceiveTimeout = 10000;
            var ssl = new SslStream(client.GetStream());
            ssl.AuthenticateAsServer(cert, false, SslProtocols.Tls12, false);
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = ssl.ReadByte();
                if (b < 0) return;
                head.Append((char)b);
            }
            string[] lines = head.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            var headers = new Dictionary<string, string>();
            foreach (string line in lines.Skip(1))
                headers[line.Substring(0, line.IndexOf(':')).Trim().ToLower()] = line.Substring(line.IndexOf(':') + 1).Trim();
            if (headers.ContainsKey("expect")) Send(ssl, "HTTP/1.1 100 Continue\r\n\r\n");
            byte[] body = new byte[headers.ContainsKey("content-length") ? int.Parse(headers["content-length"]) : 0];
            for (int n = 0, r = 1; n < body.Length && r > 0; n += r) r = ssl.Read(body, n, body.Length - n);

            string path = lines[0].Split(' ')[1];
            int status = 200;
            string reply;
            try { reply = Answer(path, headers.ContainsKey("content-type") ? headers["content-type"] : "", body, ref status); }
            catch (Exception e) { status = 500; reply = e.Message; }
            Console.WriteLine("-> " + status + " " + reply);
            byte[] data = Encoding.UTF8.GetBytes(reply);
            Send(ssl, "HTTP/1.1 " + status + (status == 200 ? " OK" : " Error") + "\r\nContent-Type: " + (path.StartsWith("/api/") ? "application/json" : "application/xml")
                + "\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n");
            ssl.Write(data);
            ssl.Flush();
        }

        static void Send(SslStream ssl, string text)
        {
            ssl.Write(Encoding.ASCII.GetBytes(text));
        }

        static string Answer(string path, string contentType, byte[] body, ref int status)
        {
            if (path.StartsWith("/api/v1/") && path.EndsWith("/upload"))
            {
                Console.WriteLine("POST " + path + " (" + body.Length + " bytes, " + contentType + ")");
                return Upload(contentType, body);
            }
            string text = Encoding.UTF8.GetString(body);
            Console.WriteLine("POST " + path + " " + text);
            var request = new XmlDocument();
            if (text.Trim().Length > 0) request.LoadXml(text);
            string uid = Field(request, "UniqueID");
            var state = ReadState();

            // The first agent that calls is the one the state file describes; it gets an id if it has none
            if (state["uniqueid"] == "")
            {
                state["uniqueid"] = uid != "" ? uid : Guid.NewGuid().ToString("N");
                WriteState(state);
            }
            if (path == "/rest/agent/ping")
            {
                if (uid != "" && uid != state["uniqueid"]) { status = 403; return "unknown agent " + uid; }
                string ping = "<PingResponse><responseStatus>success</responseStatus><UniqueID>" + state["uniqueid"] + "</UniqueID>"
                    + "<IsRegistered>" + state["registered"] + "</IsRegistered><IsActive>" + state["active"] + "</IsActive>"
                    + "<AgentName>" + SecurityElement.Escape(state["name"]) + "</AgentName>"
                    + "<OnDemand>" + (state["ondemand"] != "" ? "true" : "false") + "</OnDemand>"
                    + "<ProfileRefresh>" + state["refresh"] + "</ProfileRefresh><DeleteAgent>" + state["delete"] + "</DeleteAgent></PingResponse>";
                if (bool.Parse(state["delete"])) state["registered"] = state["active"] = "false";
                state["refresh"] = state["delete"] = "false";
                WriteState(state);
                return ping;
            }
            if (uid == "" || uid != state["uniqueid"] || !bool.Parse(state["registered"])) { status = 403; return "unknown or unregistered agent " + uid; }

            List<XmlElement> profiles = Directory.GetFiles(Path.Combine(folder, "profiles"), "*.xml").OrderBy(f => f)
                .Select(f => { var doc = new XmlDocument(); doc.Load(f); return doc.DocumentElement; }).ToList();
            List<string> ids = profiles.Select(p => Field(p, "ProfileId")).ToList();
            switch (path)
            {
                case "/rest/agent/testprofiles":
                    state["delivered"] = string.Join(",", ids);
                    WriteState(state);
                    return "<TestProfiles>" + string.Concat(profiles.Select(p => p.OuterXml)) + "</TestProfiles>";
                case "/rest/agent/testprofilesondemand":
                    string[] wanted = state["ondemand"].Split(',');
                    state["ondemand"] = "";
                    WriteState(state);
                    return "<TestProfiles>" + string.Concat(profiles.Where(p => wanted.Contains(Field(p, "ProfileId"))).Select(p => p.OuterXml)) + "</TestProfiles>";
                case "/rest/agent/profileRefresh":
                    IEnumerable<string> removed = state["delivered"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Except(ids).ToList();
                    state["delivered"] = string.Join(",", ids);
                    WriteState(state);
                    return "<TestProfiles>" + string.Concat(profiles.Select(p => p.OuterXml))
                        + "<RemovedTPs>" + string.Concat(removed.Select(id => "<ProfileId>" + id + "</ProfileId>")) + "</RemovedTPs></TestProfiles>";
                case "/rest/agent/result":
                    if (request.SelectSingleNode("//Results/Result") == null)
                        return "<ResultResponse><responseStatus>failure</responseStatus><message>no test results in the request</message></ResultResponse>";
                    return "<ResultResponse><responseStatus>success</responseStatus><message>saved as " + Save("result", text) + "</message></ResultResponse>";
                case "/rest/agent/signout":
                    return "<SignoutResponse><responseStatus>success</responseStatus><message>saved as " + Save("signout", text) + "</message></SignoutResponse>";
                case "/rest/agent/email":
                    string email = Field(request, "EmailID");
                    if (email == "" || Field(request, "Message") == "")
                        return "<EmailResponse><responseStatus>failure</responseStatus><message>an e-mail address and a message are needed</message></EmailResponse>";
                    Save("email", text);
                    return "<EmailResponse><responseStatus>success</responseStatus><message>Message from " + SecurityElement.Escape(email) + " received</message></EmailResponse>";
            }
            status = 404;
            return "no endpoint " + path;
        }

        // CloudShark upload: a multipart file, a form with the url of a file on this machine, or the raw file
        static string Upload(string contentType, byte[] body)
        {
            string id = Guid.NewGuid().ToString("N"), name = "capture";
            string raw = latin1.GetString(body);
            if (contentType.StartsWith("multipart/form-data"))
            {
                string boundary = "\r\n--" + contentType.Substring(contentType.IndexOf("boundary=") + 9).Trim('"');
                int start = raw.IndexOf("filename=\"") + 10;
                name = raw.Substring(start, raw.IndexOf('"', start) - start);
                start = raw.IndexOf("\r\n\r\n", start) + 4;
                body = latin1.GetBytes(raw.Substring(start, raw.IndexOf(boundary, start) - start));
            }
            else if (contentType.StartsWith("application/x-www-form-urlencoded"))
            {
                var url = new Uri(WebUtility.UrlDecode(raw.Split('&').First(p => p.StartsWith("url=")).Substring(4)));
                if (!url.IsLoopback) throw new Exception("only files on this machine are fetched, not " + url);
                name = Path.GetFileName(url.LocalPath);
                body = new WebClient().DownloadData(url);
            }
            string file = Path.Combine(folder, "output", "capture-" + id + "-" + name);
            File.WriteAllBytes(file, body);
            Console.WriteLine("capture saved to " + file);
            return "{\"id\": \"" + id + "\"}";
        }

        static string Save(string kind, string text)
        {
            string file = Path.Combine(folder, "output", kind + "-" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".xml");
            File.WriteAllText(file, text);
            Console.WriteLine(kind + " saved to " + file);
            return file;
        }

        static string Field(XmlNode node, string name)
        {
            return node.SelectSingleNode(".//" + name)?.InnerText ?? "";
        }

        static Dictionary<string, string> ReadState()
        {
            var state = new Dictionary<string, string> { ["registered"] = "false", ["active"] = "false", ["name"] = "", ["uniqueid"] = "",
                ["ondemand"] = "", ["refresh"] = "false", ["delete"] = "false", ["delivered"] = "" };
            foreach (string line in File.Exists(StatePath) ? File.ReadAllLines(StatePath) : new string[0])
                if (line.Contains("=") && !line.StartsWith("#"))
                    state[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
            return state;
        }

        // Keeps the user's comment lines, then one key=value line per entry
        static void WriteState(Dictionary<string, string> state)
        {
            string[] comments = File.Exists(StatePath) ? File.ReadAllLines(StatePath).Where(l => l.StartsWith("#")).ToArray() : new string[0];
            File.WriteAllLines(StatePath, comments.Concat(state.Select(kv => kv.Key + "=" + kv.Value)));
        }
    }
}
