using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Xml;
using System.Text;
using System.Security;

namespace CoreWlcClient
{
#region speed test
    /// <summary>
    /// Runs an HTTP download test and then an HTTP upload test, and reports both speeds in Mbps in
    /// the result XML.
    /// </summary>
    public class SpeedTest : WFSMTest
    {
        private string url = "";
        private string testID = "";
        private string uploadURL = "";
        /// <summary>
        /// Each entry is an int count of bytes read in one window of at least 500 ms.
        /// </summary>
        private ArrayList samples;		// for DOWNLOAD speeds calculation
        private System.IO.Stream remoteStream;
        private System.IO.Stream localStream;
        private WebResponse response;
        private WebRequest request;
        private string resultXml = "";

        ArrayList uploadSamples;
        System.Net.WebClient wcUploader;
        /// <summary>
        /// The field is static, so it is shared by every instance. The upload wait loop polls it,
        /// and the upload callbacks, which run on other threads, clear it.
        /// </summary>
        static bool isUploadRunning = false;
        int startTime;
        int sampleTime;
        long curBytes;
        long sampleBytes;
        int sampleCount;
        long totalBytes;
        Stopwatch stopwatch;
        NetworkInfoUtil netInfoUtil;
        /// <summary>
        /// Holds wall-clock milliseconds of the latest upload progress event. The value -1 means no
        /// progress event has arrived yet.
        /// </summary>
        long lastStreamResonseMiliseconds = -1;

        /// <summary>
        /// Orders samples by byte count only and ignores time. One instance serves both as a list
        /// element and as the comparer passed to Sort.
        /// </summary>
        class Sample : IComparer
        {
            public long time { get; set; }

            public long bytes { get; set; }

            public int Compare(System.Object lhs, System.Object rhs)
            {
                if (((Sample)lhs).bytes > ((Sample)rhs).bytes)
                    return 1;
                else
                    if (((Sample)lhs).bytes < ((Sample)rhs).bytes)
                    return -1;
                else
                    return 0;
            }
        }

        /// <summary>
        /// The order is parse, network details, download, then upload. Upload sizes its file from
        /// the download speed, so it must run second. Any failure still builds a failed result XML
        /// and then rethrows.
        /// </summary>
        public override string startExecution()
        {
            Log("SpeedTest: starting execution...");
            try
            {
                parseXml(helper.TestXMLData);
            }
            catch (Exception e)
            {
                Logger.Log("xml is " + helper.TestXMLData);
                Logger.Log("SpeedTest: cannot parse input xml..." + e.Message);
                Logger.Log(e.ToString());
                // Marked finished before rethrowing so the caller never waits on a test that could
                // not start.
                ExeuctionStatus = "finished";
                throw e;
            }
            Log("SpeedTest: Download URL is: " + url);
            Log("SpeedTest: Upload URL is: " + uploadURL);

            SpeedTestUtil sUtil = new SpeedTestUtil();
            try
            {
                netInfoUtil = Utils.getConnectedNetworkInfo();
                sUtil = getOtherDetails(sUtil);
                sUtil = runDownloadSpeedTest(url, sUtil);
                sUtil = runUplodSpeedTest(sUtil);
                // Both values are strings written with "0.00". A value of zero or below fails the
                // whole test even when the other direction worked.
                if (double.Parse(sUtil.UpSpeed) <= 0 || double.Parse(sUtil.Speed) <= 0)
                {
                    Logger.Log("SpeedTest: Invalid speed as Download=" + sUtil.Speed + " Upload=" + sUtil.UpSpeed + "... so marking this test as failed...");
                    throw new Exception(" Invalid speed as Download=" + sUtil.Speed + " Upload=" + sUtil.UpSpeed + "... so marking this test as failed...");
                }
                resultXml = toXml(sUtil);
                Logger.Log("SpeedTest: Finished....");
            }
            catch (Exception e)
            {
                Logger.Log("Exception in method startExecution in Speed test " + e?.ToString());
                // toXml reports every Status other than "success" as failed and uses the Status
                // text as the message.
                sUtil.Status = e.Message;
                resultXml = toXml(sUtil);
                throw e;
            }
            finally
            {
                // Runs on success and on failure. Both stop methods skip fields that are null and
                // then clear them, so calling them again does nothing.
                ExeuctionStatus = "finished";
                stopDownloadSpeedTest();
                stopUploadSpeedTest();
            }
            return resultXml;
        }

        private void stopUploadSpeedTest()
        {
            try
            {
                if (wcUploader != null)
                    wcUploader.CancelAsync();
                wcUploader = null;
            }
            catch (Exception e)
            {
                Log("Error: Cancelling upload operation..." + e.ToString());
            }
        }

        /// <summary>
        /// Streams close before the response, and the request is aborted last. Fields are cleared
        /// so the finally block and stopTest can call this again.
        /// </summary>
        private void stopDownloadSpeedTest()
        {
            try
            {
                if (localStream != null)
                    localStream.Close();
                if (remoteStream != null)
                    remoteStream.Close();
                if (response != null)
                    response.Close();
                if (request != null)
                    request.Abort();

                localStream = null;
                remoteStream = null;
                response = null;
                request = null;
            }
            catch (Exception e)
            {
                Log("Error: Cancelling download operation..." + e.ToString());
            }
        }

        /// <summary>
        /// Each field is filled only until the first exception. If no gateway is found, address is
        /// null and ToString throws, so GatewayIP and GatewayDelay stay unset.
        /// </summary>
        public SpeedTestUtil getOtherDetails(SpeedTestUtil sUtil)
        {
            try
            {
                sUtil.TxRate = netInfoUtil.txRate;
                sUtil.RSSI = netInfoUtil.Rssi;
                sUtil.BSSID = netInfoUtil.Bssid;
                sUtil.SSID = netInfoUtil.Ssid;
                sUtil.Channel = netInfoUtil.Channel;

                IPAddress address = GetGatewayAddress();
                sUtil.GatewayIP = address.ToString();
                sUtil.GatewayDelay = gatewayPingTime(sUtil.GatewayIP);
            }
            catch (Exception e)
            {
                Log("SpeedTest: Unable to get network information...." + e.Message);
            }
            return sUtil;
        }

        /// <summary>
        /// Returns the round trip in milliseconds as text, with a 1000 ms timeout. It returns an
        /// empty string if the ping throws.
        /// </summary>
        private string gatewayPingTime(String address)
        {
            string time = "";
            try
            {
                using (Ping p = new Ping())
                {
                    PingReply reply = p.Send(address, 1000);
                    if (reply != null)
                        time = reply.RoundtripTime.ToString();
                }
            }
            catch (Exception e)
            {
                Log("SpeedTest: unable to get server ping details: " + e.Message);
            }
            return time;
        }

        /// <summary>
        /// Takes the first gateway of the first interface that is up, in enumeration order. Returns
        /// null when there is none.
        /// </summary>
        private IPAddress GetGatewayAddress()
        {
            GatewayIPAddressInformation address = NetworkInterface.GetAllNetworkInterfaces()
                .Where((NetworkInterface ni) => ni.OperationalStatus == OperationalStatus.Up)
                .SelectMany((NetworkInterface ni) => ni.GetIPProperties().GatewayAddresses)
                .FirstOrDefault();

            if (address == null) return null;

            return address.Address;
        }

        private SpeedTestUtil runUplodSpeedTest(SpeedTestUtil sUtil)
        {
            // initialize members
            curBytes = 0;
            // These counters are instance fields that UploadProgressCallback also writes, so they
            // must be reset before the upload starts.
            sampleCount = 0;
            totalBytes = 0;
            sampleBytes = 0;

            // File size will be based on the Upload speed found to maximise the upload bandwidth usage
            int UPLOAD_SIZE_BUFFER = (int)(Convert.ToDouble(sUtil.Speed) * 1.5 * 30 * 1024 * 1024 / 8); // 1.5 times of the last download speed mulitplied by 30 (seconds)
            // Worked example: a download of "10.00" Mbps gives 10*1.5*30*1048576/8 = 58,982,400
            // bytes, so the 200,000,000 floor applies. The product fits in int only below about
            // 364 Mbps.
            if (UPLOAD_SIZE_BUFFER < 200000000) // minimum 200MB
                UPLOAD_SIZE_BUFFER = 200000000;

            uploadSamples = new ArrayList();

            // Set the file paths
            string downloadFolder = WFSConstants.PROGRAM_DATA_FOLDER_PATH;
            string UPLOAD_FILE_PATH = downloadFolder + @"\upload.zip";
            // This is the same file runDownloadSpeedTest writes. It is deleted at the end of this
            // method.
            string DOWNLOAD_FILE_PATH = downloadFolder + @"\512MB.zip";

            // Start a stopwatch so that we can time the upload
            stopwatch = new Stopwatch();
            stopwatch.Start();
            // startTime and sampleTime are stopwatch milliseconds, so the 500 ms sample windows do
            // not depend on wall-clock changes.
            startTime = (int)Math.Round(stopwatch.Elapsed.TotalMilliseconds);
            sampleTime = startTime;

            wcUploader = new CustomWebClient();
            wcUploader.UploadFileCompleted += new System.Net.UploadFileCompletedEventHandler(UploadFileCompletedCallback);
            wcUploader.UploadProgressChanged += new System.Net.UploadProgressChangedEventHandler(UploadProgressCallback);
            Logger.Log("SpeedTest: Starting upload speed test...BufferSize=" + UPLOAD_SIZE_BUFFER);
            try
            {
                // CreateNew throws if the file already exists. The exception is logged, and the
                // existing file is uploaded instead. Seeking and writing one byte gives a file of
                // UPLOAD_SIZE_BUFFER + 1 bytes.
                FileStream fs = new FileStream(UPLOAD_FILE_PATH, FileMode.CreateNew);
                fs.Seek(UPLOAD_SIZE_BUFFER, SeekOrigin.Begin);
                fs.WriteByte(0);
                fs.Close();
            }
            catch (Exception e)
            {
                Logger.Log("HttpUploader::Unable to create upload file : " + e.Message);
            }
            // Returns at once. Progress and completion arrive as callbacks while the loop below
            // polls isUploadRunning.
            this.wcUploader.UploadFileAsync(new Uri(uploadURL), UPLOAD_FILE_PATH);
            Logger.Log("SpeedTest: Started upload speed test..");

            isUploadRunning = true;
            // The loop exits in three ways: no first progress within 10 s, a 10 s gap after
            // progress began, or 60 s in total. Wall-clock time is used here, matching
            // lastStreamResonseMiliseconds.
            long t = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
            while (isUploadRunning == true)
            {
                long tt = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;

                if (lastStreamResonseMiliseconds == -1 && (tt - t) >= 10000)
                {
                    Logger.Log("SpeedTest: upload test, no initial response received from streams in past 10seconds so terminating upload test...");
                    isUploadRunning = false;
                    break;
                }
                else if (lastStreamResonseMiliseconds != -1 && (tt - lastStreamResonseMiliseconds) >= 10000)
                {
                    Logger.Log("SpeedTest: upload test, no response received from stream for last 10seconds after initial resonse so terminating it..");
                    isUploadRunning = false;
                    break;
                }
                if ((tt - t) >= 60000)
                {
                    Logger.Log("SpedTest: upload test, it's been more than 60seconds and speed test is still running so terminating it forcefully...looks like something is wrong with network...");
                    isUploadRunning = false;
                    break;
                }
            }
            // No samples means the upload ended or timed out before the first 500 ms window
            // closed.
            if (uploadSamples.Count == 0)
            {
                throw new Exception("Upload Speed failed as number of samples are 0..");
            }

            //sort the upload samples so that we can take the best results skip the randowm results
            uploadSamples.Sort(new Sample());
            //remove the lowest values if count is more than 20
            if (uploadSamples.Count >= 20)
            {
                //remove 1st 6 values 
                uploadSamples.RemoveAt(0);
                // Samples are sorted by bytes ascending. The callback stops after 21 samples, so
                // usually 6 smallest and 4 largest are dropped and 11 remain. Exactly 20 samples
                // leave 10.
                uploadSamples.RemoveAt(0);
                uploadSamples.RemoveAt(0);
                uploadSamples.RemoveAt(0);
                uploadSamples.RemoveAt(0);
                uploadSamples.RemoveAt(0);

                //remove last 4 values
                uploadSamples.RemoveAt(uploadSamples.Count - 1);
                uploadSamples.RemoveAt(uploadSamples.Count - 1);
                uploadSamples.RemoveAt(uploadSamples.Count - 1);
                uploadSamples.RemoveAt(uploadSamples.Count - 1);
            }

            long nBytes = 0;
            long totalTime = 0;

            foreach (Sample s in uploadSamples)
            {
                nBytes += s.bytes;
                totalTime += s.time;
            }

            // Bytes and times are averaged separately with integer division. For example,
            // 6,250,000 bytes over 500 ms gives 12,500,000 B/s, which is 100.00 Mbps.
            long avgBytes = nBytes / uploadSamples.Count;
            long avgTime = totalTime / uploadSamples.Count;

            double speed = 0;
            // avgTime is never zero, because every sample spans at least 500 ms.
            double dtimeInSec = avgTime / 1000.0;
            speed = avgBytes / dtimeInSec; // bytes per second for one sample time
            speed = (speed * 8.0) / 1000000.0; // bits per second and then Mbps
            sUtil.UpSpeed = speed.ToString("0.00");

            double result;
            int endTime = (int)Math.Round(stopwatch.Elapsed.TotalMilliseconds);

            double timeInSec = (endTime - startTime) / 1000.0;
            result = totalBytes / timeInSec; // bytes per second
            result = (result * 8.0) / 1000000.0; // bits per second and then Mbps

            // Just delete the download and upload files after performing the speed test 
            try
            {
                // File.Delete does not throw when the file does not exist.
                File.Delete(DOWNLOAD_FILE_PATH);
                File.Delete(UPLOAD_FILE_PATH);
            }
            catch (Exception e)
            {
                Logger.Log("SpeedTest: can't deleted download and upload files...", e.Message);
            }

            return sUtil;
        }

        /// <summary>
        /// Also raised when the upload is cancelled or fails, so this is what releases the wait
        /// loop in those cases.
        /// </summary>
        private void UploadFileCompletedCallback(object sender, System.Net.UploadFileCompletedEventArgs e)
        {
            isUploadRunning = false;

            int endTime = (int)Math.Round(stopwatch.Elapsed.TotalMilliseconds) - startTime;
            Logger.Log("SpeedTest: UploadFileCompletedCallback  endTime " + endTime + " totalBytes " + totalBytes);
        }

        private void UploadProgressCallback(object sender, System.Net.UploadProgressChangedEventArgs e)
        {
            try
            {
                // After a stop, events still queued are ignored so samples stop changing while
                // they are averaged.
                if (isUploadRunning == false) return; // no need to process more as the upload has been aborted so there is no callback
                // Stops once a 21st sample exists. This event can still add one more sample below.
                if (uploadSamples.Count > 20)
                {
                    Logger.Log("SpeedTest: Stopping upload  test from UploadProgressCallback - ");
                    isUploadRunning = false;
                    stopUploadSpeedTest();
                }
                // Each event refreshes the 10 s inactivity timer the wait loop checks.
                lastStreamResonseMiliseconds = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                totalBytes = e.BytesSent;
                int elapsedTime = (int)Math.Round(stopwatch.Elapsed.TotalMilliseconds) - sampleTime;
                // At most one sample per window of 500 ms or more, holding the bytes sent since
                // the last sample. For example, BytesSent 3,000,000 after 1,000,000 at 512 ms
                // gives {bytes 2,000,000, time 512}.
                if (elapsedTime >= 500)
                {
                    curBytes = e.BytesSent - sampleBytes;
                    sampleBytes = e.BytesSent;
                    sampleTime = (int)Math.Round(stopwatch.Elapsed.TotalMilliseconds);
                    Sample s = new Sample();

                    s.bytes = curBytes;
                    s.time = elapsedTime;
                    uploadSamples.Add(s);

                    sampleCount++;
                    curBytes = 0;
                }
            }
            catch (Exception uploadProgressException)
            {
                Logger.Log("SpeedTest: upload progress call back - got exception :" + uploadProgressException.Message);
                Logger.DumpStackTrace();
            }
        }

        // xml parsing method
        public override void parseXml(string xmlToParse)
        {
            // Set a root node, so that it could be converted into an XML object
            xmlToParse = "<Test>" + xmlToParse + "</Test>";

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlToParse);
            // A missing TestId makes SelectSingleNode return null and this line throw.
            // startExecution reports that as a parse failure.
            testID = doc.SelectSingleNode("Test/TestId").InnerText;

            XmlNodeList nodeList = doc.SelectNodes("Test/params/param");
            foreach (XmlNode node in nodeList)
            {
                // The first child is the name and the second the value, so each param needs two
                // child nodes. Any name other than "url" is taken as the upload URL, and the last
                // such param wins.
                if (node.HasChildNodes)
                {
                    XmlNodeList child = node.ChildNodes;
                    if (child[0].InnerText.Equals("url"))
                        url = child[1].InnerText;
                    else
                        uploadURL = child[1].InnerText;
                }
            }
        }

        // returns xml as string
        public override string toXml(object result)
        {
            // Status must not be null. CompletedTime is UTC on a 12-hour clock, and the tt
            // designator follows the current culture.
            SpeedTestUtil sResult = (SpeedTestUtil)result;
            StringBuilder sb = new StringBuilder();
            if (!sResult.Status.Equals("success"))
            {
                sb.Append("<Result type=\"Speed Test\"><Status>failed</Status>");
                sb.Append("<Message>" + SecurityElement.Escape(sResult.Status) + "</Message>");
            }
            else
            {
                sb.Append("<Result type=\"Speed Test\"><Status>success</Status>");
                sb.Append("<Message>executed successfully</Message>");
            }
            sb.Append("<TestID>" + SecurityElement.Escape(testID) + "</TestID>");
            sb.AppendLine("<CompletedTime>" + string.Format("{0:MM'/'dd'/'yyyy hh:mm:ss tt}", DateTime.UtcNow) + "</CompletedTime>");
            sb.Append("<SpeedTest><Ssid>" + SecurityElement.Escape(sResult.SSID) + "</Ssid>");
            sb.Append("<Bssid>" + sResult.BSSID + "</Bssid>");
            sb.Append("<Time>" + sResult.Time.ToString() + "</Time>");
            sb.Append("<Size>" + sResult.Size.ToString() + "</Size>");
            sb.Append("<Speed>" + sResult.Speed + "</Speed>");
            sb.Append("<UploadSpeed>" + sResult.UpSpeed + "</UploadSpeed>");
            sb.Append("<URL>" + SecurityElement.Escape(sResult.Url) + "</URL>");
            sb.Append("<Channel>" + sResult.Channel + "</Channel>");
            sb.Append("<SpeedDelay>" + sResult.SpeedDelay + "</SpeedDelay>");
            sb.Append("<GatewayDelay>" + sResult.GatewayDelay + "</GatewayDelay>");
            sb.Append("<TxRate>" + sResult.TxRate + "</TxRate>");
            sb.Append("<GatewayIP>" + sResult.GatewayIP + "</GatewayIP>");
            sb.Append("<RSSI>" + sResult.RSSI + "</RSSI>");
            sb.Append("</SpeedTest>");
            sb.Append("</Result>");

            return sb.ToString();
        }

        public override void cancelExecution()
        {
            stopTest();
        }
        /// <summary>
        /// A url shorter than 4 characters makes Substring throw before the try block. The "http"
        /// check also passes "https" addresses unchanged.
        /// </summary>
        public SpeedTestUtil runDownloadSpeedTest(string url, SpeedTestUtil test)
        {
            string prefix = url.Substring(0, 4);
            if (!"http".Equals(prefix.ToLowerInvariant()))
                url = "http://" + url;

            // Set a temp path to download the file to get the download speed......
            string path = WFSConstants.PROGRAM_DATA_FOLDER_PATH;

            path += @"\512MB.zip";
            int bytesprocessed = 0;
            string errorMsg = "";

            try
            {
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                int startTime = (int)Math.Round(stopwatch.Elapsed.TotalMilliseconds);
                Logger.Log("SpeedTest: Starting download speed test...");

                samples = new ArrayList();
                request = WebRequest.Create(url);
                // Timeout limits GetResponse and ReadWriteTimeout limits each Read, at 10 s each.
                // The cast holds because the scheme is always http or https here.
                request.Timeout = 10000;
                ((HttpWebRequest)request).ReadWriteTimeout = 10000;
                if (request != null)
                {
                    response = request.GetResponse();

                    if (response != null)
                    {
                        remoteStream = response.GetResponseStream();
                        localStream = File.Create(path);

                        int pre = startTime;
                        int cur = 0;
                        byte[] buffer = new byte[1024];
                        int bytesRead;
                        bool isFirstByte = true;
                        do
                        {
                            // After 21 samples the streams are closed and reading stops. The
                            // finally block's second stop call finds the fields already cleared.
                            if (samples.Count > 20) // just do 20 smaples
                            {
                                stopDownloadSpeedTest();
                                break;
                            }
                            bytesRead = remoteStream.Read(buffer, 0, buffer.Length);
                            // SpeedDelay counts from before WebRequest.Create, so it includes
                            // connection and response time up to the first data.
                            if (isFirstByte)
                            {
                                int elapsedTime = (int)Math.Round(stopwatch.Elapsed.TotalMilliseconds) - startTime;
                                test.SpeedDelay = Convert.ToString(elapsedTime);
                                isFirstByte = false;
                            }
                            localStream.Write(buffer, 0, bytesRead);

                            // increment the number of bytes processed
                            bytesprocessed += bytesRead;
                            cur += bytesRead;

                            // A sample is taken only when a read ends at least 500 ms after the
                            // previous sample. Bytes from a final partial window are not sampled.
                            if ((int)Math.Round(stopwatch.Elapsed.TotalMilliseconds) - pre >= 500)
                            {
                                pre = (int)Math.Round(stopwatch.Elapsed.TotalMilliseconds);
                                samples.Add(cur);
                                cur = 0;
                            }
                        }
                        while (bytesRead > 0);

                        stopwatch.Stop();
                        stopwatch = null;
                    }
                }
            }
            catch (Exception e1)
            {
                errorMsg = e1.Message;
                Log("SpeedTest: Unable to exeucte download speed test - " + e1.Message);
                throw new Exception("Unable to exeucte download speed test - " + e1.Message);
            }
            finally
            {
                stopDownloadSpeedTest();
            }

            // speed calculation - X number of times we have got download speed from server. It includes some random values so we sort it and take mid values...
            if (samples.Count == 0)
            {
                throw new Exception(errorMsg);
            }
            // Boxed ints sort ascending. With 21 samples, dropping 6 and 4 leaves 11.
            samples.Sort();
            //however remove the lowest values if count is more than 20
            if (samples.Count > 20)
            {
                //remove 1st 6 values 
                samples.RemoveAt(0);
                samples.RemoveAt(0);
                samples.RemoveAt(0);
                samples.RemoveAt(0);
                samples.RemoveAt(0);
                samples.RemoveAt(0);

                //remove last 4 values
                samples.RemoveAt(samples.Count - 1);
                samples.RemoveAt(samples.Count - 1);
                samples.RemoveAt(samples.Count - 1);
                samples.RemoveAt(samples.Count - 1);
            }

            // recalculate total bytes
            long totalBytes = 0;
            // The speed below doubles the mean bytes per sample, which treats each sample as 500
            // ms. For example, 68,750,000 bytes over 11 samples gives 6,250,000 per sample, then
            // 12,500,000 B/s, then 100.00 Mbps.
            foreach (int sample in samples)
            {
                totalBytes += sample;
            }

            // calculate speed in megabits per second
            double speed = (totalBytes / samples.Count) * 2;
            speed = (speed * 8.0) / 1000000.0;				// bits / second -> mbits/second

            // update test object
            test.Size = totalBytes;
            // Size counts bytes in the kept samples only, and Time is the number of kept samples.
            test.Speed = speed.ToString("0.00");
            test.Time = samples.Count;
            test.Url = url;
            test.Status = "success";

            Logger.Log("SpeedTest: Done donwload speed test...");
            return test;
        }

        double getTimeInSec(TimeSpan time)
        {
            try
            {
                // Rounds to whole milliseconds before converting, so 1234.6 ms becomes 1.235 s.
                double sec = Math.Round(time.TotalMilliseconds) / 1000.0f;
                Log("Total test time (" + sec + " seconds) ");
                return sec;
            }
            catch (Exception e)
            {
                Log("getTimeInSec - " + e.ToString());
                return 0;
            }
        }

        // in Mbps
        string getSpeed(double sec, long size)
        {
            // size is in bytes and sec in seconds. For example, 12,500,000 bytes in 1 s gives
            // "100.00". A sec of zero yields an infinite double rather than an exception.
            try
            {
                double speed = ((size * 8) / 1000000.0) / sec;
                return speed.ToString("0.00");
            }
            catch (Exception) { return null; }
        }

        // stop test.
        public void stopTest()
        {
            // Download is stopped before upload. Each stop method catches and logs its own errors,
            // so both always run.
            Log("SpeedTest: StopTest - stopping download speed test");
            // abort download speed test
            stopDownloadSpeedTest();
            Log("SpeedTest: StopTest - stopping upload speed test");
            // stop upload speed test
            stopUploadSpeedTest();
        }

        private void Log(string str)
        {
            Logger.Log(str);
        }
    }
    #endregion speed test
}
