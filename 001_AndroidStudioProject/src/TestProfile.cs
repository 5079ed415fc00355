using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Xml;

namespace CoreWlcClient
{
    /// <summary>
    /// Loads one profile's stored details by row id and turns its XML into the list of tests to
    /// run.
    /// </summary>
    class TestProfile
    {
        TestProfileHelper tph = new TestProfileHelper();

        public CoreController coreObj;
        /// <summary>
        /// Sets the row id and execution id before the lookup. If the lookup throws, those stay set
        /// and the test XML is still parsed.
        /// </summary>
        public TestProfileHelper initWithID(long id)
        {
            try
            {
                tph.RowId = id;
                tph.ExecutionId = id.ToString();

                tph = DatabaseCE.GetTestProfileDetailsForExecutionInAutoMode(tph);
                // The lookup result replaces tph, so the execution id is set again on the returned
                // object.
                tph.ExecutionId = id.ToString();
            }
            catch (Exception ex)
            {
                Logger.Log("error at test profile... " + ex);
            }
            // Runs even when the lookup failed, which makes the status "pending" in every case.
            loadTest();

            return tph;
        }
        public void loadTest()
        {
            // load test from XML
            Logger.Log("Loading test details...");
            tph.ProfileStatus = "pending";
            parseProfileXml();
        }
        public void parseProfileXml()
        {// load the profile XML. and the tests that are contained there in.
            try
            {
                // With no XML, ProfileTestList is left as it was.
                if (String.IsNullOrEmpty(tph.ProfiledataXml))
                {
                    Logger.Log("Warning: There is no data of profile...");
                    return;
                }

                XmlDocument document = new XmlDocument();
                // Without a resolver, external entities and DTD references are not fetched while
                // loading.
                document.XmlResolver = null;
                document.LoadXml(tph.ProfiledataXml);

                XmlNodeList profileConfigNodeList = null;
                try
                {
                    //read the profile configuration and store in the tph
                    profileConfigNodeList = document.SelectNodes("TestProfile/Configurations/Config");
                    // A missing name or value attribute throws here. The catch below then stops
                    // reading configs, and entries already added are kept.
                    foreach (XmlNode node in profileConfigNodeList)
                    {
                        tph.ProfileConfiguration.Add( node.Attributes["name"].Value, node.Attributes["value"].Value);
                    }
                }
                catch(Exception exc)
                {
                    Logger.Log("Warning: Test Profile Configurations are missing... " + exc.ToString());
                }

                XmlNodeList test_nodes = null;

                try
                {
                    test_nodes = document.SelectNodes("TestProfile/Tests/Test");
                }
                catch (Exception)
                {
                    //nothing to do
                }

                // test_nodes is null only when the XPath selection threw.
                if (test_nodes != null)
                {
                    //parsing the tests
                    List<WFSMTest> listOfTests = new List<WFSMTest>();
                    foreach (XmlNode node in test_nodes)
                    {
                        WFSMTest _tmpTest = null;

                        // A missing TestType, TestId or TestName element makes InnerText throw.
                        // The outer catch then ends parsing, and ProfileTestList is not assigned.
                        string strTestType = node.SelectSingleNode("TestType").InnerText;
                        string strTestId = node.SelectSingleNode("TestId").InnerText;
                        string strTestName = node.SelectSingleNode("TestName").InnerText;

                        if (string.IsNullOrEmpty(strTestId))
                        {
                            Logger.Log("TestProfile: test type [" + strTestType + "] has invalid test id so skipping it..");
                            continue;
                        }

                        // Matching is by exact, case-sensitive type. The two ping tests also need
                        // the name, so a ping type with any other name falls through as
                        // unsupported.
                        if (strTestType.Equals(WFSConstants.WIRELESS_TEST_TYPE))
                        {
                            _tmpTest = new WiFiScanningTest();
                        }
                        else if (strTestType.Equals(WFSConstants.SPEED_TEST_TYPE))
                        {
                            _tmpTest = new SpeedTestUsingSpeedTestNet();
                        }
                        else if (strTestType.Equals(WFSConstants.GPS_TEST_TYPE))
                        {
                            _tmpTest = new GpsTest();
                        }
                        else if (strTestType.Equals(WFSConstants.BEACON_TEST_TYPE))
                        {
                            _tmpTest = new BeaconTest();// presently beacon mode.
                        }
                        else if (strTestType.Equals(WFSConstants.WIRELESS_CAPTURE_TEST_TYPE))
                        {
                            _tmpTest = new PacketCaptureTest();
                        }
                        else if (strTestName.Equals(WFSConstants.PING_LAN_TEST_TYPE) && strTestType.Equals(WFSConstants.PING_TEST_TYPE))
                        {
                            _tmpTest = new PingLANTest();
                        }
                        else if (strTestName.Equals(WFSConstants.PING_WAN_TEST_TYPE) && strTestType.Equals(WFSConstants.PING_TEST_TYPE))
                        {
                            _tmpTest = new PingWANTest();
                        }
                        else if (strTestType.Equals(WFSConstants.CONNECTED_NETWORK_INFO_TEST_TYPE))
                        {
                            _tmpTest = new ConnectedWiFiInfoTest();
                        }
                        else if (strTestType.Equals(WFSConstants.DNS_TEST_TYPE))
                        {
                            _tmpTest = new DNSTest();
                        }

                        if (_tmpTest == null)
                        {
                            Logger.Log("TestProfile: May be got unsupported test type as: " + strTestType);
                            continue;
                        }
                        

                        WFSMTestHelper _helper = new WFSMTestHelper();
                        _helper.TestID = strTestId;
                        _helper.TestName = node.SelectSingleNode("TestName").InnerText;
                        _helper.TestType = node.SelectSingleNode("TestType").InnerText;
                        // InnerXml holds only the children of the Test element, which include the
                        // fields read above.
                        _helper.TestXMLData = node.InnerXml;
                        _helper.ExecutionID = tph.ExecutionId;
                        _helper.TestProfileID = tph.TestProfileID;

                        _tmpTest.helper = _helper;
                        try
                        {
                            listOfTests.Add(_tmpTest);
                        }
                        catch (Exception exp)
                        {
                            Logger.Log("ParseProfileXML: Error " + exp.ToString());
                            continue;
                        }
                    }
                    // The list is assigned only after every node is processed, so a failure part
                    // way leaves the earlier list in place.
                    tph.ProfileTestList = listOfTests;
                }
            }
            catch (Exception ex)
            {
                Logger.Log("error at parse xml in test profile... " + ex);
            }
        }
    }
}
