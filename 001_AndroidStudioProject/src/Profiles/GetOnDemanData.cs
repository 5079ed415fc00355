using System;
using System.Collections;
using System.Text;
using System.Xml;
using Microsoft.Win32;
using CoreWlcClient.Models;

namespace CoreWlcClient
{
    /// <summary>
    /// Fetches test profiles from the server as XML in the format above and stores them through
    /// DatabaseCE. The public entry points are static and each builds a throwaway instance.
    /// </summary>
    class GetOnDemanData
    {      
        /*
        Response format :-

        <?xml version="1.0" encoding="UTF-8" standalone="yes" ?>
         <TestProfiles>
        <TestProfile>
            <ProfileId>316</ProfileId>
            <ProfileName>kpi_hpa</ProfileName>
            <ExecutionTest>yes</ExecutionTest>

            <Tests>
                <Test order="1">
                    <testid>3</testid>
                    <testname>Ping_test</testname>
                    <executionTime>0</executionTime>
                    <ExceptedTime/>
                    <total>0</total>
                </Test>
                <Test order="2">
                    <testid>58</testid>
                    <testname>AOIP_Test</testname>
                    <executionTime>0</executionTime>
                    <ExceptedTime/>
                    <total>0</total>
                </Test>

            </Tests>
            <Configurations>
                <Config name="iperftestdurationInSec" value="10"/>
                <Config name="NumberOfCallHomeInFiveMinutes" value="1000"/>
                <Config name="NumberOfPingerPacket" value="5"/>
                <Config name="UserLocationID" value="2678"/>
                <Config name="AdminLocationID" value="3017"/>
            </Configurations>
          <Events/>
        </TestProfile>
        </TestProfiles>
         */

		public static bool GetAllTestProfilesFromServer()
		{
			GetOnDemanData getOnDemanData = new GetOnDemanData () ;

			string response = getOnDemanData.GetProfileDataFromServerForURL("/rest/agent/testprofiles") ;
			
			Log("GetAllTestProfilesFromServer - Received and processing all profile... ");
			
			try {
				// A null response means the request itself threw. Malformed XML throws from
				// LoadXml and is handled by the catch below.
				if (response != null)
				{
					XmlDocument dom = new XmlDocument();
					dom.LoadXml(response);
					// Stored profiles for the current Profile_ID are wiped only when the response
					// holds at least one TestProfile. An empty or failed response therefore leaves
					// the local copy untouched.
					if (dom.SelectNodes("TestProfiles/TestProfile").Count > 0) {
						DatabaseCE.removeAllProfiles(Properties.Settings.Default.Profile_ID);
						getOnDemanData.readProfileResponse(dom);
                        // The background demon starts only after a successful load. Every failure
                        // path returns false without starting it.
                        BackgroundTaskDemon.sharedDemon().StartDemon();
						return true;
					}
					else
					{
						Log("GetAllTestProfilesFromServer - empty resposne received from server...") ;
					}
				}
				else
				{
					Log("GetAllTestProfilesFromServer - Invalid resposne received from server...");
				}
			} catch( Exception e) {
				Log("GetAllTestProfilesFromServer - exception occured while processing profies..." + e.Message);
				Log(e.ToString());
			}

			return false;
		}

		/// <summary>
		/// Same load-and-replace as GetAllTestProfilesFromServer, but it does not start the
		/// background demon.
		/// </summary>
		public static bool GetAllTestProfilesFromServerOnRefreshConfigCommand()
		{
			GetOnDemanData getOnDemanData = new GetOnDemanData () ;
			
			string response = getOnDemanData.GetProfileDataFromServerForURL("/rest/agent/testprofiles") ;
			
			Log("GetAllTestProfilesFromServerOnRefreshConfigCommand - Received and processing all profile... ");
			
			try {
				if (response != null)
				{
					XmlDocument dom = new XmlDocument();
					dom.LoadXml(response);
					if (dom.SelectNodes("TestProfiles/TestProfile").Count > 0) {
						DatabaseCE.removeAllProfiles(Properties.Settings.Default.Profile_ID);
						getOnDemanData.readProfileResponse(dom);
						return true;
					}
					else
					{
						Log("GetAllTestProfilesFromServerOnRefreshConfigCommand - empty resposne received from server...") ;
					}
				}
				else
				{
					Log("GetAllTestProfilesFromServerOnRefreshConfigCommand - Invalid resposne received from server...");
				}
			} catch( Exception e) {
				Log("GetAllTestProfilesFromServerOnRefreshConfigCommand - exception occured while processing profies..." + e.Message);
				Log(e.ToString());
			}

			return false;
		}

		/// <summary>
		/// Existing profiles are not cleared first, so on-demand profiles are added alongside the
		/// stored ones. Returns the ids read, or an empty list on a null, empty or unparsable
		/// response.
		/// </summary>
		public static ArrayList GetOnDemandProfilesFromServer()
		{
			GetOnDemanData getOnDemanData = new GetOnDemanData () ;

			string response = getOnDemanData.GetProfileDataFromServerForURL("/rest/agent/testprofilesondemand") ;

			Logger.Log("GetOnDemandProfilesFromServer - Received and processing on demand profile... ");
			ArrayList profileIDs = new ArrayList();
			try {
				
				if (response != null)
				{
					XmlDocument dom = new XmlDocument();
					dom.LoadXml(response);
					if (dom.SelectNodes("TestProfiles/TestProfile").Count > 0) {
						profileIDs = getOnDemanData.readProfileResponse(dom);
					}
					else
					{
						Log("GetOnDemandProfilesFromServer - empty resposne received from server...") ;
					}
				}
				else
				{
					Log("GetOnDemandProfilesFromServer - Invalid resposne received from server...");
				}
				
			} catch( Exception e) {
				Log("GetOnDemandProfilesFromServer - Invalid resposne received from server..." + e.Message);
			}
			return profileIDs;
		}

		// This function returns a hashtable holding two lists named UpdatedTPs and RemovedTPs.
		public static Hashtable GetRefreshedProfileDataFromServer() 
		{
			// Profiles here are only built, not saved, so the caller decides what to store.
			// Returns null on a null response or on any exception.
			try {
				Hashtable retData = new Hashtable();
				GetOnDemanData getOnDemanData = new GetOnDemanData () ;
				string response = getOnDemanData.GetProfileDataFromServerForURL("/rest/agent/profileRefresh") ;
				
			    if(response == null)
				{
					Log("GetRefreshedProfileDataFromServer - invalid response (null) received from server....");
					return null;
				}
				
				XmlDocument dom = new XmlDocument();
				dom.LoadXml(response);
				
				if (dom != null)
				{
					Log("GetRefreshedProfileDataFromServer - Received and processing profiles... ");
					Log(response);
					// The descendant path matches TestProfile elements at any depth, unlike the
					// TestProfiles/TestProfile path used elsewhere.
					XmlNodeList profilenodes = dom.SelectNodes("//TestProfile") ;
				    ArrayList profileArrayList = new ArrayList();

				    // Both keys are replaced below by indexer assignment. Calling Add again for
				    // the same key would throw.
				    retData.Add("UpdatedTPs",new ArrayList());
				    retData.Add("RemovedTPs",new ArrayList());

				    foreach(XmlNode tpNode in profilenodes)
				    {				
						string tpid,tpname,tpdata;
						string fqln = "";
						string userlocation = "";

				        TestProfileModel testProfile = new TestProfileModel();
				        // A missing ProfileId or ProfileName makes InnerText throw, and the whole
				        // refresh falls through to the catch.
				        tpid = tpNode.SelectSingleNode("ProfileId").InnerText ;
				        tpname = tpNode.SelectSingleNode("ProfileName").InnerText;
				        // Only the inner XML is kept, rewrapped in a bare TestProfile element, so
				        // attributes on the original element are dropped.
				        tpdata = "<TestProfile>" + tpNode.InnerXml + "</TestProfile>";
						bool isScheduledProfile = false;
						
						foreach (XmlNode node in tpNode.SelectNodes ("Configurations/Config")) {   
							if(node.Attributes["name"].Value == "UserLocationID")
							{
								userlocation = node.Attributes["value"].Value;
							}else if(node.Attributes["name"].Value == "AdminLocationID")
							{
								fqln = node.Attributes["value"].Value;
							}
							else if (node.Attributes["name"].Value == WFSConstants.SCHEDULED_REPEAT)
							{
								XmlNodeList childs = node.ChildNodes;
								Hashtable profileConfigs = new Hashtable();
								for (int i = 0; i < childs.Count; i++)
								{
									XmlNode node_child = childs[i];
									if (node_child != null)
									{
										// Hashtable.Add throws if the same child element name
										// appears twice.
										profileConfigs.Add(node_child.LocalName, node_child.InnerText);
									}
								}
								// Only a scheduled-repeat Config with at least one child marks the
								// profile as scheduled.
								if(profileConfigs.Count > 0)
								{
									isScheduledProfile = true;
									Hashtable profileConfig = new Hashtable();
                                    profileConfig.Add(WFSConstants.SCHEDULED_REPEAT, profileConfigs);
                                    testProfile.profileConfig = profileConfig;
								}
							}
						} 

						XmlNode profileTypeNode = tpNode.SelectSingleNode("ProfileType");
						// Defaults to "regular" when ProfileType is absent.
						String profileType = "regular";
						if(profileTypeNode != null)
						{
							profileType = profileTypeNode.InnerText;					
						}
						
						if (isScheduledProfile)
						{
							// A scheduled config turns the type into scheduledrepeat, unless the
							// server sent auto.
							if (!profileType.Equals(ExecutionMode.auto.ToString()))
							{
								profileType = ExecutionMode.scheduledrepeat.ToString();
							}
						}
						
						// Defaults to "1" when CanDelete is absent, so a profile is hidden only if
						// the server explicitly sends "0".
						String canDelete = "1";
						profileTypeNode = tpNode.SelectSingleNode("CanDelete");
						if(profileTypeNode != null)
						{
							canDelete = profileTypeNode.InnerText;					
						}
						
						bool hiddenOnUI = false;
						if(profileType != null)
						{
							// The profile is hidden only when the type is auto or "default" and
							// CanDelete is "0". For example, auto with "0" gives ShowOnUI 0, auto
							// with "1" gives 1, and regular with "0" gives 1.
							if(profileType.Equals(ExecutionMode.auto.ToString()) || profileType.Equals("default"))
							{
							   if(canDelete.Equals("0"))
							   {
						  	     testProfile.ShowOnUI = 0;
							     hiddenOnUI = true;
							   }
							}
						}
						if (!hiddenOnUI)
						{
							testProfile.ShowOnUI = 1;
						}
				        testProfile.ProfileID = tpid;
				        testProfile.ProfileData = tpdata ;
				        testProfile.ProfileName = tpname;
				        testProfile.UserLocation = userlocation == null?"":userlocation;
				        testProfile.FqlnValue = fqln;
				        // Profiles are tagged with the locally configured Profile_ID, not with a
				        // value from the response.
				        testProfile.UserProfileID = Properties.Settings.Default.Profile_ID;
						testProfile.ProfileType = profileType;

				        profileArrayList.Add(testProfile);
				    }    
				    retData["UpdatedTPs"] = profileArrayList;


				    // Each child of the first RemovedTPs element supplies its text as a removed
				    // profile id. With no such element, the list is empty.
				    XmlNode removedNode = dom.SelectSingleNode("//RemovedTPs");
				    ArrayList removedArrayList = new ArrayList();
				    if(removedNode != null)
				    {
				        foreach(XmlNode tpNode in removedNode.ChildNodes)
				        {
				            removedArrayList.Add(tpNode.InnerText);
				        }
				    }   
				    retData["RemovedTPs"] = removedArrayList;
					return retData;
				}
				else
				{
					Log("GetAllTestProfilesFromServerOnRefreshConfigCommand - empty resposne received from server...") ;
				}
			} catch(Exception e) {
				Log("Unable to fetch refreshed profile from server...." + e.Message);
				Log(e.ToString());
			}
			return null;
		}

		/// <summary>
		/// Posts the UniqueID request and returns the raw response body, or null if sending throws.
		/// A null ServerPort is sent as "".
		/// </summary>
		private string GetProfileDataFromServerForURL( string url)
		{
			try {
				string postData = CreateXMLRequest();
				
				Log("Requesting test profiles from url (" + url + ")... ");			
				postData = PostSubmitter.sendHttpSPostRequest(Properties.Settings.Default.ServerHost, 
				Properties.Settings.Default.ServerPort == null?"":Properties.Settings.Default.ServerPort,
				postData,
				url);
				
				return postData;
			} catch( Exception e) {
				Log("found some error while getting on demand profile... " + e.Message);
			}
			
			return null;
		}
		
		/// <summary>
		/// Returns "" when no AgentUniqueID is set, and the caller still sends that empty body.
		/// </summary>
		string CreateXMLRequest()
		{
			StringBuilder strBuilder = new StringBuilder();

			if (string.IsNullOrEmpty(Properties.Settings.Default.AgentUniqueID)) {
				Log("Dont have unique id... ");
				return "";
			}
			
			strBuilder.Append("<Request><UniqueID>");
			strBuilder.Append(Properties.Settings.Default.AgentUniqueID);
			strBuilder.Append("</UniqueID></Request>");
			return strBuilder.ToString();
		}


		/// <summary>
		/// Each profile is saved as soon as it is parsed, so profiles before one that throws stay
		/// stored. Returns the ids in document order.
		/// </summary>
		private ArrayList readProfileResponse(XmlDocument dom)
		{
			XmlNodeList profilenodes = dom.SelectNodes("TestProfiles/TestProfile") ;
			ArrayList profileArrayList = new ArrayList();
			int cnt = 0;
			foreach(XmlNode tpNode in profilenodes)
			{				
				string tpid,tpname,tpdata;
				string fqln = "";
				string userlocation = "";
				cnt++;
				TestProfileModel testProfile = new TestProfileModel();
				tpid = tpNode.SelectSingleNode("ProfileId").InnerText ;
				tpname = tpNode.SelectSingleNode("ProfileName").InnerText;
				tpdata = "<TestProfile>" + tpNode.InnerXml + "</TestProfile>";
				bool isScheduledProfile = false;
				
				foreach (XmlNode node in tpNode.SelectNodes ("Configurations/Config")) {   
					if(node.Attributes["name"].Value == "UserLocationID")
					{
						userlocation = node.Attributes["value"].Value;
					}else if(node.Attributes["name"].Value == "AdminLocationID")
					{
						fqln = node.Attributes["value"].Value;
					}
					else if (node.Attributes["name"].Value == WFSConstants.SCHEDULED_REPEAT)
					{
						XmlNodeList childs = node.ChildNodes;
						Hashtable profileConfigs = new Hashtable();
						for (int i = 0; i < childs.Count; i++)
						{
							XmlNode node_child = childs[i];
							if (node_child != null)
							{
								profileConfigs.Add(node_child.LocalName, node_child.InnerText);
							}
						}
						if(profileConfigs.Count > 0)
						{
							isScheduledProfile = true;
							Hashtable profileConfig = new Hashtable();
							profileConfig.Add(WFSConstants.SCHEDULED_REPEAT, profileConfigs);
							testProfile.profileConfig = profileConfig;
						}
					}
				} 

				XmlNode profileTypeNode = tpNode.SelectSingleNode("ProfileType");
				String profileType = "regular";
				if(profileTypeNode != null)
				{
					profileType = profileTypeNode.InnerText;					
				}
				
				if (isScheduledProfile)
				{
					if (!profileType.Equals(ExecutionMode.auto.ToString()))
					{
						profileType = ExecutionMode.scheduledrepeat.ToString();
					}
				}
				
				String canDelete = "1";
				profileTypeNode = tpNode.SelectSingleNode("CanDelete");
				if(profileTypeNode != null)
				{
					canDelete = profileTypeNode.InnerText;					
				}
				
				bool hiddenOnUI = false;
				if(profileType != null)
				{
					if(profileType.Equals(ExecutionMode.auto.ToString()) || profileType.Equals("default"))
					{
					   if(canDelete.Equals("0"))
					   {
						  testProfile.ShowOnUI = 0;
						  hiddenOnUI = true;
					   }
					}
				}
				if (!hiddenOnUI)
				{
					testProfile.ShowOnUI = 1;
				}
				testProfile.ProfileID = tpid;
				testProfile.ProfileData = tpdata ;
				testProfile.ProfileName = tpname;
				testProfile.UserLocation = userlocation == null?"":userlocation;
				testProfile.FqlnValue = fqln;
				testProfile.UserProfileID = Properties.Settings.Default.Profile_ID;
				testProfile.ProfileType = profileType;

				profileArrayList.Add(tpid);
				// Details for this id are removed before the save, so a profile sent again is
				// written afresh.
				DatabaseCE.RemoveProfileDetailsForTPID(tpid);
				DatabaseCE.saveProfileTest(testProfile);								
			}
            Logger.Log("==#====#====#====#====readProfileResponse: Loaded " + cnt + " test profiles from server..==#====#====#====#====");
            return profileArrayList;
		}
		
		
		private static void Log(string strToLog)
		{
			Logger.Log ("GetOnDemandData: " + strToLog);
		}
	}
}
