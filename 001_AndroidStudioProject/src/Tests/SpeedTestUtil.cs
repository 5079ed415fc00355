using System;
using System.Text;
using System.ComponentModel;
using System.Reflection;

namespace CoreWlcClient
{
    /// <summary>
    /// Carries one speed test's results as text. ToString prints every public property as a "Name :
    /// value" line.
    /// </summary>
    public class SpeedTestUtil
    {
        private String status;
        /// <summary>
        /// These five start as "" and the other strings start as null. ToString prints nothing
        /// after the colon for either.
        /// </summary>
        private String speedDelay = "", gatewayDelay = "", txRate = "", gatewayIp = "", rssi = "";

        public String SpeedDelay
        {
            get { return speedDelay; }
            set { speedDelay = value; }
        }

        public String GatewayDelay
        {
            get { return gatewayDelay; }
            set { gatewayDelay = value; }
        }

        public String TxRate
        {
            get { return txRate; }
            set { txRate = value; }
        }

        public String GatewayIP
        {
            get { return gatewayIp; }
            set { gatewayIp = value; }
        }

        public String RSSI
        {
            get { return rssi; }
            set { rssi = value; }
        }

        public String Status
        {
            get { return status; }
            set { status = value; }
        }

        private String url;

        public String Url
        {
            get { return url; }
            set { url = value; }
        }
        private long size;

        public long Size
        {
            get { return size; }
            set { size = value; }
        }
        private String speed;

        public String Speed
        {
            get { return speed; }
            set { speed = value; }
        }
        private String upSpeed;

        public String UpSpeed
        {
            get { return upSpeed; }
            set { upSpeed = value; }
        }
        private double time;

        public double Time
        {
            get { return time; }
            set { time = value; }
        }

        private String ssid;

        public String SSID
        {
            get { return ssid; }
            set { ssid = value; }
        }

        private String bssid;

        public String BSSID
        {
            get { return bssid; }
            set { bssid = value; }
        }

        private String channel;

        public String Channel
        {
            get { return channel; }
            set { channel = value; }
        }

        /// <summary>
        /// Reflection lists the public properties, so a new property appears here with no change. A
        /// getter that throws ends the listing.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            try
            {
                //Get the description and name of the properties.
                foreach (PropertyDescriptor
                   descriptor in TypeDescriptor.GetProperties(this))
                {
                    builder.AppendLine(String.Format("{0} : {1} ", descriptor.Name,
                       descriptor.GetValue(this)));
                }
                return builder.ToString();
            }
            catch (Exception e)
            {
                // Lines built before the failure are kept and the marker line follows them. The
                // exception is logged, not rethrown.
                Logger.Log("SpeedTestUtils.ToString() - Got exception as :", e.ToString());
                builder.AppendLine(" :::: SpeedTestUtils- can't generate string representation of class");
                return builder.ToString();
            }
        }
    }
}
