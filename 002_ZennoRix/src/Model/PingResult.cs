namespace ZennoRix.Model
{
    /// <summary>
    /// Ping statistics filled in by the caller. Nothing in this class derives one value from
    /// another.
    /// </summary>
    public class PingResult
    {
        public double minRTT { get; set; }
        public double maxRTT { get; set; }
        public double avgRTT { get; set; }
        public double jitter { get; set; }
        public double mos { get; set; }
        public double percentagePacketLoss { get; set; }
        public int totalNumberOfSentPackets { get; set; }
        public int totalNumberOfLostPackets { get; set; }

        /// <summary>
        /// Single-line log form. Doubles are concatenated with current-culture formatting, so the
        /// decimal separator depends on the machine's locale.
        /// </summary>
        public override string ToString()
        {
            string result = "minRtt = " + minRTT + "    maxRTT=" + maxRTT + "   avgRTT=" + avgRTT;
            result += " jitter=" + jitter + "  mos=" + mos + " ";
            result += "percentagePacketLoss = " + percentagePacketLoss + "  totalNumberOfSentPackets=" + totalNumberOfSentPackets;
            return result;
        }
    }
}
