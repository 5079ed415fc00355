using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace SpeedTestNet
{
    /// <summary>
    /// Base for managers that run several SpeedTestSocket workers against one server and combine
    /// their results. Subclasses supply the timer tick handler.
    /// </summary>
    public abstract class DownloadUploadManager
    {

        #region properties
        /// <summary>
        /// Holds one entry per worker socket. It is also the lock object for thread-status updates
        /// and for creating the shared timer.
        /// </summary>
        protected Dictionary<SpeedTestSocket, SpeedDataInfo> processedDataInfo = new Dictionary<SpeedTestSocket, SpeedDataInfo>();

        protected DateTime startTimeOfAllOperations;
        protected DateTime lastUIUpdateTime;
        protected bool isCancelled = false;
        protected double MAX_TEST_LENGTH_IN_SECONDS = 10;

        protected System.Timers.Timer tenSecondsTimer;

        protected double totalElapsedTime = 0;

        protected TestConfig testConfig;

        protected NSpeedTest.Models.Server serverTouse;

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(DownloadUploadManager));

        protected ManualResetEvent[] doneEvents;

        protected int doneThreadsCount = 0;

        #endregion

        #region Abstract functions

        protected abstract void oneSecondLapsedEvent(Object source, System.Timers.ElapsedEventArgs e);

        #endregion

        #region Public Functions

        public DownloadUploadManager(NSpeedTest.Models.Server server, TestConfig config)
        {
            this.testConfig = config;
            this.serverTouse = server;
        }

        /// <summary>
        /// Ticks every 1000 ms and calls the subclass's oneSecondLapsedEvent on each tick.
        /// </summary>
        protected void setupOneSecondTimer()
        {
            tenSecondsTimer = new System.Timers.Timer();
            tenSecondsTimer.Elapsed += oneSecondLapsedEvent;
            tenSecondsTimer.Interval = 1000;
            tenSecondsTimer.Enabled = true;
        }

        protected void StopTenSecondsTimer()
        {
            if (tenSecondsTimer != null)
            {
                tenSecondsTimer.AutoReset = false;
                tenSecondsTimer.Stop();
                tenSecondsTimer.Enabled = false;
                tenSecondsTimer.Dispose();
            }
        }

        public void PerformCleanup()
        {
            StopTenSecondsTimer();
        }

        public void CancelTest()
        {
            isCancelled = true;
            StopTenSecondsTimer();

            // The keys are copied to a list first, so cancelling the sockets does not enumerate
            // the dictionary directly.
            var sockets = processedDataInfo.Keys.ToList();
            foreach (var socket in sockets)
            {
                socket.CancelSpeedTest();
            }
        }

        #endregion

        /// <summary>
        /// Sets done events in order of completion, not by worker. Each call moves the index
        /// forward, so more calls than doneEvents has entries would index past the array.
        /// </summary>
        protected void UpdatedThreadStatus()
        {
            lock (processedDataInfo)
            {
                doneEvents[doneThreadsCount].Set();
                doneThreadsCount++;
            }
        }
        protected void Log(string strToLog)
        {
            logger.Info(this.GetType().Name + ": " + strToLog);
        }
    }
}
