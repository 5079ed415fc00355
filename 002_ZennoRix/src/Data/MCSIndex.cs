namespace ZennoRix.Data
{
    // One data rate: mode "n" rows hold HT and VHT indexes (-1 where the index does not exist), "ax" rows hold HE indexes.
    public class MCSIndex
    {
        public int Id { get; set; }
        public string BSSMode { get; set; }
        public int Width { get; set; }
        public int Streams { get; set; }
        public double GuardInterval { get; set; } // microseconds
        public double Rate { get; set; }
        public int HTIndex { get; set; }
        public int VHTIndex { get; set; }
        public int HEIndex { get; set; }
    }
}
