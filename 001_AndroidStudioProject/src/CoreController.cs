using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Device.Location;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using CoreWlcClient;
using NSpeedTest;

namespace CoreWlcClient
{
    public class CoreController
    {
        public bool isActive;

        private int counter = 0;

        internal static int TimeInterval = 60;
        public bool running = false;

        public bool agentDeleteRequested = false;

        public bool signout = false;

        public bool manualTesting = false;

        public bool getTestprofile = false;

        PingService pingObj = null;

        SendDataService sendDataObj = null;

        ManualTestProfileExecutor manualTPExecutor = null;

        public bool listRefreshed = false;

        public bool processingEmailData = false;

        RetryQueueService retryQueueService = null;

        public bool AmILoggedIn { get; set; }

        public bool isRegistered { get; set; }
        public bool isConnected { get; set; }
        public string profileid { get; set; }
        public string pkey { get; set; }

        public string stationid { get; set; }
        public string localip { get; set; }
        public string publicip { get; set; }
        public string version { get; set; }
        public string build { get; set; }
        public string stationMac { get; set; }
        public string connectedInterfaceType { get; set; }
        public string miniportMac { get; set; }
        public string wirelessMac { get; set; }
        public string serverHost { get; set; }
        public int serverPort { get; set; }
        public string ssid { get; set; }
        public string bssid { get; set; }
        public string channel { get; set; }
        public string osType { get; set; }
        public string errorMessage { get; set; }
        public string emailMessage { get; set; }
        public string validMessage { get; set; }
        public string defaultProfileId = "";
        public string defaultPkey = "";
        public string UserEmailId = "";
        private bool is7 = true;
        public string UserLocation = "";

        public string SpeedTestUrl = "cdn.speedfiles.example/5MB.zip";

        public string latitude = "0.000000";

        public string longitude = "0.000000";

        public static string pathOfAppDataFolder = WFSConstants.PROGRAM_DATA_FOLDER_PATH;

        /// <summary>
        /// The configuration file read by initializeConfiguration and rewritten after agent delete.
        /// </summary>
        public string path = WFSConstants.PROGRAM_DATA_FOLDER_PATH + "/gardafen_do_not_delete.txt";
        public string pathOfServiceInfoFile = WFSConstants.PROGRAM_DATA_FOLDER_PATH + "/wlccServiceData.xml";
        public string pathofser = pathOfAppDataFolder + "/serializedw.txt";
        /// <summary>
        /// A fallback uid file under the common application data folder, read only by
        /// readSerialize.
        /// </summary>
        public string backupSer = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "/serializedw.txt";
        private string Apppath = "";
        public string uniqueId = "";
        public string cpuInfo = string.Empty;

        public string responseStatus = "";
        public string responseMessage = "";

        public string rssi = "";
        public string chnal = "";
        public string wrlsscanProfileId = "";
        public string wrlsscanTestId = "";

        SendInfoToUI sendInfoObj = new SendInfoToUI();

        SendEmailToServer sendEmailObj = new SendEmailToServer();

        /// <summary>
        /// Runs no initialization, starts no services and opens no log. Only field initializers
        /// apply, and the coreObj of sendInfoObj and sendEmailObj stays unset.
        /// </summary>
        public CoreController(bool forUI)
        {
        }

        public CoreController()
        {
            Initialization();
            string logPath = WFSConstants.PROGRAM_DATA_FOLDER_PATH + "/gardafen-service.log";

            if (!Directory.Exists(WFSConstants.PROGRAM_DATA_FOLDER_PATH))
            {
                Directory.CreateDirectory(WFSConstants.PROGRAM_DATA_FOLDER_PATH);
            }

            Logger.initLoggerWithLogFilePath(logPath);
            Logger.Log(":::::::::::::::::::::::::::::::::::::::::::::::::::::::::");
            Logger.Log("Initializing Windows Gardafen Agent services...");
            Logger.Log("");

            //See if database file exist in program data or not, if not copy it
            if (!Utils.DoesProgramDataHaveDBFile())
            {
                Utils.copyDBFile();
            }

            // The agent name is cleared and saved every time the service starts.
            Properties.Settings.Default.Aagent_Name = "";
            Properties.Settings.Default.Save();

            pingObj = new PingService();
            pingObj.coreObj = this;

            sendDataObj = new SendDataService();
            sendDataObj.coreObj = this;

            retryQueueService = new RetryQueueService();            

            this.sendInfoObj.coreObj = this;

            this.sendEmailObj.coreObj = this;

            Log("Unique Hardware ID is - " + WFSHWID.getComputerFingerPrint());
            BackgroundTaskDemon.sharedDemon().UserDidLoggedIntoServer();
            Logger.Log("");
            Logger.Log("Initalized Windows Gardafen Agent services...");
            Logger.Log(":::::::::::::::::::::::::::::::::::::::::::::::::::::::::");

            Logger.Log("Will now load speedtest servers list...");
            // The thread is not marked background. It can keep the process alive until the server
            // lookup finishes, and the constructor does not wait for it.
            new Thread(() =>
            {
                LoadAndSetNearestSpeedTestServer();
            })
            { Name = "SpeedTestManagerThread" }.Start();
        }
        
        public void getAppPath()
        {
            if (Directory.Exists(WFSConstants.PROGRAM_FILES_FOLDER_PATH))
            {
                Apppath = WFSConstants.PROGRAM_FILES_FOLDER_PATH;
            }
            else
            {
                Apppath = WFSConstants.PROGRAM_FILES_FOLDER_X86;
            }
        }
        
        /// <summary>
        /// Order matters. readSerialize fills uniqueId before the configuration is read.
        /// initializeConfiguration can throw, and then the network info step never runs.
        /// </summary>
        public void Initialization()
        {
                // The watcher is kept only by its event subscription. Until it reports a position,
                // latitude and longitude keep their "0.000000" defaults.
                GeoCoordinateWatcher watcher = new GeoCoordinateWatcher();
                watcher.PositionChanged += watcher_PositionChanged;
                watcher.Start();
            this.osType = Utils.getOS();
            this.GetDeviceId();
            this.getAppInfo();
            this.getAppPath();
            this.readSerialize();
            this.initializeConfiguration();
            this.getConnectedNetworkInfo();
        }
        
        /// <summary>
        /// Only the first entry of the nearest list is used. A null or empty list leaves
        /// PreviousHost unchanged.
        /// </summary>
        private void LoadAndSetNearestSpeedTestServer()
        {
            Logger.Log("CoreController: loading servers .......");
            SpeedTestNetManager.GetSpeedTestNetSettings();
            var nearestServers = SpeedTestNetManager.GetNearestServers();
            if (nearestServers != null && nearestServers.Count > 0)
            {
                var nearestServer = nearestServers[0];
                Properties.Settings.Default.PreviousHost = nearestServer.Host;
                Properties.Settings.Default.Save();
                Logger.Log("CoreController: nearest server is.." + nearestServer.Name);
            }
        }

        public void AgentNameDidChanged()
        {
            string infoSend = "<ROOT>";
            infoSend += "<InfoType>AgentNameDidChanged</InfoType>";
            infoSend += "<Message>" + Properties.Settings.Default.Aagent_Name + "</Message>";
            infoSend += "<Status>true</Status>";
            infoSend += "</ROOT>";
            sendInfoToUi(infoSend);
        }

        /// <summary>
        /// Reads the IsActive setting, not the isActive field.
        /// </summary>
        public void agentActivationStatusChanged()
        {
            if (Properties.Settings.Default.IsActive)
            {
                Log("Agent is now active so starting send data service and retry queue service...");
                BackgroundTaskDemon.sharedDemon().UserDidLoggedIntoServer();
            }
            else
            {
                Log("Agent is no more active.....");
                BackgroundTaskDemon.sharedDemon().ShutdownDemon();
            }
        }

        /// <summary>
        /// The finally block always clears the active and registered state, in both the fields and
        /// the settings, even when shutdown or the sign-out request throws.
        /// </summary>
        public void userSignedOut()
        {
            try
            {
                Log("Agent sign out is requested.......");

                this.signout = true;

                BackgroundTaskDemon.sharedDemon().ShutdownDemon();

                if (pingObj != null)
                {
                    // The ping service is stopped before the sign-out request is sent through it.
                    pingObj.shutDown();
                    pingObj.sendSignoutRequest();
                    pingObj = null;
                }
            }
            catch (Exception ex)
            {
                Log("userSignedOut error - " + ex.Message);
                Log(ex.ToString());
            }
            finally
            {
                this.isActive = false;
                this.isRegistered = false;
                Properties.Settings.Default.IsActive = this.isActive;
                Properties.Settings.Default.IsRegistered = this.isRegistered;
                Properties.Settings.Default.Save();
                this.pingObj = null;
            }
        }

        /// <summary>
        /// The old ping service is stopped first, so two ping services never run at once. A fresh
        /// instance then sends the ping.
        /// </summary>
        public void sendImmediatePingRequest()
        {
            if(pingObj != null)
            {
                pingObj.shutDown();
            }
            pingObj = null;

            pingObj = new PingService();
            pingObj.coreObj = this;
            pingObj.sendImmediatePing();
        }

        /// <summary>
        /// The demon stops before the database cleanup. The cleanup needs profileid before it is
        /// blanked below.
        /// </summary>
        public void agentDeletedFromManager()
        {
            Log("Agent delete received -  clearing prefrences");

            BackgroundTaskDemon.sharedDemon().ShutdownDemon();

            //Clean-up database before agent delete
            DatabaseCE.cleanUpDatabase(this.profileid);

            this.profileid = "";
            this.pkey = "";
            this.UserLocation = "";
            this.signout = true;
            this.isActive = false;
            this.isRegistered = false;
            // Writes blank credentials with signout=true, so the next initializeConfiguration
            // clears the stored profile settings.
            saveConfigurationAfterDelete();
            updateStatus();
            sendInfoToUi();
            Log("Agent delete received -  prefrences are cleared");
        }

        public void updateStatus()
        {
        }

        /// <summary>
        /// The coordinates are formatted with the current culture. The stored text may therefore
        /// use a comma as the decimal separator.
        /// </summary>
        void watcher_PositionChanged(object sender, GeoPositionChangedEventArgs<GeoCoordinate> e)
        {
            this.latitude = e.Position.Location.Latitude.ToString();
            this.longitude = e.Position.Location.Longitude.ToString();

            Properties.Settings.Default.Latitude = latitude;
            Properties.Settings.Default.Longitude = longitude;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Logging failures are swallowed so a caller never fails because of the log.
        /// </summary>
        public void Log(string toLog)
        {
            try
            {
                Logger.Log("CoreController: " + toLog);
            }
            catch (Exception ex)
            {
            }
        }

        public void GetDeviceId()
        {
            cpuInfo = Utils.GetDeviceId();
        }

        /// <summary>
        /// pingObj may already be null after sign-out. The other two services are set only by the
        /// parameterless constructor, so this must not be called on an instance built with
        /// CoreController(bool).
        /// </summary>
        public void shutDown()
        {
            if (pingObj != null)
            {
                pingObj.shutDown();

            }
            sendDataObj.shutDown();
            retryQueueService.shutDown();
        }

        /// <summary>
        /// Expects at least three MAC entries: index 0 is the station, 1 the wireless and 2 the
        /// miniport. A shorter array throws out of the constructor, because Initialization catches
        /// nothing.
        /// </summary>
        public void getAppInfo()
        {
            localip = IPInfo.getHostLocalIP();
            publicip = IPInfo.getPublicIP();
            connectedInterfaceType = IPInfo.GetConnectedInterfaceType(localip, this);
            string[] macarp = IPInfo.getHostMacAddress();
            stationMac = macarp[0];
            miniportMac = macarp[2];
            wirelessMac = macarp[1];
            this.version = Utils.GetAgentVersion();
            this.build = Utils.GetAgentBuildNumber();
        }

        /// <summary>
        /// The file holds one XML-serialized string of ';'-separated entries. For an entry starting
        /// with "&lt;uid&gt;", the id is the text after its first '&gt;': "&lt;uid&gt;AB12;x" gives
        /// "AB12". If several entries match, the last one wins.
        /// </summary>
        public void readSerialize()
        {
            uniqueId = "";
            try
            {
                string pathofser = this.pathofser;
                XmlSerializer serializer = new XmlSerializer(typeof(string));
                string content;
                using (Stream reader = new FileStream(pathofser, FileMode.Open, FileAccess.Read))
                {
                    content = (string)serializer.Deserialize(reader);
                }
                string[] entries = content.Split(';');
                foreach (string entry in entries)
                {
                    if (entry.StartsWith("<uid>"))
                    {
                        uniqueId = entry.Substring(entry.IndexOf('>') + 1);
                    }
                }
                // The backup is read only when the primary file exists but yields no uid. A
                // missing primary throws into the catch, so the backup is not tried and uniqueId
                // stays "".
                if (string.IsNullOrEmpty(uniqueId))
                {
                    pathofser = this.backupSer;
                    XmlSerializer serializer1 = new XmlSerializer(typeof(string));
                    string backupContent;
                    using (Stream reader1 = new FileStream(pathofser, FileMode.Open, FileAccess.Read))
                    {
                        backupContent = (string)serializer1.Deserialize(reader1);
                    }
                    string[] backupEntries = backupContent.Split(';');
                    foreach (string entry in backupEntries)
                    {
                        if (entry.StartsWith("<uid>"))
                        {
                            this.uniqueId = entry.Substring(entry.IndexOf('>') + 1);

                        }
                    }

                }
                Logger.Log("readSerialize - " + this.uniqueId);
                // This is reached only when both reads succeed. On an exception the AgentUniqueID
                // setting is left as it was.
                Properties.Settings.Default.AgentUniqueID = uniqueId;
                Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                this.Log("Got an exception in readserialization - " + ex.Message);
            }
        }

        public void createSerialize(string uid)
        {
            try
            {
                Utils.saveUniqueID(uid);
            }
            catch (Exception ex)
            {
                Log(ex.ToString());
            }
        }

        /// <summary>
        /// Each call starts its own background thread, so messages can reach the UI in any order.
        /// Pending sends do not keep the process alive.
        /// </summary>
        public void sendInfoToUi(string dataToSend)
        {
            try
            {
                new Thread(() =>
                {
                    this.sendInfoObj.clientSocket(dataToSend);
                })
                { IsBackground = true }.Start();
            }
            catch (Exception ex)
            {
                Log(ex.ToString());
            }
        }

        public void sendInfoToUi()
        {
            try
            {
                new Thread(this.sendInfoObj.clientSocket)
                {
                    IsBackground = true
                }.Start();
            }
            catch (Exception ex)
            {
                Log(ex.ToString());
            }
        }

        #region initialize configuration info from file

        /// <summary>
        /// Reads key=value lines from the configuration file. Keys match by prefix, and each value
        /// is the text after the first '='. Fields are not reset first, so a key missing from the
        /// file keeps its previous in-memory value. This matters when the method runs again on
        /// Enter_UI.
        /// </summary>
        public void initializeConfiguration()
        {
            try
            {
                string[] lines = File.ReadAllLines(path);
                CryptorEngine objl = new CryptorEngine();
                foreach (string l in lines)
                {
                    if (l.Length > 0)
                    {
                        if (l.StartsWith("serverhost"))
                        {
                            // Line order in the file matters. Whichever of serverhost and
                            // profileid comes later sets serverHost.
                            serverHost = l.Substring(l.IndexOf("=") + 1);
                        }
                        else if (l.StartsWith("serverport"))
                        {
                            string portdata = l.Substring(l.IndexOf("=") + 1);
                            if (!String.IsNullOrEmpty(portdata))
                            {
                                // A non-numeric port throws a FormatException. The outer catch
                                // rethrows it, so construction fails.
                                serverPort = Convert.ToInt32(portdata);
                            }
                        }
                        else if (l.StartsWith("profileid"))
                        {
                            if (l.Substring(l.IndexOf("=") + 1) != "")
                            {
                                // The decrypted profile id may carry a host after its first '-'.
                                // For example, "1234-delta" gives profileid "1234" with the delta
                                // host. "1234-" gives "1234" with the default host.
                                // "1234-h.example" gives "1234" with host "h.example". A '-' at
                                // index 0 is not split, because IndexOf must be greater than 0.
                                profileid = objl.Decrypt(l.Substring(l.IndexOf("=") + 1), true);
                                if (profileid.IndexOf('-') > 0)
                                {
                                    String tempHost = profileid;
                                    profileid = profileid.Substring(0, profileid.IndexOf('-'));
                                    tempHost = tempHost.Remove(0, tempHost.IndexOf('-') + 1);
                                    if (tempHost == "")
                                    {
                                        serverHost = "manage.agentportal.example";
                                    }
                                    else if (tempHost.ToLower() == "delta")
                                    {
                                        serverHost = "delta.agentportal.example";
                                    }
                                    else
                                    {
                                        serverHost = tempHost;
                                    }
                                }
                            }
                            else
                            {
                                // An empty profileid value always resets the host to the default,
                                // even if an earlier serverhost line set it.
                                profileid = l.Substring(l.IndexOf("=") + 1);
                                serverHost = "manage.agentportal.example";
                            }
                        }
                        else if (l.StartsWith("pkey"))
                        {
                            if (l.Substring(l.IndexOf("=") + 1) != "")
                            {
                                pkey = (objl.Decrypt(l.Substring(l.IndexOf("=") + 1), true));
                            }
                            else
                            {
                                pkey = l.Substring(l.IndexOf("=") + 1);
                            }
                        }
                        else if (l.StartsWith("emailid"))
                        {
                            if (l.Substring(l.IndexOf("=") + 1) != "")
                            {
                                UserEmailId = (objl.Decrypt(l.Substring(l.IndexOf("=") + 1), true));
                            }
                        }
                        else if (l.StartsWith("signout"))
                        {
                            if (l.Substring(l.IndexOf("=") + 1) == "")
                            {
                            }
                            else
                            {
                                try
                                {
                                    // A value that fails to decrypt or parse is only logged, and
                                    // signout keeps whatever value it had before.
                                    signout = Convert.ToBoolean(objl.Decrypt(l.Substring(l.IndexOf("=") + 1), true));
                                }
                                catch (Exception ex)
                                {
                                    Log(ex.Message);
                                }
                            }
                        }
                        else if (l.StartsWith("userlocation"))
                        {
                            if (l.Substring(l.IndexOf("=") + 1) != "")
                            {
                                UserLocation = (objl.Decrypt(l.Substring(l.IndexOf("=") + 1), true));
                            }
                        }
                    }
                }
                if (String.IsNullOrEmpty(serverHost))
                {
                    serverHost = "manage.agentportal.example";
                }
                // When signed out, only the settings copies of the credentials are blanked. The
                // profileid and pkey fields stay in memory, and the host and port settings are
                // left unchanged.
                if (signout)
                {
                    Properties.Settings.Default.Profile_ID = "";
                    Properties.Settings.Default.Profile_Key = "";
                    Properties.Settings.Default.IsActive = false;
                    Properties.Settings.Default.IsRegistered = false;
                }
                else
                {
                    Properties.Settings.Default.Profile_ID = profileid;
                    Properties.Settings.Default.Profile_Key = pkey;
                    Properties.Settings.Default.ServerHost = serverHost;
                    Properties.Settings.Default.ServerPort = serverPort.ToString() ?? "";
                }
                Properties.Settings.Default.Save();
            }
            catch (ConfigurationErrorsException se)
            {
                var s = ((ConfigurationErrorsException)se.InnerException).Filename;
                if (!String.IsNullOrEmpty(s))
                {
                    File.Delete(s);
                    Properties.Settings.Default.Reload();
                }
                else
                {
                    throw new Exception(se.ToString());
                }
            }
            catch (Exception ex)
            {
                errorMessage = "ERROR: (" + DateTime.Now.ToString() + ") InitalizeConfiguration: " + ex.Message;

                Log(errorMessage);

                Debugger.Log(0, "1", "\nCvapClient: Unable to read configuration informatoin from file from path [" + path + " ]: " + ex.Message);
                throw new Exception(ex.ToString());
            }
        }

        /// <summary>
        /// Rewrites the whole configuration file in the format initializeConfiguration reads. Host
        /// and port are written in plain text, the other values are encrypted, and userlocation is
        /// written empty. Errors are only logged.
        /// </summary>
        private void saveConfigurationAfterDelete()
        {
            try
            {
                CryptorEngine objC = new CryptorEngine();
                try
                {
                    TextWriter tw = new StreamWriter(path);                   
                    tw.WriteLine("serverhost=" + serverHost);
                    if (!String.IsNullOrEmpty(serverPort.ToString() ?? ""))
                    {
                        tw.WriteLine("serverport=" + serverPort.ToString());
                    }
                    tw.WriteLine("profileid=" + objC.Encrypt(this.profileid, true));                    
                    tw.WriteLine("pkey=" + objC.Encrypt(this.pkey, true));
                    tw.WriteLine("emailid=" + objC.Encrypt(this.UserEmailId, true));  
                    tw.WriteLine("signout=" + objC.Encrypt(this.signout.ToString(), true));                   
                    tw.WriteLine("userlocation=");
                    tw.Close();
                }
                catch (Exception ex)
                {
                    this.Log(ex.ToString());
                }
            }
            catch (Exception ex)
            {
                Log(ex.ToString());
            }
        }
        #endregion

        #region OnDemand handling
        /// <summary>
        /// The list must not be null. The demon is called only when it holds at least one profile.
        /// </summary>
        public void OnDemandTPExecutionRequested()
        {
            ArrayList onDemandTestProfiles = GetOnDemanData.GetOnDemandProfilesFromServer();
            if (onDemandTestProfiles.Count > 0)
            {
                BackgroundTaskDemon.sharedDemon().OndemandProfileExecutionRequestedFromServer(onDemandTestProfiles);
            }
        }

        public void ProfileRefreshCommandReceivedFromServer()
        {
            try
            {
                var refreshedProfiles = GetOnDemanData.GetRefreshedProfileDataFromServer();

                if(refreshedProfiles != null && refreshedProfiles.Count > 0)
                {
                    BackgroundTaskDemon.sharedDemon().ProcessProfileRefreshData(refreshedProfiles);

                    string infoSend = "";
                    infoSend = "<ROOT>";
                    infoSend += "<InfoType>TestProfilesRefreshed</InfoType>";
                    string message = "Refreshed test profiles upon server request...";
                    infoSend += "<Message>" + message + "</Message>";
                    infoSend += "<Status>true</Status>";
                    infoSend += "</ROOT>";
                    sendInfoToUi(infoSend);
                }
                else
                {
                    Log("ProfileRefreshCommandReceivedFromServer - nothing to refresh...");
                }
            }
            catch(Exception ex)
            {
                Log("ProfileRefreshCommandReceivedFromServer - " + ex.Message);
                Log(ex.ToString());
            }
        }

        /// <summary>
        /// Returns the text of the first Tests element anywhere in the document. Malformed XML or a
        /// missing element throws to the caller.
        /// </summary>
        public string getTestFromTestProfile(string xmlForProfile)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlForProfile);
            return doc.SelectSingleNode("//Tests").InnerText;
        }
        #endregion

        #region Status info utilities
        /// <summary>
        /// When no network info is available, the fields are blanked. On an exception they keep
        /// their previous values.
        /// </summary>
        public void getConnectedNetworkInfo()
        {
            try
            {
                localip = IPInfo.getHostLocalIP();
                publicip = IPInfo.getPublicIP();
                connectedInterfaceType = IPInfo.GetConnectedInterfaceType(localip, this);
                NetworkInfoUtil networkInfo = Utils.getConnectedNetworkInfo();
                if (networkInfo != null)
                {
                    bssid = networkInfo.Bssid;
                    ssid = networkInfo.Ssid;
                    rssi = networkInfo.Rssi;
                    channel = networkInfo.Channel;
                }
                else
                {
                    Logger.Log("CoreController: Can't get connected network info, may be not connected to network..");
                    bssid = "";
                    ssid = "";
                    rssi = "";
                    channel = "";
                }
            }
            catch (Exception ex)
            {
                Log("Error in connected network info->netinfo" + ex.Message);
            }
        }
        #endregion


        /// <summary>
        /// The demon is restarted and the UI notified only when the server fetch reports success.
        /// </summary>
        public void getManualProfiles()
        {
            if (GetOnDemanData.GetAllTestProfilesFromServerOnRefreshConfigCommand())
            {
                //Restart test profile execution
                BackgroundTaskDemon.sharedDemon().ShutdownDemon();
                BackgroundTaskDemon.sharedDemon().StartDemon();

                string infoSend = "";
                infoSend = "<ROOT>";
                infoSend += "<InfoType>TestProfilesReloaded</InfoType>";
                string message = "Reloaded test profiles upon server request...";
                infoSend += "<Message>" + message + "</Message>";
                infoSend += "<Status>true</Status>";
                infoSend += "</ROOT>";
                sendInfoToUi(infoSend);
            }
        }

        /// <summary>
        /// An undefined command number is logged as a number and matches no branch, so it is
        /// ignored.
        /// </summary>
        public void ReceivedServiceCommandFromUI(int command)
        {
            ServiceCommands commandString = (ServiceCommands)Enum.ToObject(typeof(ServiceCommands), command);
            Log("Received " + commandString.ToString() + " command from UI...");
            if (command == (int)ServiceCommands.Enter_UI)
            {
                //Reload Configurations
                initializeConfiguration();

                //Restart pings
                sendImmediatePingRequest();
            }
            else if (command == (int)ServiceCommands.Email_Us)
            {
                SendEmailToServer();
            }
            else if (command == (int)ServiceCommands.Signout)
            {
                Log("User sign out commmand received...");
                userSignedOut();
            }
            else if (command == (int)ServiceCommands.Refresh_Config)
            {
                getManualProfiles();
            }
            else if (command == (int)ServiceCommands.CanStartManualTest)
            {
                CanStartManualTest();
            }
            else if (command == (int)ServiceCommands.StopManualTest)
            {
                Log("User wants to stop execution of manual test profile.... ");
                StopManualTPExecution();
            }
            else if (command == (int)ServiceCommands.ReloadUI)
            {
                sendInfoToUi();
            }
            else if (command == (int)ServiceCommands.StartManualTest)
            {
                StartManualTPExecution();
            }
        }//ReceivedServiceCommandFromUI

        /// <summary>
        /// Unlike the other UI messages, this one carries no Status element.
        /// </summary>
        public void ServiceWillShutdown()
        {
            string infoSend = "";
            infoSend = "<ROOT>";
            infoSend += "<InfoType>ServiceWillShutdown</InfoType>";
            infoSend += "<Message>Service is about to shutdown...</Message>";
            infoSend += "</ROOT>";
            sendInfoToUi(infoSend);
        }

        public void stopAllOtherActivities()
        {
        }

        /// <summary>
        /// Encrypts with TripleDES, using the "SecurityKey" app setting as key material. With
        /// useHashing the key is the 16-byte MD5 of that string, which is a valid TripleDES length.
        /// Without it, the UTF-8 bytes must be 16 or 24 long, or the Key setter throws. Every
        /// failure, including a missing setting, returns "".
        /// </summary>
        public string Encrypt(string toEncrypt, bool useHashing)
        {
            try
            {
                byte[] keyArray;
                byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

                System.Configuration.AppSettingsReader settingsReader =
                                                    new AppSettingsReader();
                // Get the key from config file

                string key = (string)settingsReader.GetValue("SecurityKey",
                                                                typeof(String));
                //If hashing use get hashcode regards to your key
                if (useHashing)
                {
                    MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                    keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(key));
                    //Always release the resources and flush data
                    // of the Cryptographic service provide. Best Practice

                    hashmd5.Clear();
                }
                else
                    keyArray = UTF8Encoding.UTF8.GetBytes(key);

                var tdes = new TripleDESCryptoServiceProvider();
                //set the secret key for the tripleDES algorithm
                tdes.Key = keyArray;
                //mode of operation. there are other 4 modes.
                //We choose ECB(Electronic code Book)

                tdes.Mode = CipherMode.ECB;
                //padding mode(if any extra byte added)

                tdes.Padding = PaddingMode.PKCS7;

                ICryptoTransform cTransform = tdes.CreateEncryptor();
                //transform the specified region of bytes array to resultArray
                byte[] resultArray =
                    cTransform.TransformFinalBlock(toEncryptArray, 0,
                    toEncryptArray.Length);
                //Release resources held by TripleDes Encryptor
                tdes.Clear();
                //Return the encrypted data into unreadable string format
                return Convert.ToBase64String(resultArray, 0, resultArray.Length);

            }
            catch
            {
                return "";
            }
        }

        #region Manual TP execution handling

        public void CanStartManualTest()
        {
            try
            {
                new Thread(() =>
                {
                    SendBackgroundExecutionInfoToUI();
                })
                { IsBackground = true }.Start();
            }
            catch (Exception ex)
            {
                Log("Error in CanStartManualTest... " + ex.ToString());
            }
        }

        /// <summary>
        /// The flag is set before the demon pauses background executions.
        /// </summary>
        public void ManualTestWillStart()
        {
            Log("UI Indicated that user selected to start manual test to pausing current executions...");
            manualTesting = true;
            BackgroundTaskDemon.sharedDemon().ManualTestProfileExecutionStarted();
        }

        /// <summary>
        /// manualTesting is cleared in finally, even when resuming the demon throws.
        /// </summary>
        public void ManualTestExecutionFinished()
        {
            try
            {
                Log("UI Indicated that Manual test exection either finished or stopped by user... ");
                BackgroundTaskDemon.sharedDemon().ManualTestProfileExecutionFinished();
                manualTesting = false;
            }
            catch (Exception ex)
            {
                Log("Error: resuming background execution after manual test is finished..... " + ex.ToString());
            }
            finally
            {
                manualTesting = false;
            }
        }
        #endregion Manual TP execution handling

        #region Manaul TP execution receive from UI handling
        /// <summary>
        /// The status is false when the demon returns a null or empty message.
        /// </summary>
        private void SendBackgroundExecutionInfoToUI()
        {
            string infoSend = "";
            infoSend = "<ROOT>";
            infoSend += "<InfoType>BackgroundExecutionInfo</InfoType>";
            string message = BackgroundTaskDemon.sharedDemon().CanStartManualTest();
            infoSend += "<Message>" + message + "</Message>";
            if (String.IsNullOrEmpty(message))
            {
                infoSend += "<Status>false</Status>";
            }
            else
            {
                infoSend += "<Status>true</Status>";
            }
            infoSend += "</ROOT>";
            sendInfoToUi(infoSend);
        }

        /// <summary>
        /// The executor is dropped before the demon resumes. If no executor is set, nothing is
        /// resumed and manualTesting is left as is.
        /// </summary>
        private void StopManualTPExecution()
        {
            Log("Stopping manual test execution...");
            if (manualTPExecutor != null)
            {
                manualTPExecutor.StopExecution();
                manualTPExecutor = null;
                ManualTestExecutionFinished();
            }
            else
            {
                Log("Looks like no manual test execution is in progress...");
            }
        }

        /// <summary>
        /// Takes the last queued manual execution id. The list entries must be boxed ints, or the
        /// cast throws.
        /// </summary>
        private void StartManualTPExecution()
        {
            ArrayList executions = DatabaseCE.GetQueuedExecutionProfilesByExecutionMode("manual", Properties.Settings.Default.Profile_ID);
            if (executions.Count > 0)
            {
                int executionId = (int)executions[executions.Count - 1];
                Log("Starting exeuction of manual test profile with execution id as " + executionId);
                ManualTestWillStart();
                manualTPExecutor = new ManualTestProfileExecutor(executionId);
                // Handlers are attached before the thread starts, so events raised at startup are
                // not missed.
                manualTPExecutor.ManualProfileExecutionFinishedEvent += ManualProfileExecutionFinishedEvent;
                manualTPExecutor.ManualProfileExecutionWillStartEvent += ManualProfileExecutionWillStartEvent;
                manualTPExecutor.SendManualProfileExecutionInfoToUIEvent += SendManualProfileExecutionInfoToUIEvent;
                manualTPExecutor.ManualProfileExecutionFailedEvent += ManualProfileExecutionFailedEvent;
                // The execution runs on a foreground thread.
                Thread th = new Thread(manualTPExecutor.SetupTimersAndStartExection);
                th.Start();
            }
            else
            {
                Log("*****************************");
                Log("User requested to start manual test profile but cannot load execution details from database so terminating it...");
                Log("*****************************");
            }
        }

        /// <summary>
        /// This and the failed handler resume the demon. manualTPExecutor is not cleared here, so
        /// it still refers to the finished executor.
        /// </summary>
        private void ManualProfileExecutionFinishedEvent()
        {
            Log("ManualProfileExecutionFinishedEvent event received...");
            ManualTestExecutionFinished();
            string toSend = "";
            toSend = "<ROOT>";
            toSend += "<InfoType>ManualExecutionInfo</InfoType>";
            toSend += "<Status>Finished</Status>";
            toSend += "<DataType>TestStatusInfo</DataType>";
            toSend += "<Data>";
            toSend += "</Data>";
            toSend += "</ROOT>";
            sendInfoToUi(toSend);
        }

        private void ManualProfileExecutionWillStartEvent()
        {
            Log("ManualProfileExecutionWillStartEvent event received...");
            string toSend = "";
            toSend = "<ROOT>";
            toSend += "<InfoType>ManualExecutionInfo</InfoType>";
            toSend += "<Status>Started</Status>";
            toSend += "<DataType>TestStatusInfo</DataType>";
            toSend += "<Data>";
            toSend += "</Data>";
            toSend += "</ROOT>";
            sendInfoToUi(toSend);
        }

        private void ManualProfileExecutionFailedEvent(string message)
        {
            Log("ManualProfileExecutionFailedEvent event received...");
            ManualTestExecutionFinished();
            string toSend = "";
            toSend = "<ROOT>";
            toSend += "<InfoType>ManualExecutionInfo</InfoType>";
            toSend += "<Status>Failed</Status>";
            toSend += "<DataType>TestStatusInfo</DataType>";
            toSend += "<Data>";
            toSend += "<Message>" + message + "</Message>";
            toSend += "</Data>";
            toSend += "</ROOT>";
            sendInfoToUi(toSend);
        }

        /// <summary>
        /// The info is forwarded unchanged, already formatted by the executor.
        /// </summary>
        private void SendManualProfileExecutionInfoToUIEvent(string info)
        {
            sendInfoToUi(info);
        }
        #endregion Manaul TP execution receive from UI handling

        #region EmailToServer
        /// <summary>
        /// Runs synchronously on the caller's thread, with processingEmailData true only for the
        /// duration of the request. If the request throws, the flag is left true and no UI refresh
        /// is sent.
        /// </summary>
        public void SendEmailToServer()
        {
            this.processingEmailData = true;
            this.sendEmailObj.SendRequestToServer();
            this.processingEmailData = false;
            this.sendInfoToUi();
        }
        #endregion
    }
}
