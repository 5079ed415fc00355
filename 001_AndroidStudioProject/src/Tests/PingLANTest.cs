using System;

using System.Text;
using System.Net.NetworkInformation;
using System.Security;

namespace CoreWlcClient
{
    /// <summary>
    /// Runs an ICMP ping to this machine's default gateway and returns the outcome as a Result XML
    /// fragment. It takes no input parameters.
    /// </summary>
    public class PingLANTest:WFSMTest
    {
        private int numPacketsToSend = 10;
        private string hostToPing = null;
        ICMPPingHelper icmp = null;
        public override string startExecution()
        {
            StringBuilder results = new StringBuilder();
            results.Append("<Result type=\"" + WFSConstants.PING_LAN_TEST_TYPE + "\">");
            results.Append("<TestID>" + helper.TestID + "</TestID>");
            String status = "success";
            String msg = "";
            String resultXml = "";

            // Null here means no up interface has an IPv4 gateway. The test then reports failed
            // without pinging.
            hostToPing = GetGatewayAddress();
            Logger.Log("PingLANTest: starting to ping " + hostToPing +" ....");

            
            
            if (numPacketsToSend == 0)
                numPacketsToSend = 6;
            if (String.IsNullOrEmpty(hostToPing))
            {
                status = "failed";
                msg = "Can't determine LAN Host, may be Internet is not reachable...";
            }
            else
            {
                try { 
                    // Kept in a field so cancelExecution can stop the ping while it runs.
                    icmp = new ICMPPingHelper(hostToPing, numPacketsToSend);
                    PingResult res=icmp.startPingingToHost();
                    //get WiFi net info
                    NetworkInfoUtil wiFiInfo = Utils.getConnectedNetworkInfo();
                    // Only total loss counts as failure. Any lower loss, even 90%, reports success
                    // with the full PingLAN block.
                    if (res.percentagePacketLoss == 100)
                    {
                        msg = "Pinging to LAN host failed .." + hostToPing;
                        Logger.Log(msg);
                        status = "failed";
                    }
                    else
                   {
                        status="success";
                        msg="LAN Ping executed successfully..";
                        resultXml += "<PingLAN>";
                        resultXml += "<Host>" + hostToPing + "</Host>";
                        resultXml += "<AvgLatency>" + res.avgRTT.ToString() + "</AvgLatency>";
                        resultXml += "<MaxLatency>" + res.maxRTT.ToString() + "</MaxLatency>";
                        resultXml += "<MinLatency>" + res.minRTT.ToString() + "</MinLatency>";
                        resultXml += "<Jitter>" + res.jitter.ToString() + "</Jitter>";
                        resultXml += "<PercentagePacketLoss>" + res.percentagePacketLoss.ToString() + "</PercentagePacketLoss>";
                        resultXml += "<MOS>" + res.mos.ToString() + "</MOS>";
                        resultXml += "<TotalNumberOfSentPackets>" + res.totalNumberOfSentPackets.ToString() + "</TotalNumberOfSentPackets>";
                        // Wi-Fi details are added only when a BSSID is known, so connections
                        // without one leave them out. Only the SSID is escaped, because it is
                        // user-chosen text that may hold XML markup characters.
                        if (wiFiInfo != null && !String.IsNullOrEmpty(wiFiInfo.Bssid))
                        {
                            resultXml += "<SSID>" + SecurityElement.Escape(wiFiInfo.Ssid) + "</SSID>";
                            resultXml += "<BSSID>" + wiFiInfo.Bssid + "</BSSID>";
                            resultXml += "<Channel>" + wiFiInfo.Channel + "</Channel>";
                            resultXml += "<ChannelWidth>" + wiFiInfo.ChannelWidth + "</ChannelWidth>";
                            resultXml += "<ChannelBand>" + wiFiInfo.chnnelBand + "</ChannelBand>";
                            resultXml += "<RSSI>" + wiFiInfo.Rssi + "</RSSI>";
                        }
                        resultXml += "</PingLAN>";
                    }
                }catch(Exception e)
                {
                    msg = "Pinging to LAN host failed .." + e.Message; ;
                    Logger.Log(msg);
                    status = "failed";
                }
            }

            results.Append("<Status>" + status + "</Status>");
            // The time is UTC on a 12-hour clock, so the AM/PM marker is what tells morning from
            // evening.
            results.AppendLine("<CompletedTime>" +
                                (string.Format("{0:MM/dd/yyyy hh:mm:ss tt}",DateTime.UtcNow)) +
                                "</CompletedTime>");
            results.Append("<Message>" + msg + "</Message>");
            results.Append(resultXml);
            results.Append("</Result>");
            Logger.Log("PingLANTest: Finished....");
            ExeuctionStatus = "finished";
            return results.ToString();
        }

        /// <summary>
        /// Returns the first IPv4 gateway of the first up adapter, in the order the system lists
        /// them. IPv6 gateways are skipped.
        /// </summary>
        private String GetGatewayAddress()
        {
            NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();//Retrieves all network adapters
            foreach (NetworkInterface n in networkInterfaces)
            {
                if (n.OperationalStatus == OperationalStatus.Up)
                {
                    IPInterfaceProperties properties = n.GetIPProperties();

                    foreach (GatewayIPAddressInformation addressInformation in properties.GatewayAddresses)
                    {
                        string gateaway= addressInformation.Address.ToString();
                        if (Utils.ValidateIPv4(gateaway))
                            return gateaway;
                    }
                                              
                }
            }
            return null;
        }

        public override void cancelExecution()
        {
            // This is null until startExecution reaches the ping, so an early cancel does nothing.
            if (icmp != null)
            {
                icmp.cancelPing();
            }
        }

        public override void parseXml(string xmlToParse)
        {
            //nothing to parse
        }
        public override string toXml(object result)
        {
            
            return "";
        }
    }
}
