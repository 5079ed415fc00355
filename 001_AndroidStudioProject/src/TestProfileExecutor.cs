using System;
using System.Collections.Generic;
using CoreWlcClient.Models;
using System.Threading;

namespace CoreWlcClient
{
    /// <summary>
    /// Runs the tests of one profile in order and records the per-test results and the overall
    /// profile status.
    /// </summary>
    public class TestProfileExecutor
    {
        public CoreController coreObj;
        public String test_profile_id;
        public String profile_name;
        public String profile_data;
        public String fqln_value;
        public TestProfileExecutorHelper tHelper = new TestProfileExecutorHelper();
        private long exeuction_id;

        public TestProfileExecutor()
        {
            tHelper = new TestProfileExecutorHelper();
        }

        /// <summary>
        /// coreObj must be set before this call, because it is passed on here and read later when
        /// saving. The id is kept as the key for saved test results.
        /// </summary>
        public TestProfileExecutorHelper initWithID(long id)
        {
            exeuction_id = id;
            TestProfile tp = new TestProfile();
            tp.coreObj = coreObj;
            tHelper.TestProfile = tp.initWithID(id);

            return tHelper;
        }
        /// <summary>
        /// If ProfileTestList is null, the foreach throws. The outer catch then logs it and nothing
        /// is saved for the profile.
        /// </summary>
        public void startProfileExecution()
        { //execute the test profile using test profile executor

            try
            {
                if (tHelper == null)
                {
                    return;
                }
                String finalResult = "";
                List<WFSMTest> listOfTests = tHelper.TestProfile.ProfileTestList;

                Boolean failed_flag = false;
                foreach (WFSMTest test in listOfTests)
                {
                    Logger.Log("********AutoTestProfileExecutor: Starting execution of test (" + test.helper.TestName + ")**********");                    

                    try
                    {
                        String result = test.startExecution();
                        // Any status other than "finished" marks the profile as failed, even
                        // though the result is still saved.
                        if (!test.ExeuctionStatus.Equals("finished"))
                            failed_flag = true;
                        // Skipped when startExecution throws, so such a test gets no result row.
                        DatabaseCE.SaveTestResults(test.helper.TestName, result, test.ExeuctionStatus, exeuction_id);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log("Failed test ->" + ex);
                        failed_flag = true;
                    }

                    try
                    {
                        // The one-second pause also follows the last test.
                        Thread.Sleep(1000);
                    }
                    catch (Exception exc)
                    {
                        Logger.Log("System.Threading.Thread.Sleep ->" + exc);
                    }

                    //check and break if cancel is requested
                    if (tHelper.CancelRequested)
                    {
                        break;
                    }
                }


                //only save to future table if this was not stopped by server
                if (!tHelper.CancelRequested)
                {
                    //move the execution for future
                    TestProfileExecutionModel model = new TestProfileExecutionModel();
                    // A null coreObj throws here, which leaves the profile status unsaved.
                    model.Latitude = coreObj.latitude;
                    model.Longitude = coreObj.longitude;
                    model.Result = finalResult;
                    model.id = tHelper.TestProfile.RowId;
                    // One failed or throwing test is enough to make the whole profile
                    // "partial_finished".
                    if(failed_flag)
                    {
                        model.ProfileStatus = "partial_finished";
                    }
                    else
                    {
                        model.ProfileStatus = "finished";
                    }
                    DatabaseCE.updateExecutedProfile(model);
                }
            }
            catch (Exception e)
            {
                Logger.Log("We are at startProfileExecution in TPE... " + e);
            }
        }
        public void cancelTestExecution()
        {
            //cancel the current running test
            try
            {
                //added to do this at first so that next test is not scheduled even if it's one by one test execution
                if (tHelper != null)
                {
                    // Setting the flag first makes the run loop stop after the current test, even
                    // if the per-test cancels below fail.
                    tHelper.CancelRequested = true;

                    // A null ProfileTestList throws here, so the row removal below is skipped.
                    foreach (WFSMTest test in tHelper.TestProfile.ProfileTestList)
                    {
                        try
                        {
                            test.cancelExecution();

                        }
                        catch (Exception Exp)
                        {
                            Logger.Log("Error: TestProfileExeuction - Unable to cancel the execution of test - " + Exp);
                        }
                    }

                    // The row is removed instead of updated, which matches the run loop skipping
                    // its update once cancel is requested.
                    DatabaseCE.removeExecutedProfileByID(tHelper.TestProfile.RowId);
                    Logger.Log("TestProfileExeuction: Cancelled current proifle execution....");

                }
            }
            catch (Exception e)
            {
                Logger.Log(e.StackTrace);
            }
        }
    }
}
