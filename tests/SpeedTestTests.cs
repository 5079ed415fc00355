using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml;
using CoreWlcClient;
using NSpeedTest;
using NSpeedTest.Models;
using SpeedTestNet;
using Xunit;

namespace Tests
{
    public class SpeedTestTests
    {
        // App.config's "SpeedTestServersUrl" is http://127.0.0.1:47802/, the list this server serves
        private static Process StartSpeedTestServer(string name = "Local Speed Server")
        {
            Process server = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SpeedTestServer.exe"),
                "47801 47802 \"" + name + "\" Gardafen 12.97 77.59") { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the server prints its first line, so the list URL on 47802 is being
            // served.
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
            // TestType must be SPEED_TEST_TYPE, and TestXMLData has empty params, matching what
            // parseProfileXml gives a "Speed Test" entry.
            test.helper = new WFSMTestHelper
            {
                TestID = "31", TestName = "Speed Test", TestType = WFSConstants.SPEED_TEST_TYPE, ExecutionID = "1", TestProfileID = "5",
                TestXMLData = "<TestId>31</TestId><TestName>Speed Test</TestName><TestType>Speed Test</TestType><params></params>"
            };
            // Running on a task turns a hang into an assertion failure at the timeout. The task
            // itself keeps running.
            Task<string> run = Task.Run(() => test.startExecution());
            Assert.True(run.Wait(TimeSpan.FromSeconds(seconds)), "the speed test did not finish");
            // ExeuctionStatus is checked before the result is parsed, as the executor does.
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
        public void ServerNameWithAmpersandKeepsResultXmlWellFormed()
        {
            // An unescaped "&" in ServerName would make LoadXml throw.
            Process server = StartSpeedTestServer("R&D Speed Server");
            try
            {
                XmlDocument result = RunSpeedTest(120);

                Assert.Equal("success", result.SelectSingleNode("Result/Status").InnerText);
                Assert.Equal("R&D Speed Server", result.SelectSingleNode("Result/SpeedTest/ServerName").InnerText);
            }
            finally
            {
                server.Kill();
            }
        }

        // the per-worker speeds the download and upload managers keep while the test runs
        private static List<double> WorkerSpeeds(DownloadUploadManager manager)
        {
            // Reads the private processedDataInfo field by name; renaming it makes GetField return
            // null.
            var workers = (Dictionary<SpeedTestSocket, SpeedDataInfo>)typeof(DownloadUploadManager)
                .GetField("processedDataInfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
            return workers.Values.Select(worker => worker.speed).ToList();
        }

        [Fact]
        public void WorkerSpeedsStayFiniteDuringDownloadAndUpload()
        {
            Process server = StartSpeedTestServer();
            try
            {
                Server host = SpeedTestNetManager.GetNearestServers()[0];
                List<double> speeds = new List<double>();

                DownloadManager download = new DownloadManager(host, TestConfigSelector.getSlowConfig());
                // The handler snapshots the speeds at the first update and then cancels, so the
                // run stays short. The lock guards the list against calls on other threads.
                download.UpdateSpeedometerWithNewSpeedEvent += (speed) => { lock (speeds) speeds.AddRange(WorkerSpeeds(download)); download.CancelTest(); };
                download.StartDownloadSpeedTest();

                UploadManager upload = new UploadManager(host, TestConfigSelector.getSlowConfig());
                upload.UpdateSpeedometerWithNewSpeedForUploadEvent += (speed) => { lock (speeds) speeds.AddRange(WorkerSpeeds(upload)); upload.CancelTest(); };
                upload.StartUploadSpeedTest();

                Assert.NotEmpty(speeds);
                Assert.All(speeds, speed => Assert.False(double.IsInfinity(speed)));
            }
            finally
            {
                server.Kill();
            }
        }

        [Fact]
        public void UploadToUnreachableServerFails()
        {
            Process server = StartSpeedTestServer();
            // The list was fetched while the server ran, so the nearest server now names a host
            // that no longer answers.
            server.Kill();
            server.WaitForExit();

            // as SpeedTestUsingSpeedTestNet starts the upload test
            UploadManager upload = new UploadManager(SpeedTestNetManager.GetNearestServers()[0], TestConfigSelector.getBestConfigForSpeedForUpload());
            string failure = null;
            bool finished = false;
            upload.UploadDidFailedWithReasonEvent += (reason) => failure = reason;
            upload.UploadDidFinishedEvent += () => finished = true;
            upload.StartUploadSpeedTest();

            // The failure event fires and the finish event does not; the two are expected to be
            // exclusive here.
            Assert.NotNull(failure);
            Assert.False(finished);
        }

        [Fact]
        public void SocketBuiltFromServerDownloads()
        {
            Process server = StartSpeedTestServer();
            try
            {
                // nothing in the agent builds a socket from a Server, so the socket is built here
                SpeedTestSocket socket = new SpeedTestSocket(SpeedTestNetManager.GetNearestServers()[0], TestConfigSelector.getSlowConfig());
                long received = 0;
                // Stops after the first chunk of data. The finish event then reports the total
                // length received.
                socket.DidProcessedDataEvent += (worker, length) => worker.StopSpeedTest();
                socket.DidFinishProcessingDataEvent += (worker, length) => received = length;
                socket.StartDownloadTest();

                Assert.True(received > 0);
            }
            finally
            {
                server.Kill();
            }
        }

        [Fact]
        public void SpeedTestResultXmlEscapesUrl()
        {
            // SpeedTest, the HTTP speed test no profile builds any more, makes its result XML here
            XmlDocument result = new XmlDocument();
            // The URL carries "&" and a query string, which must survive as escaped text in the
            // result XML.
            result.LoadXml(new SpeedTest().toXml(new SpeedTestUtil { Status = "success", Url = "http://127.0.0.1:47802/512MB.zip?size=512&unit=MB" }));

            Assert.Equal("http://127.0.0.1:47802/512MB.zip?size=512&unit=MB", result.SelectSingleNode("Result/SpeedTest/URL").InnerText);
        }

        [Fact]
        public void UnreachableServerGivesFailedResult()
        {
            Process server = StartSpeedTestServer();
            server.Kill();
            server.WaitForExit();

            // A shorter timeout than a full run, because the failure should come quickly.
            XmlDocument result = RunSpeedTest(30);

            Assert.Equal("failed", result.SelectSingleNode("Result/Status").InnerText);
            Assert.Null(result.SelectSingleNode("Result/SpeedTest"));
        }
    }
}
