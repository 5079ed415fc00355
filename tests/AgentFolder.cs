using System;
using System.IO;
using CoreWlcClient;
using Xunit;

// The agent keeps static state (data folder, database path, settings): tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Points the agent's ProgramData folder at a fresh temp folder with a new database, once per test run
    public static class AgentFolder
    {
        /// <summary>
        /// Static constructors run once per test run, so every test class that calls Init shares
        /// this one folder and database.
        /// </summary>
        static AgentFolder()
        {
            // The folder is set before copyDBFile because the database copy goes into it.
            WFSConstants.PROGRAM_DATA_FOLDER_PATH = Path.Combine(Path.GetTempPath(), "agent-" + Guid.NewGuid());
            Utils.copyDBFile();
        }

        /// <summary>
        /// Empty on purpose: calling it only forces the static constructor to run before a test
        /// touches the agent's static state.
        /// </summary>
        public static void Init() { }
    }
}
