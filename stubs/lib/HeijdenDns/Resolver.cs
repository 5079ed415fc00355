// Stand-in for Heijden.DNS (a DNS client library that no registry serves): only the members DNSTest calls,
// handing the query on to the DnsClient package. The server is appSettings "DnsServer" ("ip" or "ip:port");
// without it, the system's resolvers. One second for each of its tries.
using System;
using System.Configuration;
using System.Net;
using DnsClient;

namespace Heijden.DNS
{
    public enum QType { A = 1 }

    public enum QClass { IN = 1 }

    public class Header
    {
        public DnsHeaderResponseCode RCODE;
        public int QDCOUNT, ANCOUNT, NSCOUNT, ARCOUNT;
    }

    public class Response
    {
        public Header header = new Header();
        public string Error = "";
        public IPEndPoint Server;
    }

    public class Resolver
    {
        private readonly LookupClient client;

        public Resolver()
        {
            string server = ConfigurationManager.AppSettings["DnsServer"];
            string[] hostPort = (server ?? "").Split(':');
            LookupClientOptions options = String.IsNullOrEmpty(server) ? new LookupClientOptions()
                : new LookupClientOptions(new IPEndPoint(IPAddress.Parse(hostPort[0]), hostPort.Length > 1 ? int.Parse(hostPort[1]) : 53));
            options.Timeout = TimeSpan.FromSeconds(1);
            client = new LookupClient(options);
        }

        public Response Query(string name, QType qtype, QClass qclass)
        {
            IDnsQueryResponse reply = client.Query(name, (QueryType)qtype, (QueryClass)qclass);
            Response response = new Response();
            response.header.RCODE = reply.Header.ResponseCode;
            response.header.QDCOUNT = reply.Header.QuestionCount;
            response.header.ANCOUNT = reply.Header.AnswerCount;
            response.header.NSCOUNT = reply.Header.NameServerCount;
            response.header.ARCOUNT = reply.Header.AdditionalCount;
            response.Error = reply.HasError ? reply.ErrorMessage : "";
            response.Server = new IPEndPoint(IPAddress.Parse(reply.NameServer.Address), reply.NameServer.Port);
            return response;
        }
    }
}
