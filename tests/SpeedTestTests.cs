using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using CoreWlcClient;
using NSpeedTest;
using Xunit;

namespace Tests
{
    public class SpeedTestTests
    {
        // App.config's "SpeedTestServersUrl" is http://127.0.0.1:47802/, the list this server serves
        private static Process StartSpeedTestServer()
        {
            Process server = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SpeedTestServer.exe"),
                "47801 47802 \"Local Speed Server\" Gardafen 12.97 77.59") { UseShellExecute = false, RedirectStandardOutput = true });
            server.StandardOutput.ReadLine();

            // as the agent does at start: the nearest listed server becomes the host the test uses
            SpeedTestNetManager.GetSpeedTestNetSettings();
            CoreWlcClient.Properties.Settings.Default.PreviousHost = SpeedTestNetManager.GetNearestServers()[0].Host;
            return server;
        }

        // the test as TestProfileNew.parseProfileXml builds it from a <Test> of type "Speed Test", run as TestProfileExecutorNew runs it
        private static XmlDocument RunSpeedTest(int seconds)
        {
            WFSMTest test = new SpeedTestUsingSpeedTestNet();
            test.helper = new WFSMTestHelper
            {
                TestID = "31", TestName = "Speed Test", TestType = WFSConstants.SPEED_TEST_TYPE, ExecutionID = "1", TestProfileID = "5",
                TestXMLData = "<TestId>31</TestId><TestName>Speed Test</TestName><TestType>Speed Test</TestType><params></params>"
            };
            Task<string> run = Task.Run(() => test.startExecution());
            Assert.True(run.Wait(TimeSpan.FromSeconds(seconds)), "the speed test did not finish");
            Assert.Equal("finished", test.ExeuctionStatus);

            XmlDocument result = new XmlDocument();
            result.LoadXml(run.Result);
            return result;
        }

        [Fact]
        public void SpeedTestMeasuresDownloadAndUploadWithTheNearestServer()
        {
            Process server = StartSpeedTestServer();
            try
            {
                XmlDocument result = RunSpeedTest(120);

                Assert.Equal("success", result.SelectSingleNode("Result/Status").InnerText);
                Assert.True(double.Parse(result.SelectSingleNode("Result/SpeedTest/Speed").InnerText) > 0);
                Assert.True(double.Parse(result.SelectSingleNode("Result/SpeedTest/UploadSpeed").InnerText) > 0);
                Assert.Equal("Local Speed Server", result.SelectSingleNode("Result/SpeedTest/ServerName").InnerText);
            }
            finally
            {
                server.Kill();
            }
        }

        [Fact]
        public void UnreachableServerGivesFailedResult()
        {
            Process server = StartSpeedTestServer();
            server.Kill();
            server.WaitForExit();

            XmlDocument result = RunSpeedTest(30);

            Assert.Equal("failed", result.SelectSingleNode("Result/Status").InnerText);
            Assert.Null(result.SelectSingleNode("Result/SpeedTest"));
        }
    }
}
