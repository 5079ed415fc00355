using System.Collections.Generic;

namespace ZennoRix.Classes.Lib.Wlan
{
    /// <summary>
    /// Describes one bit field of an element: its name, width in bits and the meaning of its values.
    /// </summary>
    public class IEConfigObject
    {
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string OutputFormat { get; set; }
        public int BitLength { get; set; }
        public Dictionary<int, string> ValuesMapping { get; set; }
    }
}
