using System;

namespace CoreWlcClient.Models
{
    // One execution of a test profile, kept in test_profile_execution
    public class TestProfileExecutionModel
    {
        public long id { get; set; }
        public string TestProfileID { get; set; }
        public string ProfileName { get; set; }
        public string ProfileData { get; set; }
        public string ProfileStatus { get; set; }
        public string ExecutionMode { get; set; }
        public string UserProfileID { get; set; }
        public string Fqln { get; set; }
        public string LocationType { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string Result { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime FinishedDate { get; set; }

        /// <summary>
        /// Leaves every field at its default: id 0, strings null, dates DateTime.MinValue.
        /// </summary>
        public TestProfileExecutionModel()
        {
        }

        /// <summary>
        /// Copies only profile identity and data. Status, mode, location, coordinates and result
        /// stay null for the caller to fill.
        /// </summary>
        public TestProfileExecutionModel(TestProfileModel profile)
        {
            TestProfileID = profile.ProfileID;
            ProfileName = profile.ProfileName;
            ProfileData = profile.ProfileData;
            UserProfileID = profile.UserProfileID;
            Fqln = profile.FqlnValue;
        }
    }
}
