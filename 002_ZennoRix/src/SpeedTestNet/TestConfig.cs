namespace SpeedTestNet
{
    /// <summary>
    /// Immutable test profile. start_size, inc_size and buff_size are byte counts, min_test_time_ms
    /// is in milliseconds, and the managers truncate concurrency to int when sizing their
    /// done-event array.
    /// </summary>
    public class TestConfig
    {
        public TestConfig(double ssize, double msize, double incsize, double buffsize, double mintesttime,double conc,string lbl)
        {
            start_size = ssize;
            max_size = msize;
            inc_size = incsize;
            buff_size = buffsize;
            min_test_time_ms = mintesttime;
            concurrency = conc;
            label = lbl;
        }

        public double start_size { get; }
        public double max_size { get; }
        public double inc_size { get; }
        public double buff_size { get; }
        public double min_test_time_ms { get; }
        public double concurrency { get; }
        public string label { get; }
    }
}
