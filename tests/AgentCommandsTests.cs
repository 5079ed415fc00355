using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CoreWlcClient;
using Xunit;
using Settings = CoreWlcClient.Properties.Settings;

namespace Tests
{
    // The UI's commands as Program.Main hands them to the agent (CoreController.ReceivedServiceCommandFromUI); the UI's side
    // is a listener on the port of appSettings "UIPort" that takes one XML message per connection
    public class AgentCommandsTests : IDisposable
    {
        const string Agent = "agent-6";
        /// <summary>
        /// State-file lines. The agent is registered but not active, under the same id that
        /// StartAgent gives it.
        /// </summary>
        const string State = "registered=true\nactive=false\nname=Lab agent\nuniqueid=" + Agent + "\n";
        const string Gps = "<Test><TestId>7</TestId><TestName>Device GPS</TestName><TestType>Device GPS</TestType><params/></Test>";

        private readonly TcpListener ui = new TcpListener(IPAddress.Loopback, Convert.ToInt32(ConfigurationManager.AppSettings["UIPort"]));
        private readonly ConcurrentQueue<string> messages = new ConcurrentQueue<string>();
        /// <summary>
        /// These are saved because the tests change the shared Settings.Default; Dispose puts them
        /// back.
        /// </summary>
        private readonly bool active = Settings.Default.IsActive, registered = Settings.Default.IsRegistered, connected = Settings.Default.isConnectedToServer;
        private readonly string uniqueId = Settings.Default.AgentUniqueID, profileId = Settings.Default.Profile_ID;
        private CoreController core;

        /// <summary>
        /// Runs once, before any test of this class.
        /// </summary>
        static AgentCommandsTests()
        {
            AgentFolder.Init();
        }

        public AgentCommandsTests()
        {
            // The listener starts before any test starts the agent, so no early message is missed.
            ui.Start();
            new Thread(() =>
            {
                try
                {
                    // Each connection carries one message, read until the sender closes it.
                    while (true)
                        using (TcpClient client = ui.AcceptTcpClient())
                            messages.Enqueue(new StreamReader(client.GetStream()).ReadToEnd());
                }
                catch (Exception) { } // the listener is stopped
            }) { IsBackground = true }.Start();
            Settings.Default.IsActive = false; // no background work until a test says so
            Settings.Default.isConnectedToServer = true;
        }

        /// <summary>
        /// The agent's work stops first, then the UI listener, then the settings are restored. core
        /// is null if a test failed before StartAgent.
        /// </summary>
        public void Dispose()
        {
            core?.shutDown();
            BackgroundTaskDemon.sharedDemon().ShutdownDemon();
            ui.Stop();
            Settings.Default.IsActive = active;
            Settings.Default.IsRegistered = registered;
            Settings.Default.isConnectedToServer = connected;
            Settings.Default.AgentUniqueID = uniqueId;
            Settings.Default.Profile_ID = profileId;
        }

        /// <summary>
        /// ProfileId is the number that QueueManualRun later copies to the execution table.
        /// </summary>
        static string Profile(string id, string type, string tests, string configs)
        {
            return "<TestProfile><ProfileId>" + id + "</ProfileId><ProfileName>Profile " + id + "</ProfileName><ProfileType>" + type + "</ProfileType><Tests>"
                + tests + "</Tests><Configurations>" + configs + "</Configurations></TestProfile>";
        }

        // Starts the agent as Program.Main does, over a config file naming the manager server the settings point at
        private void StartAgent()
        {
            CryptorEngine cryptor = new CryptorEngine();
            // profileid "commands" and emailid are what the assertions look for later, in the
            // queue lookups, the AgentStatus message and the saved e-mail.
            File.WriteAllLines(WFSConstants.PROGRAM_DATA_FOLDER_PATH + "/gardafen_do_not_delete.txt", new[] { "serverhost=localhost",
                "serverport=" + Settings.Default.ServerPort, "profileid=" + cryptor.Encrypt("commands", true), "pkey=" + cryptor.Encrypt("key-6", true),
                "emailid=" + cryptor.Encrypt("user@lab.test", true) });
            core = new CoreController();
            core.uniqueId = Settings.Default.AgentUniqueID = Agent;
        }

        // Starts the agent, downloads the profiles and queues a manual run of one as the UI does
        private void QueueManualRun(int profile)
        {
            StartAgent();
            // The profiles must be in the database before one can be copied to the execution
            // table.
            Assert.True(GetOnDemanData.GetAllTestProfilesFromServer());
            DatabaseCE.CopyTestProfileToExecutionTable(profile, "manual");
        }

        private string Received(string text)
        {
            // Messages may arrive in any order, so any message holding the text counts within 20
            // s, and the first such message is returned.
            Assert.True(SpinWait.SpinUntil(() => messages.Any(m => m.Contains(text)), 20000), "the UI got no message with " + text);
            return messages.First(m => m.Contains(text));
        }

        [InAgentNamespaceFact]
        public void ManualProfileRunsAndTheUiHearsItStartAndFinish()
        {
            using (new ManagerStandIn(State, Profile("961", "regular", "<Test><TestId>1</TestId><TestName>Ping LAN</TestName><TestType>Ping</TestType><params/></Test>"
                + "<Test><TestId>2</TestId><TestName>Ping WAN</TestName><TestType>Ping</TestType><params><param><name>host</name><value>127.0.0.1</value></param>"
                + "<param><name>count</name><value>2</value></param></params></Test>", "<Config name=\"RepeatTimes\" value=\"1\"/>")).Start())
            {
                QueueManualRun(961);

                core.ReceivedServiceCommandFromUI((int)ServiceCommands.StartManualTest);

                Received("<InfoType>ManualExecutionInfo</InfoType><Status>Started</Status>");
                // Both tests must finish, in this order, within one message.
                Received("<TestName>Ping LAN</TestName><Status>Finished</Status></TestStatusInfo><TestStatusInfo><TestName>Ping WAN</TestName><Status>Finished</Status>");
                Received("<InfoType>ManualExecutionInfo</InfoType><Status>Finished</Status>");
                Assert.False(core.manualTesting);
            }
        }

        [Fact]
        public void StopManualTestStopsTheRunAndBackgroundWorkResumes()
        {
            // Three runs 600 s apart keep the manual run waiting between runs when it is stopped.
            // 963 is an auto profile that is held while the manual run is on.
            using (ManagerStandIn server = new ManagerStandIn(State, Profile("962", "regular", Gps, "<Config name=\"RepeatTimes\" value=\"3\"/><Config name=\"RepeatAfterSeconds\" value=\"600\"/>"),
                Profile("963", "auto", Gps, "")).Start())
            {
                QueueManualRun(962);
                Settings.Default.IsActive = Settings.Default.IsRegistered = true; // the auto profile may run from now on

                core.ReceivedServiceCommandFromUI((int)ServiceCommands.StartManualTest);
                // After the first run the agent reports the wait as 599 s.
                Received("1/3 TEST COMPLETED...NEXT TEST IN 599 SECONDS");
                Assert.True(core.manualTesting);

                core.ReceivedServiceCommandFromUI((int)ServiceCommands.StopManualTest);

                Assert.False(core.manualTesting);
                Assert.Empty(DatabaseCE.GetQueuedExecutionProfilesByExecutionMode("manual", "commands")); // the next run is dropped
                // Just after the stop, no result of the auto profile may have arrived yet. It must
                // arrive only afterwards.
                Assert.DoesNotContain(server.Received("result"), r => r.Contains("<TestProfileID>963</TestProfileID>"));
                Assert.True(SpinWait.SpinUntil(() => server.Received("result").Any(r => r.Contains("<TestProfileID>963</TestProfileID>"))
                    && DatabaseCE.GetQueuedExecutionProfilesByExecutionMode("auto", "commands").Count == 0, 20000), "the auto profile did not run"); // and its run is over
            }
        }

        [Fact]
        public void ReloadUiSendsTheAgentStatus()
        {
            StartAgent();

            core.ReceivedServiceCommandFromUI((int)ServiceCommands.ReloadUI);

            Assert.Contains("<ProfileID>commands</ProfileID>", Received("<InfoType>AgentStatus</InfoType>"));
        }

        [Fact]
        public void EmailUsSendsTheMessageTheUiLeftAndTheUiHearsTheAnswer()
        {
            string messageFile = WFSConstants.PROGRAM_DATA_FOLDER_PATH + "/email_message.txt";
            using (ManagerStandIn server = new ManagerStandIn(State).Start())
            {
                StartAgent();

                core.ReceivedServiceCommandFromUI((int)ServiceCommands.Email_Us); // no message yet
                Received("<ResponseStatus>failure</ResponseStatus>");

                // This is the file the UI leaves. It is deleted in finally so later tests start
                // without it.
                File.WriteAllText(messageFile, "The Wi-Fi drops at noon");
                try
                {
                    core.ReceivedServiceCommandFromUI((int)ServiceCommands.Email_Us);
                    Received("<ResponseStatus>success</ResponseStatus>");
                }
                finally
                {
                    File.Delete(messageFile);
                }
                // Exactly one e-mail must be there: the first command, with no message file, sent
                // none.
                string email = Assert.Single(server.Received("email"));
                Assert.Contains("<EmailID>user@lab.test</EmailID>", email);
                Assert.Contains("<Message>The Wi-Fi drops at noon</Message>", email);
            }
        }
    }
}
