using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZennoRix.Session
{
    /// <summary>
    /// One stored ping measurement in ping_results. The database generates Id on insert.
    /// </summary>
    [Table("ping_results")]
    public class PingResultsSessionData
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public string Host { get; set; }
        public double AvgLatency { get; set; }
        public double MaxLatency { get; set; }
        public double MinLatency { get; set; }
        public double Jitter { get; set; }
        public double PercentagePacketLoss { get; set; }
        public double MOS { get; set; }
        public int TotalNumberOfSentPackets { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Creation time is kept as a whole-seconds long, not a date type.
        /// </summary>
        public long CreatedDateInSeconds { get; set; }
        public string SSID { get; set; }
        public string BSSID { get; set; }
        public int RSSI { get; set; }
        public int Channel { get; set; }
        public int ChannelWidth { get; set; }
        public double Band { get; set; }

        /// <summary>
        /// Defaults to true, so a row counts as WAN unless the caller sets it false.
        /// </summary>
        public bool isWAN { get; set; } = true;
    }
}
