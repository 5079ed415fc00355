using System.Collections;

namespace CoreWlcClient.Models
{
    // A test profile as downloaded from the server and kept in profile_detail (+ profile_config_details)
    public class TestProfileModel
    {
        public long id { get; set; }
        public string ProfileID { get; set; }
        public string ProfileName { get; set; }
        public string ProfileType { get; set; }
        public string ProfileData { get; set; }
        public string UserProfileID { get; set; }
        public string UserLocation { get; set; }
        public string FqlnValue { get; set; }
        public int ShowOnUI { get; set; }
        /// <summary>
        /// TestProfileExecutionModel does not copy this table.
        /// </summary>
        public Hashtable profileConfig { get; set; }
    }
}
