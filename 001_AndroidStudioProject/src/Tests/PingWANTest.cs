using System;

using System.Text;
using System.Xml;
using System.Security;

namespace CoreWlcClient
{
    /// <summary>
    /// Pings the host named in the test's param XML and reports the same fields as the LAN test,
    /// under a PingWAN element.
    /// </summary>
    public class PingWANTest:WFSMTest
    {
        private int numPacketsToSend = 10;
        private string hostToPing = null;
        ICMPPingHelper icmp = null;
        public override string startExecution()
        {
            Logger.Log("PingWANTest: started...");
            try
            {
                // This must run before the checks below, since parsing sets hostToPing and
                // numPacketsToSend.
                parseXml(helper.TestXMLData);
            }
            catch (Exception e)
            {
                Logger.Log("PingWAN: input xml is " + helper.TestXMLData);
                Logger.Log("PingWAN: cannot parse input xml..." + e.Message);
                Logger.Log(e.ToString());
                // Marked finished before rethrowing, so a bad input does not leave the test
                // looking as if it is still running.
                ExeuctionStatus = "finished";
                throw e;
            }

            // A packet-count param of 0 would otherwise send nothing, so 6 is used instead.
            if (numPacketsToSend == 0)
                numPacketsToSend = 6;

            StringBuilder results = new StringBuilder();
            results.Append("<Result type=\"" + WFSConstants.PING_WAN_TEST_TYPE + "\">");
            results.Append("<TestID>" + helper.TestID + "</TestID>");
            String status = "success";
            String msg = "";
            String resultXml = "";

            

            // This stays null when no param named "host" was in the input.
            if (String.IsNullOrEmpty(hostToPing))
            {
                status = "failed";
                msg = "Ping WAN host is either empty or null...";
            }
            else
            {
                try
                {
                    icmp = new ICMPPingHelper(hostToPing, numPacketsToSend);
                    PingResult res = icmp.startPingingToHost();
                    //get net info
                    NetworkInfoUtil wiFiInfo = Utils.getConnectedNetworkInfo();
                    // Same rule as the LAN test: only 100% loss fails.
                    if (res.percentagePacketLoss == 100)
                    {
                        msg = "Pinging to WAN host failed .." + hostToPing;
                        Logger.Log(msg);
                        status = "failed";
                    }
                    else
                    {
                        status = "success";
                        msg = "WAN Ping executed successsfully..";
                        resultXml += "<PingWAN>";
                        resultXml += "<Host>" + hostToPing + "</Host>";
                        resultXml += "<AvgLatency>" + res.avgRTT.ToString() + "</AvgLatency>";
                        resultXml += "<MaxLatency>" + res.maxRTT.ToString() + "</MaxLatency>";
                        resultXml += "<MinLatency>" + res.minRTT.ToString() + "</MinLatency>";
                        resultXml += "<Jitter>" + res.jitter.ToString() + "</Jitter>";
                        resultXml += "<PercentagePacketLoss>" + res.percentagePacketLoss.ToString() + "</PercentagePacketLoss>";
                        resultXml += "<MOS>" + res.mos.ToString() + "</MOS>";
                        resultXml += "<TotalNumberOfSentPackets>" + res.totalNumberOfSentPackets.ToString() + "</TotalNumberOfSentPackets>";
                        if (wiFiInfo != null && !String.IsNullOrEmpty(wiFiInfo.Bssid))
                        {
                            resultXml += "<SSID>" + SecurityElement.Escape(wiFiInfo.Ssid) + "</SSID>";
                            resultXml += "<BSSID>" + wiFiInfo.Bssid + "</BSSID>";
                            resultXml += "<Channel>" + wiFiInfo.Channel + "</Channel>";
                            resultXml += "<ChannelWidth>" + wiFiInfo.ChannelWidth + "</ChannelWidth>";
                            resultXml += "<ChannelBand>" + wiFiInfo.chnnelBand + "</ChannelBand>";
                            resultXml += "<RSSI>" + wiFiInfo.Rssi + "</RSSI>";
                        }
                        resultXml += "</PingWAN>";
                    }
                }
                catch (Exception e)
                {
                    msg = "Pinging to WAN host failed .." + e.Message; ;
                    Logger.Log(msg);
                    status = "failed";
                }
            }

            results.Append("<Status>" + status + "</Status>");
            results.AppendLine("<CompletedTime>" +
                                (string.Format("{0:MM/dd/yyyy hh:mm:ss tt}", DateTime.UtcNow)) +
                                "</CompletedTime>");
            results.Append("<Message>" + msg + "</Message>");
            results.Append(resultXml);
            results.Append("</Result>");
            Logger.Log("PingWANTest: Finished....");
            ExeuctionStatus = "finished";
            return results.ToString();
        }

        public override void cancelExecution()
        {
            if (icmp != null)
            {
                icmp.cancelPing();
            }
        }

        public override string toXml(object result)
        {

            return "";
        }


        /// <summary>
        /// Parse the xml file and set the host to ping and the number of packets to send
        /// 
        /// </summary>
        /// <param name="xmlToParse">xml data that contains the HostToPing and NumPackets </param>
        public override void parseXml(String xmlToParse)
        {
            //simulate parent xml as Test because parameters sent are inside a param tag
            xmlToParse = "<Test>" + xmlToParse + "</Test>";
            

            // The input is a bare params element. It is wrapped in Test so the path
            // Test/params/param matches.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlToParse);
            foreach (XmlNode node in doc.SelectNodes("Test/params/param"))
            {
                if (node.HasChildNodes)
                {
                    XmlNodeList children = node.ChildNodes;
                    // Each param is read by position: the first child is the name and the second
                    // is the value. Only "host" is matched by name, and every other param is taken
                    // as the packet count. A non-numeric value, or a param with fewer than two
                    // children, throws here and fails startExecution.
                    if (children[0].InnerText.Equals("host"))
                    {
                        hostToPing = children[1].InnerText;

                    }
                    else
                    {
                        numPacketsToSend = Int32.Parse(children[1].InnerText);
                    }
                }
            }

        }

       
        
    }
}
