using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using CoreWlcClient;
using Xunit;

namespace Tests
{
    public class AgentProgramTests
    {
        /// <summary>
        /// RepeatTimes 2 is why the test waits for, and expects, exactly two auto results.
        /// </summary>
        const string AutoProfile = "<TestProfile><ProfileId>301</ProfileId><ProfileName>Auto checks</ProfileName><ProfileType>auto</ProfileType><Tests>"
            + "<Test><TestId>1</TestId><TestName>Beacon</TestName><TestType>Proximity iBeacon</TestType></Test>"
            + "<Test><TestId>2</TestId><TestName>GPS</TestName><TestType>Device GPS</TestType></Test></Tests>"
            + "<Configurations><Config name=\"RepeatTimes\" value=\"2\"/><Config name=\"RepeatAfterSeconds\" value=\"2\"/></Configurations></TestProfile>";

        /// <summary>
        /// Builds the config file as newline-separated key=value lines, with profileid and pkey
        /// encrypted by the same CryptorEngine the agent decrypts with.
        /// </summary>
        static string ConfigLines(string port)
        {
            CryptorEngine engine = new CryptorEngine();
            return "serverhost=localhost\nserverport=" + port + "\nprofileid=" + engine.Encrypt("1234", true) + "\npkey=" + engine.Encrypt("secret", true) + "\n";
        }

        [Fact]
        public void AgentStartedFromMainHeartbeatsAndRunsItsAutoProfile()
        {
            // uniqueid is left empty so the agent has to obtain one; the check at the State
            // assertion proves it did.
            using (ManagerStandIn server = new ManagerStandIn("registered=true\nactive=true\nname=Lab agent\nuniqueid=\n", AutoProfile).Start())
            {
                // the program's own ProgramData folder, as Main finds it
                string folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Path.DirectorySeparatorChar + "Gardafen Agent";
                Directory.CreateDirectory(folder);
                File.Delete(Path.Combine(folder, WFSConstants.AGENT_DB_FILE_NAME)); // the agent starts on a fresh database
                // The port comes from the agent's own settings, so the config file and the agent
                // agree on where the manager is.
                File.WriteAllText(Path.Combine(folder, "gardafen_do_not_delete.txt"), ConfigLines(CoreWlcClient.Properties.Settings.Default.ServerPort));

                // Standard input is redirected because the test drives the agent by writing
                // ServiceCommands values to it and ends it by closing the stream.
                Process agent = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CoreWlcClient.exe"))
                    { UseShellExecute = false, RedirectStandardInput = true });
                try
                {
                    agent.StandardInput.WriteLine((int)ServiceCommands.Enter_UI); // immediate heartbeat
                    // Two runs of two tests, two seconds apart, plus the agent's start-up: 90 s
                    // leaves room on a slow machine.
                    DateTime deadline = DateTime.Now.AddSeconds(90);
                    while (server.Received("result").Length < 2 && DateTime.Now < deadline)
                    {
                        Thread.Sleep(500);
                    }
                    Assert.Matches("uniqueid=[0-9a-zA-Z-]+", server.State());
                    string[] results = server.Received("result");
                    Assert.Equal(2, results.Length);
                    Assert.All(results, r => Assert.Contains("<TestProfileID>301</TestProfileID>", r));
                    Assert.All(results, r => Assert.Contains("<ExecutionMode>auto</ExecutionMode>", r));
                    // Closing standard input is the agent's signal to stop; it has 30 s to exit.
                    agent.StandardInput.Close();
                    Assert.True(agent.WaitForExit(30000));
                }
                finally
                {
                    // Kills the agent when an assertion failed first, so no process is left
                    // running against the ProgramData folder.
                    if (!agent.HasExited) agent.Kill();
                }
            }
        }

        [Fact]
        public void StartWithoutConfigFileStopsWithTheConfigurationError()
        {
            AgentFolder.Init();
            // Works on the temp folder set by AgentFolder, not the real ProgramData folder.
            File.Delete(Path.Combine(WFSConstants.PROGRAM_DATA_FOLDER_PATH, "gardafen_do_not_delete.txt"));
            // The constructor itself reads the config file, so a missing file fails here with the
            // file's name in the message.
            Exception error = Assert.Throws<Exception>(() => new CoreController());
            Assert.Contains("gardafen_do_not_delete.txt", error.Message);
        }

        [Fact]
        public void InstallerWritesItsOptionsAndUninstallRemovesThem()
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/MireTor/Optifi-Agent";
            Directory.CreateDirectory(folder);

            Assert.Equal(DialogResult.OK, InstallerFunctions.ProcessInstallEvent("profileid=1234"));
            Assert.Equal("profileid=1234", File.ReadAllText(folder + "/installer-options.txt"));

            Assert.Equal(DialogResult.OK, InstallerFunctions.ProcessUninstallEvent());
            // Uninstall removes the whole folder, not just the options file.
            Assert.False(Directory.Exists(folder));
        }
    }
}
