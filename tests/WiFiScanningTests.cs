using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml;
using CoreWlcClient;
using ZennoRix.Model;
using Xunit;

namespace Tests
{
    // The Wi-Fi adapter is the ManagedWifi stand-in's radio file, named by appSettings "WlanRadioFile"
    public class WiFiScanningTests : IDisposable
    {
        static WiFiScanningTests()
        {
            AgentFolder.Init();
        }

        /// <summary>
        /// One file shared by every test. xunit creates and disposes the class per test, so each
        /// test starts without it.
        /// </summary>
        private static readonly string RadioFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["WlanRadioFile"]);

        // HomeNet: channel 6, HT 40 MHz, WPA2-PSK (CCMP); CafeGuest: channel 11, HT 20 MHz, 802.1X (TKIP)
        private const string TwoAccessPoints =
            "interface name=Wi-Fi\n" +
            "connected ssid=HomeNet bssid=00:11:22:33:44:55 channel=6 quality=90 txrate=300000 phy=7 auth=RSNA_PSK\n" +
            "bss ssid=HomeNet bssid=00:11:22:33:44:55 freq=2437000 rssi=-45 type=Infrastructure phy=7 auth=RSNA_PSK cipher=CCMP ies=" +
            "0007486F6D654E6574010882848B960C1218240301062D1A6E001BFFFF00000000000000000000000000000000000000000030140100000FAC040100000FAC040100000FAC020000\n" +
            "bss ssid=CafeGuest bssid=66:77:88:99:AA:BB freq=2462000 rssi=-71 type=Infrastructure phy=7 auth=RSNA cipher=TKIP ies=" +
            "0009436166654775657374010882848B960C12182403010B2D1A2C001BFF0000000000000000000000000000000000000000000030140100000FAC020100000FAC020100000FAC010000\n";

        public void Dispose()
        {
            // File.Delete does not throw when the file is missing, so tests that never write it
            // can still dispose.
            File.Delete(RadioFile);
        }

        private static XmlElement RunWiFiScanning()
        {
            TestProfileNew profile = new TestProfileNew(0);
            profile.profileDataXML = "<TestProfile><Tests><Test><TestId>7</TestId><TestName>Scan</TestName><TestType>WiFi Scanning</TestType></Test></Tests></TestProfile>";
            profile.parseProfileXml();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(profile.profileTestList.Single().startExecution());
            return doc.DocumentElement;
        }

        // The "Name = value" lines of one <WifiScanning> entry
        private static Dictionary<string, string> Fields(XmlNode accessPoint)
        {
            // Splits at the first " = " and trims the value, which also drops a trailing \r. A
            // name that appears twice makes ToDictionary throw.
            return accessPoint.InnerText.Split('\n').Where(l => l.Contains(" = ")).ToDictionary(l => l.Substring(0, l.IndexOf(" = ")), l => l.Substring(l.IndexOf(" = ") + 3).Trim());
        }

        [Fact]
        public void ScanReportsEachAccessPointFromItsInformationElements()
        {
            File.WriteAllText(RadioFile, TwoAccessPoints);

            XmlElement result = RunWiFiScanning();

            Assert.Equal("success", result["Status"].InnerText);
            // Sorting by SSID keeps the comparison independent of scan order.
            Dictionary<string, string>[] aps = result.SelectNodes("WifiScanningWrapper/WifiScanning").Cast<XmlNode>().Select(Fields).OrderBy(f => f["SSID"]).ToArray();
            Assert.Equal(2, aps.Length);
            Assert.Equal(new[] { "CafeGuest", "66:77:88:99:AA:BB", "11", "-71", "20", "TKIP" }, new[] { aps[0]["SSID"], aps[0]["BSSID"], aps[0]["Channel"], aps[0]["RSSI"], aps[0]["ChannelWidth"], aps[0]["PCE"] });
            // The assertions expect CCMP to be reported as "AES (CCM)" and TKIP to stay "TKIP".
            Assert.Equal(new[] { "HomeNet", "00:11:22:33:44:55", "6", "-45", "40", "AES (CCM)" }, new[] { aps[1]["SSID"], aps[1]["BSSID"], aps[1]["Channel"], aps[1]["RSSI"], aps[1]["ChannelWidth"], aps[1]["PCE"] });
        }

        [Fact]
        public void ScanWithoutWiFiInterfacesFails()
        {
            XmlElement result = RunWiFiScanning();

            Assert.Equal("failed", result["Status"].InnerText);
            Assert.Null(result["WifiScanningWrapper"]);
        }

        [Fact]
        public void ConnectedNetworkComesFromTheRadio()
        {
            File.WriteAllText(RadioFile, TwoAccessPoints);

            NetworkInfoUtil info = Utils.getConnectedNetworkInfo();

            // The expected format is SSID,BSSID,RSSI,channel,width. RSSI comes from the bss line,
            // not the connected line's quality.
            Assert.Equal("HomeNet,00:11:22:33:44:55,-45,6,40", info.ToString());
        }

        [Fact]
        public void ConnectedNetworkComesFromTheConnectedAdapterWhenAnotherIsNot()
        {
            // The first interface has no connected line, and the one after it does. info?. turns a
            // null into an assertion failure instead of a NullReferenceException.
            File.WriteAllText(RadioFile, "interface name=Wi-Fi-USB\n" + TwoAccessPoints);

            NetworkInfoUtil info = Utils.getConnectedNetworkInfo();

            Assert.Equal("HomeNet,00:11:22:33:44:55,-45,6,40", info?.ToString());
        }

        [Fact]
        public void ScanListsTheRatesOfEveryStreamCount()
        {
            File.WriteAllText(RadioFile, TwoAccessPoints);

            XmlElement result = RunWiFiScanning();

            Dictionary<string, string> homeNet = result.SelectNodes("WifiScanningWrapper/WifiScanning").Cast<XmlNode>().Select(Fields).Single(f => f["SSID"] == "HomeNet");
            Assert.Equal("2", homeNet["NumberOfStreams"]);
            Assert.Equal("15, 30, 45, 60, 90, 120, 135, 150, 180, 240, 270, 300", homeNet["SupportedDataRates"]);
        }

        [Fact]
        public void XPScanReportsFiveGigahertzChannels()
        {
            // <channel> holds a frequency in kHz. 2437000 gives (2437 - 2407) / 5 = 6, 5180000
            // gives (5180 - 5000) / 5 = 36, and 5745000 gives 149.
            LinkedList<WirelessAPInfo> aps = NetshUtils.parseWirelessScanResult(
                "<scan><result><bssid>00:11:22:33:44:55</bssid><ssid>HomeNet</ssid><channel>2437000</channel></result>" +
                "<result><bssid>00:11:22:33:44:66</bssid><ssid>HomeNet5</ssid><channel>5180000</channel></result>" +
                "<result><bssid>00:11:22:33:44:77</bssid><ssid>Office5</ssid><channel>5745000</channel></result></scan>", "XP");

            Assert.Equal(new[] { "6", "36", "149" }, aps.Select(ap => ap.Channel).ToArray());
        }

        // A network name with XML markup characters stays the name in the result document
        [Fact]
        public void ScanEscapesTheNetworkName()
        {
            // Replace changes only the plain-text lines, which the result's name is expected to
            // come from.
            File.WriteAllText(RadioFile, TwoAccessPoints.Replace("CafeGuest", "Fish&Chips"));

            XmlElement result = RunWiFiScanning();

            Assert.Equal(new[] { "Fish&Chips", "HomeNet" }, result.SelectNodes("WifiScanningWrapper/WifiScanning").Cast<XmlNode>().Select(ap => Fields(ap)["SSID"]).OrderBy(s => s).ToArray());
        }

        [Fact]
        public void ConnectedWiFiEscapesTheNetworkName()
        {
            // Replacing HomeNet renames both the connected line and the matching bss line.
            File.WriteAllText(RadioFile, TwoAccessPoints.Replace("HomeNet", "Fish&Chips"));
            TestProfileNew profile = new TestProfileNew(0);
            profile.profileDataXML = "<TestProfile><Tests><Test><TestId>8</TestId><TestName>Connected</TestName><TestType>Connected WiFi</TestType></Test></Tests></TestProfile>";
            profile.parseProfileXml();

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(profile.profileTestList.Single().startExecution());

            Assert.Equal("Fish&Chips", doc.DocumentElement["ConnectedWiFi"]["SSID"].InnerText);
            Assert.Equal("00:11:22:33:44:55", doc.DocumentElement["ConnectedWiFi"]["BSSID"].InnerText);
        }
    }
}
