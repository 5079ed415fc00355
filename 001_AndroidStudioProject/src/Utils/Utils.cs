using System;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;

namespace CoreWlcClient
{
    public static class Utils
    {
        public static string getPathOfAppDataFolder()
        {
            return WFSConstants.PROGRAM_DATA_FOLDER_PATH;
        }

        public static bool DoesProgramDataHaveDBFile()
        {
            return File.Exists(DatabaseCE.pathOfDB);
        }

        // Creates the agent's database from the schema template shipped beside the program
        public static void copyDBFile()
        {
            Directory.CreateDirectory(getPathOfAppDataFolder());
            string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gardafen-agent-db.sql"));
            using (SqlCeConnection conn = DatabaseCE.Connect())
            {
                // Splits on every ';', so no statement may contain ';' inside a literal. Blank
                // pieces, like the one after the last ';', are skipped. There is no transaction: a
                // failing statement leaves the earlier ones applied.
                foreach (string statement in schema.Split(';').Where(s => s.Trim().Length > 0))
                {
                    using (SqlCeCommand cmd = new SqlCeCommand(statement, conn))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        public static byte[] GetBytes(string str)
        {
            // A null string becomes an empty array instead of throwing.
            return Encoding.UTF8.GetBytes(str ?? "");
        }

        public static string GetString(byte[] bytes)
        {
            // Unlike GetBytes, a null array throws here.
            return Encoding.UTF8.GetString(bytes);
        }

        // Today at the given time of day ("HH:mm[:ss]")
        public static DateTime GetDateTimeFromStringTime(string time)
        {
            // TimeSpan.Parse also accepts days ("1.02:00"), which gives a time past today. Bad
            // text throws FormatException.
            return DateTime.Today.Add(TimeSpan.Parse(time));
        }

        public static bool isEndTimeIsStillValid(DateTime now, DateTime endTime)
        {
            // Strict comparison: at now == endTime the window is already closed.
            return now < endTime;
        }

        public static bool isAgentWorkable()
        {
            return Properties.Settings.Default.IsActive && Properties.Settings.Default.IsRegistered;
        }

        public static string getOS()
        {
            return Environment.OSVersion.ToString();
        }

        public static string GetDeviceId()
        {
            return WFSHWID.getComputerFingerPrint();
        }

        public static string GetAgentVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        public static string GetAgentBuildNumber()
        {
            // Only the fourth version component, e.g. 3 for version 1.2.0.3.
            return Assembly.GetExecutingAssembly().GetName().Version.Revision.ToString();
        }

        public static void saveUniqueID(string uid)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(string));
            foreach (string folder in new[] { WFSConstants.PROGRAM_DATA_FOLDER_PATH, Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) })
            {
                // FileMode.Create overwrites any old file, and the folder must already exist. The
                // text is stored inside an XML <string> element, so it has to be read back with
                // XmlSerializer.
                using (Stream writer = new FileStream(folder + "/serializedw.txt", FileMode.Create))
                {
                    serializer.Serialize(writer, "<uid>" + uid + ";");
                }
            }
        }

        public static NetworkInfoUtil getConnectedNetworkInfo()
        {
            return new NetworkInformation().getNetworkInformation();
        }

        public static bool ValidateIPv4(string ipString)
        {
            IPAddress address;
            return ipString != null && ipString.Split('.').Length == 4 && IPAddress.TryParse(ipString, out address);
        }

        public static string NormalizeSSID(string ssid)
        {
            // Removes NUL padding anywhere, then trims outer whitespace. A null ssid throws.
            return ssid.Replace("\0", "").Trim();
        }

        public static string GetMachineName()
        {
            return Environment.MachineName;
        }

        public static void DeleteFileAtPath(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        public static void freeAppMemory()
        {
            GC.Collect();
            // Blocks until all pending finalizers have run.
            GC.WaitForPendingFinalizers();
        }
    }
}
