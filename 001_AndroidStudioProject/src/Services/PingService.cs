using System;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace CoreWlcClient
{
    // The agent's heartbeat: every CoreController.TimeInterval seconds it posts the agent's identity and state to the
    // manager server (/rest/agent/ping), keeps the registration/activation/name the reply tells and runs its commands
    public class PingService
    {
        public CoreController coreObj;

        private Timer timer;

        public PingService()
        {
            // The first tick comes one full interval after construction, so coreObj must be
            // assigned before then, because sendPing dereferences it on every tick.
            timer = new Timer(state => sendPing(), null, CoreController.TimeInterval * 1000, CoreController.TimeInterval * 1000);
        }

        public void sendImmediatePing()
        {
            sendPing();
            // Restarts the countdown so the next timed ping comes a full interval after this one,
            // not shortly after it.
            timer.Change(CoreController.TimeInterval * 1000, CoreController.TimeInterval * 1000);
        }

        public void shutDown()
        {
            timer.Dispose();
        }

        public void sendSignoutRequest()
        {
            string request = "<SignoutRequest>" + Element("UniqueID", coreObj.uniqueId) + Element("ProfileID", coreObj.profileid)
                + Element("ProfileKey", coreObj.pkey) + "</SignoutRequest>";
            Log("sign-out reply - " + Post(request, "/rest/agent/signout"));
        }

        private void sendPing()
        {
            XmlDocument reply = new XmlDocument();
            // Keeps the reply's DTD or external references from being resolved while it is parsed.
            reply.XmlResolver = null;
            try
            {
                StringBuilder request = new StringBuilder("<PingRequest>");
                request.Append(Element("UniqueID", coreObj.uniqueId) + Element("ProfileID", coreObj.profileid) + Element("ProfileKey", coreObj.pkey));
                request.Append(Element("Version", coreObj.version) + Element("Build", coreObj.build) + Element("OSType", coreObj.osType));
                request.Append(Element("LocalIP", coreObj.localip) + Element("PublicIP", coreObj.publicip));
                request.Append(Element("StationMac", coreObj.stationMac) + Element("WirelessMac", coreObj.wirelessMac) + Element("MiniportMac", coreObj.miniportMac));
                request.Append(Element("SSID", coreObj.ssid) + Element("BSSID", coreObj.bssid) + Element("Channel", coreObj.channel));
                request.Append(Element("Latitude", coreObj.latitude) + Element("Longitude", coreObj.longitude) + "</PingRequest>");
                // A failure in building, posting or parsing lands in the catch below and marks the
                // agent disconnected.
                reply.LoadXml(Post(request.ToString(), "/rest/agent/ping"));
            }
            catch (Exception ex)
            {
                Log("manager server not reachable - " + ex.Message);
                coreObj.isConnected = false;
                Properties.Settings.Default.isConnectedToServer = false;
                Properties.Settings.Default.Save();
                return;
            }

            try
            {
                bool registered = Flag(reply, "IsRegistered");
                bool active = Flag(reply, "IsActive");
                // A missing element gives a null node and throws here, before any state is
                // written, so a malformed reply changes nothing.
                string name = reply.SelectSingleNode("//PingResponse/AgentName").InnerText;
                string uid = reply.SelectSingleNode("//PingResponse/UniqueID").InnerText;
                // These are compared with the last saved values before those are overwritten
                // below, so the change callbacks fire only on a real change.
                bool activeChanged = Properties.Settings.Default.IsActive != active;
                bool nameChanged = Properties.Settings.Default.Aagent_Name != name;

                coreObj.isConnected = true;
                coreObj.isRegistered = registered;
                coreObj.AmILoggedIn = registered;
                coreObj.isActive = active;
                // The server's UniqueID is taken only while the agent has none; a later, different
                // ID is ignored.
                if (String.IsNullOrEmpty(coreObj.uniqueId) && uid != "")
                {
                    coreObj.createSerialize(uid);
                    coreObj.uniqueId = uid;
                    Properties.Settings.Default.AgentUniqueID = uid;
                }
                Properties.Settings.Default.isConnectedToServer = true;
                Properties.Settings.Default.IsRegistered = registered;
                Properties.Settings.Default.IsActive = active;
                Properties.Settings.Default.Aagent_Name = name;
                Properties.Settings.Default.Save();

                // Deletion is handled after the new state is saved, and it skips every other
                // callback and command in this reply.
                if (Flag(reply, "DeleteAgent"))
                {
                    coreObj.agentDeletedFromManager();
                    return;
                }
                if (activeChanged)
                {
                    coreObj.agentActivationStatusChanged();
                }
                if (nameChanged)
                {
                    coreObj.AgentNameDidChanged();
                }
                if (Flag(reply, "OnDemand"))
                {
                    coreObj.OnDemandTPExecutionRequested();
                }
                if (Flag(reply, "ProfileRefresh"))
                {
                    coreObj.ProfileRefreshCommandReceivedFromServer();
                }
            }
            catch (Exception ex)
            {
                Log("error while handling the heartbeat reply - " + ex.ToString());
            }
        }

        private static string Post(string request, string path)
        {
            return PostSubmitter.sendHttpSPostRequest(Properties.Settings.Default.ServerHost, Properties.Settings.Default.ServerPort ?? "", request, path);
        }

        private static bool Flag(XmlDocument reply, string name)
        {
            // Convert.ToBoolean accepts "true" or "false" in any case; anything else, or a missing
            // element, throws and aborts handling of the reply.
            return Convert.ToBoolean(reply.SelectSingleNode("//PingResponse/" + name).InnerText);
        }

        private static string Element(string name, string value)
        {
            // Only the value is escaped; name is used as given, so it must already be a valid
            // element name.
            return "<" + name + ">" + SecurityElement.Escape(value) + "</" + name + ">";
        }

        private void Log(string strToLog)
        {
            Logger.Log("PingService: " + strToLog);
        }
    }
}
