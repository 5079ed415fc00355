using System;
using System.Configuration;
using System.Device.Location;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Xml;
using CoreWlcClient;
using Xunit;

namespace Tests
{
    // Needs the project's network namespaces (stubs/netns.sh up) and the run inside them (ip netns exec gfagent dotnet test ...):
    // outside, the gateway found and the unused address's route are the machine's own.
    public class InAgentNamespaceFactAttribute : FactAttribute
    {
        public InAgentNamespaceFactAttribute()
        {
            // Setting Skip in the constructor makes xunit report these tests as skipped rather
            // than failed. The gfa0 interface marks the agent namespace.
            if (!NetworkInterface.GetAllNetworkInterfaces().Any(n => n.Name == "gfa0"))
                Skip = "run inside the agent's network namespace: stubs/netns.sh up; ip netns exec gfagent dotnet test";
        }
    }

    public class NetworkTestsTests
    {
        static NetworkTestsTests()
        {
            // Runs once, before the first test of this class.
            AgentFolder.Init();
        }

        // Runs one test as TestProfileNew creates it from the profile XML, and returns its <Result>
        private static XmlElement Run(string type, string name, string paramsXml)
        {
            TestProfileNew profile = new TestProfileNew(0);
            // name, type and paramsXml are pasted into the XML unescaped, so they must be
            // well-formed markup.
            profile.profileDataXML = "<TestProfile><Tests><Test><TestId>7</TestId><TestName>" + name + "</TestName><TestType>" + type
                + "</TestType><params>" + paramsXml + "</params></Test></Tests></TestProfile>";
            profile.parseProfileXml();
            // Single throws unless the profile yields exactly one test.
            WFSMTest test = profile.profileTestList.Single();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(test.startExecution());
            Assert.Equal("finished", test.ExeuctionStatus); // TestProfileExecutorNew reads it after each test
            return doc.DocumentElement;
        }

        private static string Param(string name, string value)
        {
            return "<param><name>" + name + "</name><value>" + value + "</value></param>";
        }

        [Fact]
        public void PingWanToLocalHostMeasuresLatencyAndMos()
        {
            // Loopback replies come back near-instantly: 4 sent, none lost, and MOS is expected
            // above 4.
            XmlElement result = Run("Ping", "Ping WAN", Param("host", "127.0.0.1") + Param("count", "4"));

            Assert.Equal("success", result["Status"].InnerText);
            Assert.Equal("0", result["PingWAN"]["PercentagePacketLoss"].InnerText);
            Assert.Equal("4", result["PingWAN"]["TotalNumberOfSentPackets"].InnerText);
            Assert.True(double.Parse(result["PingWAN"]["MOS"].InnerText) > 4);
        }

        [InAgentNamespaceFact]
        public void PingWanToUnusedAddressLosesAllAndFails()
        {
            // No host answers this address inside the namespace, so both packets are lost.
            XmlElement result = Run("Ping", "Ping WAN", Param("host", "10.77.9.9") + Param("count", "2"));

            Assert.Equal("failed", result["Status"].InnerText);
            // The message is compared exactly, including the two dots before the host.
            Assert.Equal("Pinging to WAN host failed ..10.77.9.9", result["Message"].InnerText);
            Assert.Null(result["PingWAN"]);
        }

        [InAgentNamespaceFact]
        public void PingLanPingsTheDefaultGateway()
        {
            XmlElement result = Run("Ping", "Ping LAN", "");

            Assert.Equal("success", result["Status"].InnerText);
            // The default gateway of the agent namespace. Outside it, this would be the machine's
            // own gateway.
            Assert.Equal("10.77.0.1", result["PingLAN"]["Host"].InnerText);
            Assert.Equal("0", result["PingLAN"]["PercentagePacketLoss"].InnerText);
            Assert.True(double.Parse(result["PingLAN"]["AvgLatency"].InnerText) >= 0);
            Assert.True(double.Parse(result["PingLAN"]["MOS"].InnerText) > 4);
        }

        // dnsmasq on this machine, on the port of appSettings "DnsServer", answering only the names it is given
        private static Process StartDnsServer()
        {
            // DnsServer must look like "host:port". Without a colon, [1] throws
            // IndexOutOfRangeException.
            string port = ConfigurationManager.AppSettings["DnsServer"].Split(':')[1];
            // --no-resolv and --no-hosts limit answers to the --address name. --keep-in-foreground
            // keeps the process alive so Kill stops the server itself. --log-facility=- logs to
            // stderr.
            Process dnsmasq = Process.Start(new ProcessStartInfo("dnsmasq", "--keep-in-foreground --conf-file=/dev/null --no-resolv --no-hosts --bind-interfaces"
                + " --listen-address=127.0.0.1 --port=" + port + " --address=/agent.gardafen.test/10.77.0.5 --log-facility=- --pid-file=")
                { UseShellExecute = false, RedirectStandardError = true });
            // Blocks until dnsmasq logs its first line, so the query does not race the startup.
            dnsmasq.StandardError.ReadLine(); // "started, ..."
            return dnsmasq;
        }

        [Fact]
        public void DnsResolvesANameTheLocalServerKnows()
        {
            Process dnsmasq = StartDnsServer();
            try
            {
                XmlElement result = Run("DNS", "DNS", Param("host", "agent.gardafen.test"));

                Assert.Equal("success", result["Status"].InnerText);
                Assert.Equal("1", result["DNS"]["AnswerServersCount"].InnerText);
                Assert.Equal("127.0.0.1", result["DNS"]["UsedNameServerIP"].InnerText);
            }
            finally
            {
                // This runs even when an assertion fails, which frees the port for
                // DnsQueryThatThrowsIsReportedFailed.
                dnsmasq.Kill();
                dnsmasq.WaitForExit();
            }
        }

        [Fact]
        public void DnsWithoutHostParamFails()
        {
            XmlElement result = Run("DNS", "DNS", "");

            Assert.Equal("failed", result["Status"].InnerText);
            Assert.Equal("DNS host name is not available...", result["Message"].InnerText);
        }

        [Fact]
        public void DnsQueryThatThrowsIsReportedFailed()
        {
            // no server listens on the DnsServer port: the query throws
            XmlElement result = Run("DNS", "DNS", Param("host", "agent.gardafen.test"));

            // A missing host and a query that throws produce the same message, so only Status and
            // Message tell them apart.
            Assert.Equal("failed", result["Status"].InnerText);
            Assert.Equal("DNS host name is not available...", result["Message"].InnerText);
        }

        [Fact]
        public void ConnectedWiFiPingsTheConfiguredHost()
        {
            XmlElement result = Run("Connected WiFi", "Connected WiFi", ""); // InternetCheckHost = 127.0.0.1

            Assert.Equal("success", result["Status"].InnerText);
            Assert.Equal("true", result["ConnectedWiFi"]["isInternetReachable"].InnerText);
        }

        [Fact]
        public void DeviceGpsReportsThePositionTheWatcherGave()
        {
            // watcher_PositionChanged is private and bound by name. Renaming it makes
            // CreateDelegate throw ArgumentException at runtime.
            GeoCoordinateWatcher watcher = new GeoCoordinateWatcher(); // as CoreController.Initialization starts it; GpsPosition = 52.52,13.405
            watcher.PositionChanged += (EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>>)Delegate.CreateDelegate(
                typeof(EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>>), new CoreController(true), "watcher_PositionChanged");
            watcher.Start();

            XmlElement result = Run("Device GPS", "Device GPS", "");

            Assert.Equal("success", result["Status"].InnerText);
            Assert.Equal("52.52", result["DeviceGPS"]["Latitude"].InnerText);
            Assert.Equal("13.405", result["DeviceGPS"]["Longitude"].InnerText);
        }

        [Fact]
        public void DeviceGpsWithoutPositionFails()
        {
            // Process-wide settings: later tests in this process see these zero coordinates too.
            // The test expects them to count as no position.
            CoreWlcClient.Properties.Settings.Default.Latitude = "0.000000";
            CoreWlcClient.Properties.Settings.Default.Longitude = "0.000000";

            XmlElement result = Run("Device GPS", "Device GPS", "");

            Assert.Equal("failed", result["Status"].InnerText);
            Assert.Null(result["DeviceGPS"]["Latitude"]);
        }

        [Fact]
        public void BeaconReportsUnsupportedAndFinishes()
        {
            XmlElement result = Run("Proximity iBeacon", "Proximity iBeacon", "");

            Assert.Equal("failed", result["Status"].InnerText);
            // isSupported sits directly under Result, not under a named child element.
            Assert.Equal("false", result["isSupported"].InnerText);
        }
    }
}
