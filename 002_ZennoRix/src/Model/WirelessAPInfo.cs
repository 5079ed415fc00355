using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZennoRix.Model
{
    /// <summary>
    /// One scanned access point. Nearly every value is kept as text, and only a few setters
    /// (Amendments, Security, ChannelWidth, Channel, BSSID) derive extra values.
    /// </summary>
    public class WirelessAPInfo
    {
        #region Variables
        /// <summary>
        /// String fields the constructor does not set (bssid, encryption, authentication, radio,
        /// networkType and others) start as null, so callers must not assume every string property
        /// is non-null.
        /// </summary>
        String ssid, bssid, rssi, encryption, channel, speed, authentication, networkType, ibss, radio, lastSeen, channelwidth, channeloffset, numberOfStreams, maxdatarates,
            minDataRate, sgi20, sgi40, wps, gce, pce, supporteddatarates, basicRates, countrycode, iedata, latitude, longitude, hpe, channelBandString, vendoroui, connectedclientsString,
            apName, noise, join, signalToNoiseRatio, protectionMode, channelUtilization, tag, r80211r, security, _AKM, timeStamp, capabilityHex, mfp;
        /// <summary>
        /// bssidAsNumber stays 0 until BSSID is assigned, because only that setter writes it.
        /// </summary>
        long bssidAsNumber, timeStampAsLong, timeInMillis;
        /// <summary>
        /// The constructor runs after this initializer and sets the count to 0, so a new instance
        /// reports 0, not -1.
        /// </summary>
        int connectedclients = -1;
        bool isConnected, isChecked, isItLost;
        double channelBand;
        public byte[] rawIEData;
        #endregion

        #region Constructor
        /// <summary>
        /// Defaults keep most displayed strings non-null, and numeric-looking fields hold "0".
        /// </summary>
        public WirelessAPInfo()
        {
            ssid = "";
            rssi = "0";
            channel = "0";
            // Defaults to the 2.4 band until a caller sets ChannelBand.
            channelBand = 2.4;
            speed = "0";
            // Local time, formatted with the current culture, so the text differs between
            // machines.
            lastSeen = System.DateTime.Now.ToString();
            // Assigned to the field directly, bypassing the ChannelWidth setter, so
            // OriginalChannelWidth stays 0 until the property is set.
            channelwidth = "20";
            channeloffset = "";
            numberOfStreams = "";
            maxdatarates = "";
            sgi20 = "";
            sgi40 = "";
            wps = "No";
            pce = "";
            gce = "";
            iedata = "";
            supporteddatarates = "";
            countrycode = "";
            isConnected = false;
            vendoroui = "";
            ibss = "No";
            deviceName = "";
            // Overrides the -1 from the field initializer.
            connectedclients = 0;
            apName = "";
            noise = "";
            join = "";
            signalToNoiseRatio = "";
            protectionMode = "";
            channelUtilization = "";
            tag = "";
            r80211r = "";
            isChecked = true;
        }
        #endregion

        #region Properties
        public bool IsLoadedFromFile { get; set; }

        public string AmendmentsForSorting { get; set; }

        public int MCSIndex { get; set; }

        List<string> amendments;
        /// <summary>
        /// The sort key is rebuilt only for a non-empty list. Setting null or an empty list keeps
        /// the previous AmendmentsForSorting. For example, ["a","n","ac"] gives "anac".
        /// </summary>
        public List<string> Amendments { 
            get { 
                return amendments; 
            } 
            set { 
                amendments = value;
                if (amendments != null && amendments.Count > 0)
                {
                    AmendmentsForSorting = string.Join("", amendments);
                }
            } 
        }


        /// <summary>
        /// The value is stored unchanged, and the getter returns it as given.
        /// </summary>
        public long TimeInMillis
        {
            get
            {
                return timeInMillis;
            }
            set
            {
                timeInMillis = value;
                TimeSpan lastSeenTimeSpan = TimeSpan.FromMilliseconds(timeInMillis);
                DateTime lastseendatetime = new DateTime(1970, 1, 1) + lastSeenTimeSpan;
                // we will find if the AP is older than 60 seconds, if it is, then it is lost

                if ((DateTime.UtcNow - lastseendatetime).TotalSeconds > 60)
                {
                    IsItLost = true;
                }
                else IsItLost = false;
            }
        }

        /// <summary>
        /// A record loaded from file always reports false, whatever the field holds.
        /// </summary>
        public bool IsItLost
        {
            get { 
                if (IsLoadedFromFile) return false;
                return isItLost; 
            }
            set { }
        }

        public double BeaconInterval { get; set; }

        public String TimeStamp
        {
            get
            {
                return timeStamp;
            }
            set
            {
                timeStamp = value;
            }
        }
        public long TimeStampAsLong { get; set; }

        public String MFP
        {
            get { 
                return mfp; 
            }
            set 
            { mfp = value; 
            }
        }

        public int ConnectedClients
        {
            get
            {
                return connectedclients;
            }
            set
            {
                connectedclients = value;
            }
        }

        public String CapabilityHex
        {
            get
            {
                return capabilityHex;
            }
            set
            {
                capabilityHex = value;
            }
        }

        public String ConnectedClientsStr
        {
            get
            {
                return connectedclientsString;
            }
            set
            {
                connectedclientsString = value;
            }
        }

        public string SecurityStrForSorting { get; set; }

        public String Security
        {
            get { 
                return security; 
            }
            set 
            { 
                security = value;
                // Null or empty keeps the previous sort key. Otherwise slashes are dropped, so
                // "WPA2/WPA3" sorts as "WPA2WPA3".
                if (!string.IsNullOrEmpty(value)) { 
                    SecurityStrForSorting = value.Replace("/", "");
                }
            }
        }

        public String AKM
        {
            get { return _AKM; }
            set { _AKM = value; }
        }

        String deviceName;
        public String DeviceName
        {
            get
            {
                return deviceName;
            }
            set
            {
                deviceName = value;
            }
        }

        int id;

        public int ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }
        String testID;

        public String TestID
        {
            get
            {
                return testID;
            }
            set
            {
                testID = value;
            }
        }

        public String ieData
        {
            get
            {
                return iedata;
            }
            set
            {
                iedata = value;
            }
        }
        public String VendorOUI
        {
            get
            {
                return vendoroui;
            }
            set
            {
                vendoroui = value;
            }
        }
        public bool IsConnected
        {
            get
            {
                return isConnected;
            }
            set
            {
                isConnected = value;
            }
        }

        public double ChannelBand
        {
            get
            {
                return channelBand;
            }
            set
            {
                channelBand = value;
            }
        }
        public String ChannelBandStr
        {
            get
            {
                return channelBandString;
            }
            set
            {
                channelBandString = value;
            }
        }
        public String CountryCode
        {
            get
            {
                return countrycode;
            }
            set
            {
                countrycode = value;
            }
        }
        public String SupportedDataRates
        {
            get
            {
                return supporteddatarates;
            }
            set
            {
                supporteddatarates = value;
            }
        }

        public int ChannelSegmentZero { get; set; }
        public int ChannelSegmentOne { get; set; }

        int startFrequency; int endFrequency;
        public int StartFrequency { get {  return startFrequency; } }
        public int EndFrequency { get { return endFrequency; } }

        public String ChannelWidth
        {
            get
            {
                return channelwidth;
            }
            set
            {
                // The value is converted before anything is stored. A non-integer such as "40+" is
                // swallowed and leaves both channelwidth and OriginalChannelWidth unchanged, while
                // "40" stores "40" and 40. Convert.ToInt32 turns null into 0, so null stores null
                // and 0.
                try
                {
                    OriginalChannelWidth = Convert.ToInt32(value);
                    channelwidth = value;
                }
                catch (Exception)
                {

                }
            }
        }

        public String ChannelOffset
        {
            get
            {
                return channeloffset;
            }
            set
            {
                channeloffset = value;
            }
        }

        public String NumberOfStreams
        {
            get
            {
                return numberOfStreams;
            }
            set
            {
                numberOfStreams = value;
            }
        }

        public String MinDataRate
        {
            get
            {
                return minDataRate;
            }
            set
            {
                minDataRate = value;
            }
        }
        public String MaxDataRate
        {
            get
            {
                return maxdatarates;
            }
            set
            {
                maxdatarates = value;
            }
        }
        public String SGI20
        {
            get
            {
                return sgi20;
            }
            set
            {
                sgi20 = value;
            }
        }
        public String SGI40
        {
            get
            {
                return sgi40;
            }
            set
            {
                sgi40 = value;
            }
        }

        public String WPS
        {
            get
            {
                return wps;
            }
            set
            {
                wps = value;
            }
        }

        public String GCE
        {
            get
            {
                return gce;
            }
            set
            {
                gce = value;
            }
        }
        public String PCE
        {
            get
            {
                return pce;
            }
            set
            {
                pce = value;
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
        public string ChannelsBeforePrimaryChannel { get; set; }
        public string ChannelsAfterPrimaryChannel { get; set; }
        public int OriginalChannel { get; set; }

        public int OriginalChannelWidth { get; set; }
        public String Channel
        {
            get
            {
                return channel;
            }
            // Unlike ChannelWidth, a non-numeric value throws FormatException to the caller after
            // channel has already been stored, so OriginalChannel keeps its earlier number.
            set
            {
                channel = value;
                OriginalChannel = Convert.ToInt32(value);
            }
        }
        public String Encryption
        {
            get
            {
                return encryption;
            }
            set
            {
                encryption = value;
            }
        }

        public String BSSID
        {
            get
            {
                return bssid;
            }
            // Colons are stripped and the rest is parsed as hexadecimal. For example,
            // "00:1A:2B:3C:4D:5E" becomes 112394521950. A 48-bit address always fits in a long.
            // Dash separators or null make the setter throw after bssid is already stored.
            set
            {
                bssid = value;
                bssidAsNumber = Convert.ToInt64(bssid.Replace(":", ""), 16);
            }
        }

        public string VendorAndBSSID { get; set; }

        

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
        public String BasicRates
        {
            get
            {
                return basicRates;
            }
            set
            {
                basicRates = value;
            }
        }

        public String Speed
        {
            get
            {
                return speed;
            }
            set
            {
                speed = value;
            }
        }
        public String Authentication
        {
            get
            {
                return authentication;
            }
            set
            {
                authentication = value;
            }
        }

        public String Radio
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

        public String NetworkType
        {
            get
            {
                return networkType;
            }
            set
            {
                networkType = value;
            }
        }
        public String IBSS
        {
            get
            {
                return ibss;
            }
            set
            {
                ibss = value;
            }
        }
        public String LastSeen
        {
            get
            {
                return lastSeen;
            }
            set
            {
                lastSeen = value;
            }
        }
        public String Noise
        {
            get
            {
                return noise;
            }
            set
            {
                noise = value;
            }
        }
        public String APName
        {
            get
            {
                return apName;
            }
            set
            {
                apName = value;
            }
        }
        public String Join
        {
            get
            {
                return join;
            }
            set
            {
                join = value;
            }
        }
        public String SignalToNoiseRatio
        {
            get
            {
                return signalToNoiseRatio;
            }
            set
            {
                signalToNoiseRatio = value;
            }
        }
        public String ProtectionMode
        {
            get
            {
                return protectionMode;
            }
            set
            {
                protectionMode = value;
            }
        }
        public String ChannelUtilization
        {
            get
            {
                return channelUtilization;
            }
            set
            {
                channelUtilization = value;
            }
        }
        public String Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }
        public String R80211r
        {
            get
            {
                return r80211r;
            }
            set
            {
                r80211r = value;
            }
        }
        #endregion

        /// <summary>
        /// Returns the value derived in the BSSID setter, or 0 if BSSID was never set.
        /// </summary>
        public long getBssidNubmer()
        {
            return bssidAsNumber;
        }

        /// <summary>
        /// Looks up a public instance property by exact, case-sensitive name. An unknown name and a
        /// getter that throws both give null, the same result as a property whose value is null.
        /// </summary>
        public Object GetPropertyValue(String propertyName)
        {
            try
            {
                return this.GetType().GetProperty(propertyName).GetValue(this, null);
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Starts with a blank line, one "Name = value" line per field. Null fields print as an
        /// empty value.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine();
            sb.AppendLine("BSSID = "+bssid);
            sb.AppendLine("SSID = " + ssid);
            sb.AppendLine("RSSI = " + rssi);
            sb.AppendLine("CONNECTED = " + isConnected.ToString());
            sb.AppendLine("NETWORK TYPE = " + networkType);
            sb.AppendLine("IBSS = " + ibss);
            sb.AppendLine("Encryption = " + encryption);
            sb.AppendLine("Authentication = " + authentication);
            sb.AppendLine("Radio = " + radio);
            sb.AppendLine("Channel = " + channel);
            sb.AppendLine("ChannelWidth = " + channelwidth);
            sb.AppendLine("ChannelOffset = " + channeloffset);
            sb.AppendLine("ChannelBand = " + channelBand.ToString());
            sb.AppendLine("OriginalChannel = " + OriginalChannel.ToString());
            sb.AppendLine("SGI20 = " + sgi20);
            sb.AppendLine("SGI40 = " + sgi40);
            sb.AppendLine("NumberOfStreams = " + numberOfStreams);
            sb.AppendLine("MaxDataRate = " + maxdatarates);
            sb.AppendLine("WPS = " + wps);
            sb.AppendLine("PCE = " + pce);
            sb.AppendLine("GCE = " + gce);
            sb.AppendLine("SupportedDataRates = " + supporteddatarates);
            sb.AppendLine("CC = " + countrycode);
            sb.AppendLine("LastSeen = " + lastSeen);
            sb.AppendLine("Noise = " + noise);
            sb.AppendLine("APName = " + apName);
            sb.AppendLine("Join = " + join);
            sb.AppendLine("SignalToNoiseRatio = " + signalToNoiseRatio);
            sb.AppendLine("ProtectionMode = " + protectionMode);
            sb.AppendLine("ChannelUtilization = " + channelUtilization);
            sb.AppendLine("Tag = " + tag);
            sb.AppendLine("R80211R = " + r80211r);
            return sb.ToString();
        }
    }
}
