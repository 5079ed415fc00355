using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace ZennoRix.Session
{
    /// <summary>
    /// One row per speed test in speed_test_data. The database generates Id, and the creation time
    /// is in whole seconds.
    /// </summary>
    [Table("speed_test_data")]
    public class SpeedTestSessionData
    {
        [Key]
        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public int Id { get; set; }
        public string SSID { get; set; }
        public string BSSID { get; set; }
        public int RSSI { get; set; }
        public string Server { get; set; }
        public int Channel { get; set; }
        public long CreatedDateInSeconds { get; set; }
        public double UpSpeed { get; set; }
        public double DownSpeed { get; set; }
        public double Delay { get; set; }
    }
}
