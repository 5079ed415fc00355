using System.Collections;
using System.Collections.Generic;

namespace CoreWlcClient
{
    /// <summary>
    /// Property bag for one profile execution. Every property is a plain get/set with no checks or
    /// conversion.
    /// </summary>
    public class TestProfileHelper
    {
        /// <summary>
        /// RowId is a long defaulting to 0, while ExecutionId is a separate string; nothing here
        /// keeps the two in step.
        /// </summary>
        private long rowid = 0;
        private string executionID;
        private string testProfileID;
        private List<WFSMTest> profileTestList;
        private string profileName;
        /// <summary>
        /// Starts as an empty table rather than null, though the setter accepts null.
        /// </summary>
        private Hashtable profileConfiguration = new Hashtable();
        private string profileStatus;
        private string profileDataXML;
        private string fqlnValue;
        /// <summary>
        /// Exposed as TestResult.
        /// </summary>
        private string result;

        //manual run
        private string executionMode;
        private string locationType;
        private string latitude;
        private string longitude;

        

        public string Latitude
        {
            get { return latitude; }
            set { latitude = value; }
        }

        public string Longitude
        {
            get { return longitude; }
            set { longitude = value; }
        }

        public string ExecutionMode
        {
            get { return executionMode; }
            set { executionMode = value; }
        }

        public string TestResult
        {
            get { return result; }
            set { result = value; }
        }

        public string TestProfileID
        {
            get
            {
                return testProfileID;
            }
            set
            {
                testProfileID = value;
            }
        }

        public string ProfileName
        {
            get { return profileName; }
            set { profileName = value; }
        }

        public List<WFSMTest> ProfileTestList
        {
            get { return profileTestList; }
            set { profileTestList = value; }
        }

        public string FqlnValue
        {
            get { return fqlnValue; }
            set { fqlnValue = value; }
        }

        public Hashtable ProfileConfiguration
        {
            get {
                return profileConfiguration;
            }
            set {
                profileConfiguration = value;
            }
        }
        public string ProfiledataXml
        {
            get
            {
                return profileDataXML;
            }
            set
            {
                profileDataXML = value;
            }
        }

        public string ProfileStatus
        {
            get
            {
                return profileStatus;
            }
            set
            {
                profileStatus = value;
            }
        }

        public long RowId
        {
            get { return rowid; }
            set { rowid = value; }
        }
        public string ExecutionId
        {
            get
            {
                return executionID;
            }
            set
            {
                executionID = value;
            }
        }

        public string LocationType
        {
            get
            {
                return locationType;
            }
            set
            {
                locationType = value;
            }
        }
    }
}
