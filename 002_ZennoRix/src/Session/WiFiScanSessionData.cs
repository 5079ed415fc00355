using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZennoRix.Session
{
    /// <summary>
    /// One scanned access point row in wifi_scan_data. The database generates Id on insert.
    /// </summary>
    [Table("wifi_scan_data")]
    public class WiFiScanSessionData
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public string BSSID { get; set; }
        public string SSID { get; set; }
        public int Channel { get; set; }
        public double Band { get; set; }
        public int RSSI { get; set; }
        public int ChannelWidth { get; set; }
        /// <summary>
        /// LastSeenInSeconds and TimeStamp are separate longs, and neither is interpreted here.
        /// </summary>
        public long LastSeenInSeconds { get; set; }
        public string Radio { get; set; }
        public double BeaconInterval { get; set; }
        public string CapabilityHex { get; set; }
        public long TimeStamp { get; set; }
        public byte[] IEData { get; set; }
        public string Tag { get; set; }
        public string BSSIDNote { get; set; }
    }
}
