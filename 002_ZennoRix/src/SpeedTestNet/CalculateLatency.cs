using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SpeedTestNet
{
    // Measures the round trip of PING/PONG with the speed-test server
    public class CalculateLatency
    {
        public delegate void DidCalculatedLatecy(double latency);
        public event DidCalculatedLatecy DidCalculatedLatecyEvent = (a) => { };

        public delegate void DidFailedToCalculatedLatecy(string error);
        public event DidFailedToCalculatedLatecy DidFailedToCalculatedLatecyEvent = (a) => { };

        private const int PING_COUNT = 5;

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(CalculateLatency));

        private string serverIP;
        private int serverPort;

        public CalculateLatency(string ip, int port)
        {
            serverIP = ip;
            serverPort = port;
        }

        /// <summary>
        /// Connects, does the HI/HELLO handshake, then times PING_COUNT PING/PONG round trips. Any
        /// exception raises the failure event with its message. Success is raised only after the
        /// connection is disposed, on the calling thread.
        /// </summary>
        public void StartLatencyCalculation()
        {
            double latency;
            try
            {
                using (TcpClient client = new TcpClient(serverIP, serverPort))
                {
                    NetworkStream stream = client.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    Ask(stream, reader, "HI", "HELLO");

                    // Started after the handshake, so connection setup and HELLO are not counted.
                    // Five pings totalling 100 ms give 20 ms.
                    Stopwatch stopwatch = Stopwatch.StartNew();
                    for (int i = 0; i < PING_COUNT; i++)
                    {
                        Ask(stream, reader, "PING " + DateTime.Now.Ticks, "PONG");
                    }
                    latency = stopwatch.Elapsed.TotalMilliseconds / PING_COUNT;

                    // QUIT gets no reply check, because the client is disposed right after.
                    byte[] quit = Encoding.ASCII.GetBytes("QUIT\n");
                    stream.Write(quit, 0, quit.Length);
                }
            }
            catch (Exception e)
            {
                logger.Error("Unable to calculate latency with " + serverIP + ":" + serverPort, e);
                DidFailedToCalculatedLatecyEvent(e.Message);
                return;
            }
            logger.Debug("Latency is " + latency + " ms");
            DidCalculatedLatecyEvent(latency);
        }

        /// <summary>
        /// Sends one newline-terminated ASCII command and accepts any reply that starts with the
        /// expected word. A closed connection gives null and throws like a wrong reply.
        /// </summary>
        private void Ask(NetworkStream stream, StreamReader reader, string command, string expectedReply)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(command + "\n");
            stream.Write(bytes, 0, bytes.Length);
            string reply = reader.ReadLine();
            if (reply == null || !reply.StartsWith(expectedReply))
            {
                throw new Exception("Unexpected reply to " + command + " from server: " + reply);
            }
        }
    }
}
