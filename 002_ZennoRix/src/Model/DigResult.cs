namespace ZennoRix.Model {
    /// <summary>
    /// Summary of one DNS query. The counts are ushort, matching the 16-bit section counters of a
    /// DNS header.
    /// </summary>
    class DigResult {
        public string host { get; set; }
        public string completedTime { get; set; }
        public string responserCode { get; set; }
        public ushort questionsCount { get; set; }
        public ushort answersCount { get; set; }
        public long queryTime { get; set; }
        public ushort nsCount { get; set; }
        public ushort arCount { get; set; }
        public string nsAddress { get; set; }
        public string connectedSSID { get; set; }
        public string connectedBSSID { get; set; }

        /// <summary>
        /// Single-line log form. Null string properties print as nothing, because C# concatenation
        /// treats null as empty.
        /// </summary>
        public override string ToString() {
            string result = "host = " + host + "    completedTime=" + completedTime + "   responserCode=" + responserCode;
            result += " questionsCount=" + questionsCount + "  answersCount=" + answersCount + " ";
            result += "queryTime = " + queryTime + "  nsCount=" + nsCount;
            result += "arCount = " + arCount + "  nsAddress=" + nsAddress;
            result += "connectedSSID = " + connectedSSID + "  connectedBSSID=" + connectedBSSID;
            return result;
        }
    }
}
