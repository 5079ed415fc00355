using System.Diagnostics;

namespace CoreWlcClient
{
    public static class Experiments
    {
        public static Process StartProgramUsingDotNet(string path, string args)
        {
            ProcessStartInfo info = new ProcessStartInfo(path, args);
            info.UseShellExecute = false;
            // Output is redirected, so unless the caller reads it, a full pipe can block the
            // child.
            info.RedirectStandardOutput = true;
            info.CreateNoWindow = true;
            return Process.Start(info);
        }

        // Ctrl-C to the program: SIGINT on this platform
        public static void StopProgramByAttachingToItsConsoleAndIssuingCtrlCEvent(Process proc)
        {
            using (Process kill = Process.Start("kill", "-INT " + proc.Id))
            {
                // Waits only for kill itself; the target may still be running on return.
                kill.WaitForExit();
            }
        }
    }
}
