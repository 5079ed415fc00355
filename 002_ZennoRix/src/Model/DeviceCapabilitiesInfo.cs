using log4net;
using System.Text;

namespace ZennoRix.Model
{
    /// <summary>
    /// Wi-Fi adapter capability values kept as text. Every property starts empty, so an unset value
    /// prints as a bare label.
    /// </summary>
    class DeviceCapabilitiesInfo
    {
        public string Vendor { get; set; } = "";
        public string Provider { get; set; } = "";
        public string RadioTypes { get; set; } = "";
        public string FirmwareVersion { get; set; } = "";
        public string ProtectedFrames { get; set; } = "";
        public string Dot11KNeighbor { get; set; } = "";
        public string FastTransition { get; set; } = "";
        public string MuMimo { get; set; } = "";
        public string BSSTransition { get; set; } = "";
        public string TxSpatialStream { get; set; } = "";
        public string RxSpatialStream { get; set; } = "";

        /// <summary>
        /// Multi-line log dump: a leading blank line, then one "Name = value" line per property in
        /// declaration order.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine();
            sb.AppendLine("Vendor = " + Vendor);
            sb.AppendLine("Provider = " + Provider);
            sb.AppendLine("RadioTypes = " + RadioTypes);
            sb.AppendLine("FirmwareVersion = " + FirmwareVersion);
            sb.AppendLine("ProtectedFrames = " + ProtectedFrames);
            sb.AppendLine("Dot11KNeighbor = " + Dot11KNeighbor);
            sb.AppendLine("FastTransition = " + FastTransition);
            sb.AppendLine("MuMimo = " + MuMimo);
            sb.AppendLine("BSSTransition = " + BSSTransition);
            sb.AppendLine("TxSpatialStream = " + TxSpatialStream);
            sb.AppendLine("RxSpatialStream = " + RxSpatialStream);
            return sb.ToString();
        }
    }
}
