using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;

namespace CoreWlcClient
{
    // Posts to the manager server (XML over HTTPS) and to CloudShark (form POST), returning the reply text
    public class PostSubmitter
    {
        public enum PostTypeEnum
        {
            Post
        }

        private string url;
        private NameValueCollection values;

        public PostTypeEnum Type { get; set; }

        public PostSubmitter(string url, NameValueCollection values)
        {
            this.url = url;
            this.values = values;
        }

        public string Post()
        {
            using (WebClient client = new WebClient())
            {
                return Encoding.UTF8.GetString(client.UploadValues(url, "POST", values));
            }
        }

        // An empty or "0" port (no serverport line in the config file) means the default HTTPS port
        public static string sendHttpSPostRequest(string host, string port, string body, string path)
        {
            string url = "https://" + host + (port == "" || port == "0" ? "" : ":" + port) + path;
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/xml; charset=utf-8";
                // UploadString throws on a failed connection or an error status, so callers get
                // either a reply body or an exception.
                return client.UploadString(url, body);
            }
        }
    }
}
