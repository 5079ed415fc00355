using System;
using System.Collections;
using System.Collections.Generic;
using CoreWlcClient.Models;

namespace CoreWlcClient
{
    /// <summary>
    /// Runs one test profile in manual mode, repeating it as set by REPEAT_TIMES and
    /// REPEAT_AFTER_SECONDS. Progress goes to the UI as XML strings through
    /// SendManualProfileExecutionInfoToUIEvent.
    /// </summary>
    class ManualTestProfileExecutor
    {

        /// <summary>
        /// -1 means there is no execution record; setupTestProfileExecution refuses to run with it.
        /// </summary>
        private int TPExecutionID = -1;
        private int executingServerTPID = -1;
        private int totalExecutedTest = 0;
        private int totalTestToExecute = 0;
        private TestProfileExecutorNew testProfileExecutor;
        private Hashtable TPConfigurations;
        /// <summary>
        /// Keeps the order in which keys were first added, so UI rows stay in start order. The key
        /// is the test type, or the test name for ping tests. The value is "Running" or "Finished".
        /// </summary>
        private System.Collections.Specialized.OrderedDictionary executedTestStatusInfo = null;
        private int totalElapsedSeconds;
        private int executionIntervalInSeconds;
        private System.Timers.Timer executionRepeatTimer;
        private System.Timers.Timer secondsBetweenExecutionsTimer;

        public string executingTestProfileName;
        public string executingTestProfileType;

        public delegate void ManualProfileExecutionWillStart();
        /// <summary>
        /// Every event starts with an empty handler, so raising it never needs a null check.
        /// </summary>
        public event ManualProfileExecutionWillStart ManualProfileExecutionWillStartEvent = delegate {};

        public delegate void ManualProfileExecutionFailed(string message);
        public event ManualProfileExecutionFailed ManualProfileExecutionFailedEvent = delegate { };

        public delegate void ManualProfileExecutionFinished();
        public event ManualProfileExecutionFinished ManualProfileExecutionFinishedEvent = delegate { };

        public delegate void SendManualProfileExecutionInfoToUI(string info);
        public event SendManualProfileExecutionInfoToUI SendManualProfileExecutionInfoToUIEvent = delegate { };

        private bool isRunning = false;

        public ManualTestProfileExecutor(int executionID)
        {
            TPExecutionID = executionID;
        }

        /// <summary>
        /// Order matters. The configuration must be loaded before the timer reads it. The repeat
        /// timer starts before the first run, which is triggered directly instead of waiting one
        /// interval. A failure raises the failed event instead of throwing to the caller.
        /// </summary>
        public void SetupTimersAndStartExection()
        {
            try
            {
                setupTestProfileExecution();
                setupExecutionTimer();
                ManualProfileExecutionWillStartEvent();
                totalExecutedTest = 0;
                startProfileExecution(null, null);
            }
            catch(Exception e)
            {
                Log("Unable to setup manual test profile execution...." + e.Message);
                this.ManualProfileExecutionFailedEvent(e.Message);
            }
        }

        public bool isActiveAndExecuting() {
            return isRunning;
        }

        private void setupTestProfileExecution()
        {
                if (TPExecutionID == -1)
                {
                    Log("setupTestProfileExecution - Execution ID is missing so trying to insert new exection row....");
                    throw new System.Exception("Unable to setup manual test profile execution as execution id is -1.");
                }
                testProfileExecutor = new TestProfileExecutorNew(this.TPExecutionID); //id is record id of execution table
                TPConfigurations = testProfileExecutor.testProfile.profileConfiguration;
                // Convert.ToInt32 turns a missing (null) entry into 0. A REPEAT_TIMES of -1 is
                // treated as unlimited repeats.
                executionIntervalInSeconds = Convert.ToInt32(TPConfigurations[WFSConstants.REPEAT_AFTER_SECONDS]);
                totalTestToExecute = Convert.ToInt32(TPConfigurations[WFSConstants.REPEAT_TIMES]);
                executingServerTPID = testProfileExecutor.testProfile.testProfileID;
                executingTestProfileName = testProfileExecutor.testProfile.profileName;
                executingTestProfileType = testProfileExecutor.testProfile.profileType;
                Log("setupTestProfileExecution - Need to execute (" + totalTestToExecute.ToString() + ") in (" + executionIntervalInSeconds.ToString() + ") seconds of interval");
                // A new dictionary is made on every setup, including before each repeat, so the UI
                // list restarts with each run.
                executedTestStatusInfo = new System.Collections.Specialized.OrderedDictionary();
        }

        private void setupExecutionTimer()
        {
            // Whether REPEAT_TIMES is present decides between repeat and single execution.
            // REPEAT_AFTER_SECONDS of 0 or missing falls back to 60 s. For example, 30 gives a
            // timer interval of 30000 ms.
            if (TPConfigurations[WFSConstants.REPEAT_TIMES] != null)
            {
                int executionInterval = Convert.ToInt32(TPConfigurations[WFSConstants.REPEAT_AFTER_SECONDS]);
                Log("setupExecutionTimer: It's a repeat execution..");
                Log("setupExecutionTimer - Execution interval in seconds is ...." + executionInterval.ToString());
                if (executionInterval == 0)
                {
                    executionInterval = 60;
                }
                executionIntervalInSeconds = executionInterval;

                executionRepeatTimer = new System.Timers.Timer();
                executionRepeatTimer.Elapsed += new System.Timers.ElapsedEventHandler(startProfileExecution);
                executionRepeatTimer.Interval = executionInterval * 1000;
                // AutoReset keeps the timer firing. startProfileExecution disables it while a run
                // is in progress, and AllTestExecutionFinished re-enables it, so the interval
                // counts from the end of the previous run.
                executionRepeatTimer.AutoReset = true;
                executionRepeatTimer.Start();
            }
            else
            {
                totalTestToExecute = 1; //execute once only
                Log("No repeat information found so considering it a single execution...");
            }

        }

        /// <summary>
        /// A one-second tick that drives the countdown shown between repeats. It only runs for
        /// repeat executions.
        /// </summary>
        private void StartSecondsTimer()
        {
            if (TPConfigurations[WFSConstants.REPEAT_TIMES] != null)
            {
                totalElapsedSeconds = 0;
                secondsBetweenExecutionsTimer = new System.Timers.Timer();
                secondsBetweenExecutionsTimer.Elapsed += new System.Timers.ElapsedEventHandler(SendSecondsInfoToUI);
                secondsBetweenExecutionsTimer.Interval = 1 * 1000;
                secondsBetweenExecutionsTimer.AutoReset = true;
                secondsBetweenExecutionsTimer.Start();
            }
        }


        /// <summary>
        /// Called directly for the first run (null arguments) and by the repeat timer for later
        /// runs. Timer events arrive on pool threads, hence the isRunning guard.
        /// </summary>
        private void startProfileExecution(object source, System.Timers.ElapsedEventArgs e) {
            
            try
            {
                if (isRunning) {
                    Log("Execution is already in progress so nothing to do..");
                    return;
                }
                StopSecondsTimer();
                if (executionRepeatTimer != null) {
                    executionRepeatTimer.Enabled = false;
                }
                testProfileExecutor.executionMode = "manual";
                // Each repeat gets a new executor from setupTestProfileExecution, so each instance
                // is subscribed once.
                testProfileExecutor.TestDidStartedEvent += new TestProfileExecutorNew.TestDidStarted(TestDidStarted);
                testProfileExecutor.TestDidFinishedEvent += new TestProfileExecutorNew.TestDidFinished(TestDidFinished);
                testProfileExecutor.TestDidFailedEvent += new TestProfileExecutorNew.TestDidFailed(TestDidFailed);
                testProfileExecutor.TPExecutionFailedEvent += new TestProfileExecutorNew.TPExecutionFailed(TPExecutionFailed);
                testProfileExecutor.AllTestExecutionFinishedEvent += new TestProfileExecutorNew.AllTestExecutionFinished(AllTestExecutionFinished);

                // The "x/y completed" line is only sent from the second run on.
                if (totalExecutedTest > 0)
                {
                    if (totalTestToExecute == -1)
                    {
                        SendStatusInfoToUI("TEST COMPLETED AND EXECUTING NEXT TEST");
                    }
                    else {
                        SendStatusInfoToUI(totalExecutedTest.ToString() + "/" + totalTestToExecute.ToString() + " TEST COMPLETED AND EXECUTING NEXT TEST");
                    }
                }
                // Set before starting so that timer ticks arriving during the run return early.
                isRunning = true;
                testProfileExecutor.StartProfileExecution();
            }
            catch(Exception ex)
            {
                Log("Unable to continue execution of manual test profile (" + executingTestProfileName + ") and it cannot be recoverd so terminating exection...");
                Log(ex.Message);
                Log(ex.ToString());
                this.StopExecution();   //if somting wrong then terminate execution..
                ManualProfileExecutionFailedEvent("Unable to continue manual test profile execution, please go back, refresh profles and try again.");
            }
        }

        private void TestDidStarted(WFSMTest test)
        {
            Log("TestDidStarted event received..." + test);
            // Beacon tests are never shown. Ping tests get one row per test name; other types
            // share one row per type.
            if (test.helper.TestType.Equals(WFSConstants.BEACON_TEST_TYPE))
            {
                return;//dont show beacon test in UI
            }
            else if (test.helper.TestType.Equals(WFSConstants.PING_TEST_TYPE)) //showing all ping test for testing perpose
            {
                executedTestStatusInfo[test.helper.TestName] = "Running";
            }
            else {
                executedTestStatusInfo[test.helper.TestType] = "Running";
            }
            SendExecutionInfoToUI();
        }

        private void TestDidFinished(WFSMTest test)
        {
            if (test.helper.TestType.Equals(WFSConstants.BEACON_TEST_TYPE))
            {
                return;//dont show beacon test in UI
            }
            Log("TestDidFinished event received...");
            // Uses the same key rule as TestDidStarted so "Finished" replaces that row's
            // "Running".
            string key = test.helper.TestType;
            if (test.helper.TestType.Equals(WFSConstants.PING_TEST_TYPE)) {
                key = test.helper.TestName;
            }
            executedTestStatusInfo[key] = "Finished";
            SendExecutionInfoToUI();
        }

        private void TestDidFailed(WFSMTest test)
        {
            Log("TestDidFailed event received...");
        }

        private void TPExecutionFailed(string message) {
            Log("TPexecutionFailed event received..");
            this.isRunning = false;
            this.StopExecution();
            ManualProfileExecutionFailedEvent(message);
        }

        private void AllTestExecutionFinished() {
            this.isRunning = false;
            Log("**************AllTestExecutionFinished event received...**************");
            totalExecutedTest++;
            Log("allTestExecutionFinished for (" + executingTestProfileName + ") and so far executed test are (" + totalExecutedTest.ToString() + "/" + totalTestToExecute.ToString() + ")");
            // With -1 this branch is never taken, so repeats go on until StopExecution. For
            // example, REPEAT_TIMES 3 ends after the third finish.
            if (totalTestToExecute != -1 && totalTestToExecute <= totalExecutedTest)
            {
                Log("Done executing all test for " + executingTestProfileName);
                if (totalTestToExecute == -1)
                {
                    SendStatusInfoToUI("TEST COMPLETED AND SAVED");
                }
                else {
                    SendStatusInfoToUI(totalExecutedTest.ToString() + "/" + totalTestToExecute.ToString() + " TEST COMPLETED AND SAVED");
                }
                // Cleared before StopExecution so CancelTestExecution is not called on an executor
                // that has already finished.
                this.testProfileExecutor = null;
                this.StopExecution();
                ManualProfileExecutionFinishedEvent();
            }
            else
            {
                try
                {
                    //may be execution is ON/OFF
                    string upatedContext = DatabaseCE.getProfileXMLByID(executingServerTPID, Properties.Settings.Default.Profile_ID);
                    TestProfileExecutionModel tmpModel = new TestProfileExecutionModel();
                    tmpModel.UserProfileID = Properties.Settings.Default.Profile_ID;
                    tmpModel.ProfileData = upatedContext;
                    // testProfileExecutor is still the finished instance here. It must be read
                    // before it is cleared a few lines below.
                    tmpModel.ProfileName = testProfileExecutor.testProfile.profileName;
                    tmpModel.TestProfileID = executingServerTPID.ToString() ?? "";
                    tmpModel.ExecutionMode = "manual";
                    tmpModel.Fqln = this.testProfileExecutor.testProfile.fqlnValue;
                    tmpModel.LocationType = this.testProfileExecutor.testProfile.locationType;
                    DatabaseCE.copyTestProfileToExecutionTable(tmpModel);
                    this.TPExecutionID = Convert.ToInt32(tmpModel.id); //May be new copy of exection record is created with updated test profiles so need to take new id
                    Log("AllTestExecutionFinished - There are more to test to execute so setted next execution with execution id as (" + this.TPExecutionID.ToString() + ")");
                    this.testProfileExecutor = null;
                    setupTestProfileExecution();
                    if (totalTestToExecute == -1)
                    {
                        SendStatusInfoToUI("TEST COMPLETED...NEXT TEST IN " + executionIntervalInSeconds.ToString() + " SECONDS");
                    }
                    else
                    {
                        SendStatusInfoToUI(totalExecutedTest.ToString() + "/" + totalTestToExecute.ToString() + " TEST COMPLETED...NEXT TEST IN " + executionIntervalInSeconds.ToString() + " SECONDS");
                    }
                    // The countdown and the repeat timer restart only after the next setup has
                    // succeeded; on failure the catch stops everything.
                    StartSecondsTimer();
                    if (executionRepeatTimer != null)
                    {
                        executionRepeatTimer.Enabled = true;
                    }
                }
                catch (Exception e)
                {
                    Log("Unable to setup next execution of Manual test profile...." + e.Message);
                    Log(e.ToString());
                    this.StopExecution();   //if somting wrong then terminate execution..
                    ManualProfileExecutionFailedEvent("Unable to setup next execution of Manual test profile (" + e.Message + ").\nPlease go back, refresh profiles and try again.");
                }
            }
        }

        /// <summary>
        /// Can be called more than once, since each step checks for null. It is also used from
        /// timer and executor callbacks.
        /// </summary>
        public void StopExecution()
        {
            this.isRunning = false;
            if (executionRepeatTimer != null) {
                executionRepeatTimer.Stop();
            }
            this.executionRepeatTimer = null;
            StopSecondsTimer();
            if (this.testProfileExecutor != null) {
                testProfileExecutor.CancelTestExecution();
                this.testProfileExecutor = null;
            }
            Log("StopExecution - execution stopped of (" + executingTestProfileName + ")  for ( manual ) mode..");
        }

        private void StopSecondsTimer()
        {
            if (secondsBetweenExecutionsTimer != null)
            {
                secondsBetweenExecutionsTimer.Stop();
            }
            secondsBetweenExecutionsTimer = null;
            // Reset so the countdown starts from the full interval on its next start.
            totalElapsedSeconds = 0;
        }

        /// <summary>
        /// Counts down from the interval. For example, with a 60 s interval, after 15 ticks it
        /// shows 45 seconds.
        /// </summary>
        private void SendSecondsInfoToUI(object sender, EventArgs args) {
            totalElapsedSeconds++;
            if (totalTestToExecute == -1)
            {
                SendStatusInfoToUI("TEST COMPLETED AND...NEXT TEST IN " + (executionIntervalInSeconds - totalElapsedSeconds).ToString() + " SECONDS");
            }
            else {
                SendStatusInfoToUI(totalExecutedTest.ToString() + "/" + totalTestToExecute.ToString() + " TEST COMPLETED...NEXT TEST IN " + (executionIntervalInSeconds - totalElapsedSeconds).ToString() + " SECONDS");
            }
        }

        /// <summary>
        /// Sends one row per entry in executedTestStatusInfo, in insertion order. Keys and values
        /// are inserted into the XML as plain text.
        /// </summary>
        private void SendExecutionInfoToUI()
        {
            string dataToSendToUI = "";
            dataToSendToUI = "<ROOT>";
            dataToSendToUI = dataToSendToUI + "<InfoType>ManualExecutionInfo</InfoType>";
            dataToSendToUI = dataToSendToUI + "<Status>Running</Status>";
            dataToSendToUI = dataToSendToUI + "<DataType>TestStatusInfo</DataType>";
            dataToSendToUI = dataToSendToUI + "<Data>";
            foreach (DictionaryEntry entry in executedTestStatusInfo)
            {
                dataToSendToUI = dataToSendToUI + "<TestStatusInfo>";
                dataToSendToUI = dataToSendToUI + "<TestName>" + entry.Key + "</TestName>";
                dataToSendToUI = dataToSendToUI + "<Status>" + entry.Value + "</Status>";
                dataToSendToUI = dataToSendToUI + "</TestStatusInfo>";
            }
            dataToSendToUI = dataToSendToUI + "</Data>";
            dataToSendToUI = dataToSendToUI + "</ROOT>";
            sendDataToUI(dataToSendToUI);
        }

        private void SendStatusInfoToUI(string status)
        {
            string dataToSendToUI = "";
            dataToSendToUI = "<ROOT>";
            dataToSendToUI = dataToSendToUI + "<InfoType>ManualExecutionInfo</InfoType>";
            dataToSendToUI = dataToSendToUI + "<Status>Running</Status>";
            dataToSendToUI = dataToSendToUI + "<DataType>ManualExecutionStatusUpdate</DataType>";
            dataToSendToUI = dataToSendToUI + "<Data>";
            dataToSendToUI = dataToSendToUI + "<Message>" + status + "</Message>";
            dataToSendToUI = dataToSendToUI + "</Data>";
            dataToSendToUI = dataToSendToUI + "</ROOT>";
            sendDataToUI(dataToSendToUI);
        }

        private void sendDataToUI(string data)
        {
            SendManualProfileExecutionInfoToUIEvent(data);
        }

        private void Log(string strToLog)
        {
            Logger.Log("ManualTestProfileExecutor: " + strToLog);
        }
    }
}
