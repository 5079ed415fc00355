using System;
using System.IO;

namespace CoreWlcClient
{
    public class WFSConstants
    {
        public WFSConstants()
        {
        }

        public static String APP_NAME = "Gardafen Agent";

        /// <summary>
        /// Built once when the type loads, from APP_NAME. Changing APP_NAME later leaves these
        /// paths unchanged.
        /// </summary>
        public static String PROGRAM_DATA_FOLDER_PATH =
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + Path.DirectorySeparatorChar + APP_NAME;
        
        public static String PROGRAM_FILES_FOLDER_PATH =
                            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + Path.DirectorySeparatorChar + APP_NAME;

        public static String PROGRAM_FILES_FOLDER_X86 = 
                Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + Path.DirectorySeparatorChar + APP_NAME;

        public static String DB_PASSWORD = "<DB_PASSWORD>";

        /// <summary>
        /// Same text that WiFiScanningTest writes as its Result type attribute; the two must stay
        /// equal.
        /// </summary>
        public static String WIRELESS_TEST_TYPE = "WiFi Scanning";

        public static String SPEED_TEST_TYPE = "Speed Test";

        public static String GPS_TEST_TYPE = "Device GPS";

        public static String BEACON_TEST_TYPE = "Proximity iBeacon";

        public static String WIRELESS_CAPTURE_TEST_TYPE = "Wireless Capture";

        public static String PING_WAN_TEST_TYPE = "Ping WAN";

        public static String PING_LAN_TEST_TYPE = "Ping LAN";

        public static String CONNECTED_NETWORK_INFO_TEST_TYPE = "Connected WiFi";

        public static String DNS_TEST_TYPE = "DNS";

        public static String PING_TEST_TYPE = "Ping";

        public static String COMPLETE_TEXT = "Complete";

        public static String REPEAT_AFTER_SECONDS = "RepeatAfterSeconds";

        public static String REPEAT_TIMES = "RepeatTimes";

        public static String SCHEDULED_REPEAT = "Scheduled Repeat";

        /// <summary>
        /// Shares its base name with the gardafen-agent-db.sql schema that Utils.copyDBFile reads.
        /// </summary>
        public static String AGENT_DB_FILE_NAME = "gardafen-agent-db.sdf";
        
    }
}
