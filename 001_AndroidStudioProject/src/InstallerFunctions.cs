using System;
using System.Data.SqlServerCe;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

namespace CoreWlcClient
{
    public class InstallerFunctions
    {
        /// <summary>
        /// Saves the installer's option string to a file under CommonApplicationData for later use.
        /// It always returns OK: failures are only written to the event log, so setup is never
        /// halted by this step. Null or empty data leaves any existing options file as it is.
        /// </summary>
        public static DialogResult ProcessInstallEvent(string data)
        {
            EventLog eLog = new EventLog();
            try
            {
                // File.WriteAllText replaces the whole file. It throws if the folder does not
                // exist; the catch below logs that.
                string optionsFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/MireTor/Optifi-Agent/installer-options.txt";
                eLog.Source = "OptifiAgent";
                if (!string.IsNullOrEmpty(data))
                {
                    eLog.WriteEntry("received installer options are - " + data);
                    File.WriteAllText(optionsFilePath, data);
                }
                else
                {
                    eLog.WriteEntry("No installer data or empty data received..." + data);
                }
            }
            catch (Exception ex)
            {
                eLog.WriteEntry("Unable to save installer options - " + ex);
            }
            finally
            {
                // The log is closed in finally so its handle is released whether or not the write
                // succeeded.
                eLog.Close();
            }
            return DialogResult.OK;
        }

        /// <summary>
        /// Removes only the four named files, then the folder. Directory.Delete here is not
        /// recursive, so any other file left in the folder makes it throw. That is logged, and OK
        /// is still returned.
        /// </summary>
        public static DialogResult ProcessUninstallEvent()
        {
            EventLog eLog = new EventLog();
            try
            {
                eLog.Source = "OptifiAgent";
                eLog.WriteEntry("Starting uninstallation of optifi agent");
                if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/MireTor/Optifi-Agent"))
                {
                    eLog.WriteEntry("Directory Optifi-Agent exists in Program Data. Trying to delete its content...");
                    if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/MireTor/Optifi-Agent/optifi-agent.db"))
                    {
                        eLog.WriteEntry("optifi-agent.db exists in Program Data. Trying to delete its content...");
                        File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/MireTor/Optifi-Agent/optifi-agent.db");
                    }
                    if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/MireTor/Optifi-Agent/installer-options.txt"))
                    {
                        eLog.WriteEntry("installer-options.txt exists in Program Data. Trying to delete its content...");
                        File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/MireTor/Optifi-Agent/installer-options.txt");
                    }
                    if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/MireTor/Optifi-Agent/optifi-agent.log"))
                    {
                        eLog.WriteEntry("optifi-agent.log exists in Program Data. Trying to delete its content...");
                        File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/MireTor/Optifi-Agent/optifi-agent.log");
                    }
                    if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/MireTor/Optifi-Agent/oui.txt"))
                    {
                        eLog.WriteEntry("oui.txt exists in Program Data. Trying to delete its content...");
                        File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/MireTor/Optifi-Agent/oui.txt");
                    }
                    Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/MireTor/Optifi-Agent");
                }
                else
                {
                    eLog.WriteEntry("No Optifi-Agent directory exists");
                }
            }
            catch (Exception ex)
            {
                eLog.WriteEntry("Unable to delete Optifi-Agent directory from Program Data." + ex);
            }
            finally
            {
                eLog.Close();
            }
            return DialogResult.OK;
        }
    }
}
