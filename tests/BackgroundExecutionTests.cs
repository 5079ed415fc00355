using System;
using System.IO;
using System.Linq;
using System.Threading;
using CoreWlcClient;
using Xunit;
using Settings = CoreWlcClient.Properties.Settings;

namespace Tests
{
    // Profiles run by BackgroundTaskDemon / TPExecutionWrapper without the user, against the stand-in manager server
    public class BackgroundExecutionTests : IDisposable
    {
        const string Agent = "agent-8";
        const string State = "registered=true\nactive=true\nname=Lab agent\nuniqueid=" + Agent + "\n";
        /// <summary>
        /// xUnit builds a new instance per test, so these hold the settings as they were before the
        /// test, for Dispose to restore.
        /// </summary>
        readonly bool active = Settings.Default.IsActive, registered = Settings.Default.IsRegistered, connected = Settings.Default.isConnectedToServer;
        readonly string uniqueId = Settings.Default.AgentUniqueID, profileId = Settings.Default.Profile_ID;

        static BackgroundExecutionTests()
        {
            AgentFolder.Init();
        }

        public BackgroundExecutionTests()
        {
            Settings.Default.AgentUniqueID = Agent;
            Settings.Default.Profile_ID = "background-tests";
            // Inactive until the heartbeat turns the agent active, so the demon does not start
            // profiles early.
            Settings.Default.IsActive = false;
        }

        public void Dispose()
        {
            // The demon stops before the settings are restored, so it runs nothing more under the
            // test's values.
            BackgroundTaskDemon.sharedDemon().ShutdownDemon();
            Settings.Default.IsActive = active;
            Settings.Default.IsRegistered = registered;
            Settings.Default.isConnectedToServer = connected;
            Settings.Default.AgentUniqueID = uniqueId;
            Settings.Default.Profile_ID = profileId;
            // Save is needed because the heartbeat persisted its own values during the test.
            Settings.Default.Save(); // the heartbeat saved its values
        }

        /// <summary>
        /// type is a raw ProfileType element or "" for none; tests repeats the same GPS test that
        /// many times.
        /// </summary>
        static string Profile(int id, string type, string configs, int tests = 1)
        {
            string test = "<Test><TestId>5</TestId><TestName>Check</TestName><TestType>Device GPS</TestType><params/></Test>";
            return "<TestProfile><ProfileId>" + id + "</ProfileId><ProfileName>Profile " + id + "</ProfileName>" + type + "<Tests>"
                + string.Concat(Enumerable.Repeat(test, tests)) + "</Tests><Configurations>" + configs + "</Configurations></TestProfile>";
        }

        static string Schedule(string start, string end, string days)
        {
            // repeatIn of one hour keeps a second run from falling inside the test.
            return "<Config name=\"Scheduled Repeat\"><startTime>" + start + "</startTime><endTime>" + end + "</endTime><repeatIn>3600</repeatIn>" + days + "</Config>";
        }

        static string[] Results(ManagerStandIn server, string mode)
        {
            return server.Received("result").Where(r => r.Contains("<ExecutionMode>" + mode + "</ExecutionMode>")).ToArray();
        }

        static bool Until(Func<bool> condition, int seconds)
        {
            // The condition is checked before the deadline, so false is returned only once it is
            // still false after the time is up.
            for (DateTime end = DateTime.Now.AddSeconds(seconds); !condition(); Thread.Sleep(100))
            {
                if (DateTime.Now > end) return false;
            }
            return true;
        }

        [Fact]
        public void OnDemandRequestPausesAutoAndAutoResumesAfterIt()
        {
            // Ten runs, three seconds apart, keep auto running well past the on-demand request.
            string auto = Profile(951, "<ProfileType>auto</ProfileType>", "<Config name=\"RepeatTimes\" value=\"10\"/><Config name=\"RepeatAfterSeconds\" value=\"3\"/>");
            using (ManagerStandIn server = new ManagerStandIn(State, auto, Profile(952, "", "", 3)).Start()) // three tests: 952 still runs when the demon checks 5 s after the request whether to start auto
            {
                PingService ping = new PingService { coreObj = new CoreController(true) { uniqueId = Agent } };
                ping.sendImmediatePing(); // the agent turns active: the demon loads the profiles and starts the auto one
                Assert.True(Until(() => Results(server, "auto").Length > 0, 20));

                File.AppendAllText(Path.Combine(server.Folder, "state.txt"), "ondemand=952\n");
                ping.sendImmediatePing();
                ping.shutDown();
                // Taken after the request, so any auto run from here on while 952 runs would break
                // the equality below.
                int autoRuns = Results(server, "auto").Length;

                Assert.True(Until(() => Results(server, "ondemand").Length > 0, 15));
                Assert.Contains("<TestProfileID>952</TestProfileID>", Assert.Single(Results(server, "ondemand")));
                Assert.Equal(autoRuns, Results(server, "auto").Length); // its 3 s repeat did not run meanwhile
                // Auto must start again within 20 s once the on-demand run is over.
                Assert.True(Until(() => Results(server, "auto").Length > autoRuns, 20));
            }
        }

        [Fact]
        public void ScheduledRepeatRunsOnlyInsideItsWindow()
        {
            string today = DateTime.Now.DayOfWeek.ToString().ToLower();
            // Its window closes one second after midnight, so it is already over whenever the test
            // runs past that second.
            string ended = Profile(961, "", Schedule("00:00:00", "00:00:01", "<everyday>1</everyday>"));
            // The day element is today's lower-case name, e.g. "monday", so this window is open
            // all day today.
            string open = Profile(962, "", Schedule("00:00:00", "23:59:59", "<" + today + ">1</" + today + ">"));
            using (ManagerStandIn server = new ManagerStandIn(State, ended, open).Start())
            {
                // Set as a successful heartbeat would leave them, so the demon treats the agent as
                // logged in.
                Settings.Default.IsActive = Settings.Default.IsRegistered = Settings.Default.isConnectedToServer = true;
                BackgroundTaskDemon.sharedDemon().UserDidLoggedIntoServer();

                Assert.True(Until(() => server.Received("result").Length > 0, 15));
                // One more second gives a run of the ended profile time to show up before
                // Assert.Single.
                Thread.Sleep(1000);
                string result = Assert.Single(server.Received("result"));
                Assert.Contains("<TestProfileID>962</TestProfileID>", result);
                Assert.Contains("<ExecutionMode>scheduledrepeat</ExecutionMode>", result);
            }
        }
    }
}
