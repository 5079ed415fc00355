using System.Collections.Generic;
using System.Text;

namespace ZennoRix.Classes.Lib.Wlan
{
    public class TypeNSettings
    {
        public bool isSAEAKMPresent { get; set; }

        public bool Is40Mhz;
        /// <summary>
        /// Stays -1 until a value is assigned. VHTWidthIndex and TPC use the same default.
        /// </summary>
        public int ChannelWidth { get; set; } = -1;
        public bool ShortGi20MHz;
        public bool ShortGi40MHz;
        public uint PrimaryChannel;
        public int ChannelCenterSegment0 { get; set; }
        public int ChannelCenterSegment1 { get; set; }
        public bool SecondaryChannelLower;
        public int SecondaryChannelOffset;
        public int Streams;
        public string SupportedRates { get; set; }
        public string CountryCode;
        public string WPS = "No";
        public string GCE;
        public string PCE;
        public string DeviceName;
        public string ConnectedClients = "0";
        public string ChannelUtilization = "-1";
        public string ProtectionMode = "N/A";
        public string MobilityDomain { get; set; }
        public List<double> Rates;
        public string Authentication;
        public string Encryption;
        public string IBSS;
        public string SSID { get; set; }
        public string Radio;
        public string minRate;
        public string FirstPCE { get; set; }
        public string FirstAKM { get; set; }
        public string MFP { get; set; }
        public int TPC = -1;
        public int VHTWidthIndex { get; set; } = -1;
        public bool isHTOpPresent { get; set; }  
        public bool isHEOpPresent { get; set; }
        public bool isERPProtectionDetected { get; set; }
        public bool isACIWMMChangesSuggested { get; set; }
        public bool isWMMEnabled { get; set; }
        public bool is40MHzIntolerant { get; set; }
        public bool isRNRDetected { get; set; }
        public bool isSTBCDetected { get; set; }
        public List<string> Amendments = new List<string>();
        public List<IEElement> ParsedElements;
        public List<string> modes = new List<string>();

        /// <summary>
        /// Both lists are created here, so they are never null after this constructor.
        /// </summary>
        public TypeNSettings()
        {
            Rates = new List<double>();
            ParsedElements = new List<IEElement>();
        }

        /// <summary>
        /// Copies only the fields assigned below. Every other field keeps its initializer value,
        /// e.g. ChannelWidth and TPC stay -1 and Amendments and modes start empty.
        /// </summary>
        public TypeNSettings(TypeNSettings settings)
        {
            this.Is40Mhz = settings.Is40Mhz;
            this.ShortGi20MHz = settings.ShortGi20MHz;
            this.ShortGi40MHz = settings.ShortGi40MHz;
            this.PrimaryChannel = settings.PrimaryChannel;
            this.SecondaryChannelLower = settings.SecondaryChannelLower;
            this.Streams = settings.Streams;
            // A new list, so later edits to either object's Rates do not affect the other.
            this.Rates = new List<double>(settings.Rates);
            // Parsed elements start empty and are not taken from the source.
            this.ParsedElements = new List<IEElement>();
            this.SupportedRates = settings.SupportedRates;
            this.CountryCode = settings.CountryCode;
            this.WPS = settings.WPS;
            this.GCE = settings.GCE;
            this.PCE = settings.PCE;
            this.DeviceName = settings.DeviceName;
            this.ConnectedClients = settings.ConnectedClients;
            this.ProtectionMode = settings.ProtectionMode;
            this.ChannelUtilization = settings.ChannelUtilization;
            this.MobilityDomain = settings.MobilityDomain;
        }

        /// <summary>
        /// Only these five fields take part in equality, so settings that differ only in rates,
        /// security or names compare equal. A null or non-TypeNSettings argument gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is TypeNSettings)
            {
                var x = obj as TypeNSettings;
                return x.Is40Mhz == this.Is40Mhz
                    && x.ShortGi20MHz == this.ShortGi20MHz
                    && x.ShortGi40MHz == this.ShortGi40MHz
                    && x.PrimaryChannel == this.PrimaryChannel
                    && x.SecondaryChannelLower == this.SecondaryChannelLower;
            }
            return false;
        }

        /// <summary>
        /// Built from exactly the fields Equals compares, so equal objects always hash alike. Bits
        /// 0-3 hold the four flags and PrimaryChannel is shifted above them. For example, channel
        /// 36 with Is40Mhz and SecondaryChannelLower gives (36 &lt;&lt; 4) | 1 | 8 = 585.
        /// </summary>
        public override int GetHashCode()
        {
            // The shift binds tighter than the ORs, so only PrimaryChannel is shifted. High bits
            // of the channel are lost in the shift and the uint-to-int cast.
            return (Is40Mhz ? 1 : 0) | (ShortGi20MHz ? 2 : 0) | (ShortGi40MHz ? 4 : 0) | (SecondaryChannelLower ? 8 : 0)
                | (int)PrimaryChannel << 4;
        }

        public override string ToString()
        {
            // Starts with a blank line. Null strings print as empty after the "=".
            StringBuilder builder = new StringBuilder();
            builder.AppendLine();
            builder.AppendLine("ChannelWidth = " + ChannelWidth.ToString());
            builder.AppendLine("Is40Mhz = " + Is40Mhz.ToString());
            builder.AppendLine("ShortGi20MHz = " + ShortGi20MHz.ToString());
            builder.AppendLine("ShortGi40MHz = " + ShortGi40MHz.ToString());
            builder.AppendLine("PrimaryChannel = " + PrimaryChannel.ToString());
            builder.AppendLine("isSAEAKMPresent = " + isSAEAKMPresent.ToString());
            builder.AppendLine("ChannelCenterSegment0 = " + ChannelCenterSegment0.ToString());
            builder.AppendLine("ChannelCenterSegment1 = " + ChannelCenterSegment1.ToString());
            builder.AppendLine("SecondaryChannelLower = " + SecondaryChannelLower.ToString());
            builder.AppendLine("SecondaryChannelOffset = " + SecondaryChannelOffset.ToString());
            builder.AppendLine("Streams = " + Streams.ToString());
            builder.AppendLine("SupportedRates = " + SupportedRates);
            builder.AppendLine("CountryCode = " + CountryCode);
            builder.AppendLine("WPS = " + WPS);
            builder.AppendLine("GCE = " + GCE);
            builder.AppendLine("PCE = " + PCE);
            builder.AppendLine("DeviceName = " + DeviceName);
            builder.AppendLine("ConnectedClients = " + ConnectedClients);
            builder.AppendLine("WPS = " + WPS);
            builder.AppendLine("ChannelUtilization = " + ChannelUtilization);
            builder.AppendLine("ProtectionMode = " + ProtectionMode);
            builder.AppendLine("MobilityDomain = " + MobilityDomain);
            builder.AppendLine("Rates = " + (Rates == null ? null : string.Join(", ", Rates)));
            builder.AppendLine("Authentication = " + Authentication);
            builder.AppendLine("Encryption = " + Encryption);
            builder.AppendLine("IBSS = " + IBSS);
            builder.AppendLine("SSID = " + SSID);
            builder.AppendLine("Radio = " + Radio);
            builder.AppendLine("minRate = " + minRate);
            builder.AppendLine("FirstPCE = " + FirstPCE);
            builder.AppendLine("FirstAKM = " + FirstAKM);
            builder.AppendLine("MFP = " + MFP);
            builder.AppendLine("VHTWidthIndex = " + VHTWidthIndex.ToString());
            builder.AppendLine("isHTOpPresent = " + isHTOpPresent.ToString());
            builder.AppendLine("isHEOpPresent = " + isHEOpPresent.ToString());
            builder.AppendLine("Amendments = " + (Amendments == null ? null : string.Join(", ", Amendments)));
            builder.AppendLine("modes = " + (modes == null ? null : string.Join(", ", modes)));
            return builder.ToString();
        }
    }
}
