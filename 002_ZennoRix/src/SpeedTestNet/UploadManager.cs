using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace SpeedTestNet
{

    /// <summary>
    /// Chooses download and upload profiles from a preflight speed kept in static state, which is
    /// shared by all callers.
    /// </summary>
    public class TestConfigSelector
    {

        /// <summary>
        /// The default of 2 falls in the slow band (above 1.5 and below 4). Until a preflight speed
        /// is set, the slow profiles are chosen.
        /// </summary>
        private static double preCofigDownloadSpeed = 2;
        private static bool hasDonePreconfig = false;

        public static bool isPreConfigDone()
        {
            return hasDonePreconfig;
        }
        public static void setIsPreConfigDone(bool done)
        {
            hasDonePreconfig = done;
        }
        public static double GetPreConfigDowloadSpeed()
        {
            return preCofigDownloadSpeed;
        }
        public static void SetPreConfigDowloadSpeed(double speed)
        {
            preCofigDownloadSpeed = speed;
        }
        /// <summary>
        /// Arguments in order: start size, max size, increment, buffer size, minimum test time in
        /// ms, concurrency, label.
        /// </summary>
        private static TestConfig preflightConfigDownload = new TestConfig(600000, 2000000, 125000, 4096, 10000, 2, "Preflight check");

        private static TestConfig verySlowConfigDownload = new TestConfig(100000, 500000, 10000, 1024, 20000, 1, "Very-Very-slow-line type detected: profile selected very-slowband");
        private static TestConfig verySlowConfigUpload = new TestConfig(25000, 40000, 1000, 512, 20000, 1, "Very-Very-slow-line type detected: profile selected very-slowband");

        private static TestConfig slowConfigDownload = new TestConfig(100000, 500000, 10000, 1024, 20000, 2, "Very-slow-line type detected: profile selected slowband");
        private static TestConfig slowConfigUpload = new TestConfig(50000, 80000, 1000, 1024, 20000, 2, "Very-slow-line type detected: profile selected slowband");

        private static TestConfig narrowConfigDownload = new TestConfig(1000000, 100000000, 750000, 4096, 20000, 2, "Buffering-lover line type detected: profile selected narrowband");
        private static TestConfig narrowConfigUpload = new TestConfig(1000000, 100000000, 550000, 4096, 20000, 2, "Buffering-lover line type detected: profile selected narrowband");

        private static TestConfig broadbandConfigDownload = new TestConfig(1000000, 100000000, 750000, 65536, 20000, 32, "Broadband line type detected: profile selected broadband");
        private static TestConfig broadbandConfigUpload = new TestConfig(1000000, 70000000, 250000, 65536, 20000, 8, "Broadband line type detected: profile selected broadband");

        private static TestConfig fiberConfigDownload = new TestConfig(5000000, 120000000, 950000, 65536, 20000, 32, "Fiber / Lan line type detected: profile selected fiber");
        private static TestConfig fiberConfigUpload = new TestConfig(1000000, 70000000, 250000, 65536, 20000, 12, "Fiber / Lan line type detected: profile selected fiber");


        public static TestConfig getVerySlowConfig()
        {
            return verySlowConfigDownload;
        }

        public static TestConfig getSlowConfig()
        {
            return slowConfigDownload;
        }
        public static TestConfig getPreConfig()
        {
            return preflightConfigDownload;
        }

        public static TestConfig getBestConfigForSpeedForDownload()
        {
            return getBestConfigForSpeedForDownload(preCofigDownloadSpeed);
        }

        /// <summary>
        /// Bands: above 1.5 and below 4 is slow, 4 to 30 is narrow, above 30 and below 150 is
        /// broadband, 150 or more is fiber. Everything else, including exactly 1.5, negatives and
        /// NaN, gives very slow.
        /// </summary>
        private static TestConfig getBestConfigForSpeedForDownload(double preSpeed)
        {
            if (preSpeed > 1.5 && preSpeed < 4)
            {
                return slowConfigDownload;
            }
            else if (preSpeed >= 4 && preSpeed <= 30)
            {
                return narrowConfigDownload;
            }
            else if (preSpeed > 30 && preSpeed < 150)
            {
                return broadbandConfigDownload;
            }
            else if (preSpeed >= 150)
            {
                return fiberConfigDownload;
            }
            return verySlowConfigDownload;
        }

        public static TestConfig getBestConfigForSpeedForUpload()
        {
            return getBestConfigForSpeedForUpload(preCofigDownloadSpeed);
        }
        //For upload
        private static TestConfig getBestConfigForSpeedForUpload(double preSpeed)
        {
            // Uses the same bands as the download selector, so both profiles come from the same
            // preflight speed.
            if (preSpeed > 1.5 && preSpeed < 4)
            {
                return slowConfigUpload;
            }
            else if (preSpeed >= 4 && preSpeed <= 30)
            {
                return narrowConfigUpload;
            }
            else if (preSpeed > 30 && preSpeed < 150)
            {
                return broadbandConfigUpload;
            }
            else if (preSpeed >= 150)
            {
                return fiberConfigUpload;
            }
            return verySlowConfigUpload;
        }
    }

    /// <summary>
    /// Runs concurrency upload sockets in parallel against one server and reports their combined
    /// speed.
    /// </summary>
    public class UploadManager : DownloadUploadManager
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(UploadManager));

        #region delegates

        public event UploadDidFailedWithReason UploadDidFailedWithReasonEvent = (string a) => { };
        public event UploadDidReceiveSample UploadDidReceiveSampleEvent = delegate { };
        public event UploadDidFinished UploadDidFinishedEvent = () => { };
        public event UpdateSpeedometerWithNewSpeedForUpload UpdateSpeedometerWithNewSpeedForUploadEvent = (newSpeed) => { };
        public event UpdateSpeedometerAtSecondsForUpload UpdateSpeedometerAtSecondsForUploadEvent = delegate { };
        public event ReportFinalSpeedOfTestForUpload ReportFinalSpeedOfTestForUploadEvent = (finalSpeed) => { };

        public delegate void UploadDidFailedWithReason(string failedReason);
        public delegate void UploadDidReceiveSample(object uploadSample);
        public delegate void UploadDidFinished();
        public delegate void UpdateSpeedometerWithNewSpeedForUpload(double newSpeed);
        public delegate void UpdateSpeedometerAtSecondsForUpload(int sescondsPassed);
        public delegate void ReportFinalSpeedOfTestForUpload(double finalSpeed);
        #endregion


        public UploadManager(NSpeedTest.Models.Server server, TestConfig config) : base(server, config)
        {
        }

        /// <summary>
        /// Blocks the caller until every worker task has ended, then reports the result.
        /// </summary>
        public void StartUploadSpeedTest()
        {
            logger.Debug("Starting upload speed test...");
            doneEvents = new ManualResetEvent[(int)testConfig.concurrency];
            for (int i = 0; i < testConfig.concurrency; i++)
            {
                // Built from host and port, so the socket does not keep the Server object.
                SpeedTestSocket socket = new SpeedTestSocket(serverTouse.ipAddress(), serverTouse.Port(), testConfig);
                socket.identifer = Guid.NewGuid().ToString();
                socket.DidProcessedDataEvent += this.Socket_DidUploadedDataEvent;
                socket.DidFailedToProcessDataEvent += this.Socket_DidFailedToUploadDataEvent;
                socket.DidFinishProcessingDataEvent += this.Socket_DidFinishUploadingDataEvent;
                socket.SpeedTestStartedEvent += this.Socket_UploadSpeedTestStartedEvent;

                SpeedDataInfo dataInfo = new SpeedDataInfo();
                dataInfo.isFailed = false;
                processedDataInfo.Add(socket, dataInfo);
            }

            logger.Debug("max concurrency is " + (int)testConfig.concurrency);
            int index = 0;
            List<Task> allTasks = new List<Task>();
            // Each done event is created just before its task starts. Index order follows the
            // dictionary's enumeration order.
            foreach (KeyValuePair<SpeedTestSocket, SpeedDataInfo> item in processedDataInfo)
            {
                SpeedTestSocket worker = item.Key;
                doneEvents[index] = new ManualResetEvent(false);
                Task currentTask = Task.Factory.StartNew(() =>
                {
                    worker.ThreadPoolCallBackForUpload(null);
                });
                allTasks.Add(currentTask);
                index++;
            }
            // Starts the overall clock that the aggregate speed and the speedometer seconds are
            // measured from.
            startTimeOfAllOperations = DateTime.Now;
            lastUIUpdateTime = DateTime.Now;
            // The shared timer is stopped only after all workers have ended.
            Task.WaitAll(allTasks.ToArray());
            logger.Debug("All speedtest workers are complete...");
            StopTenSecondsTimer();
            DoneExecutingAllOperation();
        }

        /// <summary>
        /// Reports whole elapsed seconds until MAX_TEST_LENGTH_IN_SECONDS + 1 (11 s) has passed.
        /// After that, ticks only log.
        /// </summary>
        protected override void oneSecondLapsedEvent(object source, ElapsedEventArgs e)
        {
            var timeElapsed = (DateTime.Now - startTimeOfAllOperations).TotalSeconds;
            if (timeElapsed > MAX_TEST_LENGTH_IN_SECONDS + 1)
            {
                logger.Debug("************ Ten Second Lapsed done upload test - " + timeElapsed + " **************");
                return;
            }
            UpdateSpeedometerAtSecondsForUploadEvent((int)timeElapsed);
        }

        /// <summary>
        /// The first worker to start creates the shared timer. The lock keeps a second worker from
        /// creating another one.
        /// </summary>
        private void Socket_UploadSpeedTestStartedEvent(SpeedTestSocket worker)
        {
            lock (processedDataInfo)
            {
                if (tenSecondsTimer == null)
                {
                    setupOneSecondTimer();
                }
            }
        }
        /// <summary>
        /// Stores the worker's trimmed sample speed and counts the worker as done.
        /// </summary>
        private void Socket_DidFinishUploadingDataEvent(SpeedTestSocket worker, long uploadedDataLength)
        {

            var uploadSpeed = this.UpdateUploadDataInfo(worker, uploadedDataLength);
            var dataInfo = processedDataInfo[worker];
            // The dictionary indexer throws for a missing key. This check only covers a null
            // value.
            if (dataInfo == null)
            {
                return;
            }
            dataInfo.sampledSpeed = worker.speedUsingSamples;
            logger.Debug("Average speed - " + uploadSpeed + " and speed with samples = " + worker.speedUsingSamples);
            this.UpdatedThreadStatus();

        }
        private void Socket_DidFailedToUploadDataEvent(SpeedTestSocket worker, String error)
        {
            logger.Error("DidFailedToProcessData " + error);
            // The worker is counted as done before it is flagged as failed.
            this.UpdatedThreadStatus();
            var dataInfo = processedDataInfo[worker];
            if (dataInfo == null)
            {
                return;
            }
            dataInfo.isFailed = true;
        }
        private void Socket_DidUploadedDataEvent(SpeedTestSocket worker, long uploadedDataLength)
        {
            var uploadSpeed = this.UpdateUploadDataInfo(worker, uploadedDataLength);
            var timeNow = DateTime.Now;
            // Limits speedometer updates to one per 0.1 s across all workers.
            if ((timeNow - lastUIUpdateTime).TotalSeconds >= 0.1)
            {
                lastUIUpdateTime = timeNow;
                UpdateSpeedometerWithNewSpeedForUploadEvent(uploadSpeed);
            }
        }
        #region util methods

        /// <summary>
        /// Updates one worker's entry and returns the aggregate speed of all workers in Mbit/s. The
        /// per-worker speed divides by timeTaken, which is the gap since that worker's previous
        /// progress event.
        /// </summary>
        private double UpdateUploadDataInfo(SpeedTestSocket worker, long uploadedDataLength)
        {
            var dataInfo = processedDataInfo[worker];
            if (dataInfo == null)
            {
                return -1;
            }
            dataInfo.totalData = uploadedDataLength;
            dataInfo.totalExecutionTime = worker.timeTaken;
            dataInfo.serverURL = serverTouse.Host;

            double uploadspeed = ((uploadedDataLength / dataInfo.totalExecutionTime) * 8.0) / (1000 * 1000);
            dataInfo.speed = uploadspeed;
            
            var totalTimeElapsed = (DateTime.Now - startTimeOfAllOperations).TotalSeconds;
            // Example: workers holding 10,000,000 bytes in total after 2 s give 10,000,000 * 8 / 2
            // / 1,000,000 = 40 Mbit/s.
            uploadspeed = ((processedDataInfo.Values.ToList().Sum(item => item.totalData) * 8 / totalTimeElapsed) / (1000 * 1000));
            
            return uploadspeed;
        }

        /// <summary>
        /// Skipped after a cancel. The test fails only if every worker failed; otherwise failed
        /// workers still add their bytes to the total.
        /// </summary>
        private void DoneExecutingAllOperation()
        {
            if (isCancelled)
            {
                return;
            }
            if (processedDataInfo.Values.ToList().All(item => item.isFailed))
            {
                UploadDidFailedWithReasonEvent("Unable to perform speed test, please check internet connection and try again.");
                return;
            }
            double totalTime = (DateTime.Now - startTimeOfAllOperations).TotalSeconds;
            totalElapsedTime = totalTime;
            long size = processedDataInfo.Values.ToList().Sum(item => item.totalData);
            // Example: 25,000,000 bytes in 10 s gives 20 Mbit/s.
            double totalSpeed = ((double)size * 8 / totalTime / (1000 * 1000));

            logger.Debug(" total time taken to upload " + size + " bytes is " + totalTime + " seconds using " + testConfig.concurrency + " operations and average speed of this is (" + totalSpeed + " Mbps)...");
            logger.Debug("==================");

            if (TestConfigSelector.getSlowConfig().label.Equals(testConfig.label) ||
                    TestConfigSelector.getVerySlowConfig().label.Equals(testConfig.label))
            {
                ReportFinalSpeedOfTestForUploadEvent(totalSpeed);
            }
            else
            {
                ReportFinalSpeedOfTestForUploadEvent(totalSpeed);
            }
            UploadDidFinishedEvent();
        }
        #endregion
    }
}
