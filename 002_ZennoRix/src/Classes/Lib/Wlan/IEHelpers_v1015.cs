using log4net;
using ZennoRix.Classes.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace ZennoRix.Classes.Lib.Wlan
{
    public partial class IEUtils
    {
        private static readonly ILog _logger = LogManager.GetLogger("LogFile");

        private static int TAG_SSID = 0;
        private static int TAG_SUPP_RATES = 1;
        private static int TAG_FH_PARAMETER = 2;
        private static int TAG_DS_PARAMETER = 3;
        private static int TAG_CF_PARAMETER = 4;
        private static int TAG_TIM = 5;
        private static int TAG_IBSS_PARAMETER = 6;
        private static int TAG_COUNTRY_INFO = 7;
        private static int TAG_FH_HOPPING_PARAMETER = 8;
        private static int TAG_FH_HOPPING_TABLE = 9;
        private static int TAG_REQUEST = 10;
        private static int TAG_QBSS_LOAD = 11;
        private static int TAG_EDCA_PARAM_SET = 12;
        private static int TAG_TSPEC = 13;
        private static int TAG_TCLAS = 14;
        private static int TAG_SCHEDULE = 15;
        private static int TAG_CHALLENGE_TEXT = 16;
        //17-31 reserved
        private static int TAG_POWER_CONSTRAINT = 32;
        private static int TAG_POWER_CAPABILITY = 33;
        private static int TAG_TPC_REQUEST = 34;
        private static int TAG_TPC_REPORT = 35;
        private static int TAG_SUPPORTED_CHANNELS = 36;
        private static int TAG_CHANNEL_SWITCH_ANN = 37;
        private static int TAG_MEASURE_REQ = 38;
        private static int TAG_MEASURE_REP = 39;
        private static int TAG_QUIET = 40;
        private static int TAG_IBSS_DFS = 41;
        private static int TAG_ERP_INFO = 42;
        private static int TAG_TS_DELAY = 43;
        private static int TAG_TCLAS_PROCESS = 44;
        private static int TAG_HT_CAPABILITY = 45;
        private static int TAG_QOS_CAPABILITY = 46;
        private static int TAG_ERP_INFO_OLD = 47;
        private static int TAG_RSN_IE = 48;
        private static int TAG_EXT_SUPP_RATES = 50;
        private static int TAG_AP_CHANNEL_REPORT = 51;
        private static int TAG_NEIGHBOR_REPORT = 52;
        private static int TAG_RCPI = 53;
        private static int TAG_MOBILITY_DOMAIN = 54;
        private static int TAG_FAST_BSS_TRANSITION = 55;
        private static int TAG_TIMEOUT_INTERVAL = 56;
        private static int TAG_RIC_DATA = 57;
        private static int TAG_DSE_REG_LOCATION = 58;
        private static int TAG_SUPPORTED_OPERATING_CLASSES = 59;
        private static int TAG_EXTENDED_CHANNEL_SWITCH_ANNOUNCEMENT = 60;
        private static int TAG_HT_INFO = 61;
        private static int TAG_SECONDARY_CHANNEL_OFFSET = 62;
        private static int TAG_BSS_AVG_ACCESS_DELAY = 63;
        private static int TAG_ANTENNA = 64;
        private static int TAG_RSNI = 65;
        private static int TAG_MEASURE_PILOT_TRANS = 66;
        private static int TAG_BSS_AVB_ADM_CAPACITY = 67;
        private static int TAG_IE_68_CONFLICT = 68;
        private static int TAG_WAPI_PARAM_SET = 69;
        private static int TAG_BSS_AC_ACCESS_DELAY = 70;
        private static int TAG_TIME_ADV = 71;
        private static int TAG_RM_ENABLED_CAPABILITY = 72;
        private static int TAG_MULTIPLE_BSSID = 73;
        private static int TAG_20_40_BSS_CO_EX = 72;
        private static int TAG_20_40_BSS_INTOL_CH_REP = 73;
        private static int TAG_OVERLAP_BSS_SCAN_PAR = 74;
        private static int TAG_RIC_DESCRIPTOR = 75;
        private static int TAG_MMIE = 76;
        private static int TAG_EVENT_REQUEST = 78;
        private static int TAG_EVENT_REPORT = 79;
        private static int TAG_DIAGNOSTIC_REQUEST = 80;
        private static int TAG_DIAGNOSTIC_REPORT = 81;
        private static int TAG_LOCATION_PARAMETERS = 82;
        private static int TAG_NO_BSSID_CAPABILITY = 83;
        private static int TAG_SSID_LIST = 84;
        private static int TAG_MULTIPLE_BSSID_INDEX = 85;
        private static int TAG_FMS_DESCRIPTOR = 86;
        private static int TAG_FMS_REQUEST = 87;
        private static int TAG_FMS_RESPONSE = 88;
        private static int TAG_QOS_TRAFFIC_CAPABILITY = 89;
        private static int TAG_BSS_MAX_IDLE_PERIOD = 90;
        private static int TAG_TFS_REQUEST = 91;
        private static int TAG_TFS_RESPONSE = 92;
        private static int TAG_WNM_SLEEP_MODE = 93;
        private static int TAG_TIM_BROADCAST_REQUEST = 94;
        private static int TAG_TIM_BROADCAST_RESPONSE = 95;
        private static int TAG_COLLOCATED_INTER_REPORT = 96;
        private static int TAG_CHANNEL_USAGE = 97;
        private static int TAG_TIME_ZONE = 98;
        private static int TAG_DMS_REQUEST = 99;
        private static int TAG_DMS_RESPONSE = 100;
        private static int TAG_LINK_IDENTIFIER = 101;
        private static int TAG_WAKEUP_SCHEDULE = 102;
        //103 Reserved
        private static int TAG_CHANNEL_SWITCH_TIMING = 104;
        private static int TAG_PTI_CONTROL = 105;
        private static int TAG_PU_BUFFER_STATUS = 106;
        private static int TAG_INTERWORKING = 107;
        private static int TAG_ADVERTISEMENT_PROTOCOL = 108;
        private static int TAG_EXPIDITED_BANDWIDTH_REQ = 109;
        private static int TAG_QOS_MAP_SET = 110;
        private static int TAG_ROAMING_CONSORTIUM = 111;
        private static int TAG_EMERGENCY_ALERT_ID = 112;
        private static int TAG_MESH_CONFIGURATION = 113;
        private static int TAG_MESH_ID = 114;
        private static int TAG_MESH_LINK_METRIC_REPORT = 115;
        private static int TAG_CONGESTION_NOTIFICATION = 116;
        private static int TAG_MESH_PEERING_MGMT = 117;
        private static int TAG_MESH_CHANNEL_SWITCH = 118;
        private static int TAG_MESH_AWAKE_WINDOW = 119;
        private static int TAG_BEACON_TIMING = 120;
        private static int TAG_MCCAOP_SETUP_REQUEST = 121;
        private static int TAG_MCCAOP_SETUP_REPLY = 122;
        private static int TAG_MCCAOP_ADVERTISEMENT = 123;
        private static int TAG_MCCAOP_TEARDOWN = 124;
        private static int TAG_GANN = 125;
        private static int TAG_RANN = 126;
        private static int TAG_EXTENDED_CAPABILITIES = 127;
        private static int TAG_AGERE_PROPRIETARY = 128;
        private static int TAG_MESH_PREQ = 130;
        private static int TAG_MESH_PREP = 131;
        private static int TAG_MESH_PERR = 132;
        //137 - Proprietary
        private static int TAG_CISCO_CCX1_CKIP = 133;
        private static int TAG_CISCO_CCX2 = 137;
        private static int TAG_PXU = 137;
        private static int TAG_PXUC = 137;
        private static int TAG_AUTH_MESH_PEERING_EXCH = 138;
        private static int TAG_MIC = 139;
        private static int TAG_DESTINATION_URI = 140;
        private static int TAG_U_APSD_COEX = 141;
        private static int TAG_WAKEUP_SCHEDULE_AD = 143;
        private static int TAG_EXTENDED_SCHEDULE = 144;
        private static int TAG_STA_AVAILABILITY = 145;
        private static int TAG_DMG_TSPEC = 146;
        private static int TAG_NEXT_DMG_ATI = 147;
        private static int TAG_DMG_CAPABILITIES = 148;

        private static int TAG_CISCO_CCX3 = 150;
        private static int TAG_CISCO_VENDOR_SPECIFIC = 150;

        private static int TAG_DMG_OPERATION = 151;
        private static int TAG_DMG_BSS_PARAMETER_CHANGE = 152;
        private static int TAG_DMG_BEAM_REFINEMENT = 153;
        private static int TAG_CHANNEL_MEASURMENT_FB = 154;
        //155 - Reserved
        private static int TAG_AWAKE_WINDOW = 157;
        private static int TAG_MULTI_BAND = 158;
        private static int TAG_ADDBA_EXT = 159;
        private static int TAG_NEXTPCP_LIST = 160;
        private static int TAG_PCP_HANDOVER = 161;
        private static int TAG_DMG_LINK_MARGIN = 162;
        private static int TAG_SWITCHING_STREAM = 163;
        private static int TAG_SESSION_TRANSMISSION = 164;
        private static int TAG_DYN_TONE_PAIR_REP = 165;
        private static int TAG_CLUSTER_REP = 166;
        private static int TAG_RELAY_CAPABILITIES = 167;
        private static int TAG_RELAY_TRANSFER_PARAM = 168;
        private static int TAG_BEAMLINK_MAINTENANCE = 169;
        private static int TAG_MULTIPLE_MAC_SUBLAYERS = 170;
        private static int TAG_U_PID = 171;
        private static int TAG_DMG_LINK_ADAPTION_ACK = 172;
        //173 - Reserved

        private static int TAG_SYMBOL_PROPRIETARY = 133;
        private static int TAG_MCCAOP_ADVERTISEMENT_OV = 174;
        private static int TAG_QUIET_PERIOD_REQ = 175;
        private static int TAG_QUIET_PERIOD_RES = 176;

        private static int TAG_ECAPC_POLICY = 182;
        private static int TAG_CLUSTER_TIME_OFFSET = 184;
        private static int TAG_ANTENNA_SECTOR_ID = 190;
        private static int TAG_VHT_CAPABILITY = 191;
        private static int TAG_VHT_OPERATION = 192;

        private static int TAG_EXT_BSS_LOAD = 193;
        private static int TAG_WIDE_BW_CHANNEL_SWITCH = 194;
        private static int TAG_VHT_TX_PWR_ENVELOPE = 195;
        private static int TAG_CHANNEL_SWITCH_WRAPPER = 196;
        private static int TAG_OPERATING_MODE_NOTIFICATION = 199;
        private static int TAG_REDUCED_NEIGHBOR_REPORT = 201;
        private static int TAG_FINE_TIME_MEASUREMENT_PARAM = 206;
        private static int TAG_S1G_OPEN_LOOP_LINK_MARGIN_INDEX = 207;
        private static int TAG_RPS = 208;
        private static int TAG_PAGE_SLICE = 209;
        private static int TAG_AID_REQUEST = 210;
        private static int TAG_AID_RESPONSE = 211;

        private static int TAG_S1G_SECTOR_OPERATION = 212;
        private static int TAG_S1G_BEACON_COMPATIBILITY = 213;
        private static int TAG_SHORT_BEACON_INTERVAL = 214;
        private static int TAG_CHANGE_SEQUENCE = 215;
        private static int TAG_TWT = 216;
        private static int TAG_S1G_CAPABILITIES = 217;
        private static int TAG_SUBCHANNEL_SELECTIVE_TRANSMISSION = 218;
        private static int TAG_VENDOR_SPECIFIC_IE = 221;
        private static int TAG_AUTHENTICATION_CONTROL = 222;
        private static int TAG_TSF_TIMER_ACCURACY = 223;
        private static int TAG_S1G_RELAY = 225;
        private static int TAG_REACHABLE_ADDRESS = 226;
        private static int TAG_S1G_RELAY_DISCOVERY = 227;
        private static int TAG_AID_ANNOUNCEMENT = 229;

        private static int TAG_PV1_PROBE_RESPONSE_OPTION = 256 + 16;
        private static int TAG_EL_OPERATION = 256 + 17;
        private static int TAG_SECTORIZED_GROUP_ID_LIST = 256 + 18;
        private static int TAG_S1G_OPERATION = 256 + 19;
        private static int TAG_HEADER_COMPRESSION = 256 + 20;
        private static int TAG_SST_OPERATION = 256 + 21;
        private static int TAG_MAD = 256 + 23;
        private static int TAG_S1G_RELAY_ACTIVATION = 256 + 27;
        private static int TAG_CAG_NUMBER = 256 + 28;
        private static int TAG_AP_CSN = 256 + 30;
        private static int TAG_FILS_INDICATION = 256 + 32;
        private static int TAG_DIFF_INITIAL_LINK_SETUP = 256 + 56;
        private static int TAG_FRAGMENT = 256 + 57;

        private static int TAG_ELEMENT_ID_EXTENSION = 255;

        /*
         * Scan Element ID
         */
        private static Dictionary<int, String> InfoElementNamesMapping = new Dictionary<int, string>()
        {
            {TAG_SSID, "SSID"},
            {TAG_SUPP_RATES, "Supported Rates"},
            {TAG_FH_PARAMETER, "FH Parameter Set"},
            {TAG_DS_PARAMETER, "DS Parameter Set"},
            {TAG_CF_PARAMETER, "CF Parameter Set"},
            {TAG_TIM, "TIM"},
            {TAG_IBSS_PARAMETER, "IBSS Parameter Set"},
            {TAG_COUNTRY_INFO, "Country Info"},
            {TAG_FH_HOPPING_PARAMETER, "FH Parameter Set"},
            {TAG_FH_HOPPING_TABLE, "FH Hopping Table"},

            {TAG_REQUEST, "Request"},
            {TAG_QBSS_LOAD, "QBSS Load"},
            {TAG_EDCA_PARAM_SET, "EDCA Parameter Set"},
            {TAG_TSPEC, "TSPEC"},
            {TAG_TCLAS, "TCLAS"},
            {TAG_SCHEDULE, "Schedule"},
            {TAG_CHALLENGE_TEXT, "Challenge Text"},
            //17-31 reserved
            {TAG_POWER_CONSTRAINT, "Power Constraint"},
            {TAG_POWER_CAPABILITY, "Power Capability"},
            {TAG_TPC_REQUEST, "TPC Request"},
            {TAG_TPC_REPORT, "TPC Report"},
            {TAG_SUPPORTED_CHANNELS, "Supported Channels"},
            {TAG_CHANNEL_SWITCH_ANN, "Channel Switch Announcement"},
            {TAG_MEASURE_REQ, "Measurement Request"},
            {TAG_MEASURE_REP, "Measurement Report"},
            {TAG_QUIET, "Quiet"},
            {TAG_IBSS_DFS, "IBSS DFS"},
            {TAG_ERP_INFO, "ERP Info"},
            {TAG_TS_DELAY, "TS Delay"},
            {TAG_TCLAS_PROCESS, "TCLAS processing"},
            {TAG_HT_CAPABILITY, "HT Capabilities (802.11n D1.10)"},
            {TAG_QOS_CAPABILITY, "QoS Capability"},
            {TAG_ERP_INFO_OLD, "ERP Information"},
            {TAG_RSN_IE, "RSN Information"},
            {TAG_EXT_SUPP_RATES, "Extended Supported Rates"},
            {TAG_AP_CHANNEL_REPORT, "AP Channel Report"},
            {TAG_NEIGHBOR_REPORT, "Neighbor Report"},
            {TAG_RCPI, "RCPI"},
            {TAG_MOBILITY_DOMAIN, "Mobility Domain"},
            {TAG_FAST_BSS_TRANSITION, "Fast BSS Transition"},
            {TAG_TIMEOUT_INTERVAL, "Timeout Interval"},
            {TAG_RIC_DATA, "RIC Data"},
            {TAG_DSE_REG_LOCATION, "DSE Registered Location"},
            {TAG_SUPPORTED_OPERATING_CLASSES, "Supported Operating Classes"},
            {TAG_EXTENDED_CHANNEL_SWITCH_ANNOUNCEMENT, "Extended Channel Switch Announcement"},
            {TAG_HT_INFO, "HT Information (802.11n D1.10)"},
            {TAG_SECONDARY_CHANNEL_OFFSET, "Secondary Channel Offset"},
            {TAG_BSS_AVG_ACCESS_DELAY, "BSS Average Access Delay"},
            {TAG_ANTENNA, "Antenna"},
            {TAG_RSNI, "RSNI"},
            {TAG_MEASURE_PILOT_TRANS, "Measurement Pilot Transmission"},
            {TAG_BSS_AVB_ADM_CAPACITY, "BSS Available Admission Capacity"},
            {TAG_IE_68_CONFLICT, "IE 68 conflict"},
            {TAG_WAPI_PARAM_SET, "WAPI Parameter Set"},
            {TAG_BSS_AC_ACCESS_DELAY, "BSS AC Access Delay"},
            {TAG_TIME_ADV, "Time Adv"},
            {TAG_RM_ENABLED_CAPABILITY, "RM Enabled Capability"},
            {TAG_MULTIPLE_BSSID, "Multiple BSSID"},
            {TAG_20_40_BSS_CO_EX, "20/40 BSS Coexistence"},
            {TAG_20_40_BSS_INTOL_CH_REP, "20/40 BSS Intolerant Channel Report"},
            {TAG_OVERLAP_BSS_SCAN_PAR, "Overlapping BSS Scan Parameters"},
            {TAG_RIC_DESCRIPTOR, "RIC Descriptor"},
            {TAG_MMIE, "MMIE"},
            {TAG_EVENT_REQUEST, "Event Request"},
            {TAG_EVENT_REPORT, "Event Report"},
            {TAG_DIAGNOSTIC_REQUEST, "Diagnostic Request"},
            {TAG_DIAGNOSTIC_REPORT, "Diagnostic Report"},
            {TAG_LOCATION_PARAMETERS, "Location Parameters"},
            {TAG_NO_BSSID_CAPABILITY, "Nontransmitted BSSID Capability"},
            {TAG_SSID_LIST, "SSID List"},
            {TAG_MULTIPLE_BSSID_INDEX, "Multiple BSSID Index"},
            {TAG_FMS_DESCRIPTOR, "FMS Descriptor"},
            {TAG_FMS_REQUEST, "FMS Request"},
            {TAG_FMS_RESPONSE, "FMS Response"},
            {TAG_QOS_TRAFFIC_CAPABILITY, "QoS Traffic Capability"},
            {TAG_BSS_MAX_IDLE_PERIOD, "BSS Max Idle Period"},
            {TAG_TFS_REQUEST, "TFS Request"},
            {TAG_TFS_RESPONSE, "TFS Response"},
            {TAG_WNM_SLEEP_MODE, "WNM-Sleep Mode"},
            {TAG_TIM_BROADCAST_REQUEST, "TIM Broadcast Request"},
            {TAG_TIM_BROADCAST_RESPONSE, "TIM Broadcast Response"},
            {TAG_COLLOCATED_INTER_REPORT, "Collocated Interference Report"},
            {TAG_CHANNEL_USAGE, "Channel Usage"},
            {TAG_TIME_ZONE, "Time Zone"},
            {TAG_DMS_REQUEST, "DMS Request"},
            {TAG_DMS_RESPONSE, "DMS Response"},
            {TAG_LINK_IDENTIFIER, "Link Identifier"},
            {TAG_WAKEUP_SCHEDULE, "Wakeup Schedule"},
            //103 Reserved
            {TAG_CHANNEL_SWITCH_TIMING, "Channel Switch Timing"},
            {TAG_PTI_CONTROL, "PTI Control"},
            {TAG_PU_BUFFER_STATUS, "PU Buffer Status"},
            {TAG_INTERWORKING, "Interworking"},
            {TAG_ADVERTISEMENT_PROTOCOL, "Advertisement Protocol"},
            {TAG_EXPIDITED_BANDWIDTH_REQ, "Expedited Bandwidth Request"},
            {TAG_QOS_MAP_SET, "QoS Map Set"},
            {TAG_ROAMING_CONSORTIUM, "Roaming Consortium"},
            {TAG_EMERGENCY_ALERT_ID, "Emergency Alert Identifier"},
            {TAG_MESH_CONFIGURATION, "Mesh Configuration"},
            {TAG_MESH_ID, "Mesh ID"},
            {TAG_MESH_LINK_METRIC_REPORT, "Mesh Link Metric Report"},
            {TAG_CONGESTION_NOTIFICATION, "Congestion Notification"},
            {TAG_MESH_PEERING_MGMT, "Mesh Peering Management"},
            {TAG_MESH_CHANNEL_SWITCH, "Mesh Channel Switch Parameters"},
            {TAG_MESH_AWAKE_WINDOW, "Mesh Awake Window"},
            {TAG_BEACON_TIMING, "Beacon Timing"},
            {TAG_MCCAOP_SETUP_REQUEST, "MCCAOP Setup Request"},
            {TAG_MCCAOP_SETUP_REPLY, "MCCAOP Setup Reply"},
            {TAG_MCCAOP_ADVERTISEMENT, "MCCAOP Advertisement"},
            {TAG_MCCAOP_TEARDOWN, "MCCAOP Teardown"},
            {TAG_GANN, "GANN"},
            {TAG_RANN, "RANN"},
            {TAG_EXTENDED_CAPABILITIES, "Extended Capabilities"},
            {TAG_AGERE_PROPRIETARY, "Agere Proprietary"},
            {TAG_MESH_PREQ, "Mesh PREQ"},
            {TAG_MESH_PREP, "Mesh PREP"},
            {TAG_MESH_PERR, "Mesh PERR"},
            //137 - Proprietary
            {TAG_CISCO_CCX1_CKIP, "Cisco CCX1 CKIP + Device Name"},
            {TAG_CISCO_CCX2, "Cisco CCX2 (TCP)"},
            {TAG_AUTH_MESH_PEERING_EXCH, "Authenticated Mesh Peering Exchange"},
            {TAG_MIC, "MIC"},
            {TAG_DESTINATION_URI, "Destination URI"},
            {TAG_U_APSD_COEX, "UAPSD Coexistence"},
            {TAG_WAKEUP_SCHEDULE_AD, "Wakeup Schedule Advertisement"},
            {TAG_EXTENDED_SCHEDULE, "Extended Schedule"},
            {TAG_STA_AVAILABILITY, "STA Availability"},
            {TAG_DMG_TSPEC, "DMG TSPEC"},
            {TAG_NEXT_DMG_ATI, "Next DMG ATI"},
            {TAG_DMG_CAPABILITIES, "DMG Capabilities"},

            {TAG_CISCO_CCX3, "Cisco CCX3"},
            {TAG_CISCO_VENDOR_SPECIFIC, "Vendor Specific: Aironet"},
            {221, "WMM/WME"},
            {TAG_DMG_OPERATION, "DMG Operation"},
            {TAG_DMG_BSS_PARAMETER_CHANGE, "DMG BSS Parameter Change"},
            {TAG_DMG_BEAM_REFINEMENT, "DMG Beam Refinement"},
            {TAG_CHANNEL_MEASURMENT_FB, "Channel Measurement Feedback"},
            //155 - Reserved
            {TAG_AWAKE_WINDOW, "Awake Window"},
            {TAG_MULTI_BAND, "Multi-band"},
            {TAG_ADDBA_EXT, "ADDBA Extension"},
            {TAG_NEXTPCP_LIST, "NextPCP List"},
            {TAG_PCP_HANDOVER, "PCP Handover"},
            {TAG_DMG_LINK_MARGIN, "DMG Link Margin"},
            {TAG_SWITCHING_STREAM, "Switching Stream"},
            {TAG_SESSION_TRANSMISSION, "Session Transmission"},
            {TAG_DYN_TONE_PAIR_REP, "Dynamic Tone Pairing Report"},
            {TAG_CLUSTER_REP, "Clustering Report"},
            {TAG_RELAY_CAPABILITIES, "Relay Capabilities"},
            {TAG_RELAY_TRANSFER_PARAM, "Relay Transfer Parameter Set"},
            {TAG_BEAMLINK_MAINTENANCE, "Beamlink Maintenance"},
            {TAG_MULTIPLE_MAC_SUBLAYERS, "Multiple MAC Sublayers"},
            {TAG_U_PID, "U-PID"},
            {TAG_DMG_LINK_ADAPTION_ACK, "DMG Link Adaptation Acknowledgment"},
            //173 - Reserved

            {133, "Symbol Proprietary"},
            {TAG_MCCAOP_ADVERTISEMENT_OV, "MCCAOP Advertisement Overview"},
            {TAG_QUIET_PERIOD_REQ, "Quiet Period Request"},
            {TAG_QUIET_PERIOD_RES, "Quiet Period Response"},
            //177-181 - Reserved
            {TAG_ECAPC_POLICY, "ECAPC Policy"},
            //183 - Reserved
            {TAG_CLUSTER_TIME_OFFSET, "Cluster Time Offset"},
            //185-189 - Reserved
            {TAG_ANTENNA_SECTOR_ID, "Antenna Sector ID"},
            {TAG_VHT_CAPABILITY, "VHT Capabilities"},

            {TAG_VHT_OPERATION, "VHT Operation"},
            {TAG_EXT_BSS_LOAD, "Extended BSS Load"},
            {TAG_WIDE_BW_CHANNEL_SWITCH, "Wide Bandwidth Channel Switch"},
            {TAG_VHT_TX_PWR_ENVELOPE, "VHT Transmit Power Envelope"},
            {TAG_CHANNEL_SWITCH_WRAPPER, "Channel Switch Wrapper"},
            //197 - Reserved
            //198 - Reserved
            {TAG_OPERATING_MODE_NOTIFICATION, "Operating Mode Notification"},
            //200 - Reserved
            {TAG_REDUCED_NEIGHBOR_REPORT, "Reduced Neighbor Report"},
            //202-205 - Reserved
            {TAG_FINE_TIME_MEASUREMENT_PARAM, "FTM Parameter"},
            {TAG_S1G_OPEN_LOOP_LINK_MARGIN_INDEX, "S1G Open-Loop Link Margin Index"},
            {TAG_RPS, "RPS"},
            {TAG_PAGE_SLICE, "Page Slice"},
            {TAG_AID_REQUEST, "AID Request"},
            {TAG_AID_RESPONSE, "AID Response"},
            {TAG_S1G_SECTOR_OPERATION, "S1G Sector Operation"},
            {TAG_S1G_BEACON_COMPATIBILITY, "S1G Beacon Compatibility"},
            {TAG_SHORT_BEACON_INTERVAL, "Short Beacon Interval"},
            {TAG_CHANGE_SEQUENCE, "Change Sequence"},
            {TAG_TWT, "TWT"},
            {TAG_S1G_CAPABILITIES, "S1G Capabilites"},
            {TAG_SUBCHANNEL_SELECTIVE_TRANSMISSION, "Subchannel Selective Transmission"},
            //219 - Reserved
            //220 - Reserved
            {TAG_VENDOR_SPECIFIC_IE, "Vendor Specific Information Element"},
            {TAG_AUTHENTICATION_CONTROL, "Authenticated Control"},
            {TAG_TSF_TIMER_ACCURACY, "TSF Timer Accuracy"},
            //224 - Reserved
            {TAG_S1G_RELAY, "S1G Relay"},
            {TAG_REACHABLE_ADDRESS, "Reachable Address"},
            {TAG_S1G_RELAY_DISCOVERY, "S1G Relay Discovery"},
            //228 - Reserved
            {TAG_AID_ANNOUNCEMENT, "AID Announcement"},
            //230-255 - Reserved
            {TAG_PV1_PROBE_RESPONSE_OPTION, "FTM Parameter"},
            {TAG_EL_OPERATION, "EL Operation"},
            {TAG_SECTORIZED_GROUP_ID_LIST, "Sectorized Group ID List"},
            {TAG_S1G_OPERATION, "S1G Operation"},
            {TAG_HEADER_COMPRESSION, "Header Compression"},
            {TAG_SST_OPERATION, "SST Operation"},
            {TAG_MAD, "Management MIC"},
            {TAG_S1G_RELAY_ACTIVATION, "S1G Rely Activation"},
            {TAG_CAG_NUMBER, "CAG Number"},
            {TAG_AP_CSN, "AP CSN"},
            {TAG_FILS_INDICATION, "FILS Indication"},
            {TAG_DIFF_INITIAL_LINK_SETUP, "Differential IEEE Initial Link Setup"},
            {TAG_FRAGMENT, "FRAGMENT"},
        };

        private static Dictionary<int, string> SupportedRatesMapping = new Dictionary<int, string>()
        {
            {0x82, "1 (B)"},
            {0x84, "2 (B)"},
            {0x8B, "5.5 (B)"},
            {0x8C, "6 (OFDM)"},
            {0x8D, "6.5 (MCS 0/8)"},
            {12, "6 (OFDM)"},
            {0x90, "8 (MCS 1/9)"},
            {0x96, "11 (B)"},
            {0x98, "12 (OFDM)"},
            {24, "12 (OFDM)"},
            {0x9B, "13 (MCS 2/10)"},
            {0x9E, "13.5 (MCS 3/11)"},
            {0xA4, "18 (OFDM)"},
            {0xB0, "24 (OFDM)"},
            {0xB6, "27 (MCS 4/12)"},
            {180, "18 (Basic -> OFDM)"},
            {0xBC, "19.5 (MCS 5/13)"},
            {0xC8, "36 (OFDM)"},
            {0xD0, "39 (MCS 6/14)"},
            {0xE0, "48 (OFDM)"},
            {0xE4, "54 (OFDM)"},
            {0x6C, "54 (OFDM-Basic)"},
            {0xE7, "58.5 (MCS 7/15)"},
        };

        private static Dictionary<int, string> VHT_CHANNEL_MAPPING = new Dictionary<int, string>()
        {
            {38, "38"},
            {42, "42"},
            {50, "50"},
            {58, "58"},
            {106, "106"},
            {122, "122"},
            {138, "138"},
            {155, "155"},
        };

        private static Dictionary<int, string> CountryEnvMapping = new Dictionary<int, string>()
        {
            {0, "Any environment."},
            {0x49, "Indoor only environment."},
            {0x4F, "Outdoor only environment."},
            {0x04, "Non-country entity (country_string[2] = 0x04)"}
        };

        public static string GetGCESuitTypeValue(int SuitType)
        {
            if (SuitType < RSN_CIPHER_VALUES.Count)
                return RSN_CIPHER_VALUES[SuitType];
            else
                return "Unknown";
        }

        private static Dictionary<int, string> WPACipherValues = new Dictionary<int, string>()
        {
            {(0), "NONE1"},
            {(1), "WEP (40-bit)"},
            {(2), "TKIP"},
            {(3), "NONE2"},
            {(4), "AES (CCM)"},
            {(5), "WEP (104-bit)"}
        };

        private static Dictionary<int, String> WFAIETypeValues = new Dictionary<int, String>()
        {
            {TAG_WAPI_PARAM_SET, "WAPI Parameter Set"}
        };

        private static Dictionary<int, String> WMETypeValues = new Dictionary<int, String>()
        {
                        {0x00, "Parameter Element"},
                        {0x01, "Info Element"},
                        {0x02, "Transmit Specifications"}
        };

        private static List<string> HTCapabilitiesInfoFields = new List<string>()
        {
            "HT LDCP Coding Capability",
            "Supported Channel Width",
            "SM Power Save",
            "Greenfield",
            "Short GI for 20MHz",
            "Short GI for 40MHz",
            "Tx STBC",
            "Rx STBC",
            "HT Delayed Block ACK",
            "Maximum A-MSDU Length",
            "DSSS/CCK Mode in 40 MHz",
            "PSMP Support",
            "40 MHz Intolerant",
            "L-SIG TXOP Protection Support",
        };

        private static Dictionary<int, string> feedbackDic = new Dictionary<int, string>()
        {
            {0, "No feedback"},
            {1, "So feedback, calculate Tx Sounding based on reciprocity calibration"},
            {2, "Immediate feedback, calculate Tx Sounding based on reciprocity calibration"},
            {3, "Additional NDP training"}
        };
        public static Dictionary<int, string> SupportedUnSupportedDic = new Dictionary<int, string>() { { 0, "Supported" }, { 1, "Not Supported" } };

        public static Dictionary<int, string> TrueFalseDic = new Dictionary<int, string>() { { 0, "False" }, { 1, "True" } };
        private static Dictionary<int, string> antennaFlagDic = new Dictionary<int, string>() { { 0, "Default Antenna" }, { 1, "Antenna 2" } };

        public static Dictionary<int, string> AllowedNotAllowed = new Dictionary<int, string>() { { 0, "Not Allowed" }, { 1, "Allowed" } };
        public static Dictionary<int, string> RequiredNotRequired = new Dictionary<int, string>() { { 0, "Not Required" }, { 1, "Required" } };
        public static Dictionary<int, string> YesAndNoMapping = new Dictionary<int, string>() { { 0, "No" }, { 1, "Yes" } };

        private static List<IEConfigObject> TxBFValueMappings = new List<IEConfigObject>()
        {
            new IEConfigObject() { BitLength = 2, Name = "Channel Estimation Capability", ValuesMapping=feedbackDic },
            new IEConfigObject() { BitLength = 1, Name = "Rx Sounding Capable", ValuesMapping=SupportedUnSupportedDic },
            new IEConfigObject() { BitLength = 1, Name = "Tx Sounding Capable", ValuesMapping=SupportedUnSupportedDic },
            new IEConfigObject() { BitLength = 1, Name = "Rx NDP Capable", ValuesMapping=SupportedUnSupportedDic },
            new IEConfigObject() { BitLength = 1, Name = "Tx NDP Capable", ValuesMapping=SupportedUnSupportedDic },
            new IEConfigObject() { BitLength = 1, Name = "Implicit Transmit Beamforming Capable", ValuesMapping=SupportedUnSupportedDic },
            new IEConfigObject() { BitLength = 1, Name = "Calibration Capability", ValuesMapping=SupportedUnSupportedDic },
            new IEConfigObject() { BitLength = 1, Name = "Calibration Capability", ValuesMapping=SupportedUnSupportedDic },

            new IEConfigObject() { BitLength = 1, Name = "Explicit Transmit Beamforming Capable", ValuesMapping=SupportedUnSupportedDic },
            new IEConfigObject() { BitLength = 1, Name = "Tx BFee Capable", ValuesMapping=SupportedUnSupportedDic },
            new IEConfigObject() { BitLength = 1, Name = "Channel Estimation Capability", ValuesMapping=SupportedUnSupportedDic },
            new IEConfigObject() { BitLength = 1, Name = "Channel Estimation Capability", ValuesMapping=SupportedUnSupportedDic },
            new IEConfigObject() { BitLength = 2, Name = "Channel Estimation Capability", ValuesMapping=SupportedUnSupportedDic },
            new IEConfigObject() { BitLength = 2, Name = "Channel Estimation Capability", ValuesMapping=SupportedUnSupportedDic },
            new IEConfigObject() { BitLength = 2, Name = "Channel Estimation Capability", ValuesMapping=SupportedUnSupportedDic },
            new IEConfigObject() { BitLength = 2, Name = "Channel Estimation Capability", ValuesMapping=SupportedUnSupportedDic },
            new IEConfigObject() { BitLength = 2, Name = "Channel Estimation Capability", ValuesMapping=SupportedUnSupportedDic },
            new IEConfigObject() { BitLength = 2, Name = "Channel Estimation Capability", ValuesMapping=SupportedUnSupportedDic }
        };

        private static List<IEConfigObject> ASELValueMappings = new List<IEConfigObject>();
        private static Dictionary<int, string> RSN_CIPHER_VALUES = new Dictionary<int, string>();
        private static Dictionary<int, string> RSN_AUTH_KEY_VALUES = new Dictionary<int, string>();
        private static List<IEConfigObject> RSNCapabilitiesMapping = new List<IEConfigObject>();
        private static List<IEConfigObject> HTInfoSubset1ValueMappings = new List<IEConfigObject>();
        private static List<IEConfigObject> HTInfoSubset2ValueMappings = new List<IEConfigObject>();
        private static List<IEConfigObject> HTInfoSubset3ValueMappings = new List<IEConfigObject>();
        private static List<IEConfigObject> ExtendedCapability_Byte1 = new List<IEConfigObject>();
        private static List<IEConfigObject> ExtendedCapability_Byte2 = new List<IEConfigObject>();
        private static List<IEConfigObject> ExtendedCapability_Byte3 = new List<IEConfigObject>();
        private static List<IEConfigObject> ExtendedCapability_Byte4 = new List<IEConfigObject>();
        private static List<IEConfigObject> ExtendedCapability_Byte5 = new List<IEConfigObject>();
        private static List<IEConfigObject> ExtendedCapability_Byte6 = new List<IEConfigObject>();
        private static List<IEConfigObject> ExtendedCapability_Byte7 = new List<IEConfigObject>();
        private static List<IEConfigObject> ExtendedCapability_Byte8 = new List<IEConfigObject>();
        private static List<IEConfigObject> ExtendedCapability_Byte89 = new List<IEConfigObject>();
        private static List<IEConfigObject> ExtendedCapability_Byte10 = new List<IEConfigObject>();
        public static Dictionary<int, string> WMEACSMappings = new Dictionary<int, string>();
        private static List<IEConfigObject> ACIAIFSNValueMappings = new List<IEConfigObject>();
        public static List<IEConfigObject> VHTFirstFourBytesMappings = new List<IEConfigObject>();
        private static Dictionary<int, string> VHT_SUPPORTED_MCS_FLAGS = new Dictionary<int, string>();
        private static List<IEConfigObject> VHT_MCS_SET_RX = new List<IEConfigObject>();
        private static List<IEConfigObject> VHT_MCS_SET_TX = new List<IEConfigObject>();
        private static List<IEConfigObject> VHT_OPERATIONS_BASIC_MCS_SET = new List<IEConfigObject>();
        public static List<IEConfigObject> ExtChannelSwitchAnnouncement = new List<IEConfigObject>();
        private static Dictionary<int, string> Fixed_STA_CF_Pollable = new Dictionary<int, string>();
        private static Dictionary<int, string> Fixed_AP_CF_Pollable = new Dictionary<int, string>();
        private static List<IEConfigObject> FixedParamCapabilityConfig_SecondByte = new List<IEConfigObject>();

        public static string GetRSNAuthKeyManagementValue(int AuthType)
        {
            if (AuthType < RSN_AUTH_KEY_VALUES.Count)
                return RSN_AUTH_KEY_VALUES[AuthType];
            else
                return "Unknown";
        }

        public static string SecurityString(string CipherString, string AuthenticationString)
        {
            if (string.IsNullOrEmpty(CipherString))
                return "";

            try
            {
                if (CipherString == "WEP (40-bit)")
                    return "WEP 40";
                if (CipherString == "WEP (104-bit)")
                    return "WEP 104";
                if (CipherString == "TKIP" && AuthenticationString.StartsWith("PSK"))
                    return "WPA";
                if (CipherString == "TKIP" && AuthenticationString == "802.1X")
                    return "WPA Enterprise";
                if (CipherString == "AES (CCM)" && AuthenticationString.StartsWith("PSK"))
                    return "WPA2";
                if (CipherString == "AES (CCM)" && AuthenticationString == "802.1X")
                    return "WPA2 Enterprise";
                if (CipherString == "AES (CCM)" && AuthenticationString == "FT using PSK")
                    return "WPA2";
                if (CipherString == "AES (CCM)" && AuthenticationString == "FT-802.1X")
                    return "WPA2 Enterprise";

                if (!string.IsNullOrEmpty(AuthenticationString))
                    return CipherString + " / " + AuthenticationString;
                return CipherString;
            }
            catch
            {
                return CipherString + " / " + AuthenticationString;
            }
        }

        public static byte[] WlanBssEntryToBytes(Wlan.WlanBssEntry entry)
        {
            int size = Marshal.SizeOf<Wlan.WlanBssEntry>(entry);
            byte[] buffer = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr<Wlan.WlanBssEntry>(entry, ptr, true);
            Marshal.Copy(ptr, buffer, 0, size);
            Marshal.FreeHGlobal(ptr);
            return buffer;
        }

        public static string GetIEName(int elementID)
        {
            if (InfoElementNamesMapping.ContainsKey(elementID))
                return InfoElementNamesMapping[elementID];
            else
                return elementID.ToString() + " Reserved";
        }

        public static string GetSupportedRateDisplayValue(int elementID)
        {
            if (SupportedRatesMapping.ContainsKey(elementID))
                return SupportedRatesMapping[elementID] + " ";
            else
                return elementID.ToString() + " Unknown Rate.";
        }

        public static string GetCountryEnvInfo(int elementID)
        {
            if (CountryEnvMapping.ContainsKey(elementID))
                return CountryEnvMapping[elementID] + " ";
            else
                return "Unknown environment (" + elementID.ToString() + ")";
        }

        public static string GetValueFromDictionary(int key, Dictionary<int, string> dataDict, string defaultValue)
        {
            if (dataDict.ContainsKey(key))
                return dataDict[key];
            else
                return defaultValue;
        }

        public static IEElement GetIEElementFromIEConfig(BitArray bits, IEConfigObject config, int bitOffset, byte[] dataAsArray, bool debug = false)
        {
            int bitLength = config.BitLength;
            int intValue = -1;
            string strValue = null;

            if (bitLength == 1)
            {
                intValue = bits[bitOffset] ? 1 : 0;
            }
            else if (bitLength >= 2 && bitLength <= 4)
            {
                strValue = "";
                for (int i = bitLength - 1; i >= 0; i--)
                    strValue += bits[bitOffset + i] ? "1" : "0";
            }

            if (strValue != null)
                intValue = Convert.ToInt32(strValue, 2);

            string paramValue = null;
            if (config.ValuesMapping != null && config.ValuesMapping.ContainsKey(intValue))
                paramValue = config.ValuesMapping[intValue];

            if (paramValue == null)
                paramValue = string.Format("0x{0:X2}", Convert.ToByte(intValue));

            if (debug)
                _logger.Debug("StrValue=" + strValue + ", intValue=" + intValue.ToString() + " paramValue=" + paramValue);

            return new IEElement()
            {
                IEName = ConvertByteToTextFormat(dataAsArray, bitOffset, bitLength - 1),
                IEDetails = config.Name + ": " + paramValue
            };
        }

        public static string BinaryStringToHexString(string binary)
        {
            if (string.IsNullOrEmpty(binary))
                return binary;

            StringBuilder result = new StringBuilder(binary.Length / 8 + 1);

            if (binary.Length % 8 != 0)
                binary = binary.PadLeft((binary.Length / 8 + 1) * 8, '0');

            for (int i = 0; i < binary.Length; i += 8)
            {
                string eightBits = binary.Substring(i, 8);
                result.AppendFormat("{0:X2}", Convert.ToByte(eightBits, 2));
            }

            return result.ToString();
        }

        public static byte[] StringToByteArray(string hex)
        {
            return HexConverter.ToByteArray(hex);
        }

        public static bool GetBitValue(byte data, int bitnumber)
        {
            return ((data >> bitnumber) & 1) != 0;
        }

        public static bool GetBitValueInReverseOrder(byte data, int bitnumber)
        {
            return ((data >> (7 - bitnumber)) & 1) != 0;
        }

        public static string ConvertByteToTextFormat(byte[] data, int startPos, int length)
        {
            int totalBits = data.Length * 8;
            string result = "";
            try
            {
                for (int bitIndex = 0; bitIndex < totalBits; bitIndex++)
                {
                    int byteIndex = bitIndex / 8;
                    int bitInByte = bitIndex % 8;

                    if (bitIndex >= startPos && bitIndex <= startPos + length)
                        result = (GetBitValue(data[byteIndex], bitInByte) ? "1" : "0") + result;
                    else
                        result = ". " + result;

                    if ((bitIndex + 1) % 4 == 0)
                        result = "  " + result;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
            return result;
        }

        public static void PopulateELUsingConfigList(byte[] data, List<IEConfigObject> configs, IEElement parentElm)
        {
            int bitPosition = 0;
            foreach (IEConfigObject config in configs)
            {
                int byteIndex = bitPosition / 8;
                int bitLength = config.BitLength;
                int intValue = -1;
                byte currentByte = data[byteIndex];
                string strValue = null;

                try
                {
                    int bitInByte = bitPosition - byteIndex * 8;
                    if (bitLength == 1)
                    {
                        intValue = GetBitValue(currentByte, bitInByte) ? 1 : 0;
                    }
                    else if (bitLength >= 2 && bitLength <= 4)
                    {
                        strValue = "";
                        for (int i = bitLength - 1; i >= 0; i--)
                            strValue += GetBitValue(currentByte, bitInByte + i) ? "1" : "0";
                    }
                    else
                    {
                        string bitText = ConvertByteToTextFormat(data, bitPosition, bitLength - 1);
                        if (!string.IsNullOrEmpty(bitText))
                        {
                            bitText = bitText.Trim().Replace(" ", "").Replace(".", "");
                            int remainder = bitText.Length % 8;
                            bitText = bitText.PadLeft(bitText.Length + remainder, '0');
                            strValue = bitText;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Debug("PopulateELUsingConfigList - " + ex.Message);
                }

                if (!string.IsNullOrEmpty(strValue))
                    intValue = Convert.ToInt32(strValue, 2);

                string paramValue = null;
                if (config.ValuesMapping != null && config.ValuesMapping.ContainsKey(intValue))
                    paramValue = config.ValuesMapping[intValue];

                if (paramValue == null)
                {
                    if ("int".Equals(config.OutputFormat) && !string.IsNullOrEmpty(strValue))
                    {
                        paramValue = (intValue != -1 ? intValue : Convert.ToByte(strValue, 2)).ToString();
                    }
                    else if (intValue != -1)
                    {
                        paramValue = "0x" + Convert.ToString(intValue, 16);
                    }
                    else
                    {
                        string bits = "";
                        for (int i = 0; i < bitLength; i++)
                            bits += GetBitValue(data[byteIndex], bitPosition + i) ? "1" : "0";
                        paramValue = Convert.ToUInt32(bits, 2).ToString();
                    }
                }

                IEElement element = new IEElement();
                element.IEName = ConvertByteToTextFormat(data, bitPosition, bitLength - 1);
                element.IEDetails = config.Name + ": " + paramValue;
                element.Value = paramValue;
                element.ShortDisplayName = string.IsNullOrEmpty(config.ShortName) ? config.Name : config.ShortName;
                parentElm.ChildElements.Add(element);

                bitPosition += bitLength;
            }
        }

        public static void PopulateSSID(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            string ssid = "[Hidden]";
            try
            {
                ssid = Encoding.ASCII.GetString(data);
                ssid = ssid.Trim('\0');
            }
            catch (Exception ex)
            {
                _logger.Error("Can't get SSID: " + ex.Message);
            }

            IEElement element = new IEElement();
            if (string.IsNullOrEmpty(ssid))
                ssid = "[Hidden]";

            element.IEName = "SSID";
            element.IEDetails = ssid;
            parentElm.IEDetails = "SSID: " + ssid;
            parentElm.ChildElements.Add(element);
            settings.SSID = ssid;
        }
    }
}
