using System;
using System.Net;

namespace CoreWlcClient
{
    // WebClient whose requests time out after 10 seconds, like SpeedTest's download request and upload loop
    public class CustomWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            // Both limits are 10 s. The cast throws InvalidCastException for a non-HTTP address.
            request.Timeout = 10000;
            ((HttpWebRequest)request).ReadWriteTimeout = 10000;
            return request;
        }
    }
}
