using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Text.RegularExpressions;
using System.Xml;
using ManagedWifi;
using System.Windows.Forms;
using System.Collections;
using System.Management;
using ZennoRix.Classes.Lib.Wlan;
using ZennoRix.Model;

namespace CoreWlcClient
{
    /// <summary>
    /// Wireless and wired scanning helpers. They call the WLAN API or external commands and parse
    /// the output into WirelessAPInfo or WiredScanInfo objects.
    /// </summary>
    public class NetshUtils
    {
        private const int TAG_SSID = 0;
        private const int TAG_SUPP_RATES = 1;
        private const int TAG_EXT_SUPP_RATES = 50;
        private const int TAG_HT_CAPABILITY = 45;
        private const int TAG_RSN_IE = 48;
        private const int TAG_HT_INFO = 61;
        private const int TAG_VENDOR_SPECIFIC_IE = 221;
        private const int TAG_POWER_CAPABILITY = 33;

        /// <summary>
        /// Six hex pairs separated by ':' or '-', in any case; the separators may be mixed within
        /// one address.
        /// </summary>
        private static Regex forMacAddress = new Regex("[0-9a-f]{2}[:-][0-9a-f]{2}[:-][0-9a-f]{2}[:-][0-9a-f]{2}[:-][0-9a-f]{2}[:-][0-9a-f]{2}", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static Regex forIpAddress = new Regex("[0-9]{1,3}[.][0-9]{1,3}[.][0-9]{1,3}[.][0-9]{1,3}", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        private static Regex forType = new Regex("[^0-9]");
        private static WlanClient WirelessClients = new WlanClient();
        /// <summary>
        /// Every data-rate calculation appends its rate list here. Nothing shown removes entries,
        /// so the list grows with each access point processed.
        /// </summary>
        public static ArrayList sMr = new ArrayList();

        /// <summary>
        /// This method invokes xp_scanner.exe in backgroud to get the wireless scan results on XP OS.
        /// </summary>
        /// <returns>Returns the string, which is an output from xp scanner (xp_scanner.exe).</returns>
        public static string ExecuteScannerOnXP()
        {
            try
            {
                Process process = new Process();

                string programFilesFolderPath;
                // Uses the Program Files path when it exists, otherwise the x86 one;
                // xp_scanner.exe is expected in the chosen folder.
                if (Directory.Exists(WFSConstants.PROGRAM_FILES_FOLDER_PATH) == true)
                {
                    programFilesFolderPath = WFSConstants.PROGRAM_FILES_FOLDER_PATH;
                }
                else
                {
                    programFilesFolderPath = WFSConstants.PROGRAM_FILES_FOLDER_X86;
                }



                process.StartInfo.FileName = programFilesFolderPath + "\\xp_scanner.exe";
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardOutput = true;
                process.Start();
                string output = "";
                // A failed read is ignored and returns an empty string.
                try
                {
                    output = process.StandardOutput.ReadToEnd();

                }
                catch
                {

                }
                process.Dispose();
                return output;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// This method executes the given command.
        /// </summary>
        /// <param name="command">The command to be executed.</param>
        /// <returns>Returns the result of the result.</returns>
        public static string ExecuteCommandSync(string command)
        {
            // The command string goes to cmd /c as is, so any shell operators in it are
            // interpreted by cmd.
            System.Diagnostics.ProcessStartInfo procStartInfo = new System.Diagnostics.ProcessStartInfo("cmd", "/c " + command);
            procStartInfo.RedirectStandardOutput = true;
            procStartInfo.UseShellExecute = false;
            procStartInfo.CreateNoWindow = true;

            using (System.Diagnostics.Process process = new System.Diagnostics.Process())
            {
                process.StartInfo = procStartInfo;
                process.Start();


                // Output is read to the end before WaitForExit. Waiting first can block forever
                // once the child fills the redirected pipe.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }


        }

        /// <summary>
        /// This method parses the output of arp command.
        /// </summary>
        /// <param name="str">The output of arp command to be parsed.</param>
        /// <returns>Returns a list with {WiredScanInfo} which contains information about all the devices discovered using arp command.</returns>
        public static LinkedList<WiredScanInfo> parseARPOutput(string str)
        {
            LinkedList<WiredScanInfo> macScanResults = new LinkedList<WiredScanInfo>();

            // Null, empty or "No ARP Entries" output gives an empty list.
            if (!string.IsNullOrEmpty(str))
            {
                if (!str.StartsWith("No ARP Entries"))
                {
                    // Lines keep any trailing '\r'; the regexes are unaffected by it.
                    string[] output = str.Split('\n');
                    LinkedList<String> seenMacAddress = new LinkedList<string>();
                    foreach (string line in output)
                    {
                        WiredScanInfo wScanInfo = null;
                        if (forMacAddress.IsMatch(line))
                        {
                            string macAddress = "";
                            // If a line holds several MACs, the last one is used.
                            foreach (Match matchMac in forMacAddress.Matches(line))
                            {
                                macAddress = matchMac.Groups[0].Value;
                            }

                            // Skips MACs already seen, the broadcast address, and any MAC whose
                            // second hex digit is 2, 6, a or e. A regex match is always 17
                            // characters long, so index 1 always exists.
                            if (!(seenMacAddress.Contains(macAddress)) &&
                                !(macAddress.ToLower().Equals("ff-ff-ff-ff-ff-ff")) &&
                                !(macAddress.ToLower().StartsWith("02-")) &&
                                !(macAddress.ToLower().ToCharArray()[1] == '2') &&
                                !(macAddress.ToLower().ToCharArray()[1] == '6') &&
                                !(macAddress.ToLower().ToCharArray()[1] == 'a') &&
                                !(macAddress.ToLower().ToCharArray()[1] == 'e'))
                            {
                                wScanInfo = new WiredScanInfo();
                                wScanInfo.MacAddress = macAddress;
                                seenMacAddress.AddLast(macAddress);
                                if (forIpAddress.IsMatch(line))
                                {
                                    foreach (Match matchIP in forIpAddress.Matches(line))
                                    {
                                        GroupCollection gcIP = matchIP.Groups;
                                        wScanInfo.IpAddress = gcIP[0].Value;
                                        // With several IPs on a line, the last one is kept.
                                        // LastSeen is set only when an IP was found.
                                        wScanInfo.LastSeen = DateTime.UtcNow;
                                    }
                                }
                                if (wScanInfo != null)
                                {
                                    macScanResults.AddLast(wScanInfo);
                                }
                            }
                        }
                    }
                }
            }

            return macScanResults;
        }

        /// <summary>
        /// This method parses the output of arp command.
        /// </summary>
        /// <param name="str">The output of arp command to be parsed.</param>
        /// <returns>Returns a map of the upper-case MAC addresses to the IP addresses discovered using arp command.</returns>
        public static Dictionary<string, string> getMapOfARPEntries(string str)
        {
            Dictionary<string, string> ipsByMac = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(str))
            {
                if (!str.StartsWith("No ARP Entries"))
                {
                    string[] output = str.Split('\n');
                    LinkedList<String> seenMacAddress = new LinkedList<string>();
                    foreach (string line in output)
                    {
                        string macAddress = "";
                        if (forMacAddress.IsMatch(line))
                        {
                            foreach (Match matchMac in forMacAddress.Matches(line))
                            {
                                macAddress = matchMac.Groups[0].Value;
                            }

                            // Same filter as parseARPOutput. seenMacAddress is never filled here,
                            // so repeated MACs are handled by the key check below.
                            if (!(seenMacAddress.Contains(macAddress)) &&
                                !(macAddress.ToLower().Equals("ff-ff-ff-ff-ff-ff")) &&
                                !(macAddress.ToLower().StartsWith("02-")) &&
                                !(macAddress.ToLower().ToCharArray()[1] == '2') &&
                                !(macAddress.ToLower().ToCharArray()[1] == '6') &&
                                !(macAddress.ToLower().ToCharArray()[1] == 'a') &&
                                !(macAddress.ToLower().ToCharArray()[1] == 'e'))
                            {
                                if (forIpAddress.IsMatch(line))
                                {
                                    foreach (Match matchIP in forIpAddress.Matches(line))
                                    {
                                        GroupCollection gcIP = matchIP.Groups;
                                        String ipAddr = gcIP[0].Value;
                                        // Keys are upper-cased and the first IP seen for a MAC
                                        // wins; a MAC line without an IP is left out of the map.
                                        if (!ipsByMac.ContainsKey(macAddress.ToUpper()))
                                        {
                                            ipsByMac.Add(macAddress.ToUpper(), ipAddr);
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }

            return ipsByMac;
        }

        /// <summary>
        /// This method scans the available wirless networks using wlan api.
        /// </summary>
        /// <returns>Returns a list with {WirelessAPInfo} which contains information about all the wirless access point discovered.</returns>
        public static LinkedList<WirelessAPInfo> GetWirelessInfo()
        {
            // A fresh WlanClient is created per call and closed in the finally block.
            WlanClient client = new WlanClient();
            int iWaitTime = 5000;
            try
            {
                LinkedList<WirelessAPInfo> ssidScanResults = new LinkedList<WirelessAPInfo>();
                int iRepeatIfBusy = 0;

                foreach (WlanClient.WlanInterface wlanIface in client.Interfaces)
                {
                    try
                    {
                        wlanIface.Scan();

                        int i = 100;
                        // Polls every 100 ms until the client reports the scan done, giving up
                        // after about 4.9 s per interface. The BSS list is read either way.
                        while (!client.getDoneScanning() && iWaitTime > i)
                        {
                            iRepeatIfBusy++;
                            Thread.Sleep(100);
                            i += 100;
                            if (iWaitTime <= i)
                                break;
                        }
                        Wlan.WlanBssEntryN[] wlanBssEntries = wlanIface.GetNetworkBssList();
                        // A bad entry is logged and skipped. A bad interface is logged, and the
                        // next interface is still scanned.
                        foreach (Wlan.WlanBssEntryN wlanBssEntry in wlanBssEntries)
                        {
                            try
                            {
                                string bssid = getstringforbssid(wlanBssEntry.BaseEntry.dot11Bssid);
                                string profileName = getstringforssid(wlanBssEntry.BaseEntry.dot11Ssid);
                                WirelessAPInfo wAPInfo = new WirelessAPInfo();
                                wAPInfo.SSID = profileName;
                                wAPInfo.BSSID = bssid;
                                // Fills channel, RSSI, security and rate fields only when a
                                // matching available network is found; otherwise the entry keeps
                                // only SSID and BSSID.
                                networkportion(profileName, wlanIface, wAPInfo, wlanBssEntry);
                                ssidScanResults.AddLast(wAPInfo);
                            }
                            catch (Exception e)
                            {
                                Logger.Log("GetWirelessInfo: failed for " + getstringforssid(wlanBssEntry.BaseEntry.dot11Ssid) + " bssid = " + getstringforbssid(wlanBssEntry.BaseEntry.dot11Bssid));
                                Logger.Log("GetWirelessInfo: Exception whilte extracting wireless network info" + e.Message);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Log("GetWirelessInfo :Exception at GetWirelessInfo" + e.Message);
                    }
                }
                return ssidScanResults;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                client.closeHandle();
            }
        }

        /// <summary>
        /// This method scans the available wirless networks using wlan api.
        /// </summary>
        /// <returns>Returns a MAP contains information about all the wirless access point discovered.</returns>
        public static Dictionary<string, WirelessAPInfo> GetWirelessInfoInMap()
        {
            
            WlanClient client = new WlanClient();
            int iWaitTime = 5000;
            try
            {
                Dictionary<string, WirelessAPInfo> bssidToWAPobj = new Dictionary<string, WirelessAPInfo>();
                int iRepeatIfBusy = 0;

                foreach (WlanClient.WlanInterface wlanIface in client.Interfaces)
                {
                    try
                    {

                        wlanIface.Scan();

                        int i = 100;
                        while (!client.getDoneScanning() && iWaitTime > i)
                        {
                            iRepeatIfBusy++;
                            Thread.Sleep(100);
                            i += 100;
                            if (iWaitTime <= i)
                                break;
                        }
                        Wlan.WlanBssEntryN[] wlanBssEntries = wlanIface.GetNetworkBssList();
                        foreach (Wlan.WlanBssEntryN wlanBssEntry in wlanBssEntries)
                        {
                            try
                            {
                                string bssid = getstringforbssid(wlanBssEntry.BaseEntry.dot11Bssid);
                                string profileName = getstringforssid(wlanBssEntry.BaseEntry.dot11Ssid);
                                WirelessAPInfo wAPInfo = new WirelessAPInfo();
                                wAPInfo.SSID = profileName;
                                wAPInfo.BSSID = bssid;
                                networkportion(profileName, wlanIface, wAPInfo, wlanBssEntry);
                                // Keyed by the BSSID string. Dictionary.Add throws on a BSSID
                                // already present, so the first entry wins and the duplicate is
                                // logged as a failure.
                                bssidToWAPobj.Add(wAPInfo.BSSID, wAPInfo);
                            }
                            catch (Exception e)
                            {
                                Logger.Log("GetWirelessInfoMap: failed for " + getstringforssid(wlanBssEntry.BaseEntry.dot11Ssid) + " bssid = " + getstringforbssid(wlanBssEntry.BaseEntry.dot11Bssid));
                                Logger.Log("GetWirelessInfoMap: Exception whilte extracting wireless network info" + e.Message);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Logger.Log("GetWirelessInfoMap: Exception at GetWirelessInfo" + e.Message);
                    }
                }
                return bssidToWAPobj;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                client.closeHandle();
            }
        }

        /// <summary>
        /// This method scans the available wirless networks using wlan api for the given profile name.
        /// </summary>
        /// <param name="profilename">The profile name for which the scan has to be done.</param>
        /// <param name="client">Instance of the network interface card.</param>
        /// <param name="ap">Object of the WirelessAPInfo class to store the result.</param>
        /// <param name="Bssentry">Object of the WlanBssEntryN class to store the result.</param>
        private static void networkportion(String profilename, WlanClient.WlanInterface client, WirelessAPInfo ap, Wlan.WlanBssEntryN Bssentry)
        {
            String ssid = profilename;

            // Matches on the decoded SSID string. An entry whose SSID decodes to "" matches every
            // available network that also decodes to "".
            foreach (Wlan.WlanAvailableNetwork network in client.GetAvailableNetworkList(Wlan.WlanGetAvailableNetworkFlags.IncludeAllManualHiddenProfiles).Where(o => getstringforssid(o.dot11Ssid) == profilename).ToArray())
            {
                // Only networks whose flags value is 0 are used, and the loop stops at the first
                // one.
                if ((ssid == getstringforssid(network.dot11Ssid)) && ((int)network.flags == 0))
                {
                    ap.Channel = ConvertToChannel(Bssentry.BaseEntry.chCenterFrequency);
                    ap.RSSI = Bssentry.BaseEntry.rssi.ToString();
                    // Matching uses the profilename argument, so replacing an empty SSID with
                    // "[Hidden]" does not affect it.
                    if (string.IsNullOrEmpty(ap.SSID))
                    {
                        ap.SSID = "[Hidden]";
                    }
                    ap.Authentication = network.dot11DefaultAuthAlgorithm.ToString();
                    // Keeps the part before the first underscore, e.g. "X_Y" becomes "X". A
                    // leading underscore is left alone because IndexOf then returns 0.
                    if (ap.Authentication.IndexOf('_') > 0)
                    {
                        ap.Authentication = ap.Authentication.Remove(ap.Authentication.IndexOf('_'));
                    }

                    ap.Encryption = network.dot11DefaultCipherAlgorithm.ToString();
                    // GCE and PCE start as the cipher name and are replaced by the IE values in
                    // GetDetailsOfNetwork.
                    ap.GCE = ap.Encryption;
                    ap.PCE = ap.GCE;
                    ap.NetworkType = ConvertToString(network.dot11BssType);
                    // Relies on ConvertToString mapping Independent to "Adhoc".
                    if (ConvertToString(network.dot11BssType) == "Adhoc")
                    {
                        ap.IBSS = "Yes";
                    }
                    else
                    {
                        ap.IBSS = "No";
                    }
                    foreach (Wlan.Dot11PhyType phy in network.Dot11PhyTypes)
                    {
                        // When several PHY types are listed, the last one sets Radio.
                        ap.Radio = GetRadioType(phy);

                    }
                    GetDetailsOfNetwork(ap, Bssentry);



                    break;
                }
            }
        }

        /// <summary>
        /// This method populates the ap object with its characteristics.
        /// </summary>
        /// <param name="ap">Object of the WirelessAPInfo class to store the result.</param>
        /// <param name="wlanBssEntry">Object of the WlanBssEntryN class to store the result.</param>
        private static void GetDetailsOfNetwork(WirelessAPInfo ap, Wlan.WlanBssEntryN wlanBssEntry)
        {
            // ChannelWidth must be set before populateMaxDataRate, which reads it back from ap.
            TypeNSettings typeSetting = IeParser.Parse(wlanBssEntry.IEs);
            if (typeSetting.Is40Mhz)
            {
                ap.ChannelWidth = "40";
            }
            else
            {
                ap.ChannelWidth = "20";
            }

            // The offset is -1 when the secondary channel is below the primary, 1 when above, and
            // 0 at 20 MHz.
            if (typeSetting.Is40Mhz)
            {
                if (typeSetting.SecondaryChannelLower)
                {
                    ap.ChannelOffset = "-1";
                }
                else
                {
                    ap.ChannelOffset = "1";
                }
            }
            else
            {
                ap.ChannelOffset = "0";
            }

            // A zero stream count leaves NumberOfStreams unchanged, and populateMaxDataRate then
            // adds no rates.
            if (typeSetting.Streams != 0)
            {
                ap.NumberOfStreams = typeSetting.Streams.ToString();
            }


            if (typeSetting.ShortGi20MHz)
            {
                ap.SGI20 = "Yes";
            }
            else
            {
                ap.SGI20 = "No";
            }

            if (typeSetting.ShortGi40MHz)
            {
                ap.SGI40 = "Yes";
            }
            else
            {
                ap.SGI40 = "No";
            }

            ap.CountryCode = typeSetting.CountryCode;
            ap.WPS = typeSetting.WPS;
            // Overwrites the cipher-name values set by networkportion.
            ap.GCE = typeSetting.GCE;
            ap.PCE = typeSetting.PCE;

            populateMaxDataRate(typeSetting, ap);
        }

        /// <summary>
        /// This method populates the ap object with its characteristics.
        /// </summary>
        /// <param name="ap">Object of the WirelessAPInfo class to store the result.</param>
        /// <param name="typeSetting">Object of the TypeNSettings class to store the result.</param>
        private static void GetDetailsOfNetworkXP(WirelessAPInfo ap, TypeNSettings typeSetting)
        {
            // Takes settings already parsed from the scanner XML and fills the same fields as
            // GetDetailsOfNetwork.
            if (typeSetting.Is40Mhz)
            {
                ap.ChannelWidth = "40";
            }
            else
            {
                ap.ChannelWidth = "20";
            }

            if (typeSetting.Is40Mhz)
            {
                if (typeSetting.SecondaryChannelLower)
                {
                    ap.ChannelOffset = "-1";
                }
                else
                {
                    ap.ChannelOffset = "1";
                }
            }
            else
            {
                ap.ChannelOffset = "0";
            }

            if (typeSetting.Streams != 0)
            {
                ap.NumberOfStreams = typeSetting.Streams.ToString();
            }


            if (typeSetting.ShortGi20MHz)
            {
                ap.SGI20 = "Yes";
            }
            else
            {
                ap.SGI20 = "No";
            }

            if (typeSetting.ShortGi40MHz)
            {
                ap.SGI40 = "Yes";
            }
            else
            {
                ap.SGI40 = "No";
            }

            ap.CountryCode = typeSetting.CountryCode;
            ap.WPS = typeSetting.WPS;
            ap.GCE = typeSetting.GCE;
            ap.PCE = typeSetting.PCE;

            populateMaxDataRate(typeSetting,  ap);





        }

        /// <summary>
        /// Same calculation as populateMaxDataRate, but width, streams and short-GI flags are read
        /// back from the strings on ap.
        /// </summary>
        private static void populateMaxDataRateforXP(WirelessAPInfo ap)
        {
            int numberOfMCSindex = 8;
            int chnlWidth = Convert.ToInt32(ap.ChannelWidth);
            // A null NumberOfStreams converts to 0, so no rates are produced and MaxDataRate stays
            // unchanged.
            int streamsA = Convert.ToInt32(ap.NumberOfStreams);

            ArrayList list = new ArrayList();
            for (int stream = 1; stream <= streamsA; stream++)
            {
                double baseV = getBaseValueForDataRate(stream, chnlWidth);
                double total = 0;
                double temp = 0;
                for (int mIndex = 1; mIndex <= numberOfMCSindex; mIndex++)
                {
                    if (mIndex == 9)
                    {
                        temp = baseV;
                        baseV = baseV + baseV;
                    }
                    if (mIndex == 10)
                    {
                        baseV = temp + ((33.33 * temp) / 100);
                    }
                    if (mIndex == 5 || mIndex == 6)
                    {
                        total = total + baseV + baseV;
                    }
                    else
                    {
                        total = total + baseV;
                    }
                    if (mIndex == 10 && chnlWidth == 160 && stream == 3)
                    {
                        break;
                    }
                    if (mIndex == 6 && chnlWidth == 80 && stream == 3)
                    {
                        continue;
                    }
                    else
                    {
                        bool isShortGI = false;
                        if (chnlWidth == 20)
                        {
                            isShortGI = ap.SGI20 == "Yes";
                        }
                        else if (chnlWidth > 20)
                        {
                            isShortGI = ap.SGI40 == "Yes";
                        }
                        if (!isShortGI)
                        {
                            double withoutSGI = total - (total / 10);
                            if (!list.Contains(withoutSGI))
                                list.Add(withoutSGI);
                        }
                        else
                        {
                            if (!list.Contains(total))
                                list.Add(total);
                        }
                    }
                }
                list.TrimToSize();
                list.Sort();
                list.Reverse();
                if (!string.IsNullOrEmpty(list[0].ToString()))
                    ap.MaxDataRate = list[0].ToString();
            }
            list.Reverse();
            foreach (double b in list)
            {
                if (string.IsNullOrEmpty(ap.SupportedDataRates))
                    ap.SupportedDataRates = ap.SupportedDataRates + b.ToString();
                else
                    ap.SupportedDataRates = ap.SupportedDataRates + ", " + b.ToString();
            }

            sMr.Add(list);

        }
        /// <summary>
        /// Builds the rates for streams 1 to typeSetting.Streams, stores the highest as
        /// MaxDataRate, and stores the list in ascending order in SupportedDataRates. Example with
        /// 1 stream at 20 MHz: the base is 7.2, and the running totals are 7.2, 14.4, 21.6, 28.8,
        /// 43.2, 57.6, 64.8 and 72, since indexes 5 and 6 add the base twice. Without short GI each
        /// total is cut by a tenth, giving 6.48 up to 64.8.
        /// </summary>
        private static void populateMaxDataRate(TypeNSettings typeSetting, WirelessAPInfo ap)
        {
            int numberOfMCSindex = 8;
            int chnlWidth = Convert.ToInt32(ap.ChannelWidth);

            // One list is shared across all streams, so each later stream adds to the rates of the
            // earlier ones.
            ArrayList list = new ArrayList();
            for (int stream = 1; stream <= typeSetting.Streams; stream++)
            {
                double baseV = getBaseValueForDataRate(stream, chnlWidth);
                double total = 0;
                double temp = 0;
                for (int mIndex = 1; mIndex <= numberOfMCSindex; mIndex++)
                {
                    if (mIndex == 9)
                    {
                        temp = baseV;
                        baseV = baseV + baseV;
                    }
                    if (mIndex == 10)
                    {
                        baseV = temp + ((33.33 * temp) / 100);
                    }
                    if (mIndex == 5 || mIndex == 6)
                    {
                        total = total + baseV + baseV;
                    }
                    else
                    {
                        total = total + baseV;
                    }
                    if (mIndex == 10 && chnlWidth == 160 && stream == 3)
                    {
                        break;
                    }
                    // For 3 streams at 80 MHz, the total at index 6 is still accumulated but not
                    // recorded.
                    if (mIndex == 6 && chnlWidth == 80 && stream == 3)
                    {
                        continue;
                    }
                    else
                    {
                        bool isShortGI = false;
                        // Widths above 20 use the 40 MHz short-GI flag; a width of 0 never counts
                        // as short GI.
                        if (chnlWidth == 20)
                        {
                            isShortGI = typeSetting.ShortGi20MHz;
                        }
                        else if (chnlWidth > 20)
                        {
                            isShortGI = typeSetting.ShortGi40MHz;
                        }
                        if (!isShortGI)
                        {
                            double withoutSGI = total - (total / 10);
                            // Duplicates are found by exact double equality, so only values
                            // computed identically are merged.
                            if (!list.Contains(withoutSGI))
                                list.Add(withoutSGI);
                        }
                        else
                        {
                            if (!list.Contains(total))
                                list.Add(total);
                        }
                    }

                }
                list.TrimToSize();
                list.Sort();
                // Sorted descending after each stream so that list[0] is the highest rate so far.
                list.Reverse();
                if (!string.IsNullOrEmpty(list[0].ToString()))
                    ap.MaxDataRate = list[0].ToString();

            }

            // Restored to ascending order for SupportedDataRates. With Streams at 0 the list is
            // empty and the field is not touched.
            list.Reverse();
            foreach (double b in list)
            {
                // Appends to whatever SupportedDataRates already holds, separated by ", ".
                if (string.IsNullOrEmpty(ap.SupportedDataRates))
                    ap.SupportedDataRates = ap.SupportedDataRates + b.ToString();
                else
                    ap.SupportedDataRates = ap.SupportedDataRates + ", " + b.ToString();
            }

            // The same list is also kept in sMr.
            sMr.Add(list);

        }

        /// <summary>
        /// This method gets the base value which is required for wireless data rate calculation.
        /// </summary>
        /// <param name="streamNumber">Stream number</param>
        /// <param name="channelWidth">Channel Width </param>
        /// <returns></returns>
        private static double getBaseValueForDataRate(int streamNumber, int channelWidth)
        {
            // Per-stream base rate: 7.2 at 20 MHz, 15 at 40, 32.5 at 80 and 65 at 160, each
            // multiplied by the stream number. For example, 2 streams at 40 MHz give 30. Any other
            // width gives 7.2 whatever the stream count.
            double retVal = 7.2;
            if (channelWidth == 20)
            {
                retVal = 7.2 * streamNumber;
            }
            else if (channelWidth == 40)
            {
                retVal = 15 * streamNumber;
            }
            else if (channelWidth == 80)
            {
                retVal = 32.5 * streamNumber;
            }
            else if (channelWidth == 160)
            {
                retVal = 65 * streamNumber;
            }
            return retVal;
        }

        public static string ConvertToString(Wlan.Dot11BssType bssType)
        {


            string strBssType;

            // The "Adhoc" result feeds the IBSS check in networkportion.
            switch (bssType)
            {
                case Wlan.Dot11BssType.Infrastructure:
                    strBssType = "Infrastructure";
                    break;
                case Wlan.Dot11BssType.Independent:
                    strBssType = "Adhoc";
                    break;
                case Wlan.Dot11BssType.Any:
                    strBssType = "AutoUnknown";
                    break;
                default:
                    strBssType = "Unknown";
                    break;
            }

            return strBssType;
        }



        public static string GetRadioType(Wlan.Dot11PhyType pt)
        {
            // Enum ToString gives the digits only when 7 has no named member in Dot11PhyType. Any
            // value not matched falls through to "802.11a".
            if (pt.ToString() == "7")
            {
                return "802.11n";
            }
            else if (pt.ToString() == "HRDSSS")
            {
                return "802.11b";
            }
            else if (pt.ToString() == "ERP")
            {
                return "802.11g";
            }
            else
            {
                return "802.11a";
            }

        }

        /// <summary>
        /// Upper-case hex bytes joined by ':', e.g. "00:1A:2B:3C:4D:5E". An address with no bytes
        /// returns null.
        /// </summary>
        public string convertInForm(PhysicalAddress address)
        {
            byte[] bytes = address.GetAddressBytes();


            string mac = null;
            for (int i = 0; i < bytes.Length; i++)
            {
                mac += bytes[i].ToString("X2");
                if (i != bytes.Length - 1)
                {
                    mac += ":";
                }
            }


            return mac;
        }

        /// <summary>
        /// Same format as convertInForm, but an empty array gives "".
        /// </summary>
        public static string getstringforbssid(byte[] macAddr)
        {
            uint macAddrLen = (uint)macAddr.Length;
            string[] str = new string[(int)macAddrLen];
            for (int i = 0; i < macAddrLen; i++)
            {
                str[i] = macAddr[i].ToString("x2").ToUpper();
            }
            string macAddrStr = string.Join(":", str);
            return macAddrStr;
        }

        public static string getstringforssid(Wlan.Dot11Ssid ssid)
        {
            // Decodes only the first SSIDLength bytes as ASCII. A zero first byte returns ""
            // without normalising.
            String str = Encoding.ASCII.GetString(ssid.SSID, 0, (int)ssid.SSIDLength);
            if (ssid.SSID[0] == 0)
            {
                return "";
            }
            else
            {
                return Utils.NormalizeSSID(str);
            }
        }
        /// <summary>
        /// Convert to channel
        /// </summary>
        /// <param name="frequency">frequency</param>
        /// <returns>channel</returns>
        public static string ConvertToChannel(uint frequency)
        {
            // The input is in kHz. Anything outside the ranges below gives "0", and integer
            // division drops off-grid remainders.
            uint chnl = 0;
            //2.4G频段
            if (frequency > 2400000 && frequency < 2484000)
            {//首先要大于2400000//2。4G
                // e.g. 2437000 gives (2437000 - 2407000) / 5000 = 6.
                chnl = (frequency - 2407000) / 5000;
            }
            if (frequency >= 2484000 && frequency <= 2495000)
            {
                // Every value from 2484000 to 2495000 gives 14.
                chnl = 14;
            }
            //5G频段
            if (frequency > 5000000 && frequency < 5900000)
            {//首先要大于5000000//5G
                // e.g. 5180000 gives (5180000 - 5000000) / 5000 = 36.
                chnl = (frequency - 5000000) / 5000;
            }

            return chnl.ToString();
        }

        public static string GetChannel(uint frequency)
        {


            // Takes MHz (2412 gives "1"), unlike ConvertToChannel, which takes kHz. Only 2.4 GHz
            // channels 1 to 13 are known.
            if (frequency == 2412)
                return "1";
            if (frequency == 2417)
                return "2";
            if (frequency == 2422)
                return "3";
            if (frequency == 2427)
                return "4";
            if (frequency == 2432)
                return "5";
            if (frequency == 2437)
                return "6";
            if (frequency == 2442)
                return "7";
            if (frequency == 2447)
                return "8";
            if (frequency == 2452)
                return "9";
            if (frequency == 2457)
                return "10";
            if (frequency == 2462)
                return "11";
            if (frequency == 2467)
                return "12";
            if (frequency == 2472)
                return "13";
            return "Can't determined";
        }


        /// <summary>
        /// This method parses the given inputstring and returns the wirless scan results as LinkedList of the WirelessAPInfo object.
        /// </summary>
        /// <param name="str">String value to be parsed to get the wirless scan results.</param> 
        /// <param name="os">The operating system on which the scan has to be done.</param>
        public static LinkedList<WirelessAPInfo> parseWirelessScanResult(string str, string os)
        {
            // XP scan output is XML and is parsed separately; all other output is read as netsh
            // text.
            if ("XP".Equals(os))
            {
                return parseWirelessScanResultOfXP(str);
            }

            WirelessAPInfo ap = null;

            // Expects netsh blocks: an SSID line followed by network type, authentication and
            // encryption lines, then one group per BSSID with signal, radio type and channel
            // lines. Each value is taken after the first ':'.
            string[] result = str.Split('\n');
            int numLines = result.Length;
            int i = 0;

            LinkedList<WirelessAPInfo> ssidWirelessInfoList = new LinkedList<WirelessAPInfo>();

            while (i < numLines)
            {
                string outputLine = result[i];

                if (outputLine != null)
                {
                    outputLine = outputLine.Trim();
                    //SSID of the AP  
                    if (outputLine.StartsWith("SSID"))
                    {
                        //SSID of the AP  
                        string profilename = outputLine.Substring(outputLine.IndexOf(":") + 1).Trim();


                        //Network Type
                        outputLine = result[++i].Trim();
                        // These reads assume the lines are present; a truncated block throws
                        // IndexOutOfRangeException to the caller.
                        string nType = outputLine.Substring(outputLine.IndexOf(":") + 1).Trim();


                        //Authentication
                        outputLine = result[++i].Trim();
                        string authent = outputLine.Substring(outputLine.IndexOf(":") + 1).Trim();

                        //Encryption
                        outputLine = result[++i].Trim();
                        string encypt = outputLine.Substring(outputLine.IndexOf(":") + 1).Trim();
                        int j = 1;
                        while (true)
                        {
                            try
                            {
                                // Running past the last line ends the block through this catch.
                                outputLine = result[i + j].Trim();
                            }
                            catch (Exception)
                            {
                                // i is advanced here and again after the loop, which pushes it
                                // past the end so the outer loop stops.
                                i = i + j;
                                break;
                            }
                            // A trimmed "BSSID" line never starts with "SSID", so the two checks
                            // do not overlap.
                            if (outputLine.StartsWith("BSSID"))
                            {
                                ap = new WirelessAPInfo();
                                ap.SSID = profilename;
                                ap.Authentication = authent;
                                ap.Encryption = encypt;
                                ap.NetworkType = nType;

                                //Mac Address of the AP  
                                string bssid = outputLine.Substring(outputLine.IndexOf(":") + 1).Trim();
                                // Stored dash-separated, unlike the ':' form from
                                // getstringforbssid.
                                bssid = bssid.Replace(":", "-");
                                ap.BSSID = bssid;

                                //RSSI Address of the AP
                                j++;
                                // Signal, radio type and channel are taken by position from the
                                // next three lines.
                                outputLine = result[i + j].Trim();
                                string rssi = outputLine.Substring(outputLine.IndexOf(":") + 1).Trim();
                                ap.RSSI = rssi;

                                //Radio type of the AP   
                                j++;
                                outputLine = result[i + j].Trim();
                                string rType = outputLine.Substring(outputLine.IndexOf(":") + 1).Trim();
                                ap.Radio = rType;

                                //Channel of the AP   
                                j++;
                                outputLine = result[i + j].Trim();
                                string channel = outputLine.Substring(outputLine.IndexOf(":") + 1).Trim();
                                ap.Channel = channel;
                                // Together with the j++ below, this steps two lines past the
                                // channel line before looking for the next BSSID.
                                j++;
                                ssidWirelessInfoList.AddLast(ap);
                            }
                            else if (outputLine.StartsWith("SSID"))
                            {
                                // Steps back so the i++ after the loop lands on this SSID line and
                                // the outer loop parses it.
                                j--;
                                break;
                            }
                            j++;
                        }
                        i = i + j;
                        j = 0;
                    }
                    i++;
                }
            }
            return ssidWirelessInfoList;
        }

        /// <summary>
        /// This method scans the available wirless networks using command netsh for a Windows XP.
        /// </summary>
        /// <param name="data">The output of the netsh scan.</param>
        /// <returns>Returns a list with {WirelessAPInfo} which contains information about all the wirless access point discovered.</returns>
        public static LinkedList<WirelessAPInfo> parseWirelessScanResultOfXP(string data)
        {
            LinkedList<WirelessAPInfo> ssidInfoList = new LinkedList<WirelessAPInfo>();

            if (data == null || data.Length == 0)
            {
                return ssidInfoList;
            }
            try
            {
                XmlDocument xmlDoc1 = new XmlDocument();
                xmlDoc1.XmlResolver = null;
                xmlDoc1.LoadXml(data);
                if (xmlDoc1.HasChildNodes)
                {
                    XmlNodeList nl = xmlDoc1.SelectNodes("/scan/result");
                    // XPath positions start at 1, hence ctr runs from 1 to Count.
                    for (int ctr = 1; ctr <= nl.Count; ctr++)
                    {
                        WirelessAPInfo ssidInfo = new WirelessAPInfo();
                        if (xmlDoc1.SelectSingleNode("/scan/result[" + ctr.ToString() + "]/bssid") != null)
                        {
                            ssidInfo.BSSID = xmlDoc1.SelectSingleNode("/scan/result[" + ctr.ToString() + "]/bssid").InnerText;
                        }
                        if (xmlDoc1.SelectSingleNode("/scan/result[" + ctr.ToString() + "]/ssid") != null)
                        {
                            ssidInfo.SSID = xmlDoc1.SelectSingleNode("/scan/result[" + ctr.ToString() + "]/ssid").InnerText;
                            // "0x0" or an empty SSID is shown as "[Hidden]"; a missing ssid
                            // element leaves SSID null.
                            if (ssidInfo.SSID.Equals("0x0") || string.IsNullOrEmpty(ssidInfo.SSID))
                            {
                                ssidInfo.SSID = "[Hidden]";
                            }
                        }
                        if (xmlDoc1.SelectSingleNode("/scan/result[" + ctr.ToString() + "]/radio") != null)
                        {
                            ssidInfo.Radio = xmlDoc1.SelectSingleNode("/scan/result[" + ctr.ToString() + "]/radio").InnerText;
                        }
                        if (xmlDoc1.SelectSingleNode("/scan/result[" + ctr.ToString() + "]/cipher") != null)
                        {
                            ssidInfo.Encryption = xmlDoc1.SelectSingleNode("/scan/result[" + ctr.ToString() + "]/cipher").InnerText;
                        }
                        if (xmlDoc1.SelectSingleNode("/scan/result[" + ctr.ToString() + "]/auth") != null)
                        {
                            ssidInfo.Authentication = xmlDoc1.SelectSingleNode("/scan/result[" + ctr.ToString() + "]/auth").InnerText;
                        }
                        if (xmlDoc1.SelectSingleNode("/scan/result[" + ctr.ToString() + "]/channel") != null)
                        {
                            if ((xmlDoc1.SelectSingleNode("/scan/result[" + ctr.ToString() + "]/channel").InnerText != null) || (xmlDoc1.SelectSingleNode("/scan/result[" + ctr.ToString() + "]/channel").InnerText.Length > 0))
                            {
                                // Values between 5000000 and 5900000 go through ConvertToChannel;
                                // others are treated as 2.4 GHz kHz values.
                                ssidInfo.Channel = convertFrequencyToChannel(xmlDoc1.SelectSingleNode("/scan/result[" + ctr.ToString() + "]/channel").InnerText);
                            }
                        }
                        if (xmlDoc1.SelectSingleNode("/scan/result[" + ctr.ToString() + "]/rssi") != null)
                        {
                            ssidInfo.RSSI = xmlDoc1.SelectSingleNode("/scan/result[" + ctr.ToString() + "]/rssi").InnerText;
                        }
                        // IE parsing errors are swallowed there, so an entry may lack width,
                        // stream and rate fields.
                        parseIEData(xmlDoc1, ctr, ssidInfo);

                        ssidInfoList.AddLast(ssidInfo);
                    }
                }
                else
                {
                    return ssidInfoList;
                }
            }
            catch (Exception ex)
            {
                // Any XML error reaches the caller.
                throw ex;
            }
            return ssidInfoList;
        }



        /// <summary>
        /// e.g. "-60" becomes "060", then 200 - 60 * 2 = "80". Values below -100 give a negative
        /// number.
        /// </summary>
        private static string convertDbMtoPercentage(string dbm)
        {
            if (dbm != null && dbm.Length > 0)
            {
                dbm = dbm.Replace('-', '0');
                return Convert.ToString(200 - Convert.ToInt32(dbm) * 2);
            }
            return "";
        }

        public static string convertFrequencyToChannel(string freq)
        {
            try
            {
                // Non-numeric input is returned unchanged by the catch.
                int frequency = Convert.ToInt32(freq);
                if (frequency > 5000000 && frequency < 5900000) return ConvertToChannel((uint)frequency);
                // e.g. 2437000 gives (2437 - 2412) / 5 + 1 = 6. Any result beyond ±100 is reported
                // as "-100".
                int channel = ((frequency / 1000) - 2412) / 5 + 1;
                if (System.Math.Abs(channel) > 100) return "-100";
                return (channel.ToString() == null) ? "" : channel.ToString();
            }
            catch (Exception)
            {
                return freq;
            }
        }


        public struct InformationElement
        {
            public int ItsNumber { get; set; }
            public byte[] ItsData { get; set; }
            public int ItsLength { get; set; }
        }


        /// <summary>
        /// This method builds xml document into an object of information elements of the result set.
        /// </summary>
        /// <param name="nlist">The XMlDocuemnt object passed to the class to be parsed for the information.</param>
        /// <param name="numb">The up count till which the entries are to be parsed.</param>
        /// <returns>Returns a list of the InformationElement which has all the IE and their values.</returns>
        public static IEnumerable<IeParser.InformationElement> BuildInformationElementsXP(XmlDocument nlist, int numb)
        {
            List<IeParser.InformationElement> information = new List<IeParser.InformationElement>();
            try
            {
                if (nlist.HasChildNodes)
                {
                    // One InformationElement per ie child of the numb-th result, with the position
                    // counted from 1.
                    XmlNodeList ie = nlist.SelectNodes("/scan/result[" + numb.ToString() + "]/ie");
                    foreach (XmlNode node in ie)
                    {
                        IeParser.InformationElement information_Element = new IeParser.InformationElement();
                        if (node.Name.Equals("ie"))
                        {
                            // The id attribute must be present and fit in 16 bits; otherwise the
                            // exception reaches the caller.
                            information_Element.ItsNumber = Convert.ToUInt16(node.Attributes["id"].Value);
                            // The data is hex text, and the length is the decoded byte count.
                            information_Element.ItsData = StringToByteArray(node.InnerText);
                            information_Element.ItsLength = Convert.ToUInt16(information_Element.ItsData.Length);
                        }
                        information.Add(information_Element);
                    }
                }
                return information;
            }
            catch (Exception e)
            {
                 throw e;
            }
        }

        /// <summary>
        /// This method converts the string passed into byte array.
        /// </summary>
        /// <param name="hex">The inut string which has to be converted in to byte array.</param>
        /// <returns>Returns the converted byte array</returns>
        public static byte[] StringToByteArray(string hex)
        {
            // Two hex characters per byte, e.g. "0A1B" gives {0x0A, 0x1B}. An odd trailing
            // character is ignored, and a non-hex pair throws FormatException.
            int NumberChars = hex.Length / 2;
            byte[] bytes = new byte[NumberChars];
            using (var sr = new StringReader(hex))
            {
                for (int i = 0; i < NumberChars; i++)
                    bytes[i] =
                      Convert.ToByte(new string(new char[2] { (char)sr.Read(), (char)sr.Read() }), 16);
            }
            return bytes;
        }

        /// <summary>
        /// This method gets the bitrate which correspoinds to the value received.
        /// </summary>
        /// <param name="receivedBytes">The string which has to be converted to the corresponding value.</param>
        /// <returns>The bit rate of the given value.</returns>
        private static string getBitRate(string receivedBytes)
        {
            // Expects exactly two upper-case hex digits; lower-case or unlisted values return "".
            if ("02".Equals(receivedBytes))
            {
                return "1";
            }
            else if ("03".Equals(receivedBytes))
            {
                return "1.5";
            }
            else if ("04".Equals(receivedBytes))
            {
                return "2";
            }
            else if ("05".Equals(receivedBytes))
            {
                return "2.5";
            }
            else if ("06".Equals(receivedBytes))
            {
                return "3";
            }
            else if ("09".Equals(receivedBytes))
            {
                return "4.5";
            }
            else if ("0B".Equals(receivedBytes))
            {
                return "5.5";
            }
            else if ("0C".Equals(receivedBytes))
            {
                return "6";
            }
            else if ("12".Equals(receivedBytes))
            {
                return "9";
            }
            else if ("16".Equals(receivedBytes))
            {
                return "11";
            }
            else if ("18".Equals(receivedBytes))
            {
                return "12";
            }
            else if ("1B".Equals(receivedBytes))
            {
                return "13.5";
            }
            else if ("24".Equals(receivedBytes))
            {
                return "18";
            }

            else if ("2C".Equals(receivedBytes))
            {
                return "22";
            }
            else if ("30".Equals(receivedBytes))
            {
                return "24";
            }
            else if ("36".Equals(receivedBytes))
            {
                return "27";
            }
            else if ("42".Equals(receivedBytes))
            {
                return "33";
            }
            else if ("48".Equals(receivedBytes))
            {
                return "36";
            }
            else if ("60".Equals(receivedBytes))
            {
                return "48";
            }
            else if ("6C".Equals(receivedBytes))
            {
                return "54";
            }
            else if ("82".Equals(receivedBytes))
            {
                return "1(B)";
            }
            else if ("83".Equals(receivedBytes))
            {
                return "1.5(B)";
            }
            else if ("84".Equals(receivedBytes))
            {
                return "2(B)";
            }
            else if ("85".Equals(receivedBytes))
            {
                return "2.5(B)";
            }
            else if ("86".Equals(receivedBytes))
            {
                return "3(B)";
            }
            else if ("89".Equals(receivedBytes))
            {
                return "4.5(B)";
            }
            else if ("8B".Equals(receivedBytes))
            {
                return "5.5(B)";
            }
            else if ("8C".Equals(receivedBytes))
            {
                return "6(B)";
            }
            else if ("92".Equals(receivedBytes))
            {
                return "9(B)";
            }
            else if ("96".Equals(receivedBytes))
            {
                return "11(B)";
            }
            else if ("98".Equals(receivedBytes))
            {
                return "12(B)";
            }
            else if ("9B".Equals(receivedBytes))
            {
                return "13.5(B)";
            }
            else if ("A4".Equals(receivedBytes))
            {
                return "18(B)";
            }
            else if ("AC".Equals(receivedBytes))
            {
                return "22(B)";
            }
            else if ("B0".Equals(receivedBytes))
            {
                return "24(B)";
            }
            else if ("B6".Equals(receivedBytes))
            {
                return "27(B)";
            }
            else if ("C2".Equals(receivedBytes))
            {
                return "33(B)";
            }
            else if ("C8".Equals(receivedBytes))
            {
                return "36(B)";
            }
            else if ("E0".Equals(receivedBytes))
            {
                return "48(B)";
            }
            else if ("EC".Equals(receivedBytes))
            {
                return "54(B)";
            }
            else if ("FF".Equals(receivedBytes))
            {
                return "BSS requires support for mandatory features of HT PHY (IEEE 802.11 - Clause 20)";
            }
            else
                return "";
        }

        /// <summary>
        /// This method parses the information elements retrieved in the to get the characterstics of the AP.
        /// </summary>
        /// <param name="nlist">The XMlDocuemnt object passed to the class to be parsed for the information.</param>
        /// <param name="numb">The up count till which the entries are to be parsed.</param>
        /// <param name="ap">The WirelessAPInfo object to be populated with the characteristics of the AP.</param>
        public static void parseIEData(XmlDocument nlist, int numb, WirelessAPInfo ap)
        {

            try
            {
                // Any failure while building or parsing the IEs leaves ap without the derived
                // fields and is not reported.
                TypeNSettings typeSetting = IeParser.ParseForXP(BuildInformationElementsXP(nlist, numb));
                GetDetailsOfNetworkXP(ap, typeSetting);
            }
            catch (Exception)
            {
            }
        }


    }
}
