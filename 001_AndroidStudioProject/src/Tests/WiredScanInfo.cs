using System;
using System.Text;

namespace CoreWlcClient
{
    public class WiredScanInfo
    {

        string ipAddress;
        string macAddress;
        string type;
        DateTime lastSeen;

        public string IpAddress
        {
            get { return ipAddress; }
            set { ipAddress = value; }
        }

        public string MacAddress
        {
            get { return macAddress; }
            set { macAddress = value; }
        }
        public string Type
        {
            get { return type; }
            set { type = value; }
        }
        public DateTime LastSeen
        {
            get { return lastSeen; }
            set { lastSeen = value; }
        }

        /// <summary>
        /// Emits one tag per line in the order shown; a null field becomes an empty element, and
        /// values are inserted as they stand.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<IpAddress>" + ipAddress + "</IpAddress>");
            sb.AppendLine("<MacAddress>" + macAddress + "</MacAddress>");
            // DateTime.ToString() follows the current culture, so this text varies between
            // machines.
            sb.AppendLine("<LastSeen>" + lastSeen.ToString() + "</LastSeen>");
            sb.AppendLine("<Type>" + type + "</Type>");

            return sb.ToString();
        }
    }
}
