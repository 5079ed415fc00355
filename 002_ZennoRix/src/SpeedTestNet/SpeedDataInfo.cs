namespace SpeedTestNet
{
    /// <summary>
    /// Plain data holder with no checks; unset fields stay false, null or zero.
    /// </summary>
    public class SpeedDataInfo
    {
        public bool isFailed { get; set; }
        public string serverURL { get; set; }
        public long totalData { get; set; }
        public double speed { get; set; }
        public double sampledSpeed { get; set; }
        public double totalExecutionTime { get; set; }
    }
}
