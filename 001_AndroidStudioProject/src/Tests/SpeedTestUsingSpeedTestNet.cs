using System;
using System.Data;
using System.Threading;
using System.Net;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Xml;
using CoreWlcClient.Properties;
using NSpeedTest;
using NSpeedTest.Models;
using System.Timers;
using System.Text;
using System.Security;

namespace CoreWlcClient
{
    /// <summary>
    /// Runs the test through the NSpeedTest managers. The managers signal through events, and
    /// startExecution blocks until one handler clears isTestRunning.
    /// </summary>
    class SpeedTestUsingSpeedTestNet : WFSMTest
    {
        private string host = "";
        private string testID = "";
        private Server serverInUse;
        private SpeedTestUtil speedTestResultData = new SpeedTestUtil();
        private SpeedTestNet.DownloadManager manager;
        private SpeedTestNet.UploadManager umanager;
        private bool isStopClick;
        private NetworkInfoUtil netInfoUtil;
        /// <summary>
        /// Cleared by a failure handler, by UploadDidFinished, or by cancelExecution. The wait loop
        /// checks it every 200 ms.
        /// </summary>
        private bool isTestRunning;

        public override string startExecution()
        {
            string resultXml = "";
            try
            {
                parseXml(helper.TestXMLData);
            }
            catch (Exception e)
            {
                Logger.Log("xml is " + helper.TestXMLData);
                Logger.Log("cannot parse input xml..." + e.Message);
                Logger.Log(e.ToString());
                ExeuctionStatus = "finished";
                throw e;
            }

            Log("Server to use is: " + serverInUse?.ToString());

            // toXml reads Host, Name and Sponsor from this server, so a null server must stop the
            // test here.
            if (serverInUse == null)
            {
                Log("Can't start speed test as server is null...");
                ExeuctionStatus = "finished";
                throw new Exception("Cannot perform speedtest, Invalid speedtest server.");
            }

            try
            {
                // Set before any manager starts so a fast failure event cannot be overwritten
                // afterwards.
                isTestRunning = true;
                // start pre config test only if it's not been performed earlier...
                if (SpeedTestNet.TestConfigSelector.isPreConfigDone() == false)
                {
                    Log("Preconfig is not yet done so starting preconfig test...");
                    // The preconfig run has its own manager. When it finishes,
                    // Manager_DonePreConfigTestEvent discards it and starts the real download
                    // test.
                    manager = new SpeedTestNet.DownloadManager(serverInUse, SpeedTestNet.TestConfigSelector.getPreConfig());
                    manager.DonePreConfigTestEvent += Manager_DonePreConfigTestEvent;
                    manager.PreConfigTestFailedEvent += () => DownloadDidFailedWithReason("Unable to perform speed test, please check internet connection and try again.");

                    // A one-shot 200 ms timer starts the preconfig on a timer thread, so this
                    // method reaches the wait loop first.
                    System.Timers.Timer TimeInitiateProbe = new System.Timers.Timer(200);
                    TimeInitiateProbe.Elapsed += (s, e) =>
                    {
                        manager.StartPreConfigTest();
                    };
                    TimeInitiateProbe.AutoReset = false;
                    TimeInitiateProbe.Start();
                }
                else
                {
                    StartSpeedTest();
                }

                // Wait until speed test is finished...
                while (isTestRunning)
                {
                    try
                    {
                        Thread.Sleep(200);
                    }
                    catch (Exception)
                    {
                        Log("SpeedTest thread got intruppted..");
                    }
                }
                //6. Once all work of speed test is completed, let us convert it to a xml string and return it to client...
                if (isStopClick == true)
                {
                    // A cancelled run throws instead of returning result XML.
                    throw new Exception("Speed test was stopped...");
                }
                Log("Speed test finished, preparing data...");

                resultXml = toXml(speedTestResultData);
                ExeuctionStatus = "finished";
                Log(resultXml);
            }
            catch (Exception error)
            {
                Log("Unable to perform speedtest. Reason - " + error.Message);
                Log(error.ToString());
                Logger.DumpStackTrace();

                // Only the download manager is cleaned up here.
                if (manager != null)
                    manager.PerformCleanup();
                ExeuctionStatus = "finished";
                throw error;
            }

            return resultXml;
        }

        public override void cancelExecution()
        {
            // The flag is set first so a pending upload timer will not start. isTestRunning is
            // cleared last, which releases the wait loop.
            isStopClick = true;
            stopSpeedTest();
            isTestRunning = false;
        }

        public override void parseXml(string xmlToParse)
        {
            // Set a root node, so that it could be converted into an XML object
            xmlToParse = "<Test>" + xmlToParse + "</Test>";

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlToParse);
            testID = doc.SelectSingleNode("Test/TestId").InnerText;
            XmlNodeList nodeList = doc.SelectNodes("Test/params/param");

            // get the last used server
            string lastUsedHost = Settings.Default.PreviousHost;
            serverInUse = NSpeedTest.SpeedTestNetManager.GetServerForHost(lastUsedHost);
        }

        // returns xml as string
        public override string toXml(object result)
        {
            // Network and server details are written only on success. serverInUse is non-null
            // because startExecution checks it.
            SpeedTestUtil sResult = (SpeedTestUtil)result;
            StringBuilder sb = new StringBuilder();

            sb.Append("<Result type=\"Speed Test\">");
            sb.Append("<TestID>" + SecurityElement.Escape(testID) + "</TestID>");
            sb.AppendLine("<CompletedTime>" + string.Format("{0:MM'/'dd'/'yyyy hh:mm:ss tt}", DateTime.UtcNow) + "</CompletedTime>");
            if (!sResult.Status.Equals("success"))
            {
                sb.Append("<Status>failed</Status>");
                sb.Append("<Message>" + SecurityElement.Escape(sResult.Status) + "</Message>");
            }
            else
            {
                sb.Append("<Status>success</Status>");
                sb.Append("<Message>executed successfully</Message>");

                sb.Append("<SpeedTest><Ssid>" + SecurityElement.Escape(sResult.SSID) + "</Ssid>");
                sb.Append("<Bssid>" + sResult.BSSID + "</Bssid>");
                sb.Append("<Time>" + sResult.Time.ToString() + "</Time>");
                sb.Append("<Size>" + sResult.Size.ToString() + "</Size>");
                sb.Append("<Speed>" + sResult.Speed + "</Speed>");
                sb.Append("<UploadSpeed>" + sResult.UpSpeed + "</UploadSpeed>");
                sb.Append("<URL>" + SecurityElement.Escape(serverInUse.Host) + "</URL>");
                sb.Append("<ServerName>" + SecurityElement.Escape(serverInUse.Name) + "</ServerName>");
                sb.Append("<SponsorName>" + SecurityElement.Escape(serverInUse.Sponsor) + "</SponsorName>");
                sb.Append("<Channel>" + sResult.Channel + "</Channel>");
                sb.Append("<SpeedDelay>" + sResult.SpeedDelay + "</SpeedDelay>");
                sb.Append("<GatewayDelay>" + sResult.GatewayDelay + "</GatewayDelay>");
                sb.Append("<TxRate>" + sResult.TxRate + "</TxRate>");
                sb.Append("<GatewayIP>" + sResult.GatewayIP + "</GatewayIP>");
                sb.Append("<RSSI>" + sResult.RSSI + "</RSSI>");
                sb.Append("</SpeedTest>");
            }
            sb.Append("</Result>");

            return sb.ToString();
        }

        private void stopSpeedTest()
        {
            // Each cleanup has its own try block so upload cleanup still runs if download cleanup
            // throws.
            try
            {
                if (manager != null)
                    manager.PerformCleanup();
            }
            catch (Exception downloadSpeedTest)
            {
                Log(" Unable to stop download speed test..." + downloadSpeedTest.Message);
                Logger.DumpStackTrace();
            }
            try
            {
                if (umanager != null)
                    umanager.PerformCleanup();
            }
            catch (Exception uploadSpeedTest)
            {
                Log(" Unable to stop upload speed test..." + uploadSpeedTest.Message);
                Logger.DumpStackTrace();
            }
        }

        private void StartSpeedTest()
        {
            Log(" starting download test...");
            netInfoUtil = Utils.getConnectedNetworkInfo();
            populateNetworkDetails();


            // start download test if preconfig is already done in the background
            manager = new SpeedTestNet.DownloadManager(serverInUse, SpeedTestNet.TestConfigSelector.getBestConfigForSpeedForDownload());
            // Handlers are attached before StartDownloadSpeedTest so no early event is missed.
            manager.DidReceiveConnectionDelayEvent += DidReceiveConnectionDelay;
            manager.DownloadDidFailedWithReasonEvent += DownloadDidFailedWithReason;
            manager.DownloadDidFinishedEvent += DownloadDidFinished;
            manager.UpdateSpeedometerWithNewSpeedEvent += UpdateSpeedometerWithNewSpeed;
            manager.UpdateSpeedometerAtSecondsEvent += Manager_UpdateSpeedometerAtSecondsEvent;
            manager.ReportFinalSpeedOfTestEvent += ReportFinalSpeedOfTestEvent;
            manager.StartDownloadSpeedTest();
        }

        private void Manager_DonePreConfigTestEvent()
        {
            Log(" preconfig speed test is done...");
            if (manager != null)
            {
                // The preconfig manager is cleaned up before StartSpeedTest replaces it.
                manager.PerformCleanup();
            }
            manager = null;
            StartSpeedTest();// now start the actual speedtest using the config received from server in preconfig test...
        }

        void Manager_UpdateSpeedometerAtSecondsEvent(int secondsPassed)
        {
        }

        void DidReceiveConnectionDelay(float connectionDelay)
        {
            speedTestResultData.SpeedDelay = connectionDelay.ToString() + "";
        }

        /// <summary>
        /// Records the reason as Status, so toXml reports failed, and then releases the wait loop.
        /// </summary>
        void DownloadDidFailedWithReason(string failedReason)
        {
            Log("Download speed test failed with reason as " + failedReason);
            stopSpeedTest();
            speedTestResultData.Status = failedReason;
            isTestRunning = false;
        }

        void DownloadDidFinished()
        {
            // Only releases the download manager. The upload is started from
            // ReportFinalSpeedOfTestEvent.
            if (manager != null)
                manager.PerformCleanup();
            manager = null;
        }

        void ReportFinalSpeedOfTestEvent(double finalSpeed)
        {
            speedTestResultData.Speed = finalSpeed.ToString("0.00");

            if (!isStopClick) // don't start upload speed test if the user clicked on stop button
            {
                // The upload starts 1 s later on a one-shot timer. isStopClick is checked again
                // when the timer fires because a cancel can arrive during that second.
                System.Timers.Timer TimeOutTimerImage = new System.Timers.Timer(1000);
                TimeOutTimerImage.Elapsed += (s, e) =>
                {
                    if (!isStopClick)
                        startUploadTest();
                };
                TimeOutTimerImage.AutoReset = false;
                TimeOutTimerImage.Start();
            }

        }

        void UpdateSpeedometerWithNewSpeed(double newSpeed)
        {
        }

        private void startUploadTest()
        {
            Utils.freeAppMemory();
            try
            {
                umanager = new SpeedTestNet.UploadManager(serverInUse, SpeedTestNet.TestConfigSelector.getBestConfigForSpeedForUpload());
                umanager.UpdateSpeedometerWithNewSpeedForUploadEvent += UpdateSpeedometerWithNewSpeedForUpload;
                umanager.UploadDidFinishedEvent += UploadDidFinished;
                umanager.UploadDidFailedWithReasonEvent += UploadDidFailedWithReason;
                umanager.UpdateSpeedometerAtSecondsForUploadEvent += Manager_UpdateSpeedometerAtSecondsEventForUpload;
                umanager.ReportFinalSpeedOfTestForUploadEvent += ReportFinalSpeedOfTestForUploadEvent;
                umanager.StartUploadSpeedTest();
            }
            catch (Exception e)
            {
                // A setup failure goes through UploadDidFailedWithReason so the wait loop still
                // ends.
                Log("Unable to perform upload speed test -  " + e.ToString());
                Log(e.ToString());
                ExeuctionStatus = "finished";
                UploadDidFailedWithReason(e.Message);
            }
        }

        void ReportFinalSpeedOfTestForUploadEvent(double speed)
        {
            speedTestResultData.UpSpeed = speed.ToString("0.00");
        }

        void Manager_UpdateSpeedometerAtSecondsEventForUpload(int secondsPassed)
        {
        }

        void UploadDidFailedWithReason(string failedReason)
        {
            Log("Upload speed test failed with reason as " + failedReason);
            stopSpeedTest();
            speedTestResultData.Status = failedReason;
            isTestRunning = false;
        }

        void UpdateSpeedometerWithNewSpeedForUpload(double newSpeed)
        {
        }

        /// <summary>
        /// This is the only place Status becomes "success", so a run whose upload never finishes
        /// cannot report success.
        /// </summary>
        void UploadDidFinished()
        {
            Log("Uplaoad speed test also finished...");
            stopSpeedTest();
            speedTestResultData.Status = "success";
            isTestRunning = false;
        }

        public void populateNetworkDetails()
        {
            try
            {
                speedTestResultData.RSSI = netInfoUtil.Rssi;
                speedTestResultData.BSSID = netInfoUtil.Bssid;
                speedTestResultData.SSID = netInfoUtil.Ssid;
                speedTestResultData.Channel = netInfoUtil.Channel;

                // With no gateway, address is null and ToString throws. The catch leaves GatewayIP
                // unset.
                IPAddress address = GetGatewayAddress();
                speedTestResultData.GatewayIP = address.ToString();

                // there is no way to find gateway ping delay using WLAN API, so let us not bother getting this info...
            }
            catch (Exception e)
            {
                Log("SpeedTest: Unable to get network information...." + e.Message);
            }
        }

        private IPAddress GetGatewayAddress()
        {
            GatewayIPAddressInformation address = NetworkInterface.GetAllNetworkInterfaces()
                .Where((NetworkInterface ni) => ni.OperationalStatus == OperationalStatus.Up)
                .SelectMany((NetworkInterface ni) => ni.GetIPProperties().GatewayAddresses)
                .FirstOrDefault();

            if (address == null) return null;

            return address.Address;
        }

        private void Log(string str)
        {
            // The prefix separates these lines from the older SpeedTest log lines.
            Logger.Log("SpeedTestNew: " + str);
        }
    }
}
