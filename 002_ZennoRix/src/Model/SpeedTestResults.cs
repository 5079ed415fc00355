using System;

namespace ZennoRix.Model
{
    /// <summary>
    /// Holds one test run. Each of DownloadSpeed, UploadSpeed and ConDelay writes its matching
    /// display string, while the min, max and average values have no text form.
    /// </summary>
    public class SpeedTestResults
    {
        String download;
        String upload;
        String delay;
        String ssid;
        String bssid;
        String rssi;
        String channel;
        String server;
        String time;
        String pcname;
        String pcmac;
        String pcip;
        
        DateTime createdDate;

        double downloadSpeed, uploadSpeed, maxUploadSpeed, minUploadSpeed, maxDownloadSpeed, minDownloadSpeed, avgDownloadSpeed, avgUploadSpeed;
        float conDelay, maxDelay;
        String apName;
        public long TestStartTimeInMilis { get; set; }
        /// <summary>
        /// The speed and delay setters run last and blank Download, Upload and Delay again. SSID,
        /// BSSID, RSSI, Channel, Time and the PC fields stay null.
        /// </summary>
        public SpeedTestResults()
        {
            this.Delay = "";
            this.Server = "";
            this.Upload = "";
            this.Download = "";
            this.apName = "";
            this.DownloadSpeed = 0;
            this.UploadSpeed = 0;
            this.ConDelay = 0;
        }
        public string PCName { get { return pcname; } set { pcname = value; } }
        public string PCMAC { get { return pcmac; } set { pcmac = value; } }
        public string PCIP { get { return pcip; } set { pcip = value; } }
        public String APName { get { return apName; } set { apName = value; } }
        public String Server { get { return server; } set { server = value; } }
        public float MaxDelay { get { return maxDelay; } set { maxDelay = value; } }
        public DateTime CreatedDate  { get{ return createdDate; }  set{ createdDate = value; }  }

        public float ConDelay
        {
            get
            {
                return conDelay;
            }
            set
            {
                // Zero means "no measurement", so Delay shows blank rather than "0 ms". A real
                // zero reading also shows blank.
                if (value == 0)
                {
                    Delay = "";
                }
                else
                {
                    // No rounding, and the current culture sets the decimal mark: 12.5 gives "12.5
                    // ms" or "12,5 ms".
                    Delay = Convert.ToString(value) + " ms";
                }
                conDelay = value;
            }
        }


        public double AvgDownloadSpeed { get { return avgDownloadSpeed; } set { avgDownloadSpeed = value; } }
        public double AvgUploadSpeed { get { return avgUploadSpeed; } set { avgUploadSpeed = value; } }

        public double MaxDownloadSpeed { get { return maxDownloadSpeed; } set { maxDownloadSpeed = value; } }
        public double MinDownloadSpeed { get { return minDownloadSpeed; } set { minDownloadSpeed = value; } }

        public double MaxUploadSpeed { get { return maxUploadSpeed; } set { maxUploadSpeed = value; } }
        public double MinUploadSpeed { get { return minUploadSpeed; } set { minUploadSpeed = value; } }



        public double DownloadSpeed
        {
            get
            {
                return downloadSpeed;
            }
            set
            {
                // As with ConDelay, zero blanks the display string.
                if (value == 0)
                {
                    Download = "";
                }
                else
                {
                    // "0.00" rounds to two places: 87.456 gives "87.46 Mbps".
                    Download = Convert.ToString(value.ToString("0.00")) + " Mbps";
                }
                downloadSpeed = value;
            }
        }

        public double UploadSpeed
        {
            get
            {
                return uploadSpeed;
            }
            set
            {
                if (value == 0)
                {
                    Upload = "";
                }
                else
                {
                    Upload = Convert.ToString(value.ToString("0.00")) + " Mbps";
                }
                uploadSpeed = value;
            }
        }

        



        /// <summary>
        /// Writing this directly can leave it out of step with DownloadSpeed. The next
        /// DownloadSpeed assignment overwrites it.
        /// </summary>
        public String Download {
            get
            {
                return download;
            }
            set
            {
                download = value;
            }
        }
        public String Upload {
            get
            {
                return upload;
            }
            set
            {
                upload = value;
            }
        }
        public String Delay
        {
            get
            {
                return delay;
            }
            set
            {
                delay = value;
            }
        }

        public String SSID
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
        public String BSSID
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
        public String RSSI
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
        public String Channel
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


        public String Time
        {
            get
            {
                return time;
            }
            set
            {
                time = value;
            }
        }
        /// <summary>
        /// A null BSSID is concatenated as empty text, so this never throws.
        /// </summary>
        public override string ToString()
        {
            return "SpedTestData: " + this.BSSID;
        }
    }
}
