using System;
using System.Text;

namespace ZennoRix.Model
{
    /// <summary>
    /// Text fields of one wireless interface. The backing fields start null, so any value never set
    /// prints as nothing in ToString.
    /// </summary>
    public class NetshInfo
    {
        private String name;
        private String description;
        private String guid;
        private String physicalAddress;
        private String state;
        private String ssid;
        private String bssid;
        private String networkType;
        private String radioType;
        private String authentication;
        private String cipher;
        private String connectionMode;
        private String channel;
        private String receiveRate;
        private String transmitRate;
        private String signal;
        private String profile;
        private String hostedNetworkStatus;

        /// <summary>
        /// Plain get/set wrappers over the private fields. Nothing is parsed or checked, so each
        /// value keeps whatever format the caller stored, including null.
        /// </summary>
        public string Name { get => name; set => name = value; }
        public string Description { get => description; set => description = value; }
        public string Guid { get => guid; set => guid = value; }
        public string PhysicalAddress { get => physicalAddress; set => physicalAddress = value; }
        public string State { get => state; set => state = value; }
        public string Ssid { get => ssid; set => ssid = value; }
        public string Bssid { get => bssid; set => bssid = value; }
        public string NetworkType { get => networkType; set => networkType = value; }
        public string RadioType { get => radioType; set => radioType = value; }
        public string Authentication { get => authentication; set => authentication = value; }
        public string Cipher { get => cipher; set => cipher = value; }
        public string ConnectionMode { get => connectionMode; set => connectionMode = value; }
        public string Channel { get => channel; set => channel = value; }
        public string ReceiveRate { get => receiveRate; set => receiveRate = value; }
        public string TransmitRate { get => transmitRate; set => transmitRate = value; }
        public string Signal { get => signal; set => signal = value; }
        public string Profile { get => profile; set => profile = value; }
        public string HostedNetworkStatus { get => hostedNetworkStatus; set => hostedNetworkStatus = value; }

        /// <summary>
        /// Multi-line dump: a leading blank line, then one "Label = value" line each. The order
        /// differs from the declarations: Authentication follows Bssid, and Channel comes before
        /// RadioType.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine();
            sb.AppendLine("Name = " + Name);
            sb.AppendLine("Description = " + Description);
            sb.AppendLine("Guid = " + Guid);
            sb.AppendLine("PhysicalAddress = " + PhysicalAddress);
            sb.AppendLine("State = " + State);
            sb.AppendLine("Ssid = " + Ssid);
            sb.AppendLine("Bssid = " + Bssid);
            sb.AppendLine("Authentication = " + authentication);
            sb.AppendLine("NetworkType = " + NetworkType);
            sb.AppendLine("Channel = " + Channel);
            sb.AppendLine("RadioType = " + RadioType);
            sb.AppendLine("Cipher = " + Cipher);
            sb.AppendLine("ConnectionMode = " + ConnectionMode);
            sb.AppendLine("ReceiveRate = " + ReceiveRate);
            sb.AppendLine("TransmitRate = " + TransmitRate);
            sb.AppendLine("Signal = " + Signal);
            sb.AppendLine("Profile = " + Profile);
            sb.AppendLine("HostedNetworkStatus = " + HostedNetworkStatus);
            return sb.ToString();
        }
    }
}
