namespace CoreWlcClient
{
    /// <summary>
    /// Holds details of the current Wi-Fi connection as strings, filled by
    /// NetworkInformation.getNetworkInformation. Fields that are never set stay null.
    /// </summary>
    public class NetworkInfoUtil
    {
        string ssid;
        string rssi;
        string channel;
        string bssid;
        string security;
        string radio;
        string channelWidth;	
        public string interfaceName { get; set; }
        public string chnnelBand { get; set; }
        public string phyMode { get; set; }
        public string txRate { get; set; }
        public string txPower { get; set; }
        public string country { get; set; }
        
        public string ChannelWidth
        {
            get
            {
                return channelWidth;
            }
            set
            {
                channelWidth = value;
            }
        }

            
        public string Bssid
        {
            get
            {
                return bssid;
            }
            set
            {
                bssid = value;
            }
        }

        public string Ssid
        {
        	get
        	{
        		return ssid;
        	}
        	set
        	{
        		ssid = value;
        	}
        }

        public string Rssi
        {
        	get
        	{
        		return rssi;
        	}
        	set
        	{
        		rssi = value;
        	}
        }

        public string Channel
        {
        	get
        	{
        		return channel;
        	}
        	set
        	{
        		channel = value;
        	}
        }

        public string Security
        {
        	get
        	{
        		return security;
        	}
        	set
        	{
        		security = value;
        	}
        }

        public string Radio
        {
        	get
        	{
        		return radio;
        	}
        	set
        	{
        		radio = value;
        	}
        }

        /// <summary>
        /// Comma-joined ssid, bssid, rssi, channel and width, for example
        /// "Net,0A:1B:2C:3D:4E:5F,-60,6,20". Null fields appear as empty parts.
        /// </summary>
        public override string ToString()
        {
            return ssid + "," + bssid + "," + rssi + "," + channel + "," + channelWidth;
        }
    }
}
