using System;
using System.Net.NetworkInformation;

namespace CoreWlcClient
{
    /// <summary>
    /// Pings a host a fixed number of times in sequence and summarizes round-trip times, loss,
    /// jitter and a MOS score.
    /// </summary>
    internal class ICMPPingHelper
    {
       
        private String hostToPing;
        private int numberOfPacketsToSend;
        private Ping ping;
        public ICMPPingHelper(String host,int packetstosend)
        {
            hostToPing = host;
            numberOfPacketsToSend = packetstosend;
        }

        public PingResult startPingingToHost()
        {
            // A reply slower than 200 ms counts as lost.
            int echoTimeout = 200; // 200 ms
            // -1 marks "no sample yet", so the first successful reply replaces both bounds.
            double minLatency = -1, maxLatency = -1;
            double prevRTT = -1, sumOfAllRTTs = 0.0;
            double totalNumberOfLostPackets = 0.0;
            double totalJitter = 0.0;
            double totalSamplesForJitter = 0.0;
            double totalNumberOfReceivedPackets = 0.0;

            Logger.Log("ICMPPingHelper: Starting pinging to host : " + hostToPing);
            ping = new Ping();
            for (int i=0; i<numberOfPacketsToSend; i++)
            {
                // Send is synchronous. An exception, such as for an unresolvable host, propagates
                // to the caller.
                PingReply pReply = ping.Send(hostToPing, echoTimeout);
                if (pReply.Status == IPStatus.Success)
                {
                    double clatency = pReply.RoundtripTime;
                    sumOfAllRTTs += clatency;
                    if (clatency > maxLatency)
                    {
                        maxLatency = clatency;
                    }

                    if (clatency < minLatency || minLatency ==-1)
                    {
                        minLatency = clatency;
                    }

                    // Jitter uses only consecutive successful replies, because a loss resets
                    // prevRTT. RTTs 10, 14, lost, 20, 17 give differences 4 and 3, so jitter is
                    // 3.5.
                    if (prevRTT == -1)
                    {
                        prevRTT = clatency;
                    }
                    else
                    {
                        //calculate the jitter value and add to total jitter
                        totalJitter += Math.Abs(prevRTT - clatency);
                        totalSamplesForJitter++;
                        prevRTT = clatency;
                    }
                    totalNumberOfReceivedPackets++;
                }
                else
                {
                    prevRTT = -1;
                    totalNumberOfLostPackets++;
                }
            }

            PingResult pRes = new PingResult();
            Logger.Log("ICMPPingHeldper: Done pinging - jitter sum of all packet is:"+totalJitter.ToString()+ " for total "+totalNumberOfReceivedPackets.ToString()+" packet, lost packet count is - "+totalNumberOfLostPackets.ToString());
            // Also taken when numberOfPacketsToSend is 0, which reports 100% loss of 0 packets.
            // Jitter keeps its default here.
            if (totalNumberOfReceivedPackets == 0)
            {
                //all the packets were lost, so set latency as 0 and packet as 100 and return

                Logger.Log("ICMPingHelper: all ICMP packets were lost....");
                pRes.minRTT = 0.0;
                pRes.maxRTT = 0.0;
                pRes.avgRTT = 0.0;
                pRes.percentagePacketLoss = 100.0;
                pRes.totalNumberOfSentPackets = numberOfPacketsToSend;
                pRes.totalNumberOfLostPackets = numberOfPacketsToSend;
                pRes.mos = 0.0;

            }
            else
            {
                Logger.Log("ICMPPingHelper: some packets were sent successfully so processing for results...");

                //some packets were the sent properly, do mos calculation and return the result

                double tmpAvgLatency = 0;
                if (totalNumberOfReceivedPackets <= 0 || sumOfAllRTTs <= 0)
                {
                    tmpAvgLatency = 0;
                }
                else
                {
                    // The divisor equals the received count. All-zero RTTs give an average of 0.
                    tmpAvgLatency = Math.Round(sumOfAllRTTs / (numberOfPacketsToSend - totalNumberOfLostPackets), 2);
                }
                    
                // Rounding happens before scaling, so loss is a whole percent. For example, 1 lost
                // of 3 gives 0.33, which becomes 33.
                double packetLoss = Math.Round(totalNumberOfLostPackets / numberOfPacketsToSend, 2);
                packetLoss *= 100;



                pRes.minRTT = minLatency;
                pRes.maxRTT = maxLatency;
                pRes.avgRTT = tmpAvgLatency;
                pRes.percentagePacketLoss = packetLoss;
                pRes.totalNumberOfLostPackets = (int)totalNumberOfLostPackets;
                pRes.totalNumberOfSentPackets = numberOfPacketsToSend;


                //calculate jitter value
                if (totalJitter <= 0 || totalSamplesForJitter==0)
                {
                    pRes.jitter = 0.0;
                }
                else
                {
                    pRes.jitter = Math.Round(totalJitter / totalSamplesForJitter, 2);
                }

                if (Double.IsNaN(pRes.jitter))
                {
                    Logger.Log("ICMPPingHelper: calculated jitter is NaN so resetting to 0 totalJitter="+totalJitter.ToString()+ 
                                    " totalSamplesForJitter="+totalSamplesForJitter.ToString());
                    pRes.jitter = 0.0;
                }

                // Effective latency is average + 2 × jitter + 10 ms. Average 30 and jitter 5 give
                // 50, so R = 93.2 − 1.25 = 91.95, and with no loss MOS ≈ 4.38.
                double avgLatencyMoss = tmpAvgLatency + pRes.jitter * 2 + 10;

                double R = 0.0;
                if (avgLatencyMoss < 160)
                {
                    R = 93.2 - (avgLatencyMoss / 40);
                }
                else
                {
                    // Beyond 160 ms each 10 ms costs one point, instead of each 40 ms. Both
                    // branches give 89.2 at 160.
                    R = 93.2 - ((avgLatencyMoss - 120) / 10);
                }

                // Each percent of loss costs 2.5 points of R.
                R -= (packetLoss * 2.5);

                double mos = 1 + (0.035 * R) + (0.000007 * R * (R - 60) * (100 - R));

                pRes.mos = Math.Round(mos, 2);

                if (Double.IsNaN(pRes.mos))
                {
                    Logger.Log("ICMPPingHelper: calculated mos was NaN so resetting ot 0...");
                    pRes.mos = 0;
                }

            }

            Logger.Log("ICMPPingHelper: Done pinging to host (" + hostToPing + ") and result is : " + pRes.ToString());

            return pRes;
        }

        public void cancelPing()
        {
            if (ping != null)
                ping.SendAsyncCancel();
        }

        
    }


}
