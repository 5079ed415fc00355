using System;

namespace CoreWlcClient
{
    /// <summary>
    /// Holds one test's identifiers and raw XML. Every field starts null and no setter checks its
    /// value.
    /// </summary>
    public class WFSMTestHelper
    {
        private String testProfileID;

        public String TestProfileID
        {
            get { return testProfileID; }
            set { testProfileID = value; }
        }
        private String testID;

        public String TestID
        {
            get { return testID; }
            set { testID = value; }
        }
        private String executionID;

        public String ExecutionID
        {
            get { return executionID; }
            set { executionID = value; }
        }
        /// <summary>
        /// Stored exactly as given; nothing here parses or validates the XML.
        /// </summary>
        private String testXMLData;

        public String TestXMLData
        {
            get { return testXMLData; }
            set { testXMLData = value; }
        }
        private String testName;
        public String TestName
        {
            get { return testName; }
            set { testName = value; }
        }

        private String testType;
        public String TestType
        {
            get { return testType; }
            set { testType = value; }
        }

    }
}
