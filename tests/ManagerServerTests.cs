using System.Linq;
using System.Threading;
using CoreWlcClient;
using CoreWlcClient.Models;
using Xunit;
using Settings = CoreWlcClient.Properties.Settings;

namespace Tests
{
    // The agent's conversation with its manager server, against the stand-in (stubs/ManagerServer)
    public class ManagerServerTests
    {
        const string Agent = "agent-7";

        static ManagerServerTests()
        {
            AgentFolder.Init();
        }

        /// <summary>
        /// Reset for every test: Aagent_Name is blanked so the heartbeat test proves the name came
        /// from the server.
        /// </summary>
        public ManagerServerTests()
        {
            Settings.Default.AgentUniqueID = Agent;
            Settings.Default.Profile_ID = "manager-tests";
            Settings.Default.IsActive = false; // keeps BackgroundTaskDemon from running the downloaded profiles
            Settings.Default.isConnectedToServer = false;
            Settings.Default.Aagent_Name = "";
        }

        static string Profile(string id, string test = "<Test><TestId>7</TestId><TestName>Device GPS</TestName><TestType>Device GPS</TestType><params/></Test>")
        {
            // Each downloaded profile starts with an XML comment before its root element, and the
            // download is still expected to store it.
            return "<!-- profile " + id + " -->\n<TestProfile><ProfileId>" + id + "</ProfileId><ProfileName>GPS " + id + "</ProfileName><Tests>" + test
                + "</Tests><Configurations><Config name=\"RepeatTimes\" value=\"1\"/></Configurations></TestProfile>";
        }

        static string State(string more = "")
        {
            return "registered=true\nactive=false\nname=Lab agent\nuniqueid=" + Agent + "\n" + more;
        }

        // Queues an on-demand execution of the downloaded profile (at a location, as the UI queues one, when fqln is given),
        // runs it as the agent does and returns the executions kept in the database
        static TestProfileExecutionModel[] RunProfile(int id, string fqln = null, string locationType = null)
        {
            TestProfileExecutionModel queued = new TestProfileExecutionModel(DatabaseCE.GetTestProfileByTestProfileID(id.ToString())) { ExecutionMode = "ondemand", Fqln = fqln, LocationType = locationType };
            DatabaseCE.copyTestProfileToExecutionTable(queued);
            new TestProfileExecutorNew((int)queued.id) { executionMode = "ondemand" }.StartProfileExecution();
            return DatabaseCE.GetFinishedProfiles("manager-tests").Cast<TestProfileExecutionModel>().ToArray();
        }

        [Fact]
        public void ProfilesAreDownloadedIntoTheDatabase()
        {
            using (new ManagerStandIn(State(), Profile("901"), Profile("902")).Start())
            {
                Assert.True(GetOnDemanData.GetAllTestProfilesFromServer());

                Assert.Equal("GPS 901", DatabaseCE.GetTestProfileByTestProfileID("901").ProfileName);
                Assert.Contains("<TestType>Device GPS</TestType>", DatabaseCE.GetTestProfileByTestProfileID("902").ProfileData);
            }
        }

        [Fact]
        public void ResultIsPostedToTheServer()
        {
            using (ManagerStandIn server = new ManagerStandIn(State(), Profile("911")).Start())
            {
                Settings.Default.isConnectedToServer = true;
                Assert.True(GetOnDemanData.GetAllTestProfilesFromServer());

                // Empty because a posted result is removed from the database.
                Assert.Empty(RunProfile(911, "Hall A & B", "userlocation"));

                string result = Assert.Single(server.Received("result"));
                Assert.Contains("<UniqueID>" + Agent + "</UniqueID>", result);
                Assert.Contains("<TestProfileID>911</TestProfileID><Latitude>", result);
                // The & in the location name must arrive escaped as &amp;.
                Assert.Contains("<FQLN>Hall A &amp; B</FQLN><ExecutionMode>userlocation</ExecutionMode>", result);
                Assert.Contains("<Result type=\"Device GPS\"><TestID>7</TestID>", result);
            }
        }

        [Fact]
        public void HeartbeatAskingForRefreshReloadsTheProfiles()
        {
            using (ManagerStandIn server = new ManagerStandIn(State("refresh=true\n"), Profile("921")).Start())
            {
                CoreController core = new CoreController(true) { uniqueId = Agent };
                PingService ping = new PingService { coreObj = core };

                ping.sendImmediatePing();
                ping.shutDown();

                Assert.True(core.isRegistered);
                Assert.True(Settings.Default.isConnectedToServer);
                Assert.Equal("Lab agent", Settings.Default.Aagent_Name);
                Assert.Equal("GPS 921", DatabaseCE.GetTestProfileByTestProfileID("921").ProfileName);
                Assert.Contains("refresh=false", server.State());
            }
        }

        [Fact]
        public void ResultKeptWhileTheServerIsUnreachableIsSentOnceItIsBack()
        {
            // A short interval makes SendDataService retry often enough for the 20 s wait below;
            // it is set back to 60 in finally.
            CoreController.TimeInterval = 1;
            using (ManagerStandIn server = new ManagerStandIn(State(), Profile("931")).Start())
            {
                try
                {
                    CoreController core = new CoreController(true) { uniqueId = Agent };
                    PingService ping = new PingService { coreObj = core };
                    SendDataService sender = new SendDataService { coreObj = core };
                    Assert.True(GetOnDemanData.GetAllTestProfilesFromServer());
                    // With the server stopped, the heartbeat fails and the agent marks itself
                    // disconnected, so the result stays in the database.
                    server.Stop();
                    ping.sendImmediatePing();
                    Assert.False(Settings.Default.isConnectedToServer);

                    TestProfileExecutionModel kept = Assert.Single(RunProfile(931, "Hall A & B", "userlocation"));
                    Assert.Contains("<Result type=\"Device GPS\">", kept.Result);
                    Thread.Sleep(2000); // SendDataService runs meanwhile
                    // Still kept: the sender does not post while the agent is disconnected.
                    Assert.Single(DatabaseCE.GetFinishedProfiles("manager-tests"));

                    server.Start();
                    ping.sendImmediatePing();
                    // After a successful heartbeat the sender posts the kept result and removes it
                    // within 20 s.
                    Assert.True(SpinWait.SpinUntil(() => DatabaseCE.GetFinishedProfiles("manager-tests").Count == 0, 20000));
                    string sent = Assert.Single(server.Received("result"));
                    Assert.Contains("<TestProfileID>931</TestProfileID>", sent);
                    Assert.Contains("<FQLN>Hall A &amp; B</FQLN>", sent);
                    ping.shutDown();
                    // Keeps the sender reachable until here, so it is not collected while it is
                    // still meant to run.
                    System.GC.KeepAlive(sender);
                }
                finally
                {
                    CoreController.TimeInterval = 60;
                    // Leaves the agent disconnected so the sender posts nothing after the test.
                    Settings.Default.isConnectedToServer = false; // the sender stays idle once the test is over
                }
            }
        }

        [Fact]
        public void ProfileWhoseTestThrowsIsKeptPartialInsteadOfPostedFinished()
        {
            // The empty count value makes the Ping test throw during execution.
            string pingWithoutCount = "<Test><TestId>8</TestId><TestName>Ping WAN</TestName><TestType>Ping</TestType><params><param><name>count</name><value></value></param></params></Test>";
            using (ManagerStandIn server = new ManagerStandIn(State(), Profile("941", pingWithoutCount)).Start())
            {
                Settings.Default.isConnectedToServer = true;
                Assert.True(GetOnDemanData.GetAllTestProfilesFromServer());

                TestProfileExecutionModel kept = Assert.Single(RunProfile(941));
                // The kept rows are removed so later tests that expect a single finished profile
                // do not find this one.
                DatabaseCE.RemoveResultsByExecutionID(kept.id, null);
                DatabaseCE.removeExecutedProfileByID(kept.id);
                Assert.Equal("partial_finished", kept.ProfileStatus);
                Assert.Empty(server.Received("result"));
            }
        }

        [Fact]
        public void ResultAtALocationWithoutLocationTypeIsDroppedNotPosted()
        {
            using (ManagerStandIn server = new ManagerStandIn(State(), Profile("951")).Start())
            {
                Settings.Default.isConnectedToServer = true;
                Assert.True(GetOnDemanData.GetAllTestProfilesFromServer());

                // Empty both here and on the server: a location with an empty location type drops
                // the result.
                Assert.Empty(RunProfile(951, "Hall A", ""));
                Assert.Empty(server.Received("result"));
            }
        }
    }
}
