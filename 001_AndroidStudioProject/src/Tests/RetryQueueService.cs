using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.SqlServerCe;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Principal;
using System.Threading;
using System.Timers;
using System.Xml;

namespace CoreWlcClient
{
    /// <summary>
    /// Every minute, retries uploads of wireless-capture results left in partial_finished state.
    /// Their profiles move to finished once all of them succeed.
    /// </summary>
    class RetryQueueService
    {
        private System.Timers.Timer serverCaller = new System.Timers.Timer();
        bool inProgress = false;
        bool shutdownRequested = false;

        public RetryQueueService()
        {
            startRetryQueueService();
        }

        public void startRetryQueueService()
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread every 60000 ms (one
            // minute), whether or not the previous pass has ended.
            serverCaller.Enabled = true;
            serverCaller.Interval = 60000; // in milli seconds
            serverCaller.Elapsed += StartRetrtyProcedure;
        }


        public void shutDown()
        {
            Log("shutdown requested...");
            // A running pass checks this between profiles and between results, so shutdown stops
            // it at the next item rather than mid-upload.
            shutdownRequested = true;
            if (this.serverCaller != null)
            {
                this.serverCaller.Stop();
            }
            this.serverCaller = null;
        }

        private void Log(String str)
        {
            Logger.Log("RetryQueueService: " + str);
        }

        void StartRetrtyProcedure(object sender, EventArgs e)
        {
            if (shutdownRequested)
            {
                return;
            }
            // A pass can outlast the one-minute interval. This skips the overlapping tick instead
            // of running two passes over the same rows.
            if (inProgress)
            {
                Log("execution is already in progress so nothing to do...");
                return;
            }
            try
            {
                inProgress = true;
                // Returning inside try still reaches finally, so inProgress is reset for the next
                // tick.
                if (String.IsNullOrEmpty(Properties.Settings.Default.Profile_ID))
                {
                    //profile ID is not yet setup so... do nothing
                    return;
                }
                var list = DatabaseCE.GetFinishedProfileIDsByStatus(Properties.Settings.Default.Profile_ID, "partial_finished");
                if (list.Count == 0)
                {
                    return;
                }
                Log("Got " + list.Count + " results for retry...");
                foreach (long profileID in list)
                {
                    if (shutdownRequested)
                    {
                        break;
                    }
                    ArrayList innerList = DatabaseCE.GetAllTestResultsForExeuctionID(profileID, "partial_finished");
                    // A profile with no partial results left has nothing to retry, so it is
                    // deleted.
                    if (innerList.Count == 0)
                    {
                        Log("Got partial_finished profile with id as " + profileID + " but not resutls are present in result table so removing it...");
                        DatabaseCE.removeExecutedProfileByID(profileID);
                    }
                    else
                    {
                        bool shouldMarkFinishedStatus = true;
                        foreach (Dictionary<string, string> resultDic in innerList)
                        {
                            if (shutdownRequested)
                            {
                                break;
                            }
                            string testName = resultDic["test_name"];
                            long resultID = Convert.ToInt64(resultDic["id"]);
                            string xml = resultDic["results"];
                            // Only capture results are retried, and other result types never stop
                            // the profile from finishing. The prefix must match the stored text
                            // exactly, including the closing quote.
                            if (xml.StartsWith("<Result type=\"" + WFSConstants.WIRELESS_CAPTURE_TEST_TYPE + "\""))
                            {
                                bool isDone = RetryUploadToS3(resultID, xml);
                                if (isDone == false)
                                {
                                    shouldMarkFinishedStatus = false;
                                }
                            }
                        }
                        // This stays true only when every capture result in the profile was
                        // uploaded and saved as finished.
                        if (shouldMarkFinishedStatus)
                        {
                            Log("All partial_finished results finished exuection with success so changing profile status to sucess..");
                            DatabaseCE.updateExecutedProfileStatusByID(profileID, "finished");
                        }
                        else
                        {
                            Log(
                                "some of partial_finished results are still not yet finished exuection but cross checking if there still exist reslts for it..");
                            // RetryUploadToS3 may delete results it cannot retry, so the profile
                            // is read again. With no results in either state, it is removed.
                            ArrayList innerListpartial = DatabaseCE.GetAllTestResultsForExeuctionID(profileID, "partial_finished");
                            ArrayList innerListFinished = DatabaseCE.GetAllTestResultsForExeuctionID(profileID, "finished");
                            if (innerListpartial.Count == 0 && innerListFinished.Count == 0)
                            {
                                Log(
                                    "It is a invalid profile because neither partial_finished nor finished resutls are available..removing it");
                                DatabaseCE.removeExecutedProfileByID(profileID);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log(" got exception -" + ex.Message);
            }
            finally
            {
                inProgress = false;
            }
        }

        ///<summary>
        ///returns true if allseceeded and false if not.
        ///</summary>
        private bool RetryUploadToS3(long resultID, string xml)
        {
            // Any exception, including a missing node, returns false, so the result stays queued
            // for the next minute.
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xml);
                XmlNode didUploadNode = doc.SelectSingleNode("//WirelessCapture/DidUploadToS3");
                bool didUploadToS3 = false;
                string capFilePath = null;
                string finalS3URL = null;
                string csharkServerURL = null;
                if (didUploadNode != null)
                {
                    didUploadToS3 = didUploadNode.InnerText.Equals("true");
                }
                else
                {
                    // A missing DidUploadToS3 node is taken as already uploaded. S3URL must then
                    // exist; otherwise the lookup throws and the result stays queued.
                    didUploadToS3 = true;
                }
                if (didUploadToS3)
                {
                    finalS3URL = doc.SelectSingleNode("//WirelessCapture/S3URL").InnerText;
                }
                XmlNode csharkServerURLNode = doc.SelectSingleNode("//WirelessCapture/CloudSharkUploadServerURL");
                if (csharkServerURLNode != null)
                {
                    csharkServerURL = csharkServerURLNode.InnerText;
                }
                if (!didUploadToS3)
                {
                    XmlNode capFileNode = doc.SelectSingleNode("//WirelessCapture/PacpFileName");
                    string fileName = null;
                    if (capFileNode != null)
                    {
                        fileName = capFileNode.InnerText;
                    }
                    else
                    {
                        Log("Received empty pcap file name so can't retry...so removing it from db..");
                        //remove from data base
                        DatabaseCE.RemoveResultByID(resultID, null);
                        // This returns false even though the row is gone, so the profile is not
                        // marked finished in this pass. The caller's cross-check may then remove
                        // it.
                        return false;
                    }
                    capFilePath = WFSConstants.PROGRAM_DATA_FOLDER_PATH + Path.DirectorySeparatorChar + fileName;
                    if (!File.Exists(capFilePath))
                    {
                        Log("Received pcap file does not exist on file system so can't retry...so removing it from db..");
                        //remove from data base
                        DatabaseCE.RemoveResultByID(resultID, null);
                        return false;
                    }

                    string s3key = Properties.Settings.Default.Profile_ID;
                    // The key layout is "<Profile_ID>/<machine name>/<pcap file name>".
                    s3key = "" + s3key + "/" + Utils.GetMachineName() + "/" + fileName;
                    try
                    {
                        // A failed upload leaves finalS3URL null, and the else branch below turns
                        // that into a false return.
                        finalS3URL = AWSS3Helper.uploadFileToS3(capFilePath, s3key);
                    }
                    catch (Exception e)
                    {
                        Log(" Still can't upload to S3 - " + e.Message);
                    }
                    Log(" Uploaded to S3 -" + finalS3URL);
                }
                // The S3URL node is added only after a fresh upload, because an already-uploaded
                // result has one.
                if (!didUploadToS3 && finalS3URL != null)
                {
                    AddChildNode(doc, "WirelessCapture", "S3URL", finalS3URL);
                }

                if (finalS3URL != null)
                {
                    if (csharkServerURL != null)
                    {
                        //check if file size is more than 25MB

                        double fileMb = ((double)Convert.ToInt64(doc.SelectSingleNode("//WirelessCapture/FileSize").InnerText)) / (1024 * 1024 * 1.0);
                        Log(" cap file size is " + fileMb + "MB");
                        // FileSize is in bytes and is divided by 1048576, so 26214400 bytes gives
                        // 25.0 MB and is refused. A refused file still counts as success, with the
                        // refusal text stored as CloudSharkURL. A missing FileSize node throws and
                        // keeps the result queued.
                        if (fileMb > 24.9)
                        {
                            Log("can't upload to CloudShark as file size is over 25MB...");
                            String cloudSharkUploadedURL = "Files over 25MB not supported";
                            AddChildNode(doc, "WirelessCapture", "CloudSharkURL", cloudSharkUploadedURL);
                        }
                        else
                        {
                            String cloudSharkUploadedURL = uploadToCloudShark(finalS3URL, csharkServerURL);
                            if (cloudSharkUploadedURL != null)
                            {
                                AddChildNode(doc, "WirelessCapture", "CloudSharkURL", cloudSharkUploadedURL);
                            }
                            else
                            {
                                //cloudshark upload failed, keep it in retry...bail out
                                return false;
                            }
                        }

                    }
                    else
                    {
                        //clouldshark upload is not required so no problem..
                        Log("Not uploading to CloudShark as not needed");
                    }
                }
                else
                {
                    Log("Still can't upload to S3 so keeping it in retry queue");
                    return false;
                }
                string updatedXml = doc.OuterXml;
                Log("saving results xml as " + updatedXml);
                // The result is saved as finished before the local pcap is deleted, so a failed
                // save keeps the file for the next retry.
                DatabaseCE.UpdateTestResults(resultID, updatedXml, "finished");
                Utils.DeleteFileAtPath(capFilePath);
                return true;
            }
            catch (Exception exp)
            {
                Log("RetryUploadToS3 Error - can't upload to S3 " + exp.Message);
                Log(exp.ToString());
                return false;
            }
        }

        /// <summary>
        /// 
        /// upload to cloudshark
        /// </summary>
        /// <returns>cloudshark URL if it success otherwise returns null</returns>
        private string uploadToCloudShark(string s3url, string csharkServerURL)
        {
            // Posts the S3 URL as the form field "url", and the reply must be JSON with an "id". A
            // missing id leaves captureID null, so Length throws and null is returned.
            try
            {
                NameValueCollection data = new NameValueCollection();
                data.Add("url", s3url);
                PostSubmitter post = new PostSubmitter(csharkServerURL, data);
                post.Type = PostSubmitter.PostTypeEnum.Post;
                String post_response = post.Post();
                JObject jObject = JObject.Parse(post_response);
                String captureID = (String)jObject["id"];
                if (captureID.Length > 0)
                {
                    Uri uri = new Uri(csharkServerURL);
                    // Only the scheme, host and port of the server URL are kept. The link points
                    // to /captures/<id> on that same host and port, whatever path the server URL
                    // had.
                    String cloudSharkUploadedURL = "" + uri.GetLeftPart(UriPartial.Authority) + "/captures/" + captureID;
                    Log(" cloudSharkUploadedURL " + cloudSharkUploadedURL);
                    return cloudSharkUploadedURL;
                }
                else
                {
                    Log("Error - Can't upload to CloudShark, response is - " + post_response);
                    return null;
                }
            }
            catch (Exception e)
            {
                Log("Error - Can't upload to CloudShark: " + e.ToString());
                return null;
            }
        }

        /// <param name="rootDoc">root document where we want to add the node</param>
        /// <param name="parentNode">parent node under which we want to add the new node</param>
        private void AddChildNode(XmlDocument rootDoc, String parentNode, String nodeNameToAdd,
            string nodeValue)
        {
            // Appends to the first element with that name in document order, and only once, since
            // a single node is created. With no match, nothing is added.
            XmlNodeList lst = rootDoc.SelectNodes("//" + parentNode);
            XmlNode nodeToAdd = rootDoc.CreateNode(XmlNodeType.Element, nodeNameToAdd, "");
            nodeToAdd.InnerText = nodeValue;
            foreach (XmlNode parentXml in lst)
            {
                if (parentXml.Name.Equals(parentNode))
                {
                    parentXml.AppendChild(nodeToAdd);
                    break;
                }
            }
        }
    }
}
