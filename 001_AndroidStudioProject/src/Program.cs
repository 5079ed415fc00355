/*
 * Passes each standard-input line that parses as an integer to one CoreController as a UI command;
 * at end of input it shuts the controller down and exits with 0.
 */
using System;

namespace CoreWlcClient
{
    public static class Program
    {
        public static void Main()
        {
            CoreController core = new CoreController();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                int command;
                if (int.TryParse(line.Trim(), out command))
                {
                    core.ReceivedServiceCommandFromUI(command);
                }
            }
            core.ServiceWillShutdown();
            core.shutDown();
            Environment.Exit(0);
        }
    }
}
