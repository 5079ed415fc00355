using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CoreWlcClient;
using CoreWlcClient.Models;
using Xunit;

namespace Tests
{
    public class DatabaseCETests
    {
        // DatabaseCE takes its file from WFSConstants when its static fields are first touched: point it at a fresh folder first
        static DatabaseCETests()
        {
            AgentFolder.Init();
        }

        /// <summary>
        /// All tests share one database file, so each uses its own profile ID and user to keep
        /// their rows apart.
        /// </summary>
        private static TestProfileModel SaveProfile(string tpid, string user, Hashtable config)
        {
            var profile = new TestProfileModel { ProfileID = tpid, ProfileName = "Profile " + tpid, ProfileType = "regular", ProfileData = "<TestProfile><ProfileId>" + tpid + "</ProfileId></TestProfile>", UserProfileID = user, UserLocation = "loc", ShowOnUI = 1, profileConfig = config };
            DatabaseCE.saveProfileTest(profile);
            return profile;
        }

        [Fact]
        public void SavedProfileIsReadBackWithItsConfiguration()
        {
            var schedule = new Hashtable { { "monday", "1" }, { "endTime", "18:30" } };
            SaveProfile("101", "user-a", new Hashtable { { WFSConstants.SCHEDULED_REPEAT, schedule } });

            TestProfileModel read = DatabaseCE.GetTestProfileByTestProfileID("101");

            Assert.True(Utils.DoesProgramDataHaveDBFile());
            Assert.Equal("Profile 101", read.ProfileName);
            Assert.Equal("<TestProfile><ProfileId>101</ProfileId></TestProfile>", read.ProfileData);
            Assert.Equal(1, read.ShowOnUI);
            var readSchedule = (Hashtable)read.profileConfig[WFSConstants.SCHEDULED_REPEAT];
            Assert.Equal("1", readSchedule["monday"]);
            Assert.Equal("18:30", readSchedule["endTime"]);
        }

        [Fact]
        public void ExecutionWithResultsIsStoredFinishedAndCleanedUp()
        {
            SaveProfile("202", "user-b", null);
            // The execution table takes the numeric ID of the profile saved as "202".
            int executionID = DatabaseCE.CopyTestProfileToExecutionTable(202, "auto");
            Assert.True(executionID > 0);

            DatabaseCE.SaveTestResults("Ping", "<Result type=\"Ping\"/>", "partial_finished", executionID);
            var results = DatabaseCE.GetAllTestResultsForExeuctionID(executionID, "partial_finished");
            Assert.Equal("<Result type=\"Ping\"/>", ((Dictionary<string, string>)Assert.Single(results))["results"]);

            DatabaseCE.updateExecutedProfile(new TestProfileExecutionModel { id = executionID, ProfileStatus = "finished", Result = "<Results/>", Latitude = "1.5", Longitude = "2.5" });
            var finished = (TestProfileExecutionModel)Assert.Single(DatabaseCE.GetFinishedProfiles("user-b"));
            Assert.Equal(executionID, finished.id);
            Assert.Equal("202", finished.TestProfileID);
            Assert.Equal("auto", finished.ExecutionMode);
            Assert.Equal("<Results/>", finished.Result);

            // Cleanup removes the user's finished executions, their results and the profile
            // itself, as the three checks below show.
            DatabaseCE.cleanUpDatabase("user-b");
            Assert.Empty(DatabaseCE.GetFinishedProfiles("user-b"));
            Assert.Empty(DatabaseCE.GetAllTestResultsForExeuctionID(executionID, null));
            Assert.Null(DatabaseCE.GetTestProfileByTestProfileID("202"));
        }

        [Fact]
        public void QueuedOnDemandGivesOnlyTheOldestWhileOtherModesGiveAll()
        {
            SaveProfile("301", "user-c", null);
            int firstOnDemand = DatabaseCE.CopyTestProfileToExecutionTable(301, "ondemand");
            // Keeps the two on-demand executions from being created at the same instant, so the
            // older one is well defined.
            Thread.Sleep(20);
            DatabaseCE.CopyTestProfileToExecutionTable(301, "ondemand");
            int auto1 = DatabaseCE.CopyTestProfileToExecutionTable(301, "auto");
            int auto2 = DatabaseCE.CopyTestProfileToExecutionTable(301, "auto");

            // On-demand gives a single ID, the first queued, though two are queued.
            Assert.Equal(new ArrayList { firstOnDemand }, DatabaseCE.GetQueuedExecutionProfilesByExecutionMode("ondemand", "user-c"));
            // Auto gives every queued ID in creation order.
            Assert.Equal(new ArrayList { auto1, auto2 }, DatabaseCE.GetQueuedExecutionProfilesByExecutionMode("auto", "user-c"));
        }
    }
}
