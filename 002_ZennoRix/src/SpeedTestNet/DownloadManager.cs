using NSpeedTest.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SpeedTestNet
{
    /// <summary>
    /// Runs a download test: latency first, then testConfig.concurrency parallel sockets. It
    /// reports live and final speeds in Mbps through events.
    /// </summary>
    public class DownloadManager : DownloadUploadManager
    {

        #region Properties


        #endregion

        #region Events

        public delegate void DidReceiveConnectionDelay(float connectionDelay);
        public event DidReceiveConnectionDelay DidReceiveConnectionDelayEvent = (a) => { };

        public delegate void DownloadDidFailedWithReason(string failedReason);
        public event DownloadDidFailedWithReason DownloadDidFailedWithReasonEvent = (a) => { };

        public delegate void DownloadDidFinished();
        public event DownloadDidFinished DownloadDidFinishedEvent = () => { };

        public delegate void UpdateSpeedometerWithNewSpeed(double newSpeed);
        public event UpdateSpeedometerWithNewSpeed UpdateSpeedometerWithNewSpeedEvent = (a) => { };

        public delegate void DonePreConfigTest();
        public event DonePreConfigTest DonePreConfigTestEvent = () => { };

        public delegate void PreConfigTestFailed();
        public event PreConfigTestFailed PreConfigTestFailedEvent = () => { };

        public delegate void UpdateSpeedometerAtSeconds(int sescondsPassed);
        public event UpdateSpeedometerAtSeconds UpdateSpeedometerAtSecondsEvent = (a) => { };

        public delegate void ReportFinalSpeedOfTest(double finalSpeed);
        public event ReportFinalSpeedOfTest ReportFinalSpeedOfTestEvent = (a) => { };

        #endregion Events

        #region Private Vars

        private CalculateLatency latencyCalculator = null;

        private bool isPreConfig = false;
        private double latency = 0;

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(DownloadManager));
        #endregion

        #region Public Functions

        public DownloadManager(Server server, TestConfig config) : base(server, config)
        {
        }

        /// <summary>
        /// The flag makes StartDownloadSpeedTest skip latency and run the workers directly.
        /// DoneExecutingAllOperation clears it, so the next call measures latency first.
        /// </summary>
        public void StartPreConfigTest()
        {
            isPreConfig = true;
            StartDownloadSpeedTest();
        }

        public void StartDownloadSpeedTest()
        {
            if (isPreConfig)
            {
                logger.Debug("Preconfig test is not yet done... executing it...");
                StopTenSecondsTimer();
                StartDownloadSpeedTestAfterLatency();
                return;

            }

            // The latency success handler runs the whole download on this task, so WaitAll returns
            // only once latency has failed or all download workers have finished.
            List<Task> taskss = new List<Task>();

            latencyCalculator = new CalculateLatency(serverTouse.ipAddress(), serverTouse.Port());
            latencyCalculator.DidCalculatedLatecyEvent += LatencyCalculator_DidCalculatedLatecyEvent;
            latencyCalculator.DidFailedToCalculatedLatecyEvent += LatencyCalculator_DidFailedToCalculatedLatecyEvent;
            var t = Task.Factory.StartNew(() => latencyCalculator.StartLatencyCalculation());
            taskss.Add(t);

            Task.WaitAll(taskss.ToArray());
        }

        #endregion Public functions

        #region Events Listeners

        private void LatencyCalculator_DidCalculatedLatecyEvent(double lat)
        {
            // A cancelled test stops here, so no download sockets are created.
            if (isCancelled)
            {
                return;
            }

            latency = lat;
            DidReceiveConnectionDelayEvent((float)latency);
            StartDownloadSpeedTestAfterLatency();
        }

        private void LatencyCalculator_DidFailedToCalculatedLatecyEvent(string error)
        {
            logger.Debug("Latency calculation failed and test will be terminated.." + error);
            DownloadDidFailedWithReasonEvent.Invoke(error);
        }

        private void StartDownloadSpeedTestAfterLatency()
        {
            logger.Debug("Starting download speed test ....");
            // One entry per configured connection. threadIndex below fills it in the order
            // processedDataInfo enumerates.
            doneEvents = new ManualResetEvent[(int)testConfig.concurrency];
            int threadIndex = 0;
            for (int i = 0; i < testConfig.concurrency; i++)
            {
                var socket = new SpeedTestSocket(serverTouse.ipAddress(), serverTouse.Port(), testConfig);
                socket.identifer = System.Guid.NewGuid().ToString();
                socket.DidProcessedDataEvent += Socket_DidDownloadedDataEvent;
                socket.DidFailedToProcessDataEvent += Socket_DidFailedToDownloadDataEvent;
                socket.DidFinishProcessingDataEvent += Socket_DidFinishDownloadingDataEvent;
                socket.SpeedTestStartedEvent += Socket_DownloadSpeedTestStartedEvent;

                SpeedDataInfo data = new SpeedDataInfo();
                data.isFailed = false;
                processedDataInfo.Add(socket, data);
            }

            logger.Debug("DownloadMangaer: max concurrency is " + (int)testConfig.concurrency);

            threadIndex = 0;
            var tasks = new List<Task>();
            foreach (var workerObject in processedDataInfo)
            {
                var worker = workerObject.Key;
                doneEvents[threadIndex] = new ManualResetEvent(false);

                var thread = Task.Factory.StartNew(() => worker.ThreadPoolCallBackForDownload(null));
                tasks.Add(thread);

                threadIndex++;
            }

            // Every speed figure divides by time since this point, so it must be set before the
            // workers' first progress events need it.
            startTimeOfAllOperations = DateTime.Now;
            lastUIUpdateTime = DateTime.Now;

            // Blocks until every worker returns, whether finished, failed or stopped by the timer.
            Task.WaitAll(tasks.ToArray());

            logger.Debug("All speedtest workers are complete...");
            StopTenSecondsTimer();
            DoneExecutingAllOperation();
        }

        /// <summary>
        /// Each tick after MAX_TEST_LENGTH_IN_SECONDS + 1 seconds stops every socket and the timer.
        /// With a limit of 10, that is the first tick past 11 s. Before that, only the main test
        /// reports whole seconds to the UI.
        /// </summary>
        protected override void oneSecondLapsedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            double secondsPassed = (DateTime.Now - startTimeOfAllOperations).TotalSeconds;
            if ((secondsPassed) > (MAX_TEST_LENGTH_IN_SECONDS + 1))
            {

                System.Timers.Timer aTimer = (System.Timers.Timer)source;
                logger.Debug("************ Ten Seconds Lapsed done (isPreConfig=" + isPreConfig + ") download test - " + secondsPassed + " **************");

                var sockets = processedDataInfo.Keys.ToList();
                foreach (var socket in sockets)
                {
                    socket.StopSpeedTest();
                }

                if (aTimer != null)
                {
                    try
                    {
                        aTimer.Stop();
                    }
                    catch(Exception E)
                    {
                        logger.Error(E);
                    }
                }
            }
            else
            {
                if (!isPreConfig)
                {
                    UpdateSpeedometerAtSecondsEvent((int)secondsPassed);
                }

            }
        }

        /// <summary>
        /// The lock lets only the first socket that starts create the timer. Later sockets find it
        /// already set.
        /// </summary>
        private void Socket_DownloadSpeedTestStartedEvent(SpeedTestSocket worker)
        {
            lock (processedDataInfo)
            {
                if (tenSecondsTimer == null)
                {
                    setupOneSecondTimer();
                }
            }
        }

        private void Socket_DidFinishDownloadingDataEvent(SpeedTestSocket worker, long downloadedDataLength)
        {
            double currentSpeed = UpdateDownloadDataInfo(worker, downloadedDataLength);

            var data = processedDataInfo[worker];
            if (data == null)
            {
                return;
            }
            data.sampledSpeed = worker.speedUsingSamples;
            logger.Debug("Average speed - " + currentSpeed + " and speed with samples = " + worker.speedUsingSamples);
            UpdatedThreadStatus();
        }

        private void Socket_DidFailedToDownloadDataEvent(SpeedTestSocket worker, string error)
        {
            logger.Debug("DidFailedToDownloadData " + error);
            UpdatedThreadStatus();

            var data = processedDataInfo[worker];
            if (data == null)
            {
                return;
            }
            data.isFailed = true;
        }

        private void Socket_DidDownloadedDataEvent(SpeedTestSocket worker, long downloadedDataLength)
        {
            double currentSpeed = UpdateDownloadDataInfo(worker, downloadedDataLength);
            if (isPreConfig)
            {
                return;
            }
            DateTime now = DateTime.Now;
            // Throttles UI updates to at most one per 100 ms. The pre-config run never updates the
            // speedometer.
            if ((now - lastUIUpdateTime).TotalSeconds > 0.1)
            {
                lastUIUpdateTime = now;
                UpdateSpeedometerWithNewSpeedEvent(currentSpeed);
            }
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Stores this socket's byte count and time. Returns the combined rate of all sockets over
        /// wall time since start: 25,000,000 bytes after 2 s gives 25e6 * 8 / 2 / 1e6 = 100 Mbps.
        /// Returns -1 when the socket's entry is null.
        /// </summary>
        private double UpdateDownloadDataInfo(SpeedTestSocket worker, long downloadedDataLength)
        {
            var data = processedDataInfo[worker];
            if (data == null)
            {
                return -1;
            }

            data.totalData = downloadedDataLength;
            data.totalExecutionTime = worker.timeTaken;

            data.serverURL = serverTouse.Host;
            double speed = (downloadedDataLength / data.totalExecutionTime * 8) / 1000000;
            data.speed = speed;
            double secPassed = (DateTime.Now - startTimeOfAllOperations).TotalSeconds;
            speed = (processedDataInfo.Values.ToList().Sum(item => item.totalData) * 8) / secPassed / 1000000;

            return speed;
        }

        /// <summary>
        /// The test fails only if every socket failed, and All is also true when there are no
        /// sockets. A partial failure still reports a speed from the bytes that arrived.
        /// </summary>
        private void DoneExecutingAllOperation()
        {
            if (isCancelled)
            {
                return;
            }
            bool didTestFailed = false;
            if (processedDataInfo.Values.ToList().All(item => item.isFailed))
            {
                didTestFailed = true;
            }

            StopTenSecondsTimer();
            if (didTestFailed)
            {
                if (isPreConfig)
                {
                    PreConfigTestFailedEvent.Invoke();
                }
                else
                {
                    DownloadDidFailedWithReasonEvent.Invoke("Unable to perform speed test, please check internet connection and try again.");
                }
                return;
            }

            double elapsedTimeForTest = (DateTime.Now - startTimeOfAllOperations).TotalSeconds;
            totalElapsedTime = elapsedTimeForTest; // given to parent class
            var allDataDownloaded = processedDataInfo.Values.ToList().Sum(item => item.totalData);
            // All bytes from every socket, in megabits per second over the whole elapsed time.
            var avgSpeed = (allDataDownloaded * 8) / elapsedTimeForTest / 1000000;
            logger.Debug(" total time taken to download " + allDataDownloaded + " bytes is " + elapsedTimeForTest + " seconds using " + testConfig.concurrency + " operations and average speed of this is (" + avgSpeed + " Mbps)...");
            logger.Debug("==================");

            // using the samples
            var totalSpeedBasedOnSamples = processedDataInfo.Values.ToList().Sum(item => item.sampledSpeed);
            // The pre-config run records the sum of per-socket sampled speeds and raises only
            // DonePreConfigTest. It returns before DownloadDidFinished.
            if (isPreConfig)
            {
                logger.Debug("******** Preconfig download test is done and speed is (" + totalSpeedBasedOnSamples + ") **************");
                TestConfigSelector.SetPreConfigDowloadSpeed(totalSpeedBasedOnSamples);
                TestConfigSelector.setIsPreConfigDone(true);
                isPreConfig = false;
                DonePreConfigTestEvent.Invoke();
                return;
            }
            else
            {

                if (TestConfigSelector.getSlowConfig().label.Equals(testConfig.label) || TestConfigSelector.getVerySlowConfig().label.Equals(testConfig.label))
                {
                    ReportFinalSpeedOfTestEvent.Invoke(avgSpeed);
                }
                else
                {
                    ReportFinalSpeedOfTestEvent.Invoke(avgSpeed);
                }
            }

            if (!isPreConfig)
            {
                DownloadDidFinishedEvent.Invoke();
            }
        }


        #endregion Private functions
    }
}
