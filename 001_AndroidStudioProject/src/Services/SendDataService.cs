using System;
using System.Collections.Generic;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;
using CoreWlcClient.Models;

namespace CoreWlcClient
{
    // Uploads, every CoreController.TimeInterval seconds while the manager server is reachable, the finished executions
    // that were kept in the database (their per-test results, which RetryQueueService keeps up to date) to /rest/agent/result
    public class SendDataService
    {
        public CoreController coreObj;

        private Timer timer;

        private bool stopped;

        public SendDataService()
        {
            // This is a one-shot timer, re-armed at the end of each run, so a slow upload never
            // overlaps the next run.
            timer = new Timer(state => sendStoredResults(), null, CoreController.TimeInterval * 1000, Timeout.Infinite);
        }

        private void sendStoredResults()
        {
            try
            {
                if (Properties.Settings.Default.isConnectedToServer)
                {
                    foreach (TestProfileExecutionModel execution in DatabaseCE.GetFinishedProfiles(Properties.Settings.Default.Profile_ID))
                    {
                        // partial_finished ones wait for RetryQueueService to finish their uploads
                        if (execution.ProfileStatus == "finished")
                        {
                            sendExecution(execution);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log("error while sending stored results - " + ex.ToString());
            }
            // If shutDown is called while a run is in progress, this check keeps that run from
            // re-arming the timer.
            if (!stopped)
            {
                timer.Change(CoreController.TimeInterval * 1000, Timeout.Infinite);
            }
        }

        public void shutDown()
        {
            stopped = true;
            timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        private void sendExecution(TestProfileExecutionModel execution)
        {
            StringBuilder results = new StringBuilder();
            // Each row's results text goes into the request as it is, in the order returned, so it
            // must already be XML.
            foreach (Dictionary<string, string> result in DatabaseCE.GetAllTestResultsForExeuctionID(execution.id, null))
            {
                results.Append(result["results"]);
            }
            StringBuilder request = new StringBuilder("<ResultRequest>");
            request.Append("<UniqueID>" + SecurityElement.Escape(Properties.Settings.Default.AgentUniqueID) + "</UniqueID>");
            request.Append("<ProfileID>" + SecurityElement.Escape(Properties.Settings.Default.Profile_ID) + "</ProfileID>");
            request.Append("<ProfileKey>" + SecurityElement.Escape(Properties.Settings.Default.Profile_Key) + "</ProfileKey>");
            request.Append("<TestProfileID>" + SecurityElement.Escape(execution.TestProfileID) + "</TestProfileID>");
            request.Append("<Latitude>" + execution.Latitude + "</Latitude>");
            request.Append("<Longitude>" + execution.Longitude + "</Longitude>");
            // When an FQLN is present, ExecutionMode carries the location type instead of the
            // execution mode.
            if (!String.IsNullOrEmpty(execution.Fqln))
            {
                request.Append("<FQLN>" + SecurityElement.Escape(execution.Fqln) + "</FQLN>");
                request.Append("<ExecutionMode>" + SecurityElement.Escape(execution.LocationType) + "</ExecutionMode>");
            }
            else
            {
                request.Append("<ExecutionMode>" + execution.ExecutionMode.ToLower() + "</ExecutionMode>");
            }
            request.Append("<Results>" + results + "</Results></ResultRequest>");
            try
            {
                XmlDocument reply = new XmlDocument();
                reply.XmlResolver = null;
                reply.LoadXml(PostSubmitter.sendHttpSPostRequest(Properties.Settings.Default.ServerHost, Properties.Settings.Default.ServerPort ?? "", request.ToString(), "/rest/agent/result"));
                XmlNode status = reply.SelectSingleNode("//ResultResponse/responseStatus");
                // Only a responseStatus of "success", in any case, removes the execution; a
                // missing status counts as a refusal.
                if (status != null && status.InnerText.ToLower() == "success")
                {
                    Log("sent stored execution " + execution.id);
                    DatabaseCE.RemoveResultsByExecutionID(execution.id, null);
                    DatabaseCE.removeExecutedProfileByID(execution.id);
                    return;
                }
                Log("server did not take stored execution " + execution.id + " - " + reply.OuterXml);
            }
            catch (Exception ex)
            {
                Log("can't send stored execution " + execution.id + " - " + ex.Message);
            }
            // This is reached on a refusal or on any exception: the execution stays stored, its
            // retry count rises, and the next run sends it again.
            DatabaseCE.increaseRetryCountForExectionID(execution.id);
        }

        private void Log(string strToLog)
        {
            Logger.Log("SendDataService: " + strToLog);
        }
    }
}
