using System;
using System.Configuration;
using System.Net.Sockets;
using System.Security;
using System.Text;

namespace CoreWlcClient
{
    // Sends status messages to the agent's UI, which listens on a local socket
    public class SendInfoToUI
    {
        public CoreController coreObj;

        /// <summary>
        /// Opens one connection per message and ends the message with a newline; if the UI is not
        /// listening, the message is logged and lost, not retried.
        /// </summary>
        public void clientSocket(string dataToSend)
        {
            try
            {
                using (TcpClient client = new TcpClient("127.0.0.1", Convert.ToInt32(ConfigurationManager.AppSettings["UIPort"])))
                {
                    byte[] data = Encoding.UTF8.GetBytes(dataToSend + "\n");
                    client.GetStream().Write(data, 0, data.Length);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("SendInfoToUI: UI is not reachable, message dropped - " + ex.Message);
            }
        }

        /// <summary>
        /// Builds an AgentStatus snapshot from coreObj and the saved agent name and sends it to the
        /// UI.
        /// </summary>
        public void clientSocket()
        {
            string infoSend = "<ROOT>";
            infoSend += "<InfoType>AgentStatus</InfoType>";
            infoSend += "<Message>" + SecurityElement.Escape(coreObj.responseMessage) + "</Message>";
            // Status is a lowercase "true" or "false", while the flags inside Data use
            // bool.ToString and read "True" or "False".
            infoSend += "<Status>" + coreObj.isRegistered.ToString().ToLower() + "</Status>";
            infoSend += "<DataType>AgentStatus</DataType>";
            infoSend += "<Data>";
            infoSend += "<IsRegistered>" + coreObj.isRegistered + "</IsRegistered>";
            infoSend += "<IsActive>" + coreObj.isActive + "</IsActive>";
            infoSend += "<IsConnected>" + coreObj.isConnected + "</IsConnected>";
            infoSend += "<ProfileID>" + coreObj.profileid + "</ProfileID>";
            infoSend += "<AgentName>" + SecurityElement.Escape(Properties.Settings.Default.Aagent_Name) + "</AgentName>";
            infoSend += "<UserEmailId>" + SecurityElement.Escape(coreObj.UserEmailId) + "</UserEmailId>";
            infoSend += "<UserLocation>" + SecurityElement.Escape(coreObj.UserLocation) + "</UserLocation>";
            infoSend += "<Latitude>" + coreObj.latitude + "</Latitude>";
            infoSend += "<Longitude>" + coreObj.longitude + "</Longitude>";
            infoSend += "<ResponseStatus>" + SecurityElement.Escape(coreObj.responseStatus) + "</ResponseStatus>";
            infoSend += "<ValidMessage>" + SecurityElement.Escape(coreObj.validMessage) + "</ValidMessage>";
            infoSend += "<ErrorMessage>" + SecurityElement.Escape(coreObj.errorMessage) + "</ErrorMessage>";
            infoSend += "</Data>";
            infoSend += "</ROOT>";
            clientSocket(infoSend);
        }
    }
}
