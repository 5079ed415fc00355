using Newtonsoft.Json.Linq;
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using System.Security;

namespace CoreWlcClient
{
    /// <summary>
    /// Runs the external PacketCapture program to write a .cap file. It then uploads the file to S3
    /// and optionally CloudShark, and leaves the result XML in outputXML.
    /// </summary>
    public class PacketCaptureTest : WFSMTest
    {
        private int numberOfCapturedPackets = 0;
        private Process proc;
        private String outputXML = "";
        private String testID = "";
        private int numberOfPacketToCapture = 100;
        private bool shouldUploadToCloudShark = false;
        private string cloudSharkServer = "";
        private string cloudSharkAPIKey = "";
        private string cloudSharkUploadedURL = "";
        private string machineName = "";
        private String pcapFilePath;
        private String pcapFileName;
        private string s3url;
        private bool wasStopped = false;
        private bool isFinishedExecution = false;
        private string csharkServerURL;
        private long fileSize;
        private bool doesUploadToS3 = false;
        private bool doesUploadToCS = false;

        /// <summary>
        /// Values are the Win32 console control event codes. Codes 3 and 4 are not defined by
        /// Windows.
        /// </summary>
        public enum ConsoleCtrlEvent
        {
            CTRL_C = 0,
            CTRL_BREAK = 1,
            CTRL_CLOSE = 2,
            CTRL_LOGOFF = 5,
            CTRL_SHUTDOWN = 6
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool GenerateConsoleCtrlEvent(ConsoleCtrlEvent sigevent, int dwProcessGroupId);

        public PacketCaptureTest()
        {

        }

        public void testCapture()
        {
            startExecution();
        }

        /// <summary>
        /// An exception thrown by Logger is caught here rather than passed to the caller.
        /// </summary>
        void Log(string str)
        {
            try
            {
                Logger.Log(str);
            }
            catch (Exception e)
            {
                Logger.Log("Exception in method Log " + e.ToString());
            }
        }

        /// <summary>
        /// Setting isFinishedExecution releases the wait loop in startExecution. wasStopped sends
        /// that loop down the failure path, which deletes the file.
        /// </summary>
        public override void cancelExecution()
        {
            StopCapture();
            wasStopped = true;
            isFinishedExecution = true;
        }

        /// <summary>
        /// TestId is required. A missing node or a non-numeric NumberOfPacket throws, is logged and
        /// rethrown, and startExecution then reports a parse failure. Unknown param names are
        /// ignored.
        /// </summary>
        public override void parseXml(string xmlToParse)
        {
            try
            {
                xmlToParse = "<Test>" + xmlToParse + "</Test>";
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(xmlToParse);
                testID = doc.SelectSingleNode("Test/TestId").InnerText;
                foreach (XmlNode node in doc.SelectNodes("Test/params/param"))
                {
                    if (node.HasChildNodes)
                    {
                        XmlNodeList list = node.ChildNodes;
                        XmlNode name = list[0];
                        String value = list[1].InnerText;
                        if (name.InnerText.Equals("NumberOfPacket"))
                        {
                            numberOfPacketToCapture = int.Parse(value);
                            if (numberOfPacketToCapture <= 0)
                            {
                                // Zero or negative counts fall back to the default of 100.
                                numberOfPacketToCapture = 100;
                            }
                        }
                        else if (name.InnerText.Equals("UploadToCloudShark"))
                        {
                            // Only "true", in any letter case, turns the CloudShark upload on.
                            if (value != null && value.ToLower().Equals("true"))
                            {
                                shouldUploadToCloudShark = true;
                            }
                            else
                            {
                                shouldUploadToCloudShark = false;
                            }
                        }
                        else if (name.InnerText.Equals("CloudSharkServer"))
                        {
                            if (value != null)
                            {
                                cloudSharkServer = value;
                            }
                            else
                            {
                                cloudSharkServer = null;
                            }
                        }
                        else if (name.InnerText.Equals("CloudSharkAPIKey"))
                        {
                            if (value != null)
                            {
                                cloudSharkAPIKey = value;
                            }
                            else
                            {
                                cloudSharkAPIKey = null;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log("Exception in method parseXml " + e.ToString());
                throw;
            }
        }

        public override String toXml(Object result)
        {
            return outputXML;
        }

        override
        public String startExecution()
        {
            try
            {
                // Checked before parsing, so this failure carries an empty TestID.
                if (!NetmonUtils.checkIfNetmonIsInstalled())
                {
                    Log("PacketCapture: Netmon is not installed on user's system so skipping execution..");
                    captureDidFailed("Netmon is not installed on user's system.");
                    return outputXML;
                }
                try
                {
                    parseXml(helper.TestXMLData);
                }
                catch (Exception e)
                {
                    Log("PacketCapture: Can't parse input xml [" + helper.TestXMLData + "] \n" + e.Message);
                    captureDidFailed("Can't parse input xml: " + e.Message);
                    return outputXML;
                }
                try
                {
                    // Built even when no CloudShark upload is requested. captureDidFinished
                    // reports it whenever doesUploadToCS is false.
                    csharkServerURL = "" + cloudSharkServer + "/api/v1/" + cloudSharkAPIKey + "/upload";
                    pcapFilePath = WFSConstants.PROGRAM_DATA_FOLDER_PATH;
                    //create formatted file name
                    machineName = Utils.GetMachineName();
                    NetworkInfoUtil ninfo = Utils.getConnectedNetworkInfo();
                    string connectedSSID = "na";
                    if (ninfo != null && ninfo.Ssid != null)
                    {
                        connectedSSID = ninfo.Ssid;
                    }
                    // Spaces become '-', and the regex then removes every non-alphanumeric
                    // character, that '-' included. So "My Wi-Fi" ends up as "mywifi", and an SSID
                    // made only of symbols leaves an empty segment.
                    connectedSSID = connectedSSID.Replace(' ', '-');
                    connectedSSID = Regex.Replace(connectedSSID.ToLower(), @"[^0-9a-zA-Z]+", "");
                    pcapFileName = "" + machineName + "-" + connectedSSID;
                    // Day comes before month in this timestamp, and HH is a 24-hour UTC clock.
                    pcapFileName = "" + pcapFileName + "-" + String.Format("{0:yyyyddMM-HHmmss}", DateTime.UtcNow) +
                        ".cap";
                    pcapFilePath = "" + pcapFilePath + Path.DirectorySeparatorChar + pcapFileName;
                    Log("PacketCaptureHelper: path of cap file is - " + pcapFilePath);
                    //Start packetcap on background thread
                    Thread startPacketCapThread = new Thread(startInBackground)
                    {
                        IsBackground = true
                    };
                    // As a background thread it does not keep the process alive.
                    startPacketCapThread.Start();

                    //wait for packetCaptureThread to finish
                    while (!isFinishedExecution)
                    {
                        try
                        {
                            Thread.Sleep(200);
                        }
                        catch (Exception e)
                        {
                            Log("PacketCaptureTest: was waiting for termination..." + e.Message);
                            break;
                        }
                    }
                    // wasStopped is set by cancellation, by a "failed" final line, or by an
                    // exception on the background thread. Each of these fails the test and deletes
                    // the file.
                    if (!wasStopped)
                    {
                        uploadToS3();
                    }
                    else
                    {
                        captureDidFailed("PacketCapture was either failed or stopped...");
                        deleteCapFileAtPath(pcapFilePath);
                        this.ExeuctionStatus = "finished";
                    }
                    return outputXML;
                }
                catch (Exception e)
                {
                    captureDidFailed(e.Message);
                    Logger.Log("PacketCapture: " + e.Message);
                    Logger.Log(e.ToString());
                    return outputXML;
                }
            }
            catch (Exception e)
            {
                Logger.Log("Exception in method startExecution" + e.ToString());
                return outputXML;
            }
        }

        /// <summary>
        /// to be executed in thread
        /// </summary>
        public void startInBackground()
        {
            try
            {
                string ret = executeNetmonCapture(pcapFilePath, numberOfPacketToCapture);
                Log("PacketCapgture: Netmon output is " +
                    System.Environment.NewLine + ret);
                //parse result
                string[] lines = ret.Split(new[] { System.Environment.NewLine },
                           StringSplitOptions.RemoveEmptyEntries);
                if (lines.Count() > 0)
                {
                    string finalLine = lines[lines.Count() - 1];
                    if (finalLine.StartsWith("success"))
                    {
                        finalLine = finalLine.Replace("success:", "");
                        numberOfCapturedPackets = Convert.ToInt32(finalLine);
                    }
                    else if (finalLine.StartsWith("failed"))
                    {
                        wasStopped = true;
                        Log("PacketCapture: failed to exeucte netmon api, see above for error.");
                    }
                }
                this.isFinishedExecution = true;
            }
            catch (Exception e)
            {
                Log("PacketCapture: startInBackground - " + e.Message);
                this.wasStopped = true;
                this.isFinishedExecution = true;
            }
        }

        /// <summary>
        /// stopes pakcet capture running in backround thread
        /// return true if it successfully stops, false otherwise.
        /// </summary>
        public bool StopCapture()
        {
            try
            {
                if (proc != null)
                {
                    Experiments.StopProgramByAttachingToItsConsoleAndIssuingCtrlCEvent(
                    proc);
                }
                // Returns true even when no process was started.
                numberOfCapturedPackets = numberOfPacketToCapture + 1;
                wasStopped = true;
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the failure result. testID is empty if parsing has not yet succeeded.
        /// </summary>
        void captureDidFailed(String failedReason)
        {
            Log("PacketCaptureTest: failed with reason as - " + failedReason);
            StringBuilder builder = new StringBuilder();
            builder.Append("<Result type=\"" + WFSConstants.WIRELESS_CAPTURE_TEST_TYPE + "\">" +
                "<Status>failed</Status>");
            builder.Append("<Message>" + failedReason + "</Message>");
            builder.Append("<TestID>" + testID +
                "</TestID>");
            builder.AppendLine("<CompletedTime>" + String.Format("{0:MM'/'dd'/'yyyy hh:mm:ss tt}", DateTime.UtcNow) +
                "</CompletedTime>");
            builder.Append("<WirelessCapture>");
            builder.Append("</WirelessCapture>");
            builder.Append("</Result>");
            this.ExeuctionStatus = "finished";
            outputXML = builder.ToString();
        }

        /// <summary>
        /// Builds the success result. S3URL appears only after a successful S3 upload, otherwise
        /// DidUploadToS3 is false. CloudSharkURL appears when doesUploadToCS is set, otherwise the
        /// upload endpoint is written.
        /// </summary>
        void captureDidFinished()
        {
            Log("PacketCapture: finished cpaturing..");
            StringBuilder builder = new StringBuilder();
            builder.Append("<Result type=\"" + WFSConstants.WIRELESS_CAPTURE_TEST_TYPE + "\">" +
                "<Status>success</Status>");
            builder.Append("<Message>executed successfully</Message>");
            builder.Append("<TestID>" + testID +
                "</TestID>");
            builder.AppendLine("<CompletedTime>" + String.Format("{0:MM'/'dd'/'yyyy hh:mm:ss tt}", DateTime.UtcNow) +
                "</CompletedTime>");
            builder.Append("<WirelessCapture>");
            NetworkInfoUtil ninfo = Utils.getConnectedNetworkInfo();
            if (ninfo != null)
            {
                builder.Append("<SSID>" + SecurityElement.Escape(ninfo.Ssid) + "</SSID>");
                builder.Append("<BSSID>" + ninfo.Bssid + "</BSSID>");
                builder.Append("<Channel>" + ninfo.Channel + "</Channel>");
                builder.Append("<ChannelWidth>" + ninfo.ChannelWidth + "</ChannelWidth>");
            }
            else
            {
                builder.Append("<SSID></SSID>");
                builder.Append("<BSSID></BSSID>");
                builder.Append("<Channel></Channel>");
                builder.Append("<ChannelWidth></ChannelWidth>");
            }
            builder.Append("<PacpFileName>" + pcapFileName + "</PacpFileName>");
            if (doesUploadToS3)
            {
                builder.Append("<S3URL>" + (s3url != null ? s3url : "") + "</S3URL>");
            }
            else
            {
                builder.Append("<DidUploadToS3>false</DidUploadToS3>");
            }

            if (doesUploadToCS)
            {
                builder.Append("<CloudSharkURL>" + cloudSharkUploadedURL + "</CloudSharkURL>");
            }
            else
            {
                builder.Append("<CloudSharkUploadServerURL>" + csharkServerURL + "</CloudSharkUploadServerURL>");
            }

            builder.Append("<FileSize>" + fileSize + "</FileSize>");
            builder.Append("<PacketType>None</PacketType>");
            builder.Append("<CapturedPacketCount>" + numberOfCapturedPackets + "</CapturedPacketCount>");
            builder.Append("</WirelessCapture>");
            builder.Append("</Result>");
            outputXML = builder.ToString();
            Log("PacketCapture: output xml is -" + outputXML);
            // The local file is removed only after a successful S3 upload; otherwise it stays on
            // disk.
            if (doesUploadToS3)
            {
                deleteCapFileAtPath(pcapFilePath);
            }
        }

        /// <summary>
        /// Key layout is profile/machine/file, or machine/file when Profile_ID is null. An empty
        /// Profile_ID gives a key starting with '/'.
        /// </summary>
        private void uploadToS3()
        {
            string s3key = "";
            if (Properties.Settings.Default.Profile_ID != null)
            {
                s3key = Properties.Settings.Default.Profile_ID;
                s3key = "" + s3key + "/" + machineName + "/" + pcapFileName;
            }
            else
            {
                s3key = "" + machineName + "/" + pcapFileName;
            }
            // Throws when no capture file was written. startExecution's catch then reports the
            // failure.
            FileInfo fInfo = new FileInfo(pcapFilePath);
            fileSize = fInfo.Length;
            try
            {
                s3url = AWSS3Helper.uploadFileToS3(pcapFilePath, s3key); ;
            }
            catch (Exception e)
            {
                Logger.Log("PacketCapture: UploadToS3 - can't upload to S3 - " + e.Message);
            }

            Log("PacketCapture: Uploaded to S3 -" + s3url);

            // A null s3url, whether from an exception or a null return, marks the run
            // partial_finished.
            if (s3url != null)
            {
                doesUploadToS3 = true;
                if (shouldUploadToCloudShark)
                {
                    // 1 MB is 1,048,576 bytes here. 26,214,400 bytes is 25.0 MB and is skipped.
                    double fileMb = ((double)fileSize) / (1024 * 1024 * 1.0);
                    Log("PacketCapture: cap file size is " + fileMb + "MB");
                    if (fileMb > 24.9)
                    {
                        Log("PacketCapture: can't upload to CloudShark as file size is over 25MB...");
                        // doesUploadToCS set here makes the result carry this text in
                        // CloudSharkURL instead of the endpoint.
                        doesUploadToCS = true;
                        cloudSharkUploadedURL = "Files over 25MB not supported";
                        ExeuctionStatus = "finished";
                        captureDidFinished();
                        return;
                    }
                    uploadToCloudShark(s3url);
                }
                else
                {
                    Log("PacketCapture: Not uploading to cloudshark as not requested..");
                    ExeuctionStatus = "finished";
                    doesUploadToCS = true;
                    captureDidFinished();
                }
            }
            else
            {
                doesUploadToS3 = false;
                // When CloudShark was not requested, the result reports CloudSharkURL rather than
                // the endpoint.
                if (!shouldUploadToCloudShark)
                {
                    doesUploadToCS = true;
                }

                ExeuctionStatus = "partial_finished";
                captureDidFinished();
            }

        }

        /// <summary>
        /// Posts the S3 URL as the "url" form field and expects a JSON object with an "id". A
        /// missing id leaves captureID null, which throws and is handled as a failed upload.
        /// </summary>
        private void uploadToCloudShark(string s3url)
        {
            if (shouldUploadToCloudShark)
            {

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
                        doesUploadToCS = true;
                        cloudSharkUploadedURL = "" + cloudSharkServer + "/captures/" + captureID;
                        this.ExeuctionStatus = "finished";
                        Logger.Log("PacketCapture: cloudSharkUploadedURL " + cloudSharkUploadedURL);
                    }
                    else
                    {
                        doesUploadToCS = false;
                        this.ExeuctionStatus = "partial_finished";
                    }
                }
                catch (Exception e)
                {
                    Log("Can't upload to CloudShark: " + e.ToString());
                    //need to retry as file was uploaded to S3 but not on cloudshark
                    this.ExeuctionStatus = "partial_finished";
                    doesUploadToCS = false;
                }
                captureDidFinished();
            }
            else
            {
                this.doesUploadToCS = true;
                this.ExeuctionStatus = "finished";
                captureDidFinished();
            }
        }

        /// <summary>
        /// deletes cap file from current execution
        /// </summary>
        private void deleteCapFileAtPath(string path)
        {
            Utils.DeleteFileAtPath(path);
        }

        /// <param name="pcapfilePath">full path of pcapfile including filename</param>
        private string executeNetmonCapture(string pcapfilePath, int numberOfPacketToCapture)
        {
            string exePath = "";
            try
            {
                // Falls back to the x86 folder when the primary Program Files folder does not
                // exist.
                if (Directory.Exists(WFSConstants.PROGRAM_FILES_FOLDER_PATH))
                {
                    exePath = WFSConstants.PROGRAM_FILES_FOLDER_PATH;
                }
                else
                {
                    exePath = WFSConstants.PROGRAM_FILES_FOLDER_X86;
                }
                exePath = exePath + Path.DirectorySeparatorChar + "PacketCapture";
                // The argument is the packet count followed by the quoted path. The quotes keep a
                // path with spaces as one argument.
                string argument = (numberOfPacketToCapture.ToString()) + " \"" + pcapfilePath + "\"";
                //parameters for netmon api is filepath and number of packets to capture.
                proc = Experiments.StartProgramUsingDotNet(
                    exePath,
                   argument);
                string output = "";
                try
                {
                    // ReadToEnd blocks until the program closes its output, which keeps
                    // startInBackground waiting until the capture ends.
                    output = proc.StandardOutput.ReadToEnd();
                }
                catch (Exception e)
                {
                    Logger.Log("NetmonUtils: Error: Can't read - " + e.Message);
                }

                return output;
            }
            catch (Exception e)
            {
                Logger.Log(exePath + "-executeNetmonCapture error:" + e.Message);
                return e.Message;
            }
        }
    }
}
