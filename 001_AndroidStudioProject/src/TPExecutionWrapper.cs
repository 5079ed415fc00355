using System;
using System.Collections;
using System.Threading;
using System.Net.Sockets;
using System.Management;
using System.Timers;

namespace CoreWlcClient
{
	/// <summary>
	/// Runs one test profile in one ExecutionMode. A System.Timers.Timer triggers each run, and
	/// each run gets a fresh TestProfileExecutorNew. After a run finishes, a repeating profile is
	/// copied into a new execution row for the next tick. BackgroundTaskDemon is told when the
	/// wrapper starts running and when it ends.
	/// </summary>
	public class TPExecutionWrapper
	{
		TestProfileExecutorNew		tpExecutor;
		Hashtable					TPConfigurations;
		DateTime					executionEndDate;
		System.Timers.Timer			repeatTimer;
		int							executionInterval;
		int							TPExecutionID;
		public int					executingServerTPID;
		int							totalExecutedTest;
		string						eModeStr;
		public ExecutionMode		executionMode;
		public string				executingTestProfileName;
		public string				executingTestProfileType;
		bool						isPaused;		
		public bool					isRunning;

		/// <summary>
		/// Leaves TPExecutionID at 0 and TPConfigurations null; StartExecution fills them for auto
		/// and ondemand before the timer is set up.
		/// </summary>
		public TPExecutionWrapper(ExecutionMode exeMode)
		{
			eModeStr			=	exeMode.ToString();
			executionMode		=	exeMode;
			totalExecutedTest	=   0;
			isPaused			=	false;
		}

		/// <summary>
		/// The executor built here is only read for the profile's settings and then dropped, so
		/// tpExecutor stays null and the first tick is not taken for a run in progress.
		/// </summary>
		public TPExecutionWrapper(ExecutionMode exeMode, int executionID)
		{
			eModeStr			=	exeMode.ToString();		
			executionMode		=	exeMode;
			TPExecutionID		=	executionID;
			totalExecutedTest	=   0;
			isPaused			=	false;

			executionMode		= exeMode;			
			// get test profile and make a test profile executor
			TestProfileExecutorNew tempTpExecutor	=	new TestProfileExecutorNew(executionID);			
			// get test profile configurations from an executor
			this.TPConfigurations	=   tempTpExecutor.testProfile.profileConfiguration;
			// get test profile database id
			this.executingServerTPID   =   tempTpExecutor.testProfile.testProfileID;
			// get test profile name
			this.executingTestProfileName = tempTpExecutor.testProfile.profileName;
			// get test profile type
			this.executingTestProfileType = tempTpExecutor.testProfile.profileType;
		}

		/// <summary>
		/// This method setups timer as per exectuon mode which will trigger execution of test at desired occurence. 
		/// This is mainly used in case of repeat and scheduled repeat tests.
		/// </summary>
		public void StartExecution()
		{
			// setup test execution timer
			try
			{
				if (executionMode == ExecutionMode.auto)
				{
					Log("startExecution starting first run of the auto test profile..");
					SetupAutoProfileForExecution();										
					if (TPExecutionID == -1) return;	// already stopped and reported by the setup
				}
				else if (executionMode == ExecutionMode.ondemand)
				{
					// These are the queued ondemand executions of the current profile; this
					// wrapper takes only the first one.
					ArrayList runProfiles	=	DatabaseCE.GetQueuedExecutionProfilesByExecutionMode("ondemand",Properties.Settings.Default.Profile_ID);
					Log("startExecution - Total (" + runProfiles.Count.ToString() + ") ondemand profiles needs to be executed....");					

					if(runProfiles.Count == 0)
					{
						isRunning = false;	// so that BackGroundTask will consider this execution as terminated
						return;
					}

					int execID				=	(int)runProfiles[0];					

					// get test profile and make a test profile executor
					TestProfileExecutorNew tempTpExecutor	=	new TestProfileExecutorNew(execID);			
					// get test profile configurations from an executor
					this.TPConfigurations	=   tempTpExecutor.testProfile.profileConfiguration;
					// get test execution id
					this.TPExecutionID		=	execID;
					// get test profile database id
					this.executingServerTPID   =   tempTpExecutor.testProfile.testProfileID;
					// get test profile name
					this.executingTestProfileName = tempTpExecutor.testProfile.profileName;
					// get test profile type
					this.executingTestProfileType = tempTpExecutor.testProfile.profileType;
					
					
				}
				else if (executionMode == ExecutionMode.scheduledrepeat)
				{
					Log("it's a scheduled profile execution and everything is already been setted up..");
				}

				// For scheduledrepeat, this relies on the fields already filled by the constructor
				// that takes an execution ID.
				startTPWrapperExecution();
			}
			catch (Exception e)
			{
				Log("Can't start execution ..." + e.Message);
				Log(e.ToString());
			}
			
			
		}

		/// <summary>
		/// this method handles cancel execution of a currently running test
		/// </summary>
		/// <returns>returns true if a running execution was cancelled</returns>
		public bool CancelCurrentExecution()
		{
			//  cancel currently running execution if any..
			if (tpExecutor != null)
			{
				tpExecutor.CancelTestExecution();
				// Cleared so the next timer tick may start a fresh run.
				tpExecutor	=	null;
				return true;
			}
			
			return false;				
		}

		/// <summary>
		/// Stops execution of current test profile which has been run by this instance of TPExecutionWrapper
		/// </summary>
		public void StopExecution()
		{
			isRunning   =   false;		// so that we know this execution has been terminated

			// finish timer if any
			if (repeatTimer != null)
				repeatTimer.Stop();

			// cancel current running execution if any..
			CancelCurrentExecution();			
			// set tpExecutor to null
			tpExecutor	=	null;		
			// set timer to null
			repeatTimer	=	null;
			// log execution terminated info
			Log("timer stopped of (" + executingTestProfileName + ")  for (" +  eModeStr  + ") mode..");

							
		}

		/// <summary>
		/// Pauses currently running test execution
		/// </summary>
		public void PauseExecution()
		{
			// This only makes later timer ticks skip; a run already under way carries on.
			isPaused = true;
		}

		/// <summary>
		/// Resumes paused execution of the test
		/// </summary>
		public void ResumeExecution()
		{
			isPaused = false;
		}

		// method to tell wheather execution of its test is still alive or not
		public bool isActiveAndExecuting()
		{
			return isRunning;
		}
		
		/// <summary>
		/// This method setups timer for test execution and start timer to start execution in desired occurence defined by timer fireDate
		/// </summary>
		private void startTPWrapperExecution()
		{
			try
			{
				// print execution started info
				Log("=======================================================");
				// check wheather its repeat or single execution test
				if (TPConfigurations[WFSConstants.REPEAT_TIMES] != null)
				{
					// get the interval..
					int executionInterval =	Convert.ToInt32 (TPConfigurations[WFSConstants.REPEAT_AFTER_SECONDS]);
					// The first run fires about 3 seconds from now, the minimum set in
					// setupTimerWithFireDate; the tick that starts the run then switches the timer
					// to REPEAT_AFTER_SECONDS.
					Log("startTPWrapperExecution: It's a repeat execution..");
					Log("Execution interval in seconds is ...." + executionInterval.ToString());
														
					// setup timer
					setupTimerWithFireDate(DateTime.Now,executionInterval,true);
				}
				else if (TPConfigurations[WFSConstants.SCHEDULED_REPEAT] != null)
				{
					Log("startTPWrapperExecution: It's a schedule repeat..");
					Hashtable scheduledRepeatHash = (Hashtable) TPConfigurations[WFSConstants.SCHEDULED_REPEAT];
					
					// All three values are strings; repeatIn is whole seconds, and a non-numeric
					// value throws and ends the wrapper through the catch below.
					string  startTime	=   (string)scheduledRepeatHash["startTime"];
					string  endTime		=	(string) scheduledRepeatHash["endTime"];
					string repeatIn = (string) scheduledRepeatHash["repeatIn"];
							
					// convert given string date to datetime
					DateTime execStartTime  =   Utils.GetDateTimeFromStringTime(startTime);
					DateTime execEndTime	=   Utils.GetDateTimeFromStringTime(endTime);

					// set up default fireDate... 
					DateTime fireDate	=   DateTime.Now.AddSeconds(5);
					executionEndDate	=   execEndTime;                
							
					//	check wheather given time is greater than now() 
					if (execStartTime.CompareTo(fireDate) > 0)
					{
						// return given time
						Log("Start time is not yet reached...");
						// The timer waits for a future start time and otherwise fires in 5
						// seconds. For example, a 09:00 start seen at 08:30 fires in 30 minutes,
						// and seen at 09:10 fires in 5 seconds.
						fireDate = execStartTime;
					}
					else
					{
						Log("Start time is reached.. ");
					}
					Log("StartTime= is " + execStartTime.ToString() + "  and FireDate is " + fireDate.ToString() + " and EndDate= " + execEndTime.ToString() + " (repetsInSeconds = " + repeatIn + ")");

					// retreive timer interval from test profile
					Log("Execution interval in seconds is ...." + repeatIn);                   

					// now check if it's a automode.. then check wheather we need to execute it or it's end time is already reached.. so reschedule it on tomorrow
					if (executionMode == ExecutionMode.auto)
					{
						// Only auto mode drops an expired schedule here; other modes set up the
						// timer and leave the end-time check to each tick.
						if (Utils.isEndTimeIsStillValid(DateTime.Now,execEndTime) == false )
						{
							Log("Auto test profile is a scheduled repeat and it's end time is reached so not scheduling it again..");
							StopExecution();
							BackgroundTaskDemon.sharedDemon().FinishedExecutionOfTPWrapper(this);                   
							return;
						}
					}

					Log("It's a single execution of test profile...");

					// alright setup test for next execution            
					setupTimerWithFireDate(fireDate,Convert.ToInt32(repeatIn),true);
				}
				else
				{
					Log("setupWrapper - test profile does not have any configurations, so just assuming to run at once..");
					// For a single run, the first tick comes after the 3-second minimum; the tick
					// that starts the run turns AutoReset off, so no tick follows it.
					setupTimerWithFireDate(DateTime.Now.AddSeconds(1),60,false);
				}
			}			
			catch (Exception e)
			{
				Log("startTPWrapperExecution - caught exception in setting up execution so terminating this execution (" + e.Message + ")");
				Log(e.ToString());
				// A profile that can't be set up ends the wrapper and is reported to the demon as
				// finished.
				StopExecution();
				BackgroundTaskDemon.sharedDemon().FinishedExecutionOfTPWrapper(this);  
			}

			// log we finished this
			finally
			{
				Log("=======================================================");
			}

		}

		private void setupTimerWithFireDate(DateTime fireDate, int intervalInSeconds, bool repeats)
		{
			// Create Timer
			Log("**** Adding Timer for (" + this.eModeStr + ") mode for (" + this.executingTestProfileName + ") ******");
			
			// calculate fireDuration
			TimeSpan timeDiff        =   System.DateTime.Now - fireDate;
			// This is the number of milliseconds between now and fireDate. For example, a fireDate
			// 90 seconds ahead gives 90000, and the absolute value keeps the result positive for
			// either order.
			double fireDuration      =   timeDiff.TotalMilliseconds;
			if (fireDuration < 0)
				fireDuration		 = Math.Abs(fireDuration);

			Log("***** Timer will be fired after (" + (((fireDuration + 0) / 1000) / 60) + ") mins first time********");

            // always fire the profile at least after 3 secs
            if (fireDuration <= 3000)
                fireDuration = 3000;

			// create timer..
            repeatTimer              =   new System.Timers.Timer(); 
            repeatTimer.Elapsed      +=  new ElapsedEventHandler(startProfileExecution);
            // This first delay is replaced by the repeat interval at the tick that starts a run.
            // Elapsed runs on a pool thread and AutoReset starts true, so ticks keep coming during
            // a run, and the tpExecutor check turns them away.
            repeatTimer.Interval     =   fireDuration;
            repeatTimer.Start();



		}

		/// <summary>
		/// Gets called when repeat timer fires
		/// </summary>
		/// <param name="source"></param>
		/// <param name="e"></param>
		private void startProfileExecution(object source, ElapsedEventArgs e)
		{
			try
			{
				// print this information
				Log("Started Profile execution.....");

				// check wheather we are executing this profile currently or not
				// if yes then return.. currently exeuting profile will take care of spawning off new executions and pausing current execution
				if (tpExecutor != null)
				{
					// A tick that lands during a run is skipped, not queued; the next tick tries
					// again.
					Log("startProfileExecution - profile  ("  + this.executingTestProfileName + ") execution is alrady in progress so nothing to do for mode (" + eModeStr + ")");
					return;
				}				

				// check if execution is paused for this mode, if yes then return
				if(this.isPaused == true)
				{
					Log("Execution of test profile ("  + this.executingTestProfileName  + ") in (" + this.eModeStr + ") mode is paused...");
					return;
				}

				// check if , agent is either not yet logged in or not active .. 
				if (Utils.isAgentWorkable() == false)
				{
					Log("agent is either not active or not yet logged in...");
					return;
				}

				// this shoudn't be the case, so lets terminate this execution
				if (this.TPExecutionID <= 0)
				{
					// Without a positive execution ID there is no execution row to load, so the
					// wrapper ends instead of retrying on every tick.
					Log("startProfileExecution- invaid profile execution id (-1) and we won't be able to load xml from database so terminating this exeuction.. ");
					StopExecution();
					BackgroundTaskDemon.sharedDemon().FinishedExecutionOfTPWrapper(this);  

					return;
				}


				// lets start executing this test..
				// first create new executor to execute this test.
				tpExecutor					=	new TestProfileExecutorNew(TPExecutionID);

				// set executing server test profile id
				this.executingServerTPID	=	tpExecutor.testProfile.testProfileID;
		
				// try to get test profile configurations from an executor, so that we know wheather it's repeat or not
				this.TPConfigurations	=   tpExecutor.testProfile.profileConfiguration;

		
				// check wheather hashtable is null or not
				// and check for further execution which is same as done above.. 
				// if it's a scheduled type of test execution, then set moodToExecute = scheduled
				if (this.TPConfigurations[WFSConstants.SCHEDULED_REPEAT] != null )
				{					
					// get repeatIn value and reset timer interval to the repeat_in interval...
					String repeatIn =(string) ((Hashtable) this.TPConfigurations[WFSConstants.SCHEDULED_REPEAT])["repeatIn"];
					// From here on, ticks come every repeatIn seconds; for example, "600" gives
					// 600000 ms.
					this.repeatTimer.Interval	=	(Convert.ToInt32(repeatIn) * 1000);
					this.repeatTimer.AutoReset	=   true;
					
					// check if profile already past it's end time

					if (checkIfScheduledRepeatIsComeToEnd(false) == true)
					{
						// This check uses now, without the repeat offset applied after a run, so a
						// schedule already past its end stops before running.
						StopExecution();
						BackgroundTaskDemon.sharedDemon().FinishedExecutionOfTPWrapper(this);  
						return;
					}
				}

				// check wheather it's repeat_times test or single execution
				else if(this.TPConfigurations[WFSConstants.REPEAT_TIMES]  != null )
				{
					// get interval in seconds
					int intervalInSeconds	=	Convert.ToInt32(TPConfigurations[WFSConstants.REPEAT_AFTER_SECONDS]);
					// re-set timer interval to the timeinterval from test profile
					repeatTimer.Interval	=	intervalInSeconds*1000;					
				}
				else					// code goes here if it'S a single ececution test profile
				{
					// For a single run, this tick is the last one.
					repeatTimer.AutoReset	=   false;
				}



				// set this config that we are currently running
				if (this.isRunning == false)
				{
					// The demon hears of the start only on the first run, not on every repeat.
					this.isRunning			=	true;
					BackgroundTaskDemon.sharedDemon().StartedExecutionOfTPWrapper(this);
				}



				// assign test profile name to executor	
				executingTestProfileName	=	tpExecutor.testProfile.profileName;
				// assign test profile type to executor
				executingTestProfileType	=	tpExecutor.testProfile.profileType;
				
				////lets check if it's time to start execution
				if (BackgroundTaskDemon.sharedDemon().CheckIfScheduleRepeatCanStartExecution(this) == false && this.executionMode == ExecutionMode.scheduledrepeat)
				{
					Log("TPExecutorWrapper: seems like OnDemand or pause execution is in progress so pausing execution of (" + this.executingTestProfileName + ")");										
					// Cleared so a later tick can retry; the execution row stays queued for that
					// tick, and isRunning stays set.
					tpExecutor = null;
					return;
				}

				
			
				Log(String.Format("****** Executing test profile ({0}) of type ({1}) in ({2}) mode ********" , this.executingTestProfileName, this.executingTestProfileType, this.eModeStr));
				

				// now check wheather user has selected any admin location to run this test profile
				// if yes then we need to run it for a given location
				string		selAdminLocationID	=	(string)this.TPConfigurations["AdminLocationID"];
				if (!string.IsNullOrEmpty(selAdminLocationID))
				{
					// Points the executor at the admin location chosen in the profile's
					// configuration.
					tpExecutor.testProfile.locationType	=	"adminlocation";
					tpExecutor.testProfile.fqlnValue		=	selAdminLocationID;
				}


				// set execution mode on executor
				tpExecutor.executionMode  =   this.eModeStr;

				// The handlers are attached before the run starts, so events from a fast run
				// aren't missed. Each run has a fresh executor, so handlers never stack.
				tpExecutor.TestDidStartedEvent			+=TestDidStarted;
				tpExecutor.TestDidFinishedEvent			+=TestDidFinished;
				tpExecutor.AllTestExecutionFinishedEvent	+=AllTestExecutionFinished;
      
				// start test exeuction
				tpExecutor.StartProfileExecution();

			}

			// catch exception
			catch(Exception ex)
			{
				Log("Unable to start exeuction of (" + this.executingTestProfileName + ") in (" + this.eModeStr + ") mode..." + ex.Message);
				Log(ex.ToString());
				Log("Can't recover from this error so terminating execution of this profile..");
				// Any failure while starting a run ends the whole wrapper, not just this run.
				StopExecution();
				BackgroundTaskDemon.sharedDemon().FinishedExecutionOfTPWrapper(this);  
				
			}


		}

		/// <summary>
		/// Gets called by exeuctor when test did start
		/// </summary>
		private void TestDidStarted(WFSMTest test)
		{
			Log("TestDidStarted event received..." + test);
		}

		/// <summary>
		/// Gets called by exeuctor when test did finishe.
		/// </summary>
		private void TestDidFinished(WFSMTest test)
		{
			Log("TestDidFinished event received...");
		}
      

		/// <summary>
		/// Gets called by exeuctor when all test did finished 
		/// </summary>
		private void AllTestExecutionFinished()
		{
			Log("AllTestExecutionFinished event received...");
			Log("***********************************************");
			// increment executed test count by 1
			totalExecutedTest++;
			// totalExecutedTest counts this wrapper's finished runs and is compared with
			// REPEAT_TIMES below.
			Log("allTestExecutionFinished for (" + this.executingTestProfileName + ") and so far executed test are (" + totalExecutedTest.ToString() + ")");
			// this is the case when there is no time present for repeatest and one more scheduled mid nigt scheduled might come in next two minutes
			ScheduleNextExecutionOfTPIfNeeded();
		}

		/// <summary>
		/// This checks the TPConfiguration of executing test profileto check wheather it needs to be run again and schedule next execution..
		/// </summary>
		public void ScheduleNextExecutionOfTPIfNeeded()
		{	
			try
			{
				Log("Scheduling next test if needed...");
				// lets assume this profile should not be executed 
				bool					shouldScheduleNextExecution	=	false;


				// check wheather it's repeat execution or single execution or scheduled test
				if (this.TPConfigurations[WFSConstants.REPEAT_TIMES]  != null )
				{
					// get total number of tests need to be performed
					int totalTestToRepeat		=	Convert.ToInt32(TPConfigurations[WFSConstants.REPEAT_TIMES]);
					// For example, with REPEAT_TIMES 3, a next execution is copied after runs 1
					// and 2; after run 3 the count reaches 3 and the wrapper stops.
					Log("total number of test to execute in this profile are " + totalTestToRepeat.ToString());

					// if reapeatTimes is -1, it's repeats until stopped
					if (totalTestToRepeat == -1 )
					{						
						shouldScheduleNextExecution	=	true;
						// just incase that Midnight scheduler is about to awake and it's schedule time is less then execution interval 
						DateTime tommorow	=   DateTime.Now;
						tommorow			=   tommorow.AddDays(1);
						TimeSpan midnight	=	new TimeSpan(0,0,0);
						tommorow			=	tommorow.Date + midnight;

						// For example, a run finishing at 23:55:00 leaves 300 seconds to midnight;
						// with REPEAT_AFTER_SECONDS at 600, no next run is set up and the wrapper
						// stops.
						long totalSecondsToMidNight = (long) (tommorow - DateTime.Now).TotalMilliseconds / 1000;
						int repeatInSec	=	Convert.ToInt32(TPConfigurations[CoreWlcClient.WFSConstants.REPEAT_AFTER_SECONDS]);					
						if (totalSecondsToMidNight <= repeatInSec)
						{
							Log("Not setting up auto test profile execution as mid night scheduler is about to wake up...");
							shouldScheduleNextExecution	=	false;
						}
					}

					// now check wheather testExecuted count is greater or equal to the total number of test to repeat
					else if(totalExecutedTest >=   totalTestToRepeat)
					{
						Log("finished exeuction of all repeated test in mode " + this.eModeStr  + "...");
					}
					else
					{
						shouldScheduleNextExecution	=	true;
					}
				}
				// code goes here if it's a sheduled repeat case, then we need to check wheather current time is greater than end time
				// if end time is valid then we repoeat the test else, we stop the execution
				// check  if current time is greater than end time of test profile
				else if (TPConfigurations[WFSConstants.SCHEDULED_REPEAT] != null)
				{
					// no matter what, check if TP has came to it's end time,, 
					if (checkIfScheduledRepeatIsComeToEnd(true) == true)
					{
						Log("finished exuection of ScheduledRepeat test profile...");
					}
					else
					{
						// Passing true makes the check look one repeatIn ahead, so the schedule
						// also stops when the next run would come after the end time.
						shouldScheduleNextExecution	=	true;
					}

				}
				// code goes here for single execution TP, so we just need to terminate this wrapper
				else
				{
					Log("finished single exeuction of '" + this.executingTestProfileName + "' in '" + this.eModeStr + "' mode...");
				}

				// code goes here only if we need to reschedule this execution
				if (shouldScheduleNextExecution == true)
				{
				   // schedule next test execution
				TPExecutionID   =   DatabaseCE.CopyTestProfileToExecutionTable(executingServerTPID,executionMode.ToString());
				   // The timer is still running, so its next tick loads this execution; a -1 from
				   // the copy makes that tick end the wrapper.
				   Log("scheduled next execution of ("  + this.eModeStr + ") Execution ID is " + TPExecutionID.ToString());
								
				}
				else
				{
					// else terminate this exeuction
					Log("Nothing to schedule... ");
					this.StopExecution();
					BackgroundTaskDemon.sharedDemon().FinishedExecutionOfTPWrapper(this);
				}




			}
			catch (Exception e1)
			{
				Log("ScheduleNextExecutionOfTPIfNeeded - got exception while setting up next execution.." + e1.Message);
			}
			// if any exception occured this executor is no longer needed..
			finally
			{
				// Cleared on every outcome, including an exception, so the next tick is not taken
				// for a run in progress.
				tpExecutor = null;
			}
		}

		/// <summary>
		/// This method will check if now() is greate than the endDate of test profile in case of scheduled repeat ..
		/// </summary>
		/// <returns></returns>
		bool	checkIfScheduledRepeatIsComeToEnd	(bool includeRepeatInTime)
		{
			// Returns true when the end time is no longer valid for now, or for now plus repeatIn
			// when includeRepeatInTime is set.
			bool shouldReturn			=	false;

			Hashtable			TPConfig	=	(Hashtable) TPConfigurations[WFSConstants.SCHEDULED_REPEAT];
			string				startTime	=	(string) TPConfig["startTime"];
			string				endTime		=	(string) TPConfig["endTime"];
			int				repeatInt	=	Convert.ToInt32((string) TPConfig["repeatIn"]);

			// get execution start and end date
			DateTime execStartTime  =   Utils.GetDateTimeFromStringTime(startTime);
			DateTime execEndTime	=   Utils.GetDateTimeFromStringTime(endTime);

			// get date in which we need to schedule task
			DateTime now	=System.DateTime.Now;
			if (includeRepeatInTime == true)
				now = now.AddSeconds(repeatInt);



			//date time
			if (Utils.isEndTimeIsStillValid(now,execEndTime) == true)
			{
				Log("profile scheduled end time is not yet reached... ");
				shouldReturn	= false;
			}
			else
			{
				Log("either profile scheduled end time is reached (" + execEndTime.ToString() + ") or just about to reach...");
				shouldReturn	=	true;
			}

			return shouldReturn;

		}


		/// <summary>
		/// This method setup autoMode profile for execution. In case of the scheduled repeat, it just wait for next repeat
		/// or else it will setupp it to start at once..
		/// </summary>
		public void SetupAutoProfileForExecution()
		{
			// first initialise our  PProfileExecution ID because we can't use it until it's setup by this method.
			// in order to set up auto profile for running, we need to get enabled auto profile from agent and see profile execution is already present
			// if profile execution is already present then we should use that profile
			
			// get available auto profiles
			ArrayList autoProfiles	=	DatabaseCE.GetTestProfileServerTPIDsOfType("auto");
			// Only the first auto profile is used; any pending execution of it is removed before a
			// fresh one is copied in.
			if(autoProfiles.Count	== 0)
			{
				Log("Unable to setup auto test profile.. which is highly impossible...");
				// With no auto profile, this -1 ends the wrapper in the check below.
				TPExecutionID		=	-1;
			}
			else
			{
				// get first one auto profile
				int autoProfileID		=	(int)autoProfiles[0];

				// remove previously pending execution if any..
				DatabaseCE.RemovePendingExecutionFromExecution(autoProfileID);

				// also reflect this on trigger wrapper
				this.executingServerTPID	=	autoProfileID;
	
				// insert test profile to execution database and set it's execution ID on trigger wrapper
				this.TPExecutionID			=	DatabaseCE.CopyTestProfileToExecutionTable(executingServerTPID,"auto");
			}

			// if profile execution id is -1, this means that we are unable to copy test profile to execution table
			// so stop this wrapper and notify background task. we can't recover from this state..
			if (this.TPExecutionID == -1)
			{
				Log("setupAutoProfileForExecution - invaid profile execution id (-1) and we won't be able to load xml from database so terminating this exeuction.. ");
				StopExecution();
				BackgroundTaskDemon.sharedDemon().FinishedExecutionOfTPWrapper(this);  
				return;
			}	

			// load the queued execution to read its test profile configuration
			TestProfileExecutorNew executor	=	new TestProfileExecutorNew(TPExecutionID);
			// Read only for the settings and names; tpExecutor stays null, so the first tick
			// starts the run.
			TPConfigurations			    =	executor.testProfile.profileConfiguration;
			
			// get some test profile data and copy it to wrapper
			this.executingTestProfileName	=	executor.testProfile.profileName;
			executingTestProfileType		=	executor.testProfile.profileType;
		}

		/// <summary>
		/// single method of loging
		/// </summary>
		/// <param name="strToLog"></param>
		private void Log(string strToLog)
		{
			Logger.Log("TPExecutorWrapper: " + strToLog);
		}



	}

}
