using System;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace CoreWlcClient
{
    // Addresses and interfaces of this host, as the agent reports them to the manager
    public static class IPInfo
    {
        // IPv4 address of the first interface that is up and not the loopback
        public static string getHostLocalIP()
        {
            // The first match in the order the OS lists interfaces wins. Virtual or tunnel
            // adapters that are up count too.
            foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    foreach (UnicastIPAddressInformation address in n.GetIPProperties().UnicastAddresses)
                    {
                        if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                            return address.Address.ToString();
                    }
                }
            }
            // Returns "" when nothing qualifies; interfaceWithAddress then finds no interface for
            // it.
            return "";
        }

        // The address the outside sees, as the service at appSettings "PublicIPUrl" tells it in plain text; "" without it
        public static string getPublicIP()
        {
            string url = ConfigurationManager.AppSettings["PublicIPUrl"];
            if (String.IsNullOrEmpty(url))
                return "";
            try
            {
                using (WebClient client = new WebClient())
                {
                    // Trim removes surrounding whitespace, such as a trailing newline in the body.
                    return client.DownloadString(url).Trim();
                }
            }
            catch (WebException e)
            {
                // Only WebException is caught; other failures reach the caller.
                Logger.Log("IPInfo: can't get public IP - " + e.Message);
                return "";
            }
        }

        /// <summary>
        /// Returns the type name, such as "Wireless80211" or "Ethernet", or "" when no interface
        /// holds localIp.
        /// </summary>
        public static string GetConnectedInterfaceType(string localIp, CoreController core)
        {
            NetworkInterface n = interfaceWithAddress(localIp);
            return n == null ? "" : n.NetworkInterfaceType.ToString();
        }

        // MAC addresses of [the interface holding the local IP, the first Wi-Fi interface, the virtual Wi-Fi miniport]
        public static string[] getHostMacAddress()
        {
            NetworkInterface[] all = NetworkInterface.GetAllNetworkInterfaces();
            NetworkInterface station = interfaceWithAddress(getHostLocalIP());
            NetworkInterface wireless = all.FirstOrDefault(n => n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211);
            // Matches "Miniport" anywhere in the description, case-sensitive.
            NetworkInterface miniport = all.FirstOrDefault(n => n.Description.Contains("Miniport"));
            // Always three entries, with "" for each one not found. PhysicalAddress prints 12 hex
            // digits with no separators.
            return new[] { station, wireless, miniport }.Select(n => n == null ? "" : n.GetPhysicalAddress().ToString()).ToArray();
        }

        private static NetworkInterface interfaceWithAddress(string ip)
        {
            // Exact text match, so "" or an address written another way finds nothing.
            return NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.GetIPProperties().UnicastAddresses.Any(a => a.Address.ToString() == ip));
        }
    }
}
