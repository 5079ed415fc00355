// Stand-in for ManagedWifi's Wlan types (the wlanapi.dll wrapper; a Windows device API that no registry serves):
// only the structs and enums NetshUtils and NetworkInformation use. WlanClient fills them from the radio file.
using System.Net.NetworkInformation;

namespace ManagedWifi
{
    public static class Wlan
    {
        public enum WlanGetAvailableNetworkFlags { IncludeAllManualHiddenProfiles = 2 }

        public enum Dot11BssType { Infrastructure = 1, Independent = 2, Any = 3 }

        // 7 (HT) has no name: the callers read it as "7"
        public enum Dot11PhyType : uint { OFDM = 4, HRDSSS = 5, ERP = 6 }

        public enum Dot11AuthAlgorithm : uint { IEEE80211_Open = 1, IEEE80211_SharedKey = 2, WPA = 3, WPA_PSK = 4, WPA_None = 5, RSNA = 6, RSNA_PSK = 7 }

        public enum Dot11CipherAlgorithm : uint { None = 0, WEP40 = 1, TKIP = 2, CCMP = 4, WEP104 = 5 }

        public struct Dot11Ssid
        {
            public uint SSIDLength;
            public byte[] SSID;
        }

        public struct WlanBssEntry
        {
            public Dot11Ssid dot11Ssid;
            public byte[] dot11Bssid;
            public int rssi;
            public uint chCenterFrequency;
        }

        public struct WlanBssEntryN
        {
            public WlanBssEntry BaseEntry;
            public byte[] IEs;
        }

        public struct WlanAvailableNetwork
        {
            public Dot11Ssid dot11Ssid;
            public Dot11BssType dot11BssType;
            public Dot11PhyType[] Dot11PhyTypes;
            public uint flags;
            public Dot11AuthAlgorithm dot11DefaultAuthAlgorithm;
            public Dot11CipherAlgorithm dot11DefaultCipherAlgorithm;
        }

        public struct WlanAssociationAttributes
        {
            public Dot11Ssid dot11Ssid;
            public PhysicalAddress Dot11Bssid;
            public Dot11PhyType dot11PhyType;
            public uint wlanSignalQuality;
            public uint txRate;
        }

        public struct WlanSecurityAttributes
        {
            public Dot11AuthAlgorithm dot11AuthAlgorithm;
        }

        public struct WlanConnectionAttributes
        {
            public WlanAssociationAttributes wlanAssociationAttributes;
            public WlanSecurityAttributes wlanSecurityAttributes;
        }
    }
}
