using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using CoreWlcClient;
using CoreWlcClient.Models;
using Xunit;

namespace Tests
{
    // Needs the stand-in capture program installed in the agent's Program Files folder; starts its own
    // moto_server at appSettings S3ServiceURL.
    public class PacketCaptureTests
    {
        /// <summary>
        /// new Uri(S3).Port gives the port moto_server listens on. For an http URL with no explicit
        /// port, that is 80.
        /// </summary>
        static readonly string S3 = ConfigurationManager.AppSettings["S3ServiceURL"];

        [Fact]
        public void CaptureIsUploadedToS3()
        {
            long id = QueueCapture(null);
            string radio = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["WlanRadioFile"]);
            // The "&" in the SSID checks that the result XML escapes it. The file is deleted
            // inside the action, after the run.
            File.WriteAllText(radio, "interface name=Wi-Fi\nconnected ssid=R&D bssid=00:11:22:33:44:55 channel=6 quality=90 txrate=300000 phy=7 auth=RSNA_PSK\n");
            WithS3(() =>
            {
                RunProfile(id);
                File.Delete(radio);
                XmlDocument result = Result(id);
                Assert.Equal("R&D", result.SelectSingleNode("//SSID").InnerText);
                // Equals NumberOfPacket in QueueCapture.
                Assert.Equal("4", result.SelectSingleNode("//CapturedPacketCount").InnerText);
                string url = result.SelectSingleNode("//S3URL").InnerText;
                Assert.StartsWith(S3 + "/" + ConfigurationManager.AppSettings["S3BucketName"] + "/capture-tests/", url);
                // Comparing FileSize with the bytes downloaded from S3 shows that the whole file
                // was uploaded.
                Assert.Equal(result.SelectSingleNode("//FileSize").InnerText, new WebClient().DownloadData(url).Length.ToString());
            });
        }

        [Fact]
        public void CaptureLeftPartialWhileS3IsDownIsFinishedByTheRetry()
        {
            long id = QueueCapture(null);
            // No S3 server runs yet, so the upload fails and the execution is left
            // partial_finished.
            RunProfile(id);
            Assert.Contains(id, Executions("partial_finished"));
            WithS3(Retry);
            Assert.Contains(id, Executions("finished"));
            Assert.StartsWith(S3 + "/", Result(id).SelectSingleNode("//S3URL").InnerText);
        }

        [Fact]
        public void CloudSharkUploadLeftPendingIsFinishedByTheRetry()
        {
            // A free port that nothing listens on while RunProfile runs, so the CloudShark upload
            // fails and stays pending.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string cloudShark = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            long id = QueueCapture(cloudShark);
            WithS3(() =>
            {
                RunProfile(id);
                Assert.Contains(id, Executions("partial_finished"));
                HttpListener listener = new HttpListener();
                listener.Prefixes.Add(cloudShark + "/");
                listener.Start();
                // Answers exactly one request. The id "c1" in the reply becomes the /captures/c1
                // part of CloudSharkURL.
                Task.Run(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] reply = Encoding.UTF8.GetBytes("{\"id\": \"c1\"}");
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                });
                Retry();
                listener.Close();
            });
            Assert.Equal(cloudShark + "/captures/c1", Result(id).SelectSingleNode("//CloudSharkURL").InnerText);
        }

        static long QueueCapture(string cloudShark)
        {
            AgentFolder.Init();
            // Must equal UserProfileID below and the profile id Executions queries by.
            CoreWlcClient.Properties.Settings.Default.Profile_ID = "capture-tests";
            CoreWlcClient.Properties.Settings.Default.isConnectedToServer = false;
            string cloudSharkParams = cloudShark == null ? "" : "<param><name>UploadToCloudShark</name><value>true</value></param><param><name>CloudSharkServer</name><value>" + cloudShark + "</value></param><param><name>CloudSharkAPIKey</name><value>k1</value></param>";
            TestProfileExecutionModel execution = new TestProfileExecutionModel { UserProfileID = "capture-tests", TestProfileID = "7", ProfileName = "Capture", ExecutionMode = "auto" };
            execution.ProfileData = "<TestProfile><ProfileId>7</ProfileId><ProfileName>Capture</ProfileName><Tests><Test><TestId>31</TestId><TestName>Office capture</TestName><TestType>Wireless Capture</TestType><params><param><name>NumberOfPacket</name><value>4</value></param>" + cloudSharkParams + "</params></Test></Tests></TestProfile>";
            DatabaseCE.copyTestProfileToExecutionTable(execution);
            // id is read after copyTestProfileToExecutionTable has stored the execution.
            return execution.id;
        }

        // Runs the queued profile as the agent does, while datagrams on the loopback give the capture its packets
        static void RunProfile(long id)
        {
            // The cast to int truncates ids above int.MaxValue.
            Thread run = new Thread(new TestProfileExecutorNew((int)id).StartProfileExecution);
            run.Start();
            using (UdpClient udp = new UdpClient())
            {
                // Sends one datagram every 100 ms until the profile thread ends. Port 9 is the
                // discard port; the packets only need to cross the loopback.
                while (!run.Join(100))
                {
                    udp.Send(new byte[1], 1, "127.0.0.1", 9);
                }
            }
        }

        static void Retry()
        {
            RetryQueueService service = new RetryQueueService();
            // The private timer handler is called by its exact name with a (sender, EventArgs)
            // signature. If it is renamed, GetMethod returns null and Invoke throws.
            typeof(RetryQueueService).GetMethod("StartRetrtyProcedure", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, new object[] { null, EventArgs.Empty });
            service.shutDown();
        }

        static void WithS3(Action action)
        {
            ProcessStartInfo info = new ProcessStartInfo("moto_server", "-H 127.0.0.1 -p " + new Uri(S3).Port) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process moto = Process.Start(info))
            {
                try
                {
                    // The bucket PUT is retried up to 151 times, 200 ms apart (about 30 s). After
                    // that, the filter lets the WebException through.
                    for (int i = 0; ; i++)
                    {
                        try
                        {
                            // Creating the bucket also creates the bucket the agent uploads
                            // captures to.
                            new WebClient().UploadString(S3 + "/" + ConfigurationManager.AppSettings["S3BucketName"], "PUT", "");
                            break;
                        }
                        catch (WebException) when (i < 150)
                        {
                            Thread.Sleep(200);
                        }
                    }
                    action();
                }
                finally
                {
                    // moto is killed even when the action throws, so the next test can bind the
                    // port again.
                    moto.Kill();
                    moto.WaitForExit();
                }
            }
        }

        static IEnumerable<long> Executions(string status)
        {
            return DatabaseCE.GetFinishedProfileIDsByStatus("capture-tests", status).Cast<long>();
        }

        static XmlDocument Result(long id)
        {
            XmlDocument doc = new XmlDocument();
            // Takes the first finished result; throws when the execution has none.
            doc.LoadXml(((Dictionary<string, string>)DatabaseCE.GetAllTestResultsForExeuctionID(id, "finished")[0])["results"]);
            return doc;
        }
    }
}
