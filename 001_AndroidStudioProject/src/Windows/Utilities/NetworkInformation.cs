using System;
using System.Text;
using System.Threading;
using ManagedWifi;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using ZennoRix.Classes.Lib.Wlan;

namespace CoreWlcClient
{
    public class NetworkInformation
    {
        private string GetStringForSSID(Wlan.Dot11Ssid ssid)
        {
            // Only SSIDLength bytes of the fixed buffer are decoded, and ASCII decoding turns
            // non-ASCII bytes into '?'.
            return Utils.NormalizeSSID(Encoding.ASCII.GetString(ssid.SSID, 0, (int)ssid.SSIDLength));
        }
        public static string getstringforssid(Wlan.Dot11Ssid ssid)
        {
            return NetshUtils.getstringforssid(ssid);
        }

        /// <summary>
        /// Maps a centre frequency in kHz to a channel number. For example, 2437000 gives
        /// (2437000-2407000)/5000 = 6, 2484000 gives 14, and 5180000 gives 36. Frequencies outside
        /// these ranges give "0".
        /// </summary>
        public static string ConvertToChannel(uint frequency)
        {
            uint channel = 0;

            if (frequency > 2400000 && frequency < 2484000)
            {
                channel = (frequency - 2407000) / 5000;
            }
            if (frequency >= 2484000 && frequency <= 2495000)
            {
                channel = 14;
            }
            if (frequency > 5000000 && frequency < 5900000)
            {
                channel = (frequency - 5000000) / 5000;
            }

            return channel.ToString();
        }

        /// <summary>
        /// Get Network Information
        /// </summary>
        public NetworkInfoUtil getNetworkInformation()
        {
            NetworkInfoUtil networkInfo = new NetworkInfoUtil();
            WlanClient client = new WlanClient();
            Wlan.WlanConnectionAttributes wlanConnectionAttributes;
            // The counter starts at 100 and grows by 100 per 100 ms sleep, so the wait stops after
            // 49 sleeps (about 4.9 s) even if the scan has not finished.
            int delay = 5000; //delay processing by 5 seconds
            bool parseWlan = false;
            
            // The first interface whose BSS list contains the connected BSSID ends the loop.
            // Otherwise each later interface overwrites the fields, so the last one reached wins.
            foreach (WlanClient.WlanInterface wlanIface in client.Interfaces)
            {
                int counter = 100;

                try
                {
                    wlanIface.Scan();

                    while (!client.getDoneScanning())
                    {
                        Thread.Sleep(100);
                        counter = counter + 100;
                        if (delay <= counter)
                        {
                            break;
                        }
                    }
                    
                    // If reading the connection throws, the outer catch moves on to the next
                    // interface.
                    wlanConnectionAttributes = wlanIface.CurrentConnection;
                    PhysicalAddress bssid = wlanConnectionAttributes.wlanAssociationAttributes.Dot11Bssid;
                    string connetedSsid = GetStringForSSID(wlanConnectionAttributes.wlanAssociationAttributes.dot11Ssid);
                    string convertedbssid = convertInForm(bssid);
                    // This is an estimate from signal quality. It is replaced by the BSS entry's
                    // RSSI when a matching BSSID is found below.
                    string rssi = convertPercentagetoDbm(wlanConnectionAttributes.wlanAssociationAttributes.wlanSignalQuality);

                    networkInfo.Bssid = convertedbssid;

                    if (string.IsNullOrEmpty(connetedSsid))
                    {
                        connetedSsid = "[Hidden]";
                    }

                    networkInfo.Ssid = connetedSsid;
                    networkInfo.Rssi = rssi;
                    networkInfo.txRate = wlanConnectionAttributes.wlanAssociationAttributes.txRate.ToString() ?? "";
                    networkInfo.txPower = "0";
                    networkInfo.phyMode = NetshUtils.GetRadioType(wlanConnectionAttributes.wlanAssociationAttributes.dot11PhyType);
                    networkInfo.interfaceName = wlanIface.InterfaceName;
                    // Lower-casing and removing colons makes the match ignore how each MAC string
                    // is formatted.
                    string macReplaced = convertedbssid.ToLower().Replace(":", "");
                    networkInfo.Security = wlanConnectionAttributes.wlanSecurityAttributes.dot11AuthAlgorithm.ToString();
                    networkInfo.Channel = wlanIface.Channel.ToString() ?? "";
                    
                    try
                    {
                        foreach (var network in wlanIface.GetNetworkBssList())
                        {
                            if (getMacFromWlanBssEntry(network).ToLower().Replace(":", "").Equals(macReplaced))
                            {
                                networkInfo.Rssi = network.BaseEntry.rssi.ToString();
                                // The channel from the matching entry's frequency replaces the
                                // interface channel.
                                networkInfo.Channel = ConvertToChannel(network.BaseEntry.chCenterFrequency);
                                TypeNSettings nSettings = IeParser.Parse(network.IEs);

                                // The width is only ever "40" or "20", and it stays null when no
                                // entry matches.
                                if (nSettings.Is40Mhz)
                                    networkInfo.ChannelWidth = "40";
                                else
                                    networkInfo.ChannelWidth = "20";

                                parseWlan = true;
                                break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Log("NetworkInformation: Error - " + e.ToString());
                    }
                    if (parseWlan)
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Log("NetworkInfo: Cannot determine - " + ex.ToString());
                    continue;
                }
            }

            return networkInfo;
        }

        private string getMacFromWlanBssEntry(Wlan.WlanBssEntryN wlanBssEntry)
        {
            return NetshUtils.getstringforbssid(wlanBssEntry.BaseEntry.dot11Bssid);
        }


        /// <summary>
        /// Upper-case hex pairs joined by colons, for example bytes 0A 1B 2C 3D 4E 5F give
        /// "0A:1B:2C:3D:4E:5F". An empty address gives null.
        /// </summary>
        private string convertInForm(PhysicalAddress address)
        {
            byte[] bytes = address.GetAddressBytes();
            string result = null;
            for (int i = 0; i < bytes.Length; i++)
            {
                result += bytes[i].ToString("X2");
                if (i != bytes.Length - 1)
                {
                    result += ":";
                }
            }
            return result;
        }

        /// <summary>
        /// Linear mapping quality/2 − 100 with integer division. For example, 100 gives -50, 75
        /// gives 37-100 = -63, and 0 gives -100.
        /// </summary>
        private static string convertPercentagetoDbm(uint per)
        {
            if (per != UInt64.MaxValue)
            {
                return Convert.ToString((Convert.ToInt32(per) / 2) - 100);
            }

            return "";
        }
    }
}
