using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;
using System.Threading;

namespace CoreWlcClient
{
    /// <summary>
    /// Runs the tests of one pending profile execution in list order, then either posts the merged
    /// results to the server or stores them in the local database. One instance serves one
    /// execution id.
    /// </summary>
    class TestProfileExecutorNew
    {

        public delegate void TestDidStarted(WFSMTest test);
        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check even when
        /// nothing is subscribed.
        /// </summary>
        public event TestDidStarted TestDidStartedEvent = delegate {};

        public delegate void TestDidFinished(WFSMTest test);
        public event TestDidFinished TestDidFinishedEvent = delegate { };

        public delegate void TestDidFailed(WFSMTest test);
        public event TestDidFailed TestDidFailedEvent = delegate { };

        public delegate void TPExecutionFailed(string message);
        /// <summary>
        /// Raised only when StartProfileExecution itself throws; a single failing test goes through
        /// TestDidFailedEvent instead.
        /// </summary>
        public event TPExecutionFailed TPExecutionFailedEvent = delegate { };

        public delegate void AllTestExecutionFinished();
        /// <summary>
        /// Not raised after a cancel; CancelTestExecution deletes the execution row instead.
        /// </summary>
        public event AllTestExecutionFinished AllTestExecutionFinishedEvent = delegate { };

        public string executionMode { get; set; }

        public TestProfileNew testProfile { get; set; }

        private int totalTestToExecute = 0;
        private int totalExecutedTest = 0;
        private bool cancelRequested { get; set; }
        private bool doesAnyPartiallyFinished { get; set; }

        /// <summary>
        /// Loads the execution row and parses its tests here. If the row is no longer pending, the
        /// test list is empty and a later run sends or saves an empty result.
        /// </summary>
        public TestProfileExecutorNew(int executionid) {
            this.testProfile = new TestProfileNew(executionid);
            this.cancelRequested = false;
            this.totalExecutedTest = 0;
            // Counts only tests that parsed into a known type; skipped entries are not included.
            this.totalTestToExecute = this.testProfile.profileTestList.Count;
            this.doesAnyPartiallyFinished = false;
        }

        public void StartProfileExecution()
        {
            try
            {
                // A cancel that arrives before the start makes this a no-op, with no events and
                // nothing saved.
                if (this.cancelRequested) {
                    return;
                }
                List<WFSMTest> testsInProfile = this.testProfile.profileTestList;
                bool doesAnyPartiallyFinished = false;
                foreach (WFSMTest test in testsInProfile) {
                    if (cancelRequested) {
                        break;
                    }
                    Log("********TestProfileExecutor: Starting execution of test (" + test.helper.TestName + ") of (" + this.testProfile.profileName + ") profile **********");
                    TestDidStartedEvent(test);
                    try
                    {
                        // Cleared first so a test that throws leaves an empty result rather than
                        // one from an earlier run of the same object.
                        test.resultXML = "";
                        string result = test.startExecution();
                        test.resultXML = result;

                        // Any status other than exactly "finished" marks the whole run partial,
                        // which keeps it off the direct server path.
                        if (!test.ExeuctionStatus.Equals("finished")) {
                            doesAnyPartiallyFinished = true;
                        }

                        TestDidFinishedEvent(test);
                        // Checked after the finished event so listeners still see the test that
                        // was running when the cancel came in.
                        if (cancelRequested)
                        {
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A throwing test does not stop the profile. It is reported, counted as
                        // partial, and the loop moves on to the next test.
                        Log("Test Failed test ->" + ex.ToString());
                        doesAnyPartiallyFinished = true;
                        TestDidFailedEvent(test);
                    }
                    try
                    {
                        // One-second pause after every test, including the last one.
                        Thread.Sleep(1000);
                    }
                    catch(Exception e)
                    {
                        Log("Thread.Sleep Exception as - " + e.ToString());
                    }
                }
                // After a cancel nothing is sent or saved here.
                if (!cancelRequested)
                {                  
                    string mergedResults = "";                 
                    long rowID = Convert.ToInt64(testProfile.executionID);
                    bool didSendToServer = false;
                    foreach (WFSMTest test in testsInProfile)
                    {
                        // Results are concatenated in test-list order; a test that threw adds an
                        // empty string.
                        mergedResults = mergedResults + test.resultXML; 
                    }

                    // The direct send happens only when the agent is connected and every test
                    // finished; otherwise the database path below is taken.
                    if (Properties.Settings.Default.isConnectedToServer && doesAnyPartiallyFinished==false)
                    {
                        StringBuilder myResultData = new StringBuilder();
                        myResultData.Append("<ResultRequest>");
                        // Text settings are XML-escaped with SecurityElement.Escape before
                        // insertion.
                        myResultData.Append("<UniqueID>" + SecurityElement.Escape(Properties.Settings.Default.AgentUniqueID) + "</UniqueID>");
                        myResultData.Append("<ProfileID>" + SecurityElement.Escape(Properties.Settings.Default.Profile_ID) + "</ProfileID>");
                        myResultData.Append("<ProfileKey>" + SecurityElement.Escape(Properties.Settings.Default.Profile_Key) + "</ProfileKey>");
                        myResultData.Append("<TestProfileID>" + this.testProfile.testProfileID.ToString() + "</TestProfileID>");
                        myResultData.Append("<Latitude>" + Properties.Settings.Default.Latitude + "</Latitude>");
                        myResultData.Append("<Longitude>" + Properties.Settings.Default.Longitude + "</Longitude>");
                        // With an FQLN, the execution mode sent is the profile's location type.
                        // Without one, it is the executionMode property in lower case.
                        if (!String.IsNullOrEmpty(this.testProfile.fqlnValue))
                        {
                            myResultData.Append("<FQLN>" + SecurityElement.Escape(this.testProfile.fqlnValue) + "</FQLN>");
                            myResultData.Append("<ExecutionMode>" + SecurityElement.Escape(this.testProfile.locationType) + "</ExecutionMode>");
                            // The request built so far is dropped. An empty location type discards
                            // the results and both database rows, yet the run still reports
                            // finished.
                            if (String.IsNullOrEmpty(this.testProfile.locationType))
                            {
                                Log("Invalid location type (empty) is received so not processing this result and deleting from database.");
                                DatabaseCE.RemoveResultsByExecutionID(rowID, null);
                                DatabaseCE.removeExecutedProfileByID(rowID);
                                this.AllTestExecutionFinishedEvent();
                                return;
                            }
                        }
                        else
                        {
                            // Throws if executionMode was never set. The outer catch then raises
                            // TPExecutionFailedEvent and nothing is saved.
                            myResultData.Append("<ExecutionMode>" + (this.executionMode.ToLower()) + "</ExecutionMode>");
                        }
                        // mergedResults is inserted as markup without escaping, so each test
                        // result must be a well-formed XML fragment.
                        myResultData.Append("<Results>" + mergedResults + "</Results>");
                        myResultData.Append("</ResultRequest>");
                        Log("sending data directly to server as ... ");
                        didSendToServer = this.sendDataDirectlyToServer(Convert.ToString(myResultData));
                        if (didSendToServer)
                        {
                            // The execution row is deleted only after the server answered success;
                            // otherwise the results are kept locally below.
                            DatabaseCE.removeExecutedProfileByID(rowID);
                        }
                    }
                    // Also reached when the direct send was skipped, so a partial run is always
                    // stored locally.
                    if (!didSendToServer)
                    {
                        Log("Wasn't able to send directly to server so saving results to DB...");
                        foreach (WFSMTest test in testsInProfile)
                        {
                            // Saves one row per test, keyed by test name and execution id.
                            DatabaseCE.SaveTestResults(test.helper.TestName, test.resultXML, test.ExeuctionStatus, Convert.ToInt32(testProfile.executionID));
                        }

                        Models.TestProfileExecutionModel tmpModel = new Models.TestProfileExecutionModel();
                        tmpModel.Latitude = Properties.Settings.Default.Latitude;
                        tmpModel.Longitude = Properties.Settings.Default.Longitude;
                        tmpModel.Result = mergedResults;
                        tmpModel.id = rowID;
                        // The stored status separates complete runs from runs where a test threw
                        // or did not report "finished".
                        if (doesAnyPartiallyFinished)
                        {
                            tmpModel.ProfileStatus = "partial_finished";
                        }
                        else {
                            tmpModel.ProfileStatus = "finished";
                        }
                        DatabaseCE.updateExecutedProfile(tmpModel);
                    }

                    this.AllTestExecutionFinishedEvent();                    
                }
            }
            catch (Exception error)
            {
                Log("Test proifle execution failed...... " + error.Message);
                Log(error.ToString());
                // Only the message text reaches listeners; the full exception is logged above.
                TPExecutionFailedEvent(error.Message);
            }
        }

        /// <summary>
        /// Sets the flag first so the execution loop stops at its next check. It then asks each
        /// test to stop and deletes the execution row, so no results of this run are kept.
        /// </summary>
        public void CancelTestExecution() {
            try
            {
                this.cancelRequested = true;
                foreach (WFSMTest t in this.testProfile.profileTestList)
                {
                    try
                    {
                        // A test that fails to cancel is logged, and the remaining tests are still
                        // cancelled.
                        t.cancelExecution();
                        Logger.Log("TestProfileExecutor Cancelled " + t.helper.TestType);
                    }
                    catch (Exception e)
                    {
                        Log("Error: - Unable to cancel the execution of test - " + e.ToString());
                    }
                }
                DatabaseCE.removeExecutedProfileByID(Convert.ToInt64(testProfile.executionID));
                Log("Cancelled current proifle execution....");
            }
            catch (Exception error)
            {
                Logger.Log(error.StackTrace);
            }
        }


        private void Log(string strToLog)
        {
            Logger.Log("TestProfileExecutorNew: " + strToLog);
        }

        /// <summary>
        /// Posts the request to /rest/agent/result. Returns true only when
        /// ResultResponse/responseStatus equals "success", ignoring case. Any other reply or any
        /// exception gives false, which sends the caller to the database path.
        /// </summary>
        private bool sendDataDirectlyToServer(string dataToSend)
        {
            try
            {
                // A null ServerPort setting is passed on as an empty string.
                string response = PostSubmitter.sendHttpSPostRequest(Properties.Settings.Default.ServerHost, Properties.Settings.Default.ServerPort??"", dataToSend, "/rest/agent/result");
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities named in the reply are not fetched.
                doc.XmlResolver = null;
                doc.LoadXml(response);
                string status = null;
                string message = null;
                if (doc.SelectSingleNode("//ResultResponse/responseStatus") != null)
                {
                    status = doc.SelectSingleNode("//ResultResponse/responseStatus").InnerText;
                }
                if (doc.SelectSingleNode("//ResultResponse/message") != null)
                {
                    message = doc.SelectSingleNode("//ResultResponse/message").InnerText;
                }
                if (!String.IsNullOrEmpty(status) && status.ToLower().Equals("success"))
                {
                    Log("Sent data to server...");
                    return true;
                }
                else if (message != null)
                {
                    Log("Received failed response from server as " + message);
                }
                else
                { //something wrong
                    Log("Received invalid response from server as... " + response);
                }
                return false;
            }
            catch (Exception e)
            {
                Log("SendToServer: error at send data using xml... " + e.Message);
                return false;
            }
        }
    }
}
