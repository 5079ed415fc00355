using System;
using System.Linq;
using System.Text;

using Heijden.DNS;
using System.Diagnostics;
using System.Xml;
using System.Security;

namespace CoreWlcClient
{
    public class DNSTest:WFSMTest
    {
        private String hostToDig;
        private Resolver resolver;


        /// <summary>
        /// Resolves the host as an A record of class IN. A parse failure, a missing host or a
        /// thrown query all fall back to one generic failed result.
        /// </summary>
        public override string startExecution()
        {
            bool proceedFurther = true;
            String exepResultStr;

            try
            {
                // A parse error is logged, not rethrown. hostToDig is never reset, so it keeps any
                // value from an earlier call.
                parseXml(helper.TestXMLData);
            }
            catch (Exception e)
            {
                proceedFurther = false;
                Logger.Log("DNSTest: input xml is " + helper.TestXMLData);
                Logger.Log("DNSTest: cannot parse input xml..." + e.Message);
                Logger.Log(e.ToString());
            }

            Logger.Log("DNSTest: Starting digging for host :" + hostToDig);
            StringBuilder sb = new StringBuilder();
            // The non-short-circuit & evaluates both operands. Both are plain checks, so the
            // result is the same as with &&.
            if (hostToDig != null & proceedFurther)
            {
                
                resolver = new Heijden.DNS.Resolver();
                
                try
                {
              exepResultStr= DigIt(hostToDig, Heijden.DNS.QType.A, Heijden.DNS.QClass.IN);
                }
                catch (Exception e)
                {
                    exepResultStr = null;
                    Logger.Log("DNSTest: query failed..." + e.Message);
                }

                // DigIt returns non-empty XML even for a DNS error response, so only an exception
                // reaches this branch.
                if (String.IsNullOrEmpty(exepResultStr))
                {
                    Logger.Log("DNSTest: invalid dig outuput (null) is received...");
                    proceedFurther = false;
                }
                else
                {
                    proceedFurther = true;
                    sb.Append(exepResultStr);
                    Logger.Log("DNSTest: Finished....");
                }
            }

            // The buffer is still empty here, so this failed result is the only output. The
            // message talks about the host name even when the query itself threw.
            if (!proceedFurther || hostToDig == null)
            {
                Logger.Log("DNSTest: DNS Host name is invalid  :" + hostToDig);
                sb.Append("<Result type=\"" + WFSConstants.DNS_TEST_TYPE + "\">");
                sb.Append("<TestID>" + helper.TestID + "</TestID>");
                sb.AppendLine("<CompletedTime>" +
                                (string.Format("{0:MM'/'dd'/'yyyy hh:mm:ss tt}", DateTime.UtcNow)) +
                                "</CompletedTime>");
                sb.Append("<Status>failed</Status>");
                sb.Append("<Message>DNS host name is not available...</Message>");
                sb.Append("</Result>");
            }

            ExeuctionStatus = "finished";
            return sb.ToString();
        }

        /// <summary>
        /// Each param's first child is its name and the second is its value, and the last "host"
        /// param wins. A "host" param with only one child makes children[1] null and throws.
        /// </summary>
        public override void parseXml(String xmlToParse)
        {
            //simulate parent xml as Test because parameters sent are inside a param tag
            xmlToParse = "<Test>" + xmlToParse + "</Test>";

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlToParse);
            foreach (XmlNode node in doc.SelectNodes("Test/params/param"))
            {
                if (node.HasChildNodes)
                {
                    XmlNodeList children = node.ChildNodes;
                    if (children[0].InnerText.Equals("host"))
                    {
                        hostToDig = children[1].InnerText;

                    }
                }
            }
        }

        

        public override string toXml(object result)
        {
            return base.toXml(result);
        }

        
 
 
       
        public override void cancelExecution()
        {
            base.cancelExecution();
        }

        /// <summary>
        /// Exceptions from the resolver propagate to startExecution.
        /// </summary>
        public string DigIt(string name, QType qtype, QClass qclass)
        {

            StringBuilder sb = new StringBuilder();
            sb.Append("<Result type=\"" + WFSConstants.DNS_TEST_TYPE + "\">");
            sb.Append("<TestID>" + helper.TestID + "</TestID>");

            // Switches the calling thread's culture to en-US and leaves it set after returning.
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US", false);
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US", false); 
            // Only the query is timed, so QueryTime excludes building the XML and reading Wi-Fi
            // info.
            Stopwatch sw = new Stopwatch();
            sw.Start();
            Response response = resolver.Query(name, qtype, qclass);
            sw.Stop();
            sb.AppendLine("<CompletedTime>" +
                                (string.Format("{0:MM'/'dd'/'yyyy hh:mm:ss tt}", DateTime.UtcNow)) +
                                "</CompletedTime>");

            // The RCODE is compared by its enum name. Any name other than NoError, or a non-empty
            // Error, gives a failed result.
            String res = String.Format("{0}", response.header.RCODE);
            
            if (!String.IsNullOrEmpty(response.Error) || !res.Equals("NoError"))
            {

                Logger.Log(";; and response code is {0}" + response.Error, response.header.RCODE);
                sb.Append("<Status>failed</Status>");
                sb.Append("<Message>" + response.Error + " Error code is -" + response.header.RCODE.ToString() + "</Message>");
                sb.Append("</Result>");
                return sb.ToString();
                
            }

            //get net info
            NetworkInfoUtil wiFiInfo = Utils.getConnectedNetworkInfo();
            
            sb.Append("<Status>success</Status>");
            sb.Append("<Message>executed successfully</Message>");
            sb.Append("<DNS>");
            sb.Append("<Host>" + name + "</Host>");
            sb.Append("<QuestionsCount>" + response.header.QDCOUNT.ToString() + "</QuestionsCount>");
            sb.Append("<AnswerServersCount>" + response.header.ANCOUNT.ToString() + "</AnswerServersCount>");
            sb.Append("<QueryTime>"+ sw.ElapsedMilliseconds.ToString()+"</QueryTime>");
            sb.Append("<AuthoritativeServersCount>" + response.header.NSCOUNT.ToString() + "</AuthoritativeServersCount>");
            sb.Append("<AdditionalRecordsCount>" + response.header.ARCOUNT.ToString() + "</AdditionalRecordsCount>");
            // ?. leaves the element empty when the server has no address.
            sb.Append("<UsedNameServerIP>" + response.Server.Address?.ToString() + "</UsedNameServerIP>");

            // Wi-Fi fields appear only when a BSSID is known.
            if (wiFiInfo!=null && !String.IsNullOrEmpty(wiFiInfo.Bssid))
            {
                sb.Append("<SSID>" + SecurityElement.Escape(wiFiInfo.Ssid) + "</SSID>");
                sb.Append("<BSSID>" + wiFiInfo.Bssid + "</BSSID>");
                sb.Append("<Channel>" + wiFiInfo.Channel + "</Channel>");
                sb.Append("<ChannelWidth>" + wiFiInfo.ChannelWidth + "</ChannelWidth>");
                sb.Append("<ChannelBand>" + wiFiInfo.chnnelBand + "</ChannelBand>");
                sb.Append("<RSSI>" + wiFiInfo.Rssi + "</RSSI>");
            }

            sb.Append("</DNS>");

            sb.Append("</Result>");
            return sb.ToString();


        }
    }
}
