// Stand-in for ManagedWifi's WlanClient (the wlanapi.dll wrapper; a Windows device API that no registry serves, and
// this machine has no Wi-Fi adapter): only the members NetshUtils and NetworkInformation use.
// The "radio" is a text file named by appSettings "WlanRadioFile" (relative to the program folder), read each time
// Interfaces is asked for; without it there are no interfaces. One entry a line, "kind key=value ...", values without
// spaces, '#' starts a comment line (see sample-radio.txt):
//   interface name=Wi-Fi
//   connected ssid=HomeNet bssid=00:11:22:33:44:55 channel=6 quality=90 txrate=300000 phy=7 auth=RSNA_PSK
//   bss ssid=HomeNet bssid=00:11:22:33:44:55 freq=2437000 rssi=-45 type=Infrastructure phy=7 auth=RSNA_PSK cipher=CCMP ies=0007486F6D654E6574...
// connected and bss lines belong to the interface line above them; freq is in kHz, ies the raw information elements in
// hex, phy/auth/cipher/type names or numbers of the Wlan enums (phy 7 is HT); an empty ssid is a hidden network.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;

namespace ManagedWifi
{
    public class WlanClient
    {
        public WlanInterface[] Interfaces
        {
            get
            {
                string file = ConfigurationManager.AppSettings["WlanRadioFile"];
                if (String.IsNullOrEmpty(file) || !File.Exists(file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file)))
                    return new WlanInterface[0];
                List<WlanInterface> interfaces = new List<WlanInterface>();
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 0 || words[0].StartsWith("#"))
                        continue;
                    Dictionary<string, string> fields = words.Skip(1).ToDictionary(w => w.Split('=')[0], w => w.Substring(w.IndexOf('=') + 1));
                    if (words[0] == "interface")
                        interfaces.Add(new WlanInterface(fields["name"]));
                    else if (words[0] == "connected")
                        interfaces.Last().connected = fields;
                    else if (words[0] == "bss")
                        interfaces.Last().bss.Add(fields);
                    else
                        throw new FormatException("Unknown radio file entry: " + line);
                }
                return interfaces.ToArray();
            }
        }

        // The radio file is the scan result: a scan is done as soon as it is asked for
        public bool getDoneScanning()
        {
            return true;
        }

        public void closeHandle()
        {
        }

        public class WlanInterface
        {
            internal Dictionary<string, string> connected;
            internal List<Dictionary<string, string>> bss = new List<Dictionary<string, string>>();

            internal WlanInterface(string name)
            {
                InterfaceName = name;
            }

            public string InterfaceName { get; private set; }

            public void Scan()
            {
            }

            public Wlan.WlanBssEntryN[] GetNetworkBssList()
            {
                return bss.Select(f => new Wlan.WlanBssEntryN
                {
                    BaseEntry = new Wlan.WlanBssEntry { dot11Ssid = Ssid(f["ssid"]), dot11Bssid = Mac(f["bssid"]), rssi = int.Parse(f["rssi"]), chCenterFrequency = uint.Parse(f["freq"]) },
                    IEs = Enumerable.Range(0, f["ies"].Length / 2).Select(i => Convert.ToByte(f["ies"].Substring(2 * i, 2), 16)).ToArray()
                }).ToArray();
            }

            // One network per SSID, as its access points announce it; the radio has no profiles, so flags are 0
            public Wlan.WlanAvailableNetwork[] GetAvailableNetworkList(Wlan.WlanGetAvailableNetworkFlags flags)
            {
                return bss.GroupBy(f => f["ssid"]).Select(g => new Wlan.WlanAvailableNetwork
                {
                    dot11Ssid = Ssid(g.Key),
                    dot11BssType = Parse<Wlan.Dot11BssType>(g.First()["type"]),
                    Dot11PhyTypes = g.Select(f => Parse<Wlan.Dot11PhyType>(f["phy"])).Distinct().ToArray(),
                    dot11DefaultAuthAlgorithm = Parse<Wlan.Dot11AuthAlgorithm>(g.First()["auth"]),
                    dot11DefaultCipherAlgorithm = Parse<Wlan.Dot11CipherAlgorithm>(g.First()["cipher"])
                }).ToArray();
            }

            public Wlan.WlanConnectionAttributes CurrentConnection
            {
                get
                {
                    Dictionary<string, string> f = Connected();
                    Wlan.WlanConnectionAttributes attributes = new Wlan.WlanConnectionAttributes();
                    attributes.wlanAssociationAttributes = new Wlan.WlanAssociationAttributes
                    {
                        dot11Ssid = Ssid(f["ssid"]),
                        Dot11Bssid = new PhysicalAddress(Mac(f["bssid"])),
                        dot11PhyType = Parse<Wlan.Dot11PhyType>(f["phy"]),
                        wlanSignalQuality = uint.Parse(f["quality"]),
                        txRate = uint.Parse(f["txrate"])
                    };
                    attributes.wlanSecurityAttributes.dot11AuthAlgorithm = Parse<Wlan.Dot11AuthAlgorithm>(f["auth"]);
                    return attributes;
                }
            }

            public int Channel
            {
                get { return int.Parse(Connected()["channel"]); }
            }

            private Dictionary<string, string> Connected()
            {
                if (connected == null)
                    throw new InvalidOperationException(InterfaceName + " is not connected");
                return connected;
            }

            private static Wlan.Dot11Ssid Ssid(string ssid)
            {
                Wlan.Dot11Ssid result = new Wlan.Dot11Ssid { SSID = new byte[32] };
                result.SSIDLength = (uint)Encoding.UTF8.GetBytes(ssid, 0, ssid.Length, result.SSID, 0);
                return result;
            }

            private static byte[] Mac(string bssid)
            {
                return bssid.Split(':').Select(b => Convert.ToByte(b, 16)).ToArray();
            }

            private static T Parse<T>(string value)
            {
                return (T)Enum.Parse(typeof(T), value);
            }
        }
    }
}
