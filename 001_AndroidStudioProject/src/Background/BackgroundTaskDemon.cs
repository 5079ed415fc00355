using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using CoreWlcClient.Models;
using System.Threading;
using System.Timers;

namespace CoreWlcClient
{
    /// <summary>
    /// Coordinates the test profile executors of the process: one auto executor, one ondemand
    /// executor, and any number of scheduled repeat executors. Each executor runs StartExecution on
    /// its own thread. This class starts, pauses, resumes and stops them. Manual and ondemand runs
    /// take precedence over scheduled repeat runs, and both take precedence over auto. A scheduled
    /// repeat run may not start while an ondemand run is active, and a starting scheduled repeat
    /// run stops auto.
    /// </summary>
    public class BackgroundTaskDemon
    {
        /// <summary>
        /// Created once by the static constructor and reached only through sharedDemon(), so timer
        /// callbacks and executor threads all talk to the same instance.
        /// </summary>
        private static readonly BackgroundTaskDemon _sharedDemon;

        //holds the auto test profile execution
        private TPExecutionWrapper autoTPExecutor;

        //holds the ondemand test profile execution
        private TPExecutionWrapper ondemandTPExecutor;

        /// <summary>
        /// Holds the scheduled repeat executors. Timer callbacks and executor threads add and
        /// remove entries, so the list is wrapped with ArrayList.Synchronized. Every loop over it
        /// works on a ToArray() snapshot, because entries can be removed while the loop runs.
        /// </summary>
        private ArrayList otherTPExecutorsList;

        /// <summary>
        /// One-shot timer that rebuilds the day's schedule at 00:00:01. Only one is pending at a
        /// time, because SetupProfileSchedulerTimer disposes the old one first.
        /// </summary>
        private System.Threading.Timer timerToScheduleTPExecutionForNextDay;
        /// <summary>
        /// One-shot delay before auto is considered. It is shared by
        /// CheckAndStartEitherAutoOrOndemand (5 s) and AddStartTimerForAutoTestProfile (20 s). Each
        /// of them stops the previous timer, so whichever ran last decides.
        /// </summary>
        private System.Timers.Timer autoTPStartTimer;

        static BackgroundTaskDemon()
        {
            _sharedDemon = new BackgroundTaskDemon();
        }

        public static BackgroundTaskDemon sharedDemon()
        {
            return _sharedDemon;
        }

        /// <summary>
        /// Private so that sharedDemon() is the only way to get an instance.
        /// </summary>
        private BackgroundTaskDemon()
        {
            otherTPExecutorsList = ArrayList.Synchronized(new ArrayList());
        }

        /// <summary>
        /// The midnight timer is disposed before the executors are stopped, so it queues no new
        /// schedule rebuild during teardown.
        /// </summary>
        public void ShutdownDemon()
        {
            Log("shutdown requested...");
            StopProfileSchedulerTimer();
            StopAutoTPExecutor();
            StopOndemandTPExecutor();
            foreach (TPExecutionWrapper executor in otherTPExecutorsList.ToArray())
            {
                executor.StopExecution();
            }
            otherTPExecutorsList.Clear();

            if (autoTPStartTimer != null && autoTPStartTimer.Enabled)
            {
                autoTPStartTimer.Stop();
            }

            Log("stopped all execution's on demon shutdown..");
        }

        /// <summary>
        /// Arms the midnight rebuild for 00:00:01 of the next local day. Example: if called at
        /// 22:30:00, the target is tomorrow 00:00:01 and the interval is 5,401,000 ms. When the
        /// agent is not workable, no timer is left pending.
        /// </summary>
        private void SetupProfileSchedulerTimer()
        {
            StopProfileSchedulerTimer();
            if (Utils.isAgentWorkable())
            {
                DateTime timeTmp = DateTime.Now;
                timeTmp = timeTmp.AddDays(1);
                TimeSpan timeToTest = new TimeSpan(0, 0, 1);//hardcoding to 1 second after the end of day
                timeTmp = timeTmp.Date + timeToTest;
                // The logged figure is minutes (ms / 1000 / 60), e.g. about 90.02 for the 22:30:00
                // example.
                Log("******* profiles will be re-scheduled for next day after (" + (((timeTmp - DateTime.Now).TotalMilliseconds / 1000) / 60 ) + ") mins at (" + timeTmp + ")*******");
                long interval = (long)(timeTmp - DateTime.Now).TotalMilliseconds;
                AutoResetEvent autoEvent = new AutoResetEvent(false);
                TimerCallback tcb = TimerAwakeToSetupScheduleProfilesForNextDay;
                // A period of -1 (Timeout.Infinite) makes the timer fire once. The callback
                // re-arms it for the following night, and the AutoResetEvent only travels as the
                // unused callback state.
                timerToScheduleTPExecutionForNextDay = new System.Threading.Timer(tcb, autoEvent, interval, -1);
                Log("****Added timer to reschedule profiles exeuctions at mid night....******");
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. Yesterday's scheduled executors are stopped and the list
        /// is emptied before the profiles are reloaded and rescheduled, so no executor of the old
        /// day survives into the new one.
        /// </summary>
        private void TimerAwakeToSetupScheduleProfilesForNextDay(Object sender)
        {
            Log("***************** timerAwakeToSetupScheduleProfilesForNextDay **************** ");

            foreach (TPExecutionWrapper executor in otherTPExecutorsList.ToArray())
            {
                Log("rescheduling profiles for today. Cancelling old exeuction of TPE named " + executor.executingTestProfileName);
                executor.StopExecution();
            }
            otherTPExecutorsList.Clear();
            //schedule all the profiles again
            Log("Reloading all profiles from server before schedule exeuction...");
            // Scheduling and re-arming happen only when GetAllTestProfilesFromServer returns
            // false, the same condition SetupDemonAtAgentStartup uses. On true, no timer is
            // re-armed for the next night.
            if (!GetOnDemanData.GetAllTestProfilesFromServer())
            {
                ScheduleProfilesForToday();
                SetupProfileSchedulerTimer();
            }
            Log("***************** finished timerAwakeToSetupScheduleProfilesForNextDay **************** ");
        }

        /// <summary>
        /// Can be called with no timer pending. The field always ends up null.
        /// </summary>
        private void StopProfileSchedulerTimer()
        {
            if (timerToScheduleTPExecutionForNextDay != null)
            {
                timerToScheduleTPExecutionForNextDay.Dispose();
            }
            timerToScheduleTPExecutionForNextDay = null;
        }

        public void UserDidLoggedIntoServer()
        {
            Log("Setting up BackgrondDemon...");
            SetupDemonAtAgentStartup();
        }

        /// <summary>
        /// Profiles are fetched from the server before StartDemon, so the first schedule is built
        /// from the fetched rows. Nothing happens unless the agent is workable.
        /// </summary>
        public void SetupDemonAtAgentStartup()
        {
            if (Utils.isAgentWorkable())
            {
                Log("agent is active and logged in so setting up demon...");
                if (!GetOnDemanData.GetAllTestProfilesFromServer())
                {
                    StartDemon();
                }
            }
            else
            {
                Log("either agent is not active or not logged in so nothing to do...");
            }
        }

        /// <summary>
        /// Schedules today's eligible profiles first and then arms the midnight rebuild. Both steps
        /// need a workable agent.
        /// </summary>
        public void StartDemon()
        {
            if (Utils.isAgentWorkable())
            {
                Log("starting BackgroundDemon...");
                ScheduleProfilesForToday();
                SetupProfileSchedulerTimer();
            }
            else
            {
                Log("agent is not in working state (may be logged out/deactive or no details at all....");
            }
        }

        /// <summary>
        /// Starts the single auto executor on a new thread. If one already exists, it is left
        /// running and only a log line is written. The field is cleared again by StopAutoTPExecutor
        /// or FinishedExecutionOfTPWrapper.
        /// </summary>
        public void StartAutoTPExecutor()
        {
            if (!Utils.isAgentWorkable())
                return;

            if (autoTPExecutor == null)
            {
                autoTPExecutor = new TPExecutionWrapper(ExecutionMode.auto);
                Thread autoTPExecutionThread = new Thread(new ThreadStart(autoTPExecutor.StartExecution));
                autoTPExecutionThread.Start();
            }
            else
            {
                Log("unable to start auto test profile  execution, may be already in progress (it's programming error)...");
            }
        }

        /// <summary>
        /// Also stops the pending auto start timer, so a delayed start cannot bring auto back right
        /// after it was stopped.
        /// </summary>
        public void StopAutoTPExecutor()
        {
            if (autoTPExecutor != null)
            {
                autoTPExecutor.StopExecution();
            }
            autoTPExecutor = null;

            if (autoTPStartTimer != null && autoTPStartTimer.Enabled)
            {
                autoTPStartTimer.Stop();
            }
        }

        /// <summary>
        /// When no pending ondemand row exists for the current Profile_ID, nothing is created and
        /// ondemandTPExecutor stays null. That way a later request can still start one.
        /// </summary>
        public void StartOnDemandTPExecutor()
        {
            if (ondemandTPExecutor == null)
            {
                if (DatabaseCE.GetQueuedExecutionProfilesByExecutionMode("ondemand", Properties.Settings.Default.Profile_ID).Count == 0)
                {
                    Log("Nothing to execute for ondemand mode...");
                    return;
                }


                ondemandTPExecutor = new TPExecutionWrapper(ExecutionMode.ondemand);
                Thread ondemandTPExecutionThread = new Thread(new ThreadStart(ondemandTPExecutor.StartExecution));
                ondemandTPExecutionThread.Start();
            }
            else
            {
                Log("unable to start ondemand execution may be exection is already progress...");
            }
        }

        public void StopOndemandTPExecutor()
        {
            if (ondemandTPExecutor != null)
            {
                ondemandTPExecutor.StopExecution();
            }
            ondemandTPExecutor = null;
        }

        /// <summary>
        /// Returns the confirmation text to show before a manual test, or "" when nothing needs
        /// pausing. An active ondemand run is reported in preference to scheduled runs. Of the
        /// scheduled runs, only the first name is used, and '$$' is not filled in here.
        /// </summary>
        public string CanStartManualTest()
        {
            string strMessageToShow = "";
            if (ondemandTPExecutor != null && ondemandTPExecutor.isActiveAndExecuting())
            {
                strMessageToShow = "Server requested '" + ondemandTPExecutor.executingTestProfileName + "' profile excution is already in progress, would you like to pause that?";
            }
            else
            {
                ArrayList names = GetNameOfExecutingTestProfiles();
                if (names.Count > 0)
                {
                    strMessageToShow = "'" + names[0]?.ToString() + "' must be paused to run '$$', would you like to proceed? \n\n '" + names[0]?.ToString() + "' will resume when '$$' is complete.";
                }
            }
            return strMessageToShow;
        }


        /// <summary>
        /// Auto is stopped rather than paused, while ondemand and scheduled runs are paused. Only
        /// the paused ones can be resumed later by ManualTestProfileExecutionFinished.
        /// </summary>
        public void ManualTestAlreadyInProgressReceived()
        {
            Log("manual test already in progress event received so stopping auto and ondemand executores if they are running..");
            StopAutoTPExecutor();
            if (ondemandTPExecutor != null && ondemandTPExecutor.isActiveAndExecuting())
            {
                ondemandTPExecutor.PauseExecution();
            }
            ChangePauseStatusOfScheduledProfiles(true);
        }

        /// <summary>
        /// Same steps as ManualTestAlreadyInProgressReceived.
        /// </summary>
        public void ManualTestProfileExecutionStarted()
        {
            Log("manual test execution started event received so stopping auto and ondemand executores if they are running..");
            StopAutoTPExecutor();
            if (ondemandTPExecutor != null && ondemandTPExecutor.isActiveAndExecuting())
            {
                ondemandTPExecutor.PauseExecution();
            }
            ChangePauseStatusOfScheduledProfiles(true);
        }

        /// <summary>
        /// Resumes in priority order. An active ondemand run is resumed and the method returns, so
        /// scheduled runs stay paused until that ondemand run finishes. Next come running scheduled
        /// runs, and otherwise the auto/ondemand selection runs again. The ondemand branch is
        /// reached only if a paused executor still reports isActiveAndExecuting().
        /// </summary>
        public void ManualTestProfileExecutionFinished()
        {
            Log("manual test executed finished event received so starting/resuming ondemand executions if needed..");
            if (ondemandTPExecutor != null && ondemandTPExecutor.isActiveAndExecuting())
            {
                ondemandTPExecutor.ResumeExecution();
                Log("Resumed ondemand test profile execution...");
                return;
            }
            
            if (GetNameOfExecutingTestProfiles().Count > 0)
            {
                ChangePauseStatusOfScheduledProfiles(false);
                Log("Resumed scheduled repeat executions...");
            }
            else
            {
                CheckAndStartEitherAutoOrOndemand();
            }
        }

        /// <summary>
        /// Tries ondemand at once. After 5 s, auto is started unless an ondemand executor is
        /// active. The delay gives a just-started ondemand thread time to report itself active.
        /// </summary>
        public void CheckAndStartEitherAutoOrOndemand()
        {
            StartOnDemandTPExecutor();

            //dont start auto as soon as ondemand is started
            if (autoTPStartTimer != null)
            {
                autoTPStartTimer.Stop();
            }

            autoTPStartTimer = new System.Timers.Timer();
            autoTPStartTimer.Interval = 5000;
            autoTPStartTimer.AutoReset = false;
            autoTPStartTimer.Elapsed += ((object sender, System.Timers.ElapsedEventArgs e) => {
                // Runs on a thread-pool thread. StopOndemandTPExecutor clears an idle ondemand
                // executor, so a later StartOnDemandTPExecutor is not refused with "already in
                // progress".
                if (ondemandTPExecutor == null || !ondemandTPExecutor.isActiveAndExecuting())
                {
                    Log("starting auto test profile as no ondemand profiles are available to execute..");
                    sharedDemon().StopOndemandTPExecutor();
                    sharedDemon().StartAutoTPExecutor();
                }
            });
            autoTPStartTimer.Start();
        }


        /// <summary>
        /// Only the first entry is used, and it must be a string; any other type fails the cast and
        /// the exception is logged. An older pending row for the same profile is deleted first, so
        /// repeated requests leave at most one pending ondemand row per profile. When an ondemand
        /// run is active, the new row just waits. Otherwise auto is stopped, scheduled runs are
        /// paused, and the oldest pending ondemand row is started.
        /// </summary>
        public void OndemandProfileExecutionRequestedFromServer(ArrayList loadedTPID)
        {
            try
            {
                if (loadedTPID.Count == 0)
                {
                    return;
                }

                Log("OnDemand proifle execution. Requested TPID is " + loadedTPID[0]?.ToString());

                if (loadedTPID.Count == 0)
                {
                    return;
                }

                //we know only one profile per ondemand
                int serverTPID = Convert.ToInt32((string)loadedTPID[0]);

                //clear the old execution if any
                DatabaseCE.RemovePendingExecutionFromExecution(serverTPID);
                //copy the profile to executions table
                int executionId = DatabaseCE.CopyTestProfileToExecutionTable(serverTPID, "ondemand");
                Log("starting ondemand execution with execution id as (" + serverTPID + ") for test profile " + executionId);

                if (ondemandTPExecutor != null && ondemandTPExecutor.isActiveAndExecuting())
                {
                    Log("one of the ondemand profile is already executing and next one will only be started upon finish of last one...");
                    return;
                }

                //stop the auto test currently running 
                StopAutoTPExecutor();

                //pause all the scheduled tp
                ChangePauseStatusOfScheduledProfiles(true);
                CheckAndStartEitherAutoOrOndemand();
            }
            catch(Exception ex)
            {
                Log("OndemandProfileExecutionRequestedFromServer - " + ex.Message);
                Log(ex.ToString());
            }
        }

        /// <summary>
        /// Expects "RemovedTPs" as an ArrayList of string ids and "UpdatedTPs" as an ArrayList of
        /// TestProfileModel. Removals are applied before updates. Any exception ends the whole
        /// refresh at the catch, so items after the failing one are not processed.
        /// </summary>
        public void ProcessProfileRefreshData(Hashtable dataTable)
        {
            if (dataTable == null || dataTable.Count == 0)
                return;

            try
            {
                //first remove the old ones
                ArrayList removedTPs = (ArrayList)dataTable["RemovedTPs"];
                bool reschedule = false;
                bool rescheduleAutoAlso = false;

                //convert the execution thread collection to hashtable
                Hashtable executorThreadTable = new Hashtable();
                // Snapshot keyed by the server TP id as a string, so lookups use removedTPID and
                // model.ProfileID directly. Two scheduled executors with the same id make Add
                // throw, which aborts the refresh.
                foreach (TPExecutionWrapper wrapper in otherTPExecutorsList.ToArray())
                {
                    executorThreadTable.Add(wrapper.executingServerTPID.ToString() ?? "", wrapper);
                }

               
                if (removedTPs != null)
                {
                    foreach (string removedTPID in removedTPs)
                    {
                        int serverTPID = Convert.ToInt32(removedTPID);
                        //stop the ondemand first if removed
                        if (ondemandTPExecutor != null && ondemandTPExecutor.isActiveAndExecuting() && serverTPID == ondemandTPExecutor.executingServerTPID)
                        {
                            Log("ProcessProfileRefreshData - stopping ondemand tp (" + ondemandTPExecutor.executingTestProfileName + ") execution as it's been no longer assiged to this agent..");
                            StopOndemandTPExecutor();
                        }

                        if (executorThreadTable.ContainsKey(removedTPID))
                        {
                            TPExecutionWrapper wrapper = (TPExecutionWrapper)executorThreadTable[removedTPID];
                            if (wrapper.isActiveAndExecuting())
                            {
                                // Only removing a profile that is actually running forces a full
                                // reschedule below. Idle executors are simply dropped.
                                reschedule = true;
                            }
                            wrapper.StopExecution();
                            Log("ProcessProfileRefreshData - stopping execution of tp (" + wrapper.executingTestProfileName + ") as it's been no longer assiged to this agent..");
                            otherTPExecutorsList.Remove(wrapper);
                        }

                        // The stored profile and its pending execution rows are deleted only after
                        // its executor has been stopped.
                        DatabaseCE.RemoveProfileDetailsForTPID(removedTPID);
                        //clean any queued execution for non existant tp
                        DatabaseCE.RemovePendingExecutionFromExecution(serverTPID);
                        Log("Removed test profile with ID as " + removedTPID);
                    }
                }

                // For each updated profile: its scheduled executor, or the auto executor running
                // it, is stopped. The stored profile is then replaced by delete-then-insert and
                // its pending rows are dropped. The auto check applies only when there is no
                // scheduled executor for that id.
                ArrayList updatedTPs = (ArrayList)dataTable["UpdatedTPs"];
                if (updatedTPs != null)
                {
                    ArrayList updatedIDs = new ArrayList();
                    //lets remove the currently running porifles if updated
                    foreach (TestProfileModel model in updatedTPs)
                    {
                        if (executorThreadTable.ContainsKey(model.ProfileID))
                        {
                            TPExecutionWrapper wrapper = (TPExecutionWrapper)executorThreadTable[model.ProfileID];
                            if (wrapper != null && wrapper.isActiveAndExecuting())
                            {
                                Log("ProcessProfileRefreshData - updating details of tp (" + wrapper.executingTestProfileName + ") as it's been updated from server..");
                                reschedule = true;
                            }
                            if (wrapper != null) wrapper.StopExecution();
                            otherTPExecutorsList.Remove(wrapper);
                        }
                        else if (autoTPExecutor != null && autoTPExecutor.isActiveAndExecuting() && autoTPExecutor.executingServerTPID == Convert.ToInt32(model.ProfileID))
                        {
                            Log("ProcessProfileRefreshData - auto test profile has been updated from server to cancelling it's current execution...");
                            StopAutoTPExecutor();
                            rescheduleAutoAlso = true;
                        }

                        // Kept as ints so they compare with the int TPIDs returned by DatabaseCE.
                        updatedIDs.Add(Convert.ToInt32(model.ProfileID));
                        DatabaseCE.RemoveProfileDetailsForTPID(model.ProfileID);
                        //clean any queued execution for non existant tp
                        DatabaseCE.RemovePendingExecutionFromExecution(Convert.ToInt32( model.ProfileID));
                        DatabaseCE.saveProfileTest(model);
                    }

                    // Both operands are plain bools, so the non-short-circuit | gives the same
                    // result as ||.
                    if (rescheduleAutoAlso | reschedule)
                    {
                        Log("\n***********************************");
                        Log("ProcessProfileRefreshData - either auto or currently executing test profile is updated so rescheduling all as it won't have side effect");
                        Log("\n***********************************");
                        // Full rebuild: every scheduled executor is stopped and today's list is
                        // rebuilt from the database. ScheduleProfilesForToday also arms the 20 s
                        // auto check.
                        foreach (TPExecutionWrapper executor in otherTPExecutorsList.ToArray())
                        {
                            executor.StopExecution();
                        }
                        otherTPExecutorsList.Clear();
                        ScheduleProfilesForToday();
                    }
                    else if(updatedIDs.Count > 0)
                    {//no auto test is currently executing not any tp so only schedule the updated ones which are for future

                        // Only the first auto-type profile is considered. autoTPId stays -1 when
                        // there is none.
                        ArrayList autoTPIDArray = DatabaseCE.GetTestProfileServerTPIDsOfType("auto");
                        int autoTPId = -1;
                        bool shouldReschedulAuto = false;
                        if (autoTPIDArray.Count > 0)
                        {
                            autoTPId = (int)autoTPIDArray[0];
                            if (updatedIDs.IndexOf(autoTPId) > -1)
                            {
                                shouldReschedulAuto = true;
                            }
                        }

                        // Read after the updated rows were saved, so eligibility reflects the new
                        // schedule config and today's weekday and end time.
                        ArrayList scheduleTPIDs = DatabaseCE.GetServerTPIDsOfEligibleScheduledProfiles();
                        foreach (TestProfileModel model in updatedTPs)
                        {
                            int tpidToCheckEligibility = Convert.ToInt32(model.ProfileID);
                            
                            //ignore the profile type as it will be changed only in rare cases and wont matter much
                            if (tpidToCheckEligibility != autoTPId && scheduleTPIDs.IndexOf(tpidToCheckEligibility) != -1)
                            {
                                //reschedule
                                if (executorThreadTable.ContainsKey(model.ProfileID))
                                {
                                    TPExecutionWrapper wrapper = (TPExecutionWrapper)executorThreadTable[model.ProfileID];
                                    if (wrapper != null)
                                    {
                                        Log("ProcessProfileRefreshData - rescheduling tp (" + wrapper.executingTestProfileName + ") as it's been updated from server..");
                                        wrapper.StopExecution();
                                    }
                                    otherTPExecutorsList.Remove(wrapper);
                                }
                                else
                                {
                                    Log("ProcessProfileRefreshData - adding scheduled execution of (" + model.ProfileName + ") of as it's been received from server ...");
                                }
                                AddProfileToScheduleQueue(tpidToCheckEligibility);
                            }
                        }

                        if (shouldReschedulAuto)
                        {
                            // Restarts the 20 s check rather than starting auto directly, so newly
                            // added scheduled runs get time to become active first.
                            AddStartTimerForAutoTestProfile();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log("ProcessProfileRefreshData - Error in ProcessProfileRefreshData - " + ex.Message);
                Log(ex.ToString());
            }
        }

        /// <summary>
        /// Scheduled repeat runs may start only while no ondemand run is active.
        /// </summary>
        public bool CheckIfScheduleRepeatCanStartExecution(TPExecutionWrapper wrapper)
        {
            if (ondemandTPExecutor != null && ondemandTPExecutor.isActiveAndExecuting())
                return false;

            return true;
        }

        /// <summary>
        /// A starting scheduled repeat run stops auto outright. Auto comes back only through
        /// CheckAndStartEitherAutoOrOndemand once no scheduled run is executing.
        /// </summary>
        public void StartedExecutionOfTPWrapper(TPExecutionWrapper wrapper)
        {
            if (wrapper != null && wrapper.executionMode == ExecutionMode.scheduledrepeat)
            {
                if (autoTPExecutor != null)
                {
                    StopAutoTPExecutor();
                }
            }
        }

        /// <summary>
        /// Called when an executor finishes. A profile type of "auto" selects the auto branch
        /// whatever executionMode is, and the later branches are then skipped.
        /// </summary>
        public void FinishedExecutionOfTPWrapper(TPExecutionWrapper wrapper)
        {
            if( wrapper != null)
            {
                if (wrapper.executionMode == ExecutionMode.auto || ExecutionMode.auto.ToString().Equals(wrapper.executingTestProfileType))
                {
                    autoTPExecutor = null;
                }
                else if(wrapper.executionMode == ExecutionMode.ondemand)
                {
                    ondemandTPExecutor = null;
                    // After an ondemand run: running scheduled runs are resumed; otherwise the
                    // next pending ondemand row or auto is looked for.
                    if(GetNameOfExecutingTestProfiles().Count > 0)
                    {
                        //scheduled executions are going on so resume them
                        ChangePauseStatusOfScheduledProfiles(false);
                    }
                    else
                    {
                        CheckAndStartEitherAutoOrOndemand();
                    }
                }
                else if(wrapper.executionMode == ExecutionMode.scheduledrepeat)
                {
                    //remove the wrapper from collection and start auto or on-demand
                    otherTPExecutorsList.Remove(wrapper);
                    // Clears only the local reference. Removal from the list happened just above.
                    wrapper = null;
                    ArrayList namesCurrentlyExecuting = GetNameOfExecutingTestProfiles();
                    // Auto or ondemand is reconsidered only after the last active scheduled run
                    // has ended.
                    if (namesCurrentlyExecuting.Count == 0)
                    {
                        CheckAndStartEitherAutoOrOndemand();
                    }
                    else
                    {
                        Log("finishedExecutionOfTPWrapper, not checking to schedule  auto TP as following test profiles are currently running " + string.Join(", ", namesCurrentlyExecuting.ToArray()));
                    }
                }
            }
        }

        /// <summary>
        /// Names of scheduled executors that report themselves active. Executors still waiting for
        /// their start time are not counted.
        /// </summary>
        private ArrayList GetNameOfExecutingTestProfiles()
        {
            ArrayList executingNames = new ArrayList();
            foreach (TPExecutionWrapper wrapper in otherTPExecutorsList.ToArray())
            {
                if (wrapper.isActiveAndExecuting())
                {
                    executingNames.Add(wrapper.executingTestProfileName);
                }
            }
            return executingNames;
        }

        /// <summary>
        /// Touches only executors that report themselves active. Pausing also cancels the current
        /// run and, if that cancel succeeds, schedules the next occurrence. Resuming only resumes.
        /// </summary>
        private void ChangePauseStatusOfScheduledProfiles(bool shouldPuase)
        {
            foreach (TPExecutionWrapper wrapper in otherTPExecutorsList.ToArray())
            {
                if (wrapper.isActiveAndExecuting())
                {
                    Log("Changing pause status of - " + wrapper.executingTestProfileName);
                    if(shouldPuase)
                    {
                        wrapper.PauseExecution();
                        if (wrapper.CancelCurrentExecution())
                        {
                            wrapper.ScheduleNextExecutionOfTPIfNeeded();
                        }
                    }
                    else
                    {
                        wrapper.ResumeExecution();
                    }
                }
            }
        }


        /// <summary>
        /// Creates one scheduled executor per eligible profile, then arms the 20 s fallback to
        /// auto/ondemand. An empty list or any exception goes straight to
        /// CheckAndStartEitherAutoOrOndemand. An exception part-way keeps the executors already
        /// added.
        /// </summary>
        public void ScheduleProfilesForToday()
        {
            try
            {
                ArrayList profileIDsArray = DatabaseCE.GetServerTPIDsOfEligibleScheduledProfiles();
                if (profileIDsArray.Count > 0)
                {
                    for (int i = 0; i < profileIDsArray.Count; i++)
                    {
                        int tpid = (int)profileIDsArray[i];
                        AddProfileToScheduleQueue(tpid);
                    }

                    AddStartTimerForAutoTestProfile();
                }
                else
                {
                    Log("ScheduleProfilesForToday - nothing to schedule...");
                    CheckAndStartEitherAutoOrOndemand();
                }
            }catch (Exception ex)
            {
                Log(ex.ToString());
                Log("Exception occured while tried to schedule SR profiles so trying to set ondemadn or auto");
                CheckAndStartEitherAutoOrOndemand();
            }
}

        /// <summary>
        /// Replaces any pending rows for the profile with one fresh pending copy. If that copy
        /// fails, the executor is given -1 as its execution id.
        /// </summary>
        private void AddProfileToScheduleQueue(int pid)
        {
            //setup the existing profiles that are expected to be exeucted today
            int forExeuctionID = pid;

            //clean any queued execution for non existant tp
            DatabaseCE.RemovePendingExecutionFromExecution(forExeuctionID);

            int pendingTPIDForExecution = DatabaseCE.CopyTestProfileToExecutionTable(forExeuctionID, ExecutionMode.scheduledrepeat.ToString());
            TPExecutionWrapper executor = new TPExecutionWrapper(ExecutionMode.scheduledrepeat, pendingTPIDForExecution);
            Thread scheduledTPExecutionThread = new Thread(new ThreadStart(executor.StartExecution));
            // Added to the list before the thread starts. A run that finishes at once then finds
            // itself in the list when FinishedExecutionOfTPWrapper removes it, instead of being
            // added after its removal.
            otherTPExecutorsList.Add(executor);
            scheduledTPExecutionThread.Start();
        }

        /// <summary>
        /// Replaces any pending auto start timer, including a 5 s one from
        /// CheckAndStartEitherAutoOrOndemand.
        /// </summary>
        private void AddStartTimerForAutoTestProfile()
        {
            if (autoTPStartTimer != null)
            {
                autoTPStartTimer.Stop();
            }

            autoTPStartTimer = new System.Timers.Timer();
            //hardcode to 20 seconds so that all test profile started executon or waiting for future time
            autoTPStartTimer.Interval = 20000;
            autoTPStartTimer.AutoReset = false;
            autoTPStartTimer.Elapsed += ((object sender, System.Timers.ElapsedEventArgs e) => {
                Log("checking if any of the test profile is actually started or they are waiting on future time...");
                // Checked once after 20 s. If scheduled runs are still waiting for their start
                // time, auto/ondemand are started in the meantime.
                if (GetNameOfExecutingTestProfiles().Count == 0)
                {
                    //no test profile is actually started and waiting on future exeuciton date so starting auto or ondemand
                    Log("all profiles are waiting on future date so starting auto or ondemand...");
                    CheckAndStartEitherAutoOrOndemand();
                }
            });
            autoTPStartTimer.Start();
        }

        private void Log(String strToLog)
        {
            Logger.Log("BackgroundTaskDemon: " + strToLog);
        }
    }
}
