using System;
using System.Timers;
using System.Collections.Generic;
using System.Threading;
using System.Security.Permissions;

using System.Net;
using System.Net.Sockets;

using log4net;

using NSpeedTest.Models;

using System.Web;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace SpeedTestNet
{
    /// <summary>
    /// Runs a line-based download or upload test over one TCP connection. Progress, completion and
    /// failure are reported through events.
    /// </summary>
    public class SpeedTestSocket
    {

        #region Events

        /// <summary>
        /// Each event starts with a no-op handler, so it can be raised without a null check.
        /// </summary>
        public delegate void DidFailedToProcessData(SpeedTestSocket worker, string error);
        public event DidFailedToProcessData DidFailedToProcessDataEvent = (a,b) => { };

        public delegate void DidFinishProcessingData(SpeedTestSocket worker, long downloadedDataLength);
        public event DidFinishProcessingData DidFinishProcessingDataEvent = (a, b) => { };

        public delegate void DidProcessedData(SpeedTestSocket worker, long downloadedDataLength);
        public event DidProcessedData DidProcessedDataEvent = (a, b) => { };

        public delegate void SpeedTestStarted(SpeedTestSocket worker);
        public event SpeedTestStarted SpeedTestStartedEvent = (a) => { };

        #endregion Events

        #region Public Properties

        /// <summary>
        /// While a test runs, this holds the seconds since the previous progress event. After a
        /// completed test it holds the total elapsed seconds.
        /// </summary>
        public double timeTaken { get; set; }
        /// <summary>
        /// Trimmed mean of the per-request samples, in Mbit/s (bits per second divided by
        /// 1,000,000).
        /// </summary>
        public double speedUsingSamples { get; set; }
        public string identifer { get; set; }

        #endregion


        #region Private Vars

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SpeedTestSocket));

        private string serverIP;
        private int serverPort;

        Socket senderSock;


        private DateTime startTime;

        private bool isCancelled = false;

        private bool isDoneTest = false;
        private List<double> speedSamples = new List<double>();

        private System.Timers.Timer tenSecondsTimer;
        private double testTimeOutInSeconds;

        private ManualResetEvent _doneEvent = new ManualResetEvent(false);

        private TestConfig config;
        private Server serverToUse;
        #endregion

        public SpeedTestSocket(string host, int port, TestConfig cg)
        {
            serverIP = host;
            serverPort = port;
            config = cg;
        }

        public SpeedTestSocket(Server server, TestConfig cg)
        {
            serverToUse = server;
            serverIP = server.ipAddress();
            serverPort = server.Port();
            config = cg;
        }

        private void Log(string strToLog)
        {
            logger.Debug("SpeedTestSocket: " + strToLog);
        }

        public void ThreadPoolCallBackForDownload(Object threadContext)
        {
            Log("ThreadPoolCallBackForDownload called..." + threadContext);
            StartDownloadTest();
        }

        public void ThreadPoolCallBackForUpload(Object threadContext)
        {
            Log("ThreadPoolCallBackForUpload called..." + threadContext);
            StarUploadTest();
        }

        /// <summary>
        /// Resolves the host, connects, sends "HI\n" and expects a reply that starts with "hello"
        /// in any letter case. Any failure is thrown to the caller, whose catch reports it.
        /// </summary>
        private void Connect()
        {
            try
            {

                SocketPermission permission = new SocketPermission(NetworkAccess.Connect,
                                                                  TransportType.Tcp,             // Defines transport types 
                                                                  "",
                                                                  SocketPermission.AllPorts);    // Specifies all ports 

                permission.Demand();

                // Resolves a host name to an IPAddress.   
                IPAddress[] ipHost = Dns.GetHostAddresses(serverIP);
                // Only the first resolved address is tried. An empty result throws here.
                IPAddress ipAddr = ipHost[0];

                IPEndPoint remoteEndPoint = new IPEndPoint(ipAddr, serverPort);
                senderSock = new Socket(ipAddr.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                senderSock.NoDelay = false;

                senderSock.Connect(remoteEndPoint);

                Log("Connect - Socket connected to " + senderSock.RemoteEndPoint.ToString());

                String mesg = "HI\n";    // simple handshake
                byte[] handshake = new byte[1024];
                handshake = System.Text.Encoding.ASCII.GetBytes(mesg);
                int handShakeSent = senderSock.Send(handshake);

                // A single Receive may return fewer than 6 bytes. The check below needs the first
                // 5 to read "hello".
                byte[] shakehandRec = new byte[6];

                // Receives the acknowledgement from the remote host.
                int bytesRec = senderSock.Receive(shakehandRec);
                string msg = System.Text.Encoding.ASCII.GetString(shakehandRec, 0, bytesRec);

                if (msg != null && msg.ToLower().StartsWith("hello"))
                {
                    Log("Connect - done handshake and all is good..");
                }
                else
                {
                    throw new Exception("Handshake failed with server...");
                }

            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Ticks every 200 ms. Each tick only checks whether the test deadline has passed.
        /// </summary>
        private void setupOneSecondTimer()
        {
            tenSecondsTimer = new System.Timers.Timer();
            tenSecondsTimer.Elapsed += oneSecondLapsedEvent;
            tenSecondsTimer.Interval = 200;
            tenSecondsTimer.Enabled = true;
        }


        /// <summary>
        /// Once testTimeOutInSeconds have passed since startTime, this sets isDoneTest. The
        /// transfer loops poll that flag between receives or sends.
        /// </summary>
        private void oneSecondLapsedEvent(Object source, System.Timers.ElapsedEventArgs e)
        {
            if ((DateTime.Now- startTime).TotalSeconds > testTimeOutInSeconds)
            {
                isDoneTest = true;
                return;
            }
        }

        /// <summary>
        /// Unlike StopSpeedTest, this also sets isCancelled. The test methods then return without
        /// raising the finish event.
        /// </summary>
        public void CancelSpeedTest()
        {
            isCancelled = true;
            isDoneTest = true;
            terminateSocket();
        }

        public void StopSpeedTest()
        {
            isDoneTest = true;
            terminateSocket();
        }

        #region Download Test

        /// <summary>
        /// Each round sends "DOWNLOAD n\n", reads until n bytes have arrived, and records one
        /// bits-per-second sample. Rounds repeat until the test is cancelled, the flag is set, or
        /// 12 s have passed.
        /// </summary>
        public void StartDownloadTest()
        {
            try
            {
                Connect();
                

                Log("StartDownloadTest - starting download test, selected profile is " + config.label);
                if (isCancelled)
                {
                    return;
                }
                // inc is 0 in the first round, so the first request is exactly start_size.
                // Example: start 1,000,000 and inc 750,000 request 1,000,000, then 1,750,000, then
                // 2,500,000 bytes.
                int inc = 0;
                double total_size = config.start_size;

                Int64 buffLenToReceive = (Int64)config.buff_size;
                double elapsedTimeInSeconds = -1;


                Int64 totalReceivedData = 0;
                startTime = DateTime.Now;
                DateTime lastPacketSentTime = startTime;
                DateTime lastUpdateTime = startTime;
                testTimeOutInSeconds = 10;

                setupOneSecondTimer();
                SpeedTestStartedEvent(this);

                do
                {

                    total_size += (double)inc;

                    string downloadCmd = "DOWNLOAD " + total_size + "\n";
                    int ret = senderSock.Send(System.Text.Encoding.ASCII.GetBytes(downloadCmd));
                    // Compares bytes sent with the string length. ASCII gives one byte per
                    // character, so the two match on a full send.
                    if (ret != downloadCmd.Length)
                    {
                        Log("StartDownloadTest - send receive size mismatch....sent=" + downloadCmd.Length + " and received=" + ret);
                        throw new Exception("send receive size mismatch....sent = " + downloadCmd.Length + " and received = " + ret);
                    }

                    // This is checked after the send, so a request already issued may go unread
                    // once the test stops.
                    if (isCancelled || isDoneTest)
                    {
                        break;
                    }

                    Int64 totalLengthToRead = 0;
                    lastPacketSentTime = DateTime.Now;
                    while (totalLengthToRead < total_size)
                    {
                        // buff_size caps each Receive, and a Receive may return fewer bytes.
                        byte[] rec = new byte[buffLenToReceive];

                        int recLength = senderSock.Receive(rec);
                        // Zero bytes means the peer closed the connection, which is treated as a
                        // failure.
                        if (recLength <= 0)
                        {
                            Log("StartDownloadTest -  receive size is 0....received=" + recLength);
                            throw new Exception(" receive size is 0....received=" + recLength);
                        }

                        totalReceivedData += recLength;
                        totalLengthToRead += recLength;

                        DateTime currentTime = DateTime.Now;
                        double totalseconds = (currentTime - lastUpdateTime).TotalSeconds;
                        // The threshold is 0.1 ms, so nearly every receive raises a progress
                        // event.
                        if ((currentTime - lastUpdateTime).TotalMilliseconds > 0.1)
                        {
                            lastUpdateTime = currentTime;
                            timeTaken = totalseconds;
                            DidProcessedDataEvent(this, totalReceivedData);
                        }

                        if (isCancelled || isDoneTest)
                        {
                            break;
                        }
                    }

                    DateTime localTimeStamp = DateTime.Now;
                    double totalSecsTaken = (localTimeStamp - lastPacketSentTime).TotalSeconds;
                    // The sample uses the bytes read this round and the time since its request was
                    // sent. Example: 1,000,000 bytes in 0.5 s gives 16,000,000 bit/s. A round cut
                    // short still adds a sample from partial data.
                    double aSpeedSample = (totalLengthToRead * 8) / totalSecsTaken;
                    speedSamples.Add(aSpeedSample);

                    // The loop condition allows 2 s beyond the 10 s timeout, as a second limit
                    // alongside the timer flag.
                    elapsedTimeInSeconds = (DateTime.Now - startTime).TotalSeconds;
                    inc = (int)config.inc_size;

                } while (!isCancelled && !isDoneTest && elapsedTimeInSeconds < testTimeOutInSeconds + 2);

                // A cancelled test ends here without a finish event. The finally block still
                // closes the socket.
                if (isCancelled)
                {
                    return;
                }

                isDoneTest = true;
                timeTaken = elapsedTimeInSeconds;
                Log("StartDownloadTest -Total time taken for speed test is - " + elapsedTimeInSeconds + " seconds");
                Log("StartDownloadTest -Total Speed Samples are - " + speedSamples.Count);

                int ignoreFromEnd = 0;
                int ignoreFromStart = 0;

                // With more than 10 samples, the first quarter and the last 2 are left out.
                // Example: 20 samples skip 5 at the start and 2 at the end, so 13 are averaged.
                // With 10 or fewer, all samples are averaged.
                if (speedSamples.Count > 10)
                {
                    ignoreFromStart = speedSamples.Count / 4;
                    ignoreFromEnd = 2;
                }
                Log("StartDownloadTest -Sampling will start from - " + ignoreFromStart + " and will end at " + (speedSamples.Count - ignoreFromEnd) +
                          " and total samples were = " + speedSamples.Count);
                double totalSpeedFromSamples = 0;
                int sampledCount = 0;
                for (int i = ignoreFromStart; i < (speedSamples.Count - ignoreFromEnd); i++)
                {
                    sampledCount++;
                    totalSpeedFromSamples += speedSamples[i];

                }
                // With no samples the result stays 0, which avoids a division by zero.
                if (sampledCount > 0)
                    totalSpeedFromSamples /= sampledCount;


                speedUsingSamples = totalSpeedFromSamples / 1000000;

                Log("StartDownloadTest - final speed is " + totalSpeedFromSamples);

                DidFinishProcessingDataEvent(this, totalReceivedData);
                return;

            }
            catch (Exception E)
            {
                // Any failure, including in Connect or the handshake, is reported through
                // DidFailedToProcessDataEvent and is not rethrown.
                logger.Error("StartDownloadTest - exception occured during download speedtest.. ", E);
                DidFailedToProcessDataEvent(this, E.Message);
                return;
            }
            finally
            {
                // Runs on every exit path, including the early returns after a cancel.
                terminateSocket();
                Log("******************************************************");
            }
        }

        #endregion  Download Test


        #region Upload Test

        /// <summary>
        /// Mirrors the download test. "UPLOAD n\n" is followed by random payload bytes, and the
        /// command bytes count toward n.
        /// </summary>
        public void StarUploadTest()
        {
            try
            {
                Connect();
                Log("StarUploadTest - starting upload test, selected profile is " + config.label);
                if (isCancelled)
                {
                    return;
                }
                int inc = 0;
                double total_size = config.start_size;

                Int64 buffLenToReceive =(Int64) config.buff_size;
                double elapsedTimeInSeconds = -1;


                Int64 totalReceivedData = 0;
                startTime = DateTime.Now;
                DateTime lastPacketSentTime = startTime;
                DateTime lastUpdateTime = startTime;
                testTimeOutInSeconds = 10;

                setupOneSecondTimer();
                // Each send blocks for at most 500 ms. A timeout throws and is reported as a
                // failure below.
                senderSock.SendTimeout = 500;
                SpeedTestStartedEvent(this);
                do
                {

                    total_size += (double)inc;

                    string uploadCmd = "UPLOAD " + total_size + "\n"; ;
                    int ret = senderSock.Send(System.Text.Encoding.ASCII.GetBytes(uploadCmd));
                    if (ret != uploadCmd.Length)
                    {
                        Log("StarUploadTest - send receive size mismatch....sent=" + uploadCmd.Length + " and received=" + ret);
                        throw new Exception("send receive size mismatch....sent = " + uploadCmd.Length + " and received = " + ret);
                    }

                    if (isCancelled || isDoneTest)
                    {
                        break;
                    }

                    lastPacketSentTime = DateTime.Now;

                    // Example: "UPLOAD 1000000\n" is 15 bytes, so 999,985 payload bytes follow.
                    Int64 totalLengthToPost = (Int64)total_size - ret;

                    // One random buffer is reused for every full-size send. Only the last, shorter
                    // chunk gets a new buffer of the exact remaining length.
                    byte[] dataToPost = new byte[buffLenToReceive];
                    new Random().NextBytes(dataToPost);

                    var lastLogDateTime = DateTime.Now;
                    Int64 beforeSampleTotalData = 0;
                    while (totalLengthToPost > 0)
                    {
                        // post remaining data
                        if (totalLengthToPost < buffLenToReceive)
                        {

                            dataToPost = new byte[totalLengthToPost];
                            new Random().NextBytes(dataToPost);
                        }
                        SocketError outError;
                        int postLength = senderSock.Send(dataToPost, 0, dataToPost.Length, SocketFlags.None, out outError);
                        if (postLength <= 0)
                        {
                            Log("StarUploadTest -  receive size is 0....received=" + postLength);
                            throw new Exception(" receive size is 0....received=" + postLength);
                        }

                        // For uploads this counts bytes sent, and it is the value passed to the
                        // progress and finish events.
                        totalReceivedData += (Int64)postLength;
                        totalLengthToPost -= postLength;
                        beforeSampleTotalData += postLength;
                        DateTime currentTime = DateTime.Now;
                        TimeSpan ts = currentTime - lastUpdateTime;
                        if (ts.TotalMilliseconds > 0.1)
                        {
                            lastUpdateTime = currentTime;
                            timeTaken = ts.TotalSeconds;
                            DidProcessedDataEvent(this, totalReceivedData);
                        }

                        if (isCancelled || isDoneTest)
                        {
                            break;
                        }
                    }

                    DateTime localTimeStamp = DateTime.Now;
                    double totalSecsTaken = (localTimeStamp - lastPacketSentTime).TotalSeconds;
                    // Only payload bytes count toward the sample, not the command line.
                    double aSpeedSample = (beforeSampleTotalData * 8) / totalSecsTaken;
                    speedSamples.Add(aSpeedSample);

                    elapsedTimeInSeconds = (DateTime.Now - startTime).TotalSeconds;
                    inc = (int)config.inc_size;

                } while (!isCancelled && !isDoneTest && elapsedTimeInSeconds < testTimeOutInSeconds + 2);
                if (isCancelled)
                {
                    return;
                }
                isDoneTest = true;
                timeTaken = elapsedTimeInSeconds;
                Log("StarUploadTest - Total time taken for speed test is - " + elapsedTimeInSeconds + " seconds");
                Log("StarUploadTest - Total Speed Samples are - " + speedSamples.Count);

                int ignoreFromEnd = 0;
                int ignoreFromStart = 0;

                if (speedSamples.Count > 10)
                {
                    ignoreFromStart = speedSamples.Count / 4;
                    ignoreFromEnd = 2;
                }
                Log("StarUploadTest - Sampling will start from - " + ignoreFromStart + " and will end at " + (speedSamples.Count - ignoreFromEnd) +
                          " and total samples were = " + speedSamples.Count);
                double totalSpeedFromSamples = 0;
                int sampledCount = 0;
                for (int i = ignoreFromStart; i < (speedSamples.Count - ignoreFromEnd); i++)
                {
                    sampledCount++;
                    totalSpeedFromSamples += speedSamples[i];

                }
                if (sampledCount > 0)
                    totalSpeedFromSamples /= sampledCount;


                speedUsingSamples = totalSpeedFromSamples / 1000000;

                Log("StarUploadTest - final speed is " + totalSpeedFromSamples);

                DidFinishProcessingDataEvent(this, totalReceivedData);
                return;

            }
            catch (Exception E)
            {
                logger.Error("StarUploadTest - exception occured during upload speedtest.. ", E);
                DidFailedToProcessDataEvent(this, E.Message);
                return;
            }
            finally
            {
                terminateSocket();
                Log("******************************************************");
            }
        }

        #endregion  Upload Test


        /// <summary>
        /// Can run more than once per test: from CancelSpeedTest or StopSpeedTest, and again from
        /// the finally block. An error while sending QUIT is logged, and the socket is closed
        /// either way.
        /// </summary>
        private void terminateSocket()
        {
            try
            {
                isDoneTest = true;
                if (tenSecondsTimer != null)
                {
                    tenSecondsTimer.Stop();
                    tenSecondsTimer.Enabled = false;
                    tenSecondsTimer.Dispose();
                }

                if (senderSock != null && senderSock.Connected)
                {
                    String quitMsg = "QUIT\n";
                    senderSock.Send(System.Text.Encoding.ASCII.GetBytes(quitMsg));
                }
            }
            catch (Exception E)
            {
                logger.Error("unable to terminate socket...", E);
            }
            finally
            {
                if (senderSock != null)
                {
                    senderSock.Close();
                    senderSock.Dispose();
                }
            }
            // Set after cleanup whatever the outcome.
            _doneEvent.Set();
        }
    }
}
