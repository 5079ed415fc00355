using System;
using System.Text;
using System.Net.NetworkInformation;
using System.Security;

namespace CoreWlcClient
{
    public class ConnectedWiFiInfoTest :WFSMTest
    {


        /// <summary>
        /// Status is always success. An unreachable ping or missing Wi-Fi info only changes the
        /// fields inside ConnectedWiFi.
        /// </summary>
        public override string startExecution()
        {
            Logger.Log("ConnectedWiFiInfoTest: started...");

            StringBuilder sb = new StringBuilder();
            sb.Append("<Result type=\"" + WFSConstants.CONNECTED_NETWORK_INFO_TEST_TYPE + "\">");
            sb.Append("<TestID>" + helper.TestID + "</TestID>");
            sb.Append("<Status>success</Status>");
            sb.Append("<Message>executed successfully</Message>");
            // Quoting the slashes keeps them literal in any culture. hh with tt gives a 12-hour
            // UTC time.
            sb.AppendLine("<CompletedTime>" +
                                (string.Format("{0:MM'/'dd'/'yyyy hh:mm:ss tt}", DateTime.UtcNow)) +
                                "</CompletedTime>");

            //get current connected net info 
            sb.Append("<ConnectedWiFi>");
            NetworkInfoUtil wiFiInfo = Utils.getConnectedNetworkInfo();

            // check for the internet connectivity
            PingReply pr = null;
            try
            {
                Ping MyPing = new Ping();
                // The InternetCheckHost app setting overrides the host. Without that setting,
                // google.com is pinged.
                String host = System.Configuration.ConfigurationManager.AppSettings["InternetCheckHost"] ?? "google.com";
                int timeout = 1000;
                // Blocks for up to 1000 ms. An exception, such as an unresolvable host, leaves pr
                // null, and the host is then reported as unreachable.
                pr = MyPing.Send(host, timeout);
            }
            catch (Exception e)
            {
                Logger.Log("ConnectedWiFiInfo: looks like internet is not reachable..."+e.ToString());
            }
            if (pr!=null && pr.Status == IPStatus.Success)
            {
                sb.Append("<isInternetReachable>true</isInternetReachable>");
            }
            else
            {
                sb.Append("<isInternetReachable>false</isInternetReachable>");
            }

            // Wi-Fi details are written only when a BSSID is known. Otherwise ConnectedWiFi holds
            // just isInternetReachable.
            if (wiFiInfo!=null && !String.IsNullOrEmpty(wiFiInfo.Bssid))
            {

                // SSID and interface name are escaped because they are free text. The other values
                // go in as they are.
                sb.Append("<SSID>" + SecurityElement.Escape(wiFiInfo.Ssid) + "</SSID>");
                sb.Append("<BSSID>" + wiFiInfo.Bssid + "</BSSID>");
                sb.Append("<InterfaceName>" + SecurityElement.Escape(wiFiInfo.interfaceName) + "</InterfaceName>");
                sb.Append("<Channel>" + wiFiInfo.Channel + "</Channel>");
                sb.Append("<ChannelWidth>" + wiFiInfo.ChannelWidth + "</ChannelWidth>");
                sb.Append("<ChannelBand>" + wiFiInfo.chnnelBand + "</ChannelBand>");
                sb.Append("<RSSI>" + wiFiInfo.Rssi + "</RSSI>");
                // Noise is always sent empty.
                sb.Append("<Noise></Noise>");
                sb.Append("<PHYMode>" + wiFiInfo.phyMode + "</PHYMode>");
                sb.Append("<Security>" + wiFiInfo.Security + "</Security>");
                sb.Append("<TransmitRate>" + wiFiInfo.txRate + "</TransmitRate>");
                sb.Append("<TransmitPower>" + wiFiInfo.txPower + "</TransmitPower>");
                sb.Append("<CountryCode>" + wiFiInfo.country  + "</CountryCode>");
            }

            sb.Append("</ConnectedWiFi>");

            sb.Append("</Result>");
            ExeuctionStatus = "finished";
            Logger.Log("ConnectedWiFiTest: Finished.... ");
            return sb.ToString();
        }

        public override void parseXml(string xmlToParse)
        {

            base.parseXml(xmlToParse);

        }

        

        public override string toXml(object result)
        {
            return base.toXml(result);
        }

        public override void cancelExecution()
        {
            base.cancelExecution();
        }
    }
}
