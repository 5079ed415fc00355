using System;
using System.IO;
using System.Security;
using System.Xml;

namespace CoreWlcClient
{
    // Sends the user's e-mail message to the manager server (/rest/agent/email) and keeps its answer for the UI;
    // the UI leaves the message in email_message.txt in the agent's data folder, beside the config file
    public class SendEmailToServer
    {
        public CoreController coreObj;

        public void SendRequestToServer()
        {
            try
            {
                string messageFile = WFSConstants.PROGRAM_DATA_FOLDER_PATH + "/email_message.txt";
                // Without the file, whatever message coreObj already holds is sent.
                if (File.Exists(messageFile))
                {
                    coreObj.emailMessage = File.ReadAllText(messageFile);
                }
                string request = "<EmailRequest><UniqueID>" + SecurityElement.Escape(coreObj.uniqueId) + "</UniqueID>"
                    + "<ProfileID>" + SecurityElement.Escape(coreObj.profileid) + "</ProfileID>"
                    + "<EmailID>" + SecurityElement.Escape(coreObj.UserEmailId) + "</EmailID>"
                    + "<Message>" + SecurityElement.Escape(coreObj.emailMessage) + "</Message></EmailRequest>";
                XmlDocument reply = new XmlDocument();
                reply.XmlResolver = null;
                reply.LoadXml(PostSubmitter.sendHttpSPostRequest(Properties.Settings.Default.ServerHost, Properties.Settings.Default.ServerPort ?? "", request, "/rest/agent/email"));
                // A missing responseStatus or message element throws and is reported below as a
                // failure.
                coreObj.responseStatus = reply.SelectSingleNode("//EmailResponse/responseStatus").InnerText;
                coreObj.responseMessage = reply.SelectSingleNode("//EmailResponse/message").InnerText;
            }
            catch (Exception ex)
            {
                Logger.Log("SendEmailToServer: can't send the e-mail message - " + ex.Message);
                coreObj.responseStatus = "failure";
                coreObj.responseMessage = ex.Message;
            }
            // This gives "true" only for exactly "success", case-sensitive; every other status,
            // including the failure path, gives "false".
            coreObj.validMessage = (coreObj.responseStatus == "success").ToString().ToLower();
        }
    }
}
