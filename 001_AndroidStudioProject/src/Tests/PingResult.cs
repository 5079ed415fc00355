using System;

namespace CoreWlcClient
{
    public class PingResult
    {
        public double minRTT { get; set; }
        public double maxRTT { get; set;}
        public double avgRTT { get; set; }
        public double jitter { get; set; }
        public double mos { get; set; }
        public double percentagePacketLoss { get; set; }
        public int totalNumberOfSentPackets { get; set; }

        public int totalNumberOfLostPackets { get; set; }

        /// <summary>
        /// Declared without override, so this text is produced only through a PingResult-typed
        /// reference; an object-typed call still returns the default type name.
        /// </summary>
        public String ToString()
        {
            string res= "minRtt = " + minRTT.ToString() + "    maxRTT=" + maxRTT.ToString() + "   avgRTT=" + avgRTT.ToString();
            res += " jitter=" + jitter.ToString() + "  mos=" + mos.ToString()+" ";
            res += "percentagePacketLoss = " + percentagePacketLoss.ToString()+"  totalNumberOfSentPackets="+totalNumberOfSentPackets.ToString();
            return res;
        }
    }
}
