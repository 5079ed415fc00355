using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace CoreWlcClient
{
    /// <summary>
    /// One pending profile execution read from test_profile_execution, with its configuration and
    /// test list parsed from the stored profile XML.
    /// </summary>
    class TestProfileNew
    {
        public string executionID { get; set; }
        public int testProfileID { get; set; }
        public List<WFSMTest> profileTestList { get; set; }
        public string profileName { get; set; }
        public string profileType { get; set; }
        public string canDelete { get; set; }
        public string profileStatus { get; set; }
        public string profileDataXML { get; set; }
        public string locationType { get; set; }
        public string fqlnValue { get; set; }
        public string result { get; set; }
        public Hashtable profileConfiguration { get; set; }

        /// <summary>
        /// Loads from the database immediately. An execution that is missing or no longer pending
        /// leaves the test list and configuration empty and the other fields null.
        /// </summary>
        public TestProfileNew(long rowid)
        {
            this.executionID = rowid.ToString()??"";
            profileTestList = new List<WFSMTest>();
            profileConfiguration = new Hashtable();
            loadTest();
        }

        public void loadTest() {
            // executionID comes from a long, so only digits and a possible leading minus reach
            // this query. Only rows still marked 'pending' are read.
            ArrayList list = DatabaseCE.GetRowDataFromSQL("select profile_name,test_profile_id,location_type,fqln,profile_data from test_profile_execution where id=" + this.executionID + " and profile_status='pending'");
            if (list.Count > 0)
            {
                Hashtable temp = (Hashtable)list[0];
                this.locationType = (string)temp["location_type"];
                this.profileName = (string)temp["profile_name"];
                this.fqlnValue = (string)temp["fqln"];
                // A null test_profile_id converts to 0.
                testProfileID = Convert.ToInt32((string)temp["test_profile_id"]);
                // The profile XML is stored as bytes and turned into text by Utils.GetString.
                byte[] data = (byte[])temp["profile_data"];
                this.profileDataXML = Utils.GetString(data);
                this.profileStatus = "pending";
                this.parseProfileXml();
            }
        }

        public void parseProfileXml() {
            try
            {
                // An empty profile leaves the test list empty, so the executor runs nothing.
                if (String.IsNullOrEmpty(this.profileDataXML))
                {
                    Logger.Log("Warning: There is no data of profile...");
                }
                else {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, external DTDs or entities in the stored profile are not
                    // fetched.
                    doc.XmlResolver = null;
                    doc.LoadXml(this.profileDataXML);
                    XmlNodeList testList = null;
                    try
                    {
                        XmlNode profileTypeNodeXmlNode = doc.SelectSingleNode("TestProfile/ProfileType");
                        if (profileTypeNodeXmlNode != null)
                        {
                            this.profileType = profileTypeNodeXmlNode.InnerText;
                        }
                        profileTypeNodeXmlNode = doc.SelectSingleNode("TestProfile/CanDelete");
                        if (profileTypeNodeXmlNode != null)
                        {
                            this.canDelete = profileTypeNodeXmlNode.InnerText;
                        }

                        // Configs are read before tests. A failure anywhere in this block stops
                        // the remaining configs, but test parsing below still runs.
                        testList = doc.SelectNodes("TestProfile/Configurations/Config");
                        foreach (XmlNode node in testList)
                        {
                            // A Config without a name attribute throws here. A Config whose name
                            // is already present throws at Hashtable.Add.
                            string valueForConfigName = node.Attributes["name"].Value;
                            // The scheduled-repeat config is stored as a nested table mapping
                            // child element name to text. Every other config is stored as its
                            // value attribute string.
                            if (valueForConfigName.Equals(WFSConstants.SCHEDULED_REPEAT))
                            {
                                XmlNodeList childNodes = node.ChildNodes;
                                Hashtable hashTable = new Hashtable();
                                for (int j = 0; j < childNodes.Count; j++)
                                {
                                    XmlNode repeatNode = childNodes[j];
                                    // Two children with the same local name throw at Add.
                                    hashTable.Add(repeatNode.LocalName, repeatNode.InnerText);
                                }
                                // A repeat config with no child elements is not stored at all.
                                if (hashTable.Count > 0)
                                {
                                    profileConfiguration.Add(valueForConfigName, hashTable);
                                }
                            }
                            else
                            {
                                // Throws when the value attribute is missing.
                                profileConfiguration.Add(valueForConfigName, node.Attributes["value"].Value);
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        Logger.Log("Warning: Test Profile Configurations are missing... " + e.ToString());
                    }
                    try
                    {
                        testList = doc.SelectNodes("TestProfile/Tests/Test");
                    }
                    catch (Exception) {  }

                    if (testList != null)
                    {
                        foreach (XmlNode node in testList)
                        {
                            WFSMTest test = null;
                            // A Test missing TestType, TestId or TestName throws here. The outer
                            // catch then ends parsing, so this test and all later ones are dropped
                            // while earlier ones stay.
                            string strTestType = node.SelectSingleNode("TestType").InnerText;
                            string strTestId = node.SelectSingleNode("TestId").InnerText;
                            string strTestName = node.SelectSingleNode("TestName").InnerText;

                            bool isValidTestId = false;
                            // An empty TestId skips the test with only a log line.
                            if (!String.IsNullOrEmpty(strTestId))
                            {
                                isValidTestId = true;
                            }

                            if (!isValidTestId)
                            {
                                Logger.Log("TestProfile: test type [" + strTestType + "] has invalid test id so skipping it..");
                            }
                            else {
                                // Types are matched exactly. Ping tests are told apart by
                                // TestName, so a ping test whose name matches neither ping
                                // constant falls through as unsupported.
                                if (strTestType.Equals(WFSConstants.WIRELESS_TEST_TYPE))
                                {
                                    test = new WiFiScanningTest();
                                }
                                else if (strTestType.Equals(WFSConstants.SPEED_TEST_TYPE)) {
                                    test = new SpeedTestUsingSpeedTestNet();
                                }
                                else if (strTestType.Equals(WFSConstants.GPS_TEST_TYPE))
                                {
                                    test = new GpsTest();
                                }
                                else if (strTestType.Equals(WFSConstants.BEACON_TEST_TYPE))
                                {
                                    test = new BeaconTest();
                                }
                                else if (strTestType.Equals(WFSConstants.WIRELESS_CAPTURE_TEST_TYPE))
                                {
                                    test = new PacketCaptureTest();
                                }
                                else if (strTestName.Equals(WFSConstants.PING_LAN_TEST_TYPE) && strTestType.Equals(WFSConstants.PING_TEST_TYPE))
                                {
                                    test = new PingLANTest();
                                }
                                else if (strTestName.Equals(WFSConstants.PING_WAN_TEST_TYPE) && strTestType.Equals(WFSConstants.PING_TEST_TYPE))
                                {
                                    test = new PingWANTest();
                                }
                                else if (strTestType.Equals(WFSConstants.CONNECTED_NETWORK_INFO_TEST_TYPE))
                                {
                                    test = new ConnectedWiFiInfoTest();
                                }
                                else if (strTestType.Equals(WFSConstants.DNS_TEST_TYPE))
                                {
                                    test = new DNSTest();
                                }
                                if(test == null)
                                {
                                    Logger.Log("TestProfile: May be got unsupported test type as: " + strTestType);
                                }
                                else
                                {
                                    WFSMTestHelper temp = new WFSMTestHelper();
                                    temp.TestID = strTestId;
                                    temp.TestName = node.SelectSingleNode("TestName").InnerText;
                                    temp.TestType = node.SelectSingleNode("TestType").InnerText;
                                    // The test receives its whole Test node as inner XML, plus the
                                    // execution and profile ids as strings.
                                    temp.TestXMLData = node.InnerXml;
                                    temp.ExecutionID = this.executionID;
                                    temp.TestProfileID = this.testProfileID.ToString()??"";
                                    test.helper = temp;
                                    try
                                    {
                                        this.profileTestList.Add(test);
                                    }
                                    catch (Exception e)
                                    {
                                        Logger.Log("ParseProfileXML: Error " + e.ToString());
                                    }
                                } 
                            }
                        }
                    }
                }

            }
            catch (Exception e) {
                Logger.Log("error at parse xml in test profile... " + e.ToString());
            }
        }
    }
}
