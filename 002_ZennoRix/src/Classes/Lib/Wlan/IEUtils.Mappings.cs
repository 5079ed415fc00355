using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace ZennoRix.Classes.Lib.Wlan
{
    public partial class IEUtils
    {
        /// <summary>
        /// Shared by both parts of IEUtils. Static initializers in this file run top to bottom, but
        /// their order relative to another partial file is unspecified, so fields here must not
        /// read fields declared in another part.
        /// </summary>
        private static ILog _logger = LogManager.GetLogger(typeof(IEUtils));

        #region constants

        // Code from Linux Wireless Extensions - standard/common IEEE 802.11 information elements
        public static int TAG_SSID = 0; // array of 0 to 32 Char (optional)
        /// <summary>
        /// TAG_ values are mutable static ints, not const, so they cannot be switch labels.
        /// InfoElementNamesMapping copies their values once at type initialization, so reassigning
        /// one later does not change the map. They must stay declared above that dictionary:
        /// declared below, they would still be 0 when it is built, and the repeated key 0 would
        /// throw.
        /// </summary>
        public static int TAG_SUPP_RATES = 1; // array of 1 to 8 Integer (required)
        public static int TAG_FH_PARAMETER = 2; // FH param set   
        public static int TAG_DS_PARAMETER = 3; // DS param set   
        public static int TAG_CF_PARAMETER = 4; // Contention Free param set   
        public static int TAG_TIM = 5; // Traffic Indication Map (TIM)   
        public static int TAG_IBSS_PARAMETER = 6; // IBSS param set   
        public static int TAG_COUNTRY_INFO = 7; // Country Information   
        public static int TAG_FH_HOPPING_PARAMETER = 8; // Hopping Pattern Parameters   
        public static int TAG_FH_HOPPING_TABLE = 9; // Hopping Pattern Table   
        public static int TAG_REQUEST = 10; // Request   
        public static int TAG_QBSS_LOAD = 11; // QBSS Load (802.11e)   
        public static int TAG_EDCA_PARAM_SET = 12; // EDCA Parameter Set (802.11e)   
        public static int TAG_TSPEC = 13; // Traffic Specification (802.11e)   
        public static int TAG_TCLAS = 14; // Traffic Classification (802.11e)   
        public static int TAG_SCHEDULE = 15; // Schedule (802.11e)
        public static int TAG_CHALLENGE_TEXT = 16; // (Challenge Text) (802.11)   
        public static int TAG_POWER_CONSTRAINT = 32; // (Power Constraint) (802.11h)   
        public static int TAG_POWER_CAPABILITY = 33; // (Power Capability) (802.11h)   
        public static int TAG_TPC_REQUEST = 34; // (TPC Request) (802.11h)   
        public static int TAG_TPC_REPORT = 35; // (TPC Report) (802.11h)   
        public static int TAG_SUPPORTED_CHANNELS = 36; //  (Supported Channels) (802.11h)   
        public static int TAG_CHANNEL_SWITCH_ANN = 37; // (Channel Switch Announcement) (802.11h)   
        public static int TAG_MEASURE_REQ = 38; // Measurement Request   
        public static int TAG_MEASURE_REP = 39; // Measurement Report   
        public static int TAG_QUIET = 40; // (Quiet) (802.11h)   
        public static int TAG_IBSS_DFS = 41; // (IBSS DFS) (802.11h)   
        public static int TAG_ERP_INFO = 42; // ERP Information   
        public static int TAG_TS_DELAY = 43; // (TS Delay) (802.11e)   
        public static int TAG_TCLAS_PROCESS = 44; // (TCLAS Processing) (802.11e)   
        public static int TAG_HT_CAPABILITY = 45; // HT Capabilities (802.11n) 
        public static int TAG_QOS_CAPABILITY = 46; // QoS Capability (802.11e) 
        /// <summary>
        /// Shares the label "ERP Information" with TAG_ERP_INFO, so the display name alone does not
        /// tell 42 from 47.
        /// </summary>
        public static int TAG_ERP_INFO_OLD = 47; // Unoffical ERP Information   
        public static int TAG_RSN_IE = 48; // RSN Information Element (802.11i) 
        public static int TAG_EXT_SUPP_RATES = 50; // Extended supported rates   
        public static int TAG_AP_CHANNEL_REPORT = 51; // AP Channel Report   
        public static int TAG_NEIGHBOR_REPORT = 52; // Neighbor Report   
        public static int TAG_RCPI = 53; // RCPI   
        public static int TAG_MOBILITY_DOMAIN = 54; // Mobility Domain   
        public static int TAG_FAST_BSS_TRANSITION = 55; // Fast BSS Transition   
        public static int TAG_TIMEOUT_INTERVAL = 56; // Timeout Interval   
        public static int TAG_RIC_DATA = 57; // RIC Data   
        public static int TAG_DSE_REG_LOCATION = 58; // DSE Registered Location   
        public static int TAG_SUPPORTED_OPERATING_CLASSES = 59; // Supported Operating Classes   
        public static int TAG_EXTENDED_CHANNEL_SWITCH_ANNOUNCEMENT = 60; // Extended channel switch   
        public static int TAG_HT_INFO = 61;// HT Information (802.11n) 
        public static int TAG_SECONDARY_CHANNEL_OFFSET = 62;// Secondary Channel Offset (802.11n) 
        public static int TAG_BSS_AVG_ACCESS_DELAY = 63; //  BSS Average Access Delay   
        public static int TAG_ANTENNA = 64; // Antenna   
        public static int TAG_RSNI = 65; // RSNI   
        public static int TAG_MEASURE_PILOT_TRANS = 66; // Measurement Pilot Transmissiom   
        public static int TAG_BSS_AVB_ADM_CAPACITY = 67; //  BSS Available Admission Capacity   
        /// <summary>
        /// Three names share the value 68, and only TAG_IE_68_CONFLICT is a key in
        /// InfoElementNamesMapping. Adding either alias there would call Add with a duplicate key
        /// and throw ArgumentException during type initialization. Every IEUtils member would then
        /// fail with TypeInitializationException.
        /// </summary>
        public static int TAG_IE_68_CONFLICT = 68; // WAPI Parameter Set/BSS AC Access Delay   
        /// <summary>
        /// Alias of TAG_IE_68_CONFLICT; keep it out of the name map.
        /// </summary>
        public static int TAG_WAPI_PARAM_SET = 68; // WAPI Parameter Set/BSS AC Access Delay   
        public static int TAG_BSS_AC_ACCESS_DELAY = 68; // WAPI Parameter Set/BSS AC Access Delay   
        public static int TAG_TIME_ADV = 69; //  Time Advertisement   
        public static int TAG_RM_ENABLED_CAPABILITY = 70; // RM Enabled Capabilities   
        public static int TAG_MULTIPLE_BSSID = 71; // Multiple BSSID   
        public static int TAG_20_40_BSS_CO_EX = 72; //  20/40 BSS Coexistence   
        public static int TAG_20_40_BSS_INTOL_CH_REP = 73; //  20/40 BSS Intolerant Channel Report   
        public static int TAG_OVERLAP_BSS_SCAN_PAR = 74; // Overlapping BSS Scan Parameters   
        public static int TAG_RIC_DESCRIPTOR = 75; // RIC Descriptor   
        public static int TAG_MMIE = 76; //  Management MIC   
        /// <summary>
        /// IDs with no field, such as 77 between TAG_MMIE and this one, get "&lt;id&gt; Reserved"
        /// from GetIEName.
        /// </summary>
        public static int TAG_EVENT_REQUEST = 78; // Event Request   
        public static int TAG_EVENT_REPORT = 79; // Event Report   
        public static int TAG_DIAGNOSTIC_REQUEST = 80; // Diagnostic Request   
        public static int TAG_DIAGNOSTIC_REPORT = 81; // Diagnostic Report   
        public static int TAG_LOCATION_PARAMETERS = 82; // Location Parameter   
        public static int TAG_NO_BSSID_CAPABILITY = 83; // Non-Transmitted BSSID Capability   
        public static int TAG_SSID_LIST = 84; // SSID List   
        public static int TAG_MULTIPLE_BSSID_INDEX = 85; // Multiple BSSID Index   
        public static int TAG_FMS_DESCRIPTOR = 86; // FMS Descriptor   
        public static int TAG_FMS_REQUEST = 87; // FMS Request   
        public static int TAG_FMS_RESPONSE = 88; // FMS Response   
        public static int TAG_QOS_TRAFFIC_CAPABILITY = 89; // QoS Traffic Capability   
        public static int TAG_BSS_MAX_IDLE_PERIOD = 90; // BSS Max Idle Period   
        public static int TAG_TFS_REQUEST = 91; // TFS Request   
        public static int TAG_TFS_RESPONSE = 92; // TFS Response   
        public static int TAG_WNM_SLEEP_MODE = 93; // WNM-Sleep Mode   
        public static int TAG_TIM_BROADCAST_REQUEST = 94; // TIM Broadcast Request    
        public static int TAG_TIM_BROADCAST_RESPONSE = 95; // TIM Broadcast Response    
        public static int TAG_COLLOCATED_INTER_REPORT = 96; // Collocated Interference Report   
        public static int TAG_CHANNEL_USAGE = 97; // Channel Usage   
        public static int TAG_TIME_ZONE = 98; // Time Zone   
        public static int TAG_DMS_REQUEST = 99; // DMS Request   
        public static int TAG_DMS_RESPONSE = 100; // DMS Response   
        public static int TAG_LINK_IDENTIFIER = 101; // Link Identifier   
        public static int TAG_WAKEUP_SCHEDULE = 102; // Wakeup Schedule   
        public static int TAG_CHANNEL_SWITCH_TIMING = 104; // Channel Switch Timing (802.11y)  
        public static int TAG_PTI_CONTROL = 105; // PTI Control   
        public static int TAG_PU_BUFFER_STATUS = 106; // PU Buffer Status   
        public static int TAG_INTERWORKING = 107; // Interworking   
        public static int TAG_ADVERTISEMENT_PROTOCOL = 108; // Advertisement Protocol   
        public static int TAG_EXPIDITED_BANDWIDTH_REQ = 109; // Expedited Bandwidth Request   
        public static int TAG_QOS_MAP_SET = 110; // QoS Map Set   
        public static int TAG_ROAMING_CONSORTIUM = 111; // Roaming Consortium   
        public static int TAG_EMERGENCY_ALERT_ID = 112; // Emergency Alert Identifier   
        public static int TAG_MESH_CONFIGURATION = 113; // Mesh Configuration   
        public static int TAG_MESH_ID = 114; // Mesh ID   
        public static int TAG_MESH_LINK_METRIC_REPORT = 115; // Mesh Link Metric Report   
        public static int TAG_CONGESTION_NOTIFICATION = 116; // Congestion Notification   
        public static int TAG_MESH_PEERING_MGMT = 117; // Mesh Peering Management   
        public static int TAG_MESH_CHANNEL_SWITCH = 118; // Mesh Channel Switch Parameters   
        public static int TAG_MESH_AWAKE_WINDOW = 119; // Mesh Awake Window   
        public static int TAG_BEACON_TIMING = 120; // Beacon Timing   
        public static int TAG_MCCAOP_SETUP_REQUEST = 121; // MCCAOP Setup Request   
        public static int TAG_MCCAOP_SETUP_REPLY = 122; // MCCAOP Setup Reply   
        public static int TAG_MCCAOP_ADVERTISEMENT = 123; // MCCAOP Advertisement   
        public static int TAG_MCCAOP_TEARDOWN = 124; // MCCAOP Teardown   
        public static int TAG_GANN = 125; // Gate Announcement   
        public static int TAG_RANN = 126; // Root Announcement   
        public static int TAG_EXTENDED_CAPABILITIES = 127; // Extended Capabilities   
        public static int TAG_AGERE_PROPRIETARY = 128; // Agere Proprietary   
        public static int TAG_MESH_PREQ = 130; // Path Request   
        public static int TAG_MESH_PREP = 131; // Path Reply   
        public static int TAG_MESH_PERR = 132; // Path Error   
        public static int TAG_CISCO_CCX1_CKIP = 133; // Cisco CCX1 CKIP + Device Name   
        public static int TAG_CISCO_CCX2 = 136; // Cisco CCX2   
        public static int TAG_PXU = 137; // Proxy Update   
        public static int TAG_PXUC = 138; // Proxy Update Confirmation   
        public static int TAG_AUTH_MESH_PEERING_EXCH = 139; // Authenticated Mesh Peering Exchange   
        public static int TAG_MIC = 140; // MIC (Message Integrity Code)   
        public static int TAG_DESTINATION_URI = 141; // Destination URI   
        public static int TAG_U_APSD_COEX = 142; // U-APSD Coexistence   
        public static int TAG_WAKEUP_SCHEDULE_AD = 143; // Wakeup Scheduledule
        public static int TAG_EXTENDED_SCHEDULE = 144; // Extended Schedule   
        public static int TAG_STA_AVAILABILITY = 145; // STA Availability   
        public static int TAG_DMG_TSPEC = 146; // DMG TSPEC   
        public static int TAG_NEXT_DMG_ATI = 147; // Next DMG ATI   
        public static int TAG_DMG_CAPABILITIES = 148; // DMG Capabilities   
        public static int TAG_CISCO_CCX3 = 149; // Cisco Unknown 95   
        /// <summary>
        /// Shares the "Vendor Specific" label with TAG_VENDOR_SPECIFIC_IE (221), so the name alone
        /// does not tell 150 from 221.
        /// </summary>
        public static int TAG_CISCO_VENDOR_SPECIFIC = 150; // Vendor Specific   
        public static int TAG_DMG_OPERATION = 151; // DMG Operation   
        public static int TAG_DMG_BSS_PARAMETER_CHANGE = 152; // DMG BSS Parameter Change   
        public static int TAG_DMG_BEAM_REFINEMENT = 153; // DMG Beam Refinement   
        public static int TAG_CHANNEL_MEASURMENT_FB = 154; // Channel Measurement Feedback   
        public static int TAG_AWAKE_WINDOW = 157; // Awake Window   
        public static int TAG_MULTI_BAND = 158; // Multi Band   
        public static int TAG_ADDBA_EXT = 159; // ADDBA Extension   
        public static int TAG_NEXTPCP_LIST = 160; // NEXTPCP LIST   
        public static int TAG_PCP_HANDOVER = 161; // PCP Handove   
        public static int TAG_DMG_LINK_MARGIN = 162; // DMG Link Margin   
        public static int TAG_SWITCHING_STREAM = 163; // Switching Stream   
        public static int TAG_SESSION_TRANSMISSION = 164; // Session Transmission   
        public static int TAG_DYN_TONE_PAIR_REP = 165; // Dynamic Tone Pairing Report   
        public static int TAG_CLUSTER_REP = 166; // Cluster Report   
        public static int TAG_RELAY_CAPABILITIES = 167; // Relay Capabilities   
        public static int TAG_RELAY_TRANSFER_PARAM = 168; // Relay Transfer Parameter   
        public static int TAG_BEAMLINK_MAINTENANCE = 169; // Beamlink Maintenance   
        public static int TAG_MULTIPLE_MAC_SUBLAYERS = 170; // Multiple MAC Sublayers   
        public static int TAG_U_PID = 171; // U-PID   
        public static int TAG_DMG_LINK_ADAPTION_ACK = 172; // DMG Link Adaption Acknowledgment   
        public static int TAG_SYMBOL_PROPRIETARY = 173; // Symbol Proprietary   
        public static int TAG_MCCAOP_ADVERTISEMENT_OV = 174; // MCCAOP Advertisement Overview   
        public static int TAG_QUIET_PERIOD_REQ = 175; // Quiet Period Request   
        public static int TAG_QUIET_PERIOD_RES = 177; // Quiet Period Response   
        public static int TAG_ECAPC_POLICY = 182; // ECAPC Policy   
        public static int TAG_CLUSTER_TIME_OFFSET = 183; // Cluster Time Offset   
        public static int TAG_ANTENNA_SECTOR_ID = 190; // Antenna Sector ID   
        public static int TAG_VHT_CAPABILITY = 191; // VHT Capabilities   
        public static int TAG_VHT_OPERATION = 192; // VHT Operation   
        public static int TAG_EXT_BSS_LOAD = 193; // Extended BSS Load   
        public static int TAG_WIDE_BW_CHANNEL_SWITCH = 194; // Wide Bandwidth Channel Switch   
        public static int TAG_VHT_TX_PWR_ENVELOPE = 195; // VHT Tx Power Envelope   
        public static int TAG_CHANNEL_SWITCH_WRAPPER = 196; //  Channel Switch Wrapper   
        public static int TAG_OPERATING_MODE_NOTIFICATION = 199; // Operating Mode Notification   
        public static int TAG_REDUCED_NEIGHBOR_REPORT = 201; // Reduced Neighbor Report   
        public static int TAG_FINE_TIME_MEASUREMENT_PARAM = 206; // Fine Time Measurement Param   
        public static int TAG_S1G_OPEN_LOOP_LINK_MARGIN_INDEX = 207; // S1G Open-Loop Link Margin Index   
        public static int TAG_RPS = 208; // Relay Power Save (RPS), see Table 8-162 in 802.11-2012   
        public static int TAG_PAGE_SLICE = 209; // Page Slice   
        public static int TAG_AID_REQUEST = 210; // AID Request   
        public static int TAG_AID_RESPONSE = 211; // AID Response   
        public static int TAG_S1G_SECTOR_OPERATION = 212; // Sector Operation   
        public static int TAG_S1G_BEACON_COMPATIBILITY = 213; // S1G Beacon Compatibility   
        public static int TAG_SHORT_BEACON_INTERVAL = 214; // Short Beacon Interval   
        public static int TAG_CHANGE_SEQUENCE = 215; // Change Sequence   
        public static int TAG_TWT = 216; // Target Wake Time (TWT)   
        public static int TAG_S1G_CAPABILITIES = 217; // S1G Capabilities   
        public static int TAG_SUBCHANNEL_SELECTIVE_TRANSMISSION = 220; // Subchannel Selective Transmission (SST)   
        /// <summary>
        /// See TAG_CISCO_VENDOR_SPECIFIC: both IDs display the same name.
        /// </summary>
        public static int TAG_VENDOR_SPECIFIC_IE = 221; // Vendor Specific element used primarily by OUI 50-6f-9a   
        public static int TAG_AUTHENTICATION_CONTROL = 222; // Authentication Control   
        public static int TAG_TSF_TIMER_ACCURACY = 223; // TSF Timer Accuracy   
        public static int TAG_S1G_RELAY = 224; // S1G Relay   
        public static int TAG_REACHABLE_ADDRESS = 225; // Reachable Address   
        public static int TAG_S1G_RELAY_DISCOVERY = 226; // S1G Relay Discovery   
        public static int TAG_AID_ANNOUNCEMENT = 228; // AID Announcement   
        public static int TAG_PV1_PROBE_RESPONSE_OPTION = 229; // PV1 Probe Response Option   
        public static int TAG_EL_OPERATION = 230; // EL Operation   
        public static int TAG_SECTORIZED_GROUP_ID_LIST = 231; // Sectorized Group ID List   
        public static int TAG_S1G_OPERATION = 232; // S1G Operation   
        public static int TAG_HEADER_COMPRESSION = 233; // Header Compression   
        public static int TAG_SST_OPERATION = 234; // Subchannel Selective Transmission (SST) Operation   
        public static int TAG_MAD = 235; // Multi-AP Dormancy (MAD)   
        public static int TAG_S1G_RELAY_ACTIVATION = 236; // S1G Relay Activation   
        public static int TAG_CAG_NUMBER = 237; // Color Assignment Group (CAG) Number   
        public static int TAG_AP_CSN = 239; // AP Color Switch Notification (AP-CSN)   
        public static int TAG_FILS_INDICATION = 240; // Fast Initial Link Setup (FILS) Indication   
        public static int TAG_DIFF_INITIAL_LINK_SETUP = 241; // Differential Initial Link Setup   
        public static int TAG_FRAGMENT = 242; // Fragment   
        /// <summary>
        /// 255 gets one generic label, and no lookup in this class reads the extension ID that
        /// follows it.
        /// </summary>
        public static int TAG_ELEMENT_ID_EXTENSION = 255; // Element ID Extension (Element ID = 255)

        /// <summary>
        /// Backs GetIEName. It is a public, mutable Dictionary: concurrent reads are fine, but a
        /// write while others read is not.
        /// </summary>
        public static Dictionary<int, string> InfoElementNamesMapping = new Dictionary<int, string> {
        { TAG_SSID, "SSID parameter set"},
        { TAG_SUPP_RATES, "Supported Rates"},
        { TAG_FH_PARAMETER, "FH Parameter set"},
        { TAG_DS_PARAMETER, "DS Parameter set"},
        { TAG_CF_PARAMETER, "CF Parameter set"},
        { TAG_TIM, "Traffic Indication Map (TIM)"},
        { TAG_IBSS_PARAMETER, "IBSS Parameter set"},
        { TAG_COUNTRY_INFO, "Country Information"},
        { TAG_FH_HOPPING_PARAMETER, "Hopping Pattern Parameters"},
        { TAG_FH_HOPPING_TABLE, "Hopping Pattern Table"},
        { TAG_REQUEST, "Request"},
        { TAG_QBSS_LOAD, "BSS Load Element"},
        { TAG_EDCA_PARAM_SET, "EDCA Parameter Set"},
        { TAG_TSPEC, "Traffic Specification"},
        { TAG_TCLAS, "Traffic Classification"},
        { TAG_SCHEDULE, "Schedule"},
        { TAG_CHALLENGE_TEXT, "Challenge text"},
        { TAG_POWER_CONSTRAINT, "Power Constraint"},
        { TAG_POWER_CAPABILITY, "Power Capability"},
        { TAG_TPC_REQUEST, "TPC Request"},
        { TAG_TPC_REPORT, "TPC Report"},
        { TAG_SUPPORTED_CHANNELS, "Supported Channels"},
        { TAG_CHANNEL_SWITCH_ANN, "Channel Switch Announcement"},
        { TAG_MEASURE_REQ, "Measurement Request"},
        { TAG_MEASURE_REP, "Measurement Report"},
        { TAG_QUIET, "Quiet"},
        { TAG_IBSS_DFS, "IBSS DFS"},
        { TAG_ERP_INFO, "ERP Information"},
        { TAG_TS_DELAY, "TS Delay"},
        { TAG_TCLAS_PROCESS, "TCLAS Processing"},
        { TAG_HT_CAPABILITY, "HT Capabilities (802.11n D1.10)"},
        { TAG_QOS_CAPABILITY, "QoS Capability"},
        { TAG_ERP_INFO_OLD, "ERP Information"},
        { TAG_RSN_IE, "RSN Information"},
        { TAG_EXT_SUPP_RATES, "Extended Supported Rates"},
        { TAG_AP_CHANNEL_REPORT, "AP Channel Report"},
        { TAG_NEIGHBOR_REPORT, "Neighbor Report"},
        { TAG_RCPI, "RCPI"},
        { TAG_MOBILITY_DOMAIN, "Mobility Domain"},
        { TAG_FAST_BSS_TRANSITION, "Fast BSS Transition"},
        { TAG_TIMEOUT_INTERVAL, "Timeout Interval"},
        { TAG_RIC_DATA, "RIC Data"},
        { TAG_DSE_REG_LOCATION, "DSE Registered Location"},
        { TAG_SUPPORTED_OPERATING_CLASSES, "Supported Operating Classes"},
        { TAG_EXTENDED_CHANNEL_SWITCH_ANNOUNCEMENT, "Extended Channel Switch Announcement"},
        { TAG_HT_INFO, "HT Information (802.11n D1.10)"},
        { TAG_SECONDARY_CHANNEL_OFFSET, "Secondary Channel Offset (802.11n D1.10)"},
        { TAG_BSS_AVG_ACCESS_DELAY, "BSS Average Access Delay"},
        { TAG_ANTENNA, "Antenna"},
        { TAG_RSNI, "RSNI"},
        { TAG_MEASURE_PILOT_TRANS, "Measurement Pilot Transmission"},
        { TAG_BSS_AVB_ADM_CAPACITY, "BSS Available Admission Capacity"},
        { TAG_IE_68_CONFLICT, "BSS AC Access Delay/WAPI Parameter Set"},
        { TAG_TIME_ADV, "Time Advertisement"},
        { TAG_RM_ENABLED_CAPABILITY, "RM Enabled Capabilities"},
        { TAG_MULTIPLE_BSSID, "Multiple BSSID"},
        { TAG_20_40_BSS_CO_EX, "20/40 BSS Coexistence"},
        { TAG_20_40_BSS_INTOL_CH_REP, "20/40 BSS Intolerant Channel Report"},
        { TAG_OVERLAP_BSS_SCAN_PAR, "Overlapping BSS Scan Parameters"},
        { TAG_RIC_DESCRIPTOR, "RIC Descriptor"},
        { TAG_MMIE, "Management MIC"},
        { TAG_EVENT_REQUEST, "Event Request"},
        { TAG_EVENT_REPORT, "Event Report"},
        { TAG_DIAGNOSTIC_REQUEST, "Diagnostic Request"},
        { TAG_DIAGNOSTIC_REPORT, "Diagnostic Report"},
        { TAG_LOCATION_PARAMETERS, "Location Parameters"},
        { TAG_NO_BSSID_CAPABILITY, "Non Transmitted BSSID Capability"},
        { TAG_SSID_LIST, "SSID List"},
        { TAG_MULTIPLE_BSSID_INDEX, "Multiple BSSID Index"},
        { TAG_FMS_DESCRIPTOR, "FMS Descriptor"},
        { TAG_FMS_REQUEST, "FMS Request"},
        { TAG_FMS_RESPONSE, "FMS Response"},
        { TAG_QOS_TRAFFIC_CAPABILITY, "QoS Traffic Capability"},
        { TAG_BSS_MAX_IDLE_PERIOD, "BSS Max Idle Period"},
        { TAG_TFS_REQUEST, "TFS Request"},
        { TAG_TFS_RESPONSE, "TFS Response"},
        { TAG_WNM_SLEEP_MODE, "WNM-Sleep Mode"},
        { TAG_TIM_BROADCAST_REQUEST, "TIM Broadcast Request"},
        { TAG_TIM_BROADCAST_RESPONSE, "TIM Broadcast Response"},
        { TAG_COLLOCATED_INTER_REPORT, "Collocated Interference Report"},
        { TAG_CHANNEL_USAGE, "Channel Usage"},
        { TAG_TIME_ZONE, "Time Zone"},
        { TAG_DMS_REQUEST, "DMS Request"},
        { TAG_DMS_RESPONSE, "DMS Response"},
        { TAG_LINK_IDENTIFIER, "Link Identifier"},
        { TAG_WAKEUP_SCHEDULE, "Wakeup Schedule"},
        { TAG_CHANNEL_SWITCH_TIMING, "Channel Switch Timing"},
        { TAG_PTI_CONTROL, "PTI Control"},
        { TAG_PU_BUFFER_STATUS, "PU Buffer Status"},
        { TAG_INTERWORKING, "Interworking"},
        { TAG_ADVERTISEMENT_PROTOCOL, "Advertisement Protocol"},
        { TAG_EXPIDITED_BANDWIDTH_REQ, "Expedited Bandwidth Request"},
        { TAG_QOS_MAP_SET, "QoS Map Set"},
        { TAG_ROAMING_CONSORTIUM, "Roaming Consortium"},
        { TAG_EMERGENCY_ALERT_ID, "Emergency Alert Identifier"},
        { TAG_MESH_CONFIGURATION, "Mesh Configuration"},
        { TAG_MESH_ID, "Mesh ID"},
        { TAG_MESH_LINK_METRIC_REPORT, "Mesh Link Metric Report"},
        { TAG_CONGESTION_NOTIFICATION, "Congestion Notification"},
        { TAG_MESH_PEERING_MGMT, "Mesh Peering Management"},
        { TAG_MESH_CHANNEL_SWITCH, "Mesh Channel Switch Parameters"},
        { TAG_MESH_AWAKE_WINDOW, "Mesh Awake Window"},
        { TAG_BEACON_TIMING, "Beacon Timing"},
        { TAG_MCCAOP_SETUP_REQUEST, "MCCAOP Setup Request"},
        { TAG_MCCAOP_SETUP_REPLY, "MCCAOP SETUP Reply"},
        { TAG_MCCAOP_ADVERTISEMENT, "MCCAOP Advertisement"},
        { TAG_MCCAOP_TEARDOWN, "MCCAOP Teardown"},
        { TAG_GANN, "Gate Announcement"},
        { TAG_RANN, "Root Announcement"},
        { TAG_EXTENDED_CAPABILITIES, "Extended Capabilities"},
        { TAG_AGERE_PROPRIETARY, "Agere Proprietary"},
        { TAG_MESH_PREQ, "Path Request"},
        { TAG_MESH_PREP, "Path Reply"},
        { TAG_MESH_PERR, "Path Error"},
        { TAG_CISCO_CCX1_CKIP, "Cisco CCX1 CKIP + Device Name"},
        { TAG_CISCO_CCX2, "Cisco CCX2"},
        { TAG_PXU, "Proxy Update"},
        { TAG_PXUC, "Proxy Update Confirmation"},
        { TAG_AUTH_MESH_PEERING_EXCH, "Auhenticated Mesh Perring Exchange"},
        { TAG_MIC, "MIC (Message Integrity Code)"},
        { TAG_DESTINATION_URI, "Destination URI"},
        { TAG_U_APSD_COEX, "U-APSD Coexistence"},
        { TAG_WAKEUP_SCHEDULE_AD, "Wakeup Schedule 802.11ad"},
        { TAG_EXTENDED_SCHEDULE, "Extended Schedule"},
        { TAG_STA_AVAILABILITY, "STA Availability"},
        { TAG_DMG_TSPEC, "DMG TSPEC"},
        { TAG_NEXT_DMG_ATI, "Next DMG ATI"},
        { TAG_DMG_CAPABILITIES, "DMG Capabilities"},
        { TAG_CISCO_CCX3, "Cisco Unknown 95"},
        { TAG_CISCO_VENDOR_SPECIFIC, "Vendor Specific"},
        { TAG_DMG_OPERATION, "DMG Operating"},
        { TAG_DMG_BSS_PARAMETER_CHANGE, "DMG BSS Parameter Change"},
        { TAG_DMG_BEAM_REFINEMENT, "DMG Beam Refinement"},
        { TAG_CHANNEL_MEASURMENT_FB, "Channel Measurement Feedback"},
        { TAG_AWAKE_WINDOW, "Awake Window"},
        { TAG_MULTI_BAND, "Multi Band"},
        { TAG_ADDBA_EXT, "ADDBA Extension"},
        { TAG_NEXTPCP_LIST, "NEXTPCP List"},
        { TAG_PCP_HANDOVER, "PCP Handover"},
        { TAG_DMG_LINK_MARGIN, "DMG Link Margin"},
        { TAG_SWITCHING_STREAM, "Switching Stream"},
        { TAG_SESSION_TRANSMISSION, "Session Transmission"},
        { TAG_DYN_TONE_PAIR_REP, "Dynamic Tone Pairing Report"},
        { TAG_CLUSTER_REP, "Cluster Report"},
        { TAG_RELAY_CAPABILITIES, "Relay Capabilities"},
        { TAG_RELAY_TRANSFER_PARAM, "Relay Transfer Parameter"},
        { TAG_BEAMLINK_MAINTENANCE, "Beamlink Maintenance"},
        { TAG_MULTIPLE_MAC_SUBLAYERS, "Multiple MAC Sublayers"},
        { TAG_U_PID, "U-PID"},
        { TAG_DMG_LINK_ADAPTION_ACK, "DMG Link Adaption Acknowledgment"},
        { TAG_SYMBOL_PROPRIETARY, "Symbol Proprietary"},
        { TAG_MCCAOP_ADVERTISEMENT_OV, "MCCAOP Advertisement Overview"},
        { TAG_QUIET_PERIOD_REQ, "Quiet Period Request"},
        { TAG_QUIET_PERIOD_RES, "Quiet Period Response"},
        { TAG_ECAPC_POLICY, "ECAPC Policy"},
        { TAG_CLUSTER_TIME_OFFSET, "Cluster Time Offset"},
        { TAG_ANTENNA_SECTOR_ID, "Antenna Sector ID"},
        { TAG_VHT_CAPABILITY, "VHT Capabilities"},
        { TAG_VHT_OPERATION, "VHT Operation"},
        { TAG_EXT_BSS_LOAD, "Extended BSS Load"},
        { TAG_WIDE_BW_CHANNEL_SWITCH, "Wide Bandwidth Channel Switch"},
        { TAG_VHT_TX_PWR_ENVELOPE, "VHT Tx Power Envelope"},
        { TAG_CHANNEL_SWITCH_WRAPPER, "Channel Switch Wrapper"},
        { TAG_OPERATING_MODE_NOTIFICATION, "Operating Mode Notification"},
        { TAG_REDUCED_NEIGHBOR_REPORT, "Reduced Neighbor Report"},
        { TAG_FINE_TIME_MEASUREMENT_PARAM, "Fine Time Measurement Params"},
        { TAG_S1G_OPEN_LOOP_LINK_MARGIN_INDEX, "S1G Open-Loop Link Margin Index"},
        { TAG_RPS, "RPS"},
        { TAG_PAGE_SLICE, "Page Slice"},
        { TAG_AID_REQUEST, "AID Request"},
        { TAG_AID_RESPONSE, "AID Response"},
        { TAG_S1G_SECTOR_OPERATION, "Sector Operation"},
        { TAG_S1G_BEACON_COMPATIBILITY, "S1G Beacon Compatibility"},
        { TAG_SHORT_BEACON_INTERVAL, "Short Beacon Interval"},
        { TAG_CHANGE_SEQUENCE, "Change Sequence"},
        { TAG_TWT, "Target Wake Time"},
        { TAG_S1G_CAPABILITIES, "S1G Capabilities"},
        { TAG_SUBCHANNEL_SELECTIVE_TRANSMISSION, "Subchannel Selective Transmission"},
        { TAG_VENDOR_SPECIFIC_IE, "Vendor Specific"},
        { TAG_AUTHENTICATION_CONTROL, "Authentication Control"},
        { TAG_TSF_TIMER_ACCURACY, "TSF Timer Accuracy"},
        { TAG_S1G_RELAY, "S1G Relay"},
        { TAG_REACHABLE_ADDRESS, "Reachable Address"},
        { TAG_S1G_RELAY_DISCOVERY, "S1G Relay Discovery"},
        { TAG_AID_ANNOUNCEMENT, "AID Announcement"},
        { TAG_PV1_PROBE_RESPONSE_OPTION, "PV1 Probe Response Option"},
        { TAG_EL_OPERATION, "EL Operation"},
        { TAG_SECTORIZED_GROUP_ID_LIST, "Sectorized Group ID List"},
        { TAG_S1G_OPERATION, "S1G Operation"},
        { TAG_HEADER_COMPRESSION, "Header Compression"},
        { TAG_SST_OPERATION, "SST Operation"},
        { TAG_MAD, "MAD"},
        { TAG_S1G_RELAY_ACTIVATION, "S1G Relay Activation"},
        { TAG_CAG_NUMBER, "CAG Number"},
        { TAG_AP_CSN, "AP-CSN"},
        { TAG_FILS_INDICATION, "FILS Indication"},
        { TAG_DIFF_INITIAL_LINK_SETUP, "Differential Initial Link Setup"},
        { TAG_FRAGMENT, "Fragment"},
        { TAG_ELEMENT_ID_EXTENSION, "Element ID Extension" } };
        #endregion

        /// <summary>
        /// Keyed by the raw rate octet. The low seven bits give the rate in 0.5 Mb/s steps and the
        /// top bit (128) marks a basic rate, shown as "(B)". For example, 22 gives "11", and 150 =
        /// 128 + 22 gives "11 (B)". 255 carries its own text rather than a rate. Unlisted octets,
        /// e.g. 7, print "7 Unknown Rate.".
        /// </summary>
        public static Dictionary<int, string> SupportedRatesMapping = new Dictionary<int, string>
        {
        {2, "1"},
        {3, "1.5"},
        {4, "2"},
        {5, "2.5"},
        {6, "3"},
        {9, "4.5"},
        {11, "5.5"},
        {12, "6"},
        {18, "9"},
        {22, "11"},
        {24, "12"},
        {27, "13.5"},
        {36, "18"},
        {44, "22"},
        {48, "24"},
        {54, "27"},
        {66, "33"},
        {72, "36"},
        {96, "48"},
        {108, "54"},
        {130, "1 (B)"},
        {131, "1.5 (B)"},
        {132, "2 (B)"},
        {133, "2.5 (B)"},
        {134, "3 (B)"},
        {137, "4.5 (B)" },
        {139, "5.5 (B)" },
        {140, "6 (B)" },
        {146, "9 (B)" },
        {150, "11 (B)" },
        {152, "12 (B)" },
        {155, "13.5 (B)" },
        {164, "18 (B)" },
        {172, "22 (B)" },
        {176, "24 (B)" },
        {182, "27 (B)" },
        {194, "33 (B)" },
        {200, "36 (B)" },
        {224, "48 (B)" },
        {236, "54 (B)" },
        {255, "BSS requires support for mandatory features of HT PHY (IEEE 802.11 - Clause 20)" }};

        /// <summary>
        /// Has keys 0–4 only. 4 already reads "Reserved", and any higher value misses the map.
        /// </summary>
        public static Dictionary<int, string> VHT_CHANNEL_MAPPING = new Dictionary<int, string>
        {
        {0, "20 MHz or 40 MHz"},
        {1, "80 MHz" },
        {2, "160 MHz" },
        {3, "80+80 MHz"},
        {4, "Reserved" }
        };



        /// <summary>
        /// Keys are raw byte values of the environment field, not 0-based indices, and are listed
        /// out of numeric order, which a keyed lookup ignores. GetCountryEnvInfo appends a space on
        /// a hit, while a miss such as 5 yields "Unknown environment (5)".
        /// </summary>
        public static Dictionary<int, string> CountryEnvMapping = new Dictionary<int, string>
        {
        {32, "Any"},
        {79, "Outdoor" },
        {73, "Indoor" },
        {4, "Non-country entity" }
        };

        /// <summary>
        /// Same keys as the first eight entries of RSN_CIPHER_VALUES, with 6 labelled "BIP" here.
        /// SecurityString compares "WEP (40-bit)", "WEP (104-bit)", "TKIP" and "AES (CCM)"
        /// literally, so those labels must read the same in both tables.
        /// </summary>
        public static Dictionary<int, string> WPACipherValues = new Dictionary<int, string>
        {
        {0, "NONE"},
        {1, "WEP (40-bit)" },
        {2, "TKIP" },
        {3, "AES (OCB)" },
        {4, "AES (CCM)" },
        {5, "WEP (104-bit)" },
        {6, "BIP"},
        {7, "Group addressed traffic not allowed" }
        };

        #region value mapping WFA
        /// <summary>
        /// Keys are 1, 2 and 4; 3 or any other type value misses the map.
        /// </summary>
        public static Dictionary<int, string> WFAIETypeValues = new Dictionary<int, string>
        {
        {1, "WPA Information Element"},
        {2, "WMM/WME" },
        {4, "WPS" }
        };

        /// <summary>
        /// Keyed 0–2; other values miss.
        /// </summary>
        public static Dictionary<int, string> WMETypeValues = new Dictionary<int, string>
        {
        {0, "Information Element"},
        {1, "Parameter Element" },
        {2, "TSPEC Element" }
        };

        #endregion

        /// <summary>
        /// Names only, with no bit widths. Position is the only key, so inserting an entry shifts
        /// the meaning of every later index. Holds fourteen entries.
        /// </summary>
        public static List<string> HTCapabilitiesInfoFields = new List<string>()
        {
        "HT LDPC coding capability",
        "HT Support channel width",
        "HT SM Power Save",
        "HT Green Field",
        "HT Short GI for 20MHz",
        "HT Short GI for 40MHz",
        "HT Tx STBC",
        "HT Rx STBC",
        "HT Delayed Block ACK",
        "HT Max A-MSDU length",
        "HT DSSS/CCK mode in 40MHz",
        "HT PSMP Support",
        "HT Forty MHz Intolerant",
        "HT L-SIG TXOP Protection support" };

        #region variables for TxBF
        /// <summary>
        /// One instance shared by three TxBF fields, so changing an entry changes all three. The
        /// key is the 2-bit field value.
        /// </summary>
        public static Dictionary<int, string> feedbackDic = new Dictionary<int, string>
        {
        {0, "Not supported"},
        {1, "Delayed feedback capable" },
        {2, "Immediate feedback capable" },
        {3, "Delayed and immediate feedback capable" }
        };
        /// <summary>
        /// A field value of n means n + 1 antennas, e.g. 2 gives "3 TX antenna sounding". Shared by
        /// three TxBF fields.
        /// </summary>
        public static Dictionary<int, string> antennaFlagDic = new Dictionary<int, string>
        {
        {0, "1 TX antenna sounding"},
        {1, "2 TX antenna sounding" },
        {2, "3 TX antenna sounding" },
        {3, "4 TX antenna sounding" }
        };

        /// <summary>
        /// A shared instance used by most 1-bit fields below. It must stay declared above every
        /// list that references it: a static initializer reading a field declared further down sees
        /// null. ValuesMapping would then be null and those fields would print hex instead of text.
        /// </summary>
        public static Dictionary<int, string> SupportedUnSupportedDic = new Dictionary<int, string>
        {
        {0, "Not supported"},
        {1, "Supported" }
        };
        /// <summary>
        /// 0/1 map for 1-bit flags. The same declare-before-use rule applies, since several
        /// ExtendedCapability lists reference it.
        /// </summary>
        public static Dictionary<int, string> TrueFalseDic = new Dictionary<int, string>
        {
        {0, "False"},
        {1, "True" }
        };
        /// <summary>
        /// 0/1 map for 1-bit flags, used by the capability list at the end of this file.
        /// </summary>
        public static Dictionary<int, string> AllowedNotAllowed = new Dictionary<int, string>
        {
        {0, "Not Allowed"},
        {1, "Allowed" }
        };

        /// <summary>
        /// 0/1 map for 1-bit flags.
        /// </summary>
        public static Dictionary<int, string> RequiredNotRequired = new Dictionary<int, string>
        {
        {0, "Not Required"},
        {1, "Required" }
        };

        /// <summary>
        /// 0/1 map for 1-bit flags.
        /// </summary>
        public static Dictionary<int, string> YesAndNoMapping = new Dictionary<int, string>
        {
        {0, "No"},
        {1, "Yes" }
        };

        /// <summary>
        /// Bit layout for PopulateELUsingConfigList, starting from the LSB of the first byte.
        /// Widths add up to 32 bits (6 + 2 + 3 + 6 + 2 + 6 + 2 + 2 + 3), so the data must hold four
        /// bytes. The final 3-bit field maps only 0–2, so values 3 to 7 fall back to the numeric
        /// format.
        /// </summary>
        public static List<IEConfigObject> TxBFValueMappings = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="Transmit Beamforming", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Receive Staggered Sounding", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Transmit Staggered Sounding", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Receive Null Data packet (NDP)", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Transmit Null Data packet (NDP)", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Implicit TxBF capable", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Calibration", BitLength=2, ValuesMapping=new Dictionary<int, string> {
            {0, "Incapable"},
            {1, "Limited involvement, cannot initiate"},
            {2, "Limited involvement, can initiate"},
            {3, "Fully capable"}
            }},
        new IEConfigObject(){ Name="STA can apply TxBF using CSI explicit feedback", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="STA can apply TxBF using uncompressed beamforming feedback matrix", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="STA can apply TxBF using compressed beamforming feedback matrix", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="Receiver can return explicit CSI feedback", BitLength=2, ValuesMapping=feedbackDic},
        new IEConfigObject(){ Name="Receiver can return explicit uncompressed Beamforming Feedback Matrix", BitLength=2, ValuesMapping=feedbackDic},
        new IEConfigObject(){ Name="STA can compress and use compressed Beamforming Feedback Matrix", BitLength=2, ValuesMapping=feedbackDic},
        new IEConfigObject(){ Name="Minimal grouping used for explicit feedback reports", BitLength=2, ValuesMapping=new Dictionary<int, string> {
            {0, "No grouping supported"},
            {1, "Groups of 1, 2 supported"},
            {2, "Groups of 1, 4 supported"},
            {3, "Groups of 1, 2, 4 supported"}
            }},
        new IEConfigObject(){ Name="Max antennae STA can support when CSI feedback required", BitLength=2, ValuesMapping=antennaFlagDic},
        new IEConfigObject(){ Name="Max antennae STA can support when uncompressed Beamforming feedback required", BitLength=2, ValuesMapping=antennaFlagDic},
        new IEConfigObject(){ Name="Max antennae STA can support when compressed Beamforming feedback required", BitLength=2, ValuesMapping=antennaFlagDic},
        new IEConfigObject(){ Name="Maximum number of rows of CSI explicit feedback", BitLength=2, ValuesMapping=new Dictionary<int, string> {
            {0, "1 row of CSI"},
            {1, "2 row of CSI"},
            {2, "3 row of CSI"},
            {3, "4 row of CSI"}
            }},
        new IEConfigObject(){ Name="Maximum number of space time streams for which channel dimensions can be simultaneously estimated", BitLength=2, ValuesMapping=new Dictionary<int, string> {
            {0, "1 space time stream"},
            {1, "2 space time streams"},
            {2, "3 space time streams"},
            {3, "4 space time streams"}
            }},
        new IEConfigObject(){ Name="Reserved", BitLength=3, ValuesMapping=new Dictionary<int, string> {
            {0, "Reserved"},
            {1, "Reserved"},
            {2, "Reserved"}
            }}
        };
        #endregion

        #region value mappings for antenna selection
        /// <summary>
        /// Seven 1-bit flags plus one reserved bit, exactly one byte.
        /// </summary>
        public static List<IEConfigObject> ASELValueMappings = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="Antenna Selection Capable", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Explicit CSI Feedback Based Tx ASEL", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Antenna Indices Feedback Based Tx ASEL", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Explicit CSI Feedback", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Antenna Indices Feedback", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Rx ASEL", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Tx Sounding PPDUs", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Reserved", BitLength=1, ValuesMapping=new Dictionary<int, string>
            {
            {0, "Reserved"},
            {1, "Reserved"}
            }}
        };


        /// <summary>
        /// Keys must stay contiguous from 0. GetGCESuitTypeValue tests "&lt; Count" and then
        /// indexes by key, so a gap would throw KeyNotFoundException for an in-range value.
        /// SecurityString matches several of these labels literally.
        /// </summary>
        public static Dictionary<int, string> RSN_CIPHER_VALUES = new Dictionary<int, string>
        {
        {0, "NONE"},
        {1, "WEP (40-bit)" },
        {2, "TKIP" },
        {3, "AES (OCB)" },
        {4, "AES (CCM)" },
        {5, "WEP (104-bit)" },
        {6, "BIP (128)" },
        {7, "Group addressed traffic not allowed" },
        {8, "GCMP (128)" },
        {9, "GCMP (256)" },
        {10, "CCMP (256)" },
        {11, "BIP (GMAC-128)" },
        {12, "BIP (GMAC-256)" },
        {13, "BIP (CMAC-256)" }
        };

        /// <summary>
        /// Same contiguous 0..Count-1 rule, via GetRSNAuthKeyManagementValue. "PSK" and "PSK
        /// (SHA256)" both start with "PSK", so SecurityString treats them alike, while "FT using
        /// PSK" needs its own exact match there.
        /// </summary>
        public static Dictionary<int, string> RSN_AUTH_KEY_VALUES = new Dictionary<int, string>
        {
        {0, "NONE"},
        {1, "WPA" },
        {2, "PSK" },
        {3, "FT over IEEE 802.1X" },
        {4, "FT using PSK" },
        {5, "WPA (SHA256)" },
        {6, "PSK (SHA256)" },
        {7, "TDLS / TPK Handshake (SHA256)" },
        {8, "SAE (SHA256)" },
        {9, "FT using SAE (SHA256)" },
        {10, "APPeerKey (SHA256)" },
        {11, "WPA (SHA256-SuiteB)" },
        {12, "WPA (SHA384-SuiteB)" },
        {13, "FT over IEEE 802.1X (SHA384)" },
        {14, "FILS (SHA256 and AES-SIV-256)" },
        {15, "FILS (SHA384 and AES-SIV-512)" },
        {16, "FT over FILS (SHA256 and AES-SIV-256)" },
        {17, "FT over FILS (SHA384 and AES-SIV-512)" },
        {18, "Opportunistic Wireless Encryption" }
        };


        /// <summary>
        /// Widths total 13 bits (1+1+2+2+1+1+1+1+2+1), so the data must hold two bytes. The
        /// reserved pair maps to empty strings, which count as a hit: its detail reads "Reserved: "
        /// with no value instead of the hex fallback.
        /// </summary>
        public static List<IEConfigObject> RSNCapabilitiesMapping = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="RSN Pre-Auth capabilities", BitLength=1, ValuesMapping = new Dictionary<int, string>
            {
            {0, "Transmitter does supports not pre-authentication"},
            {1, "Transmitter supports pre-authentication" }
            }},
        new IEConfigObject(){ Name="RSN No Pairwise capabilities", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {0, "Transmitter can support WEP default key 0 simultaneously with Pairwise key"},
            {1, "Transmitter cannot support WEP default key 0 simultaneously with Pairwise key"}
        }},
        new IEConfigObject(){ Name="RSN PTKSA Replay Counter capabilities", BitLength=2, ValuesMapping=new Dictionary<int, string>
        {
            {0, "1 replay counter per PTKSA/GTKSA/STAKeySA"},
            {1, "2 replay counter per PTKSA/GTKSA/STAKeySA"},
            {2, "4 replay counter per PTKSA/GTKSA/STAKeySA"},
            {3, "16 replay counter per PTKSA/GTKSA/STAKeySA"}
        }},
        new IEConfigObject(){ Name="RSN GTKSA Replay Counter capabilities", BitLength=2, ValuesMapping=new Dictionary<int, string>
        {
            {0, "1 replay counter per PTKSA/GTKSA/STAKeySA"},
            {1, "2 replay counter per PTKSA/GTKSA/STAKeySA"},
            {2, "4 replay counter per PTKSA/GTKSA/STAKeySA"},
            {3, "16 replay counter per PTKSA/GTKSA/STAKeySA"}
            }},
        new IEConfigObject(){ Name="Management Frame Protection Required", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {0, "False"},
            {1, "True"}
        }},
        new IEConfigObject(){ Name="Management Frame Protection Capable", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {0, "False"},
            {1, "True"}
        }},
        new IEConfigObject(){ Name="Joint Multi-band RSNA", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {0, "False"},
            {1, "True"}
        }},
        new IEConfigObject(){ Name="PeerKey Enabled", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {0, "False"},
            {1, "True"}
        }},
            new IEConfigObject(){ Name="Reserved", BitLength=2, ValuesMapping=new Dictionary<int, string>
        {
            {0, ""},
            {1, ""},
            {2, ""},
            {3, ""}
        }},
        new IEConfigObject(){ Name="Extended Key ID for Individually Addressed Frames", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {0, "Not supported"},
            {1, "Supported"}
        }}
        };
        #endregion

        #region variables for Extended Ch Capabilities
        /// <summary>
        /// 2 + 1 + 1 + 4 = 8 bits. The reserved field has an empty map, not null, so every value
        /// misses and prints as hex; at 4 bits it goes through the 2–4 bit branch.
        /// </summary>
        public static List<IEConfigObject> HTInfoSubset1ValueMappings = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="Secondary channel offset", BitLength=2, ValuesMapping=new Dictionary<int, string>
            {
            {0, "No secondary channel"},
            {1, "Secondary channel is above the primary channel"},
            {2, "Reserved"},
            {3, "Secondary channel is below the primary channel"}
            }},
        new IEConfigObject(){ Name="Supported channel width", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {1, "Channel of any width supported"},
            {0, "20 MHz channel width only"}
        }},
        new IEConfigObject(){ Name="Reduced interframe Spacing (RIFS)", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {0, "Prohibited"},
            {1, "Permitted"}
        }},
        new IEConfigObject(){ Name="Reserved", BitLength=4, ValuesMapping=new Dictionary<int, string>()}
        };

        /// <summary>
        /// 16 bits over two bytes. "Channel Center Frequency Segment 2" is 8 bits starting at bit
        /// 5, so it spans both bytes and takes the text-based branch used for fields wider than 4
        /// bits.
        /// </summary>
        public static List<IEConfigObject> HTInfoSubset2ValueMappings = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="HT Protection", BitLength=2, ValuesMapping=new Dictionary<int, string>
            {
            {0, "No protection mode"},
            {1, "HT non-member protection mode"},
            {2, "20 MHz protection mode"},
            {3, "non-HT mixed mode   "}
            }},
        new IEConfigObject(){ Name="Non-greenfield STAs present", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {1, "One or more associated STAs are not greenfield capable"},
            {0, "All associated STAs are greenfield capable"}
        }},
        new IEConfigObject(){ Name="Reserved", BitLength=1, ValuesMapping=new Dictionary<int, string>()},
        new IEConfigObject(){ Name="OBSS non-HT STAs present", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {0, "Use of protection for non-HT STAs by overlapping BSSs is not needed"},
            {1, "Use of protection for non-HT STAs by overlapping BSSs is needed"}
        }},
        new IEConfigObject(){ Name="Channel Center Frequency Segment 2", BitLength=8, ValuesMapping=new Dictionary<int, string>()},
        new IEConfigObject(){ Name="Reserved", BitLength=3, ValuesMapping=new Dictionary<int, string>()}
        };

        /// <summary>
        /// 16 bits. The leading 6-bit reserved field takes the text-based branch. Dual beacon and
        /// Dual CTS close the first byte, and a 4-bit reserved tail ends the second.
        /// </summary>
        public static List<IEConfigObject> HTInfoSubset3ValueMappings = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="Reserved", BitLength=6, ValuesMapping=new Dictionary<int, string>()},
            new IEConfigObject(){ Name="Dual beacon", BitLength=1, ValuesMapping=new Dictionary<int, string>
            {
            {0, "No second beacon is transmitted"},
            {1, "HTAP transmits a secondary beacon"}
            }},
        new IEConfigObject(){ Name="Dual Clear To Send (CTS) protection", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {1, "Required"},
            {0, "Not required"}
        }},
        new IEConfigObject(){ Name="Beacon ID", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {0, "Primary beacon"},
            {1, "STBC beacon"}
        }},
        new IEConfigObject(){ Name="L-SIG TXOP Protection Full Support", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {0, "One or more HT STAs in the BSS do not support L-SIG TXOP protection"},
            {1, "All HT STAs in the BSS support L-SIG TXOP protection"}
        }},
        new IEConfigObject(){ Name="Phased Coexistence Operation (PCO)", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {1, "Active"},
            {0, "Inactive"}
        }},
        new IEConfigObject(){ Name="Phased Coexistence Operation (PCO) Phase", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {1, "Switch to or continue 40 MHz phase"},
            {0, "Switch to or continue 20 MHz phase"}
        }},
        new IEConfigObject(){ Name="Reserved", BitLength=4, ValuesMapping=new Dictionary<int, string>()}
        };


        /// <summary>
        /// One list per capability byte, each summing to 8 bits, so one list covers exactly one
        /// byte. Reserved entries use empty maps and print as hex.
        /// </summary>
        public static List<IEConfigObject> ExtendedCapability_Byte1 = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="20/40 BSS Coexistence Management Support", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="Reserved (was On-demand beacon)", BitLength=1, ValuesMapping=new Dictionary<int, string>()},
        new IEConfigObject(){ Name="Extended Channel Switching", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="Reserved (was WAVE indication)", BitLength=1, ValuesMapping=new Dictionary<int, string>()},
        new IEConfigObject(){ Name="PSMP Capability", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="Reserved", BitLength=1, ValuesMapping=new Dictionary<int, string>()},
        new IEConfigObject(){ Name="S-PSMP Support", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="Event", BitLength=1, ValuesMapping=SupportedUnSupportedDic}
        };

        /// <summary>
        /// Eight 1-bit flags, one byte.
        /// </summary>
        public static List<IEConfigObject> ExtendedCapability_Byte2 = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="Diagnostics", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Multicast Diagnostics", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Location Tracking", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="FMS", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Proxy ARP Service", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Collocated Interference Reporting", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Civic Location", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Geospatial Location", BitLength=1, ValuesMapping=SupportedUnSupportedDic}
        };

        /// <summary>
        /// Eight 1-bit flags, one byte.
        /// </summary>
        public static List<IEConfigObject> ExtendedCapability_Byte3 = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="TFS", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="WNM Sleep Mode", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="TIM Broadcast", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="BSS Transition", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="QoS Traffic Capability", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="AC Station Count", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Multiple BSSID", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Timing Measurement", BitLength=1, ValuesMapping=SupportedUnSupportedDic}
        };

        /// <summary>
        /// Eight 1-bit flags, one byte.
        /// </summary>
        public static List<IEConfigObject> ExtendedCapability_Byte4 = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="Channel Usage", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="SSID List", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="DMS", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="UTC TSF Offset", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="TPU Buffer STA Support", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="TDLS Peer PSM Support", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="TDLS channel switching", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Interworking", BitLength=1, ValuesMapping=SupportedUnSupportedDic}
        };

        /// <summary>
        /// Eight 1-bit flags, one byte; the reserved bit prints as hex.
        /// </summary>
        public static List<IEConfigObject> ExtendedCapability_Byte5 = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="QoS Map", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="EBR", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="SSPN Interface", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Reserved", BitLength=1, ValuesMapping=new Dictionary<int, string>()},
            new IEConfigObject(){ Name="MSGCF Capability", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="TDLS Support", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="TDLS Prohibited", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="TDLS Channel Switching Prohibited", BitLength=1, ValuesMapping=SupportedUnSupportedDic}
        };

        /// <summary>
        /// 1 + 3 + 1 + 1 + 1 + 1 = 8 bits. The 3-bit granularity value n maps to 5·(n + 1) ms, e.g.
        /// 3 gives "20 ms". QAB has an empty map and prints as hex.
        /// </summary>
        public static List<IEConfigObject> ExtendedCapability_Byte6 = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="Reject Unadmitted Frame", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Service Interval Granularity", BitLength=3, ValuesMapping=new Dictionary<int, string>
            {
            {0, "5 ms"},
            {1, "10 ms"},
            {2, "15 ms"},
            {3, "20 ms"},
            {4, "25 ms"},
            {5, "30 ms"},
            {6, "35 ms"},
            {7, "40 ms"}
            }},
        new IEConfigObject(){ Name="Identifier Location", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="U-APSD Coexistence", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="WNM Notification", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="QAB Capability", BitLength=1, ValuesMapping=new Dictionary<int, string>()},
        };

        /// <summary>
        /// Eight 1-bit flags, one byte; all but the first use TrueFalseDic.
        /// </summary>
        public static List<IEConfigObject> ExtendedCapability_Byte7 = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="UTF-8 SSID", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="QMF Activated", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="QMF Reconfiguration Activated", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="Robust AV Streaming", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="Advanced GCR", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="Mesh GCR", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="SCS", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="QLoad Report", BitLength=1, ValuesMapping=TrueFalseDic}
        };

        /// <summary>
        /// Single-byte form that ends with a 1-bit A-MSDU flag. ExtendedCapability_Byte89 repeats
        /// these names but reads two bytes.
        /// </summary>
        public static List<IEConfigObject> ExtendedCapability_Byte8 = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="Alternate EDCA", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="Unprotected TXOP Negotiation", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="Protected TXOP Negotiation", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="Reserved", BitLength=1, ValuesMapping=new Dictionary<int, string>()},
            new IEConfigObject(){ Name="Protected QLoad Report", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="TDLS Wider Bandwidth", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Operating Mode Notification", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Max Number Of MSDUs In A-MSDU", BitLength=1, ValuesMapping=SupportedUnSupportedDic}
            };

        /// <summary>
        /// 16 bits across two bytes. The 2-bit A-MSDU field sits at bits 7 and 8, that is, bit 7 of
        /// the first byte and bit 0 of the second. The 2–4 bit branch reads each bit from its own
        /// byte, so the field crosses the boundary intact.
        /// </summary>
        public static List<IEConfigObject> ExtendedCapability_Byte89 = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="Alternate EDCA", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="Unprotected TXOP Negotiation", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="Protected TXOP Negotiation", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="Reserved", BitLength=1, ValuesMapping=new Dictionary<int, string>()},
            new IEConfigObject(){ Name="Protected QLoad Report", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="TDLS Wider Bandwidth", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Operating Mode Notification", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Max Number Of MSDUs In A-MSDU", BitLength=2, ValuesMapping=new Dictionary<int, string>
            {
            {0, "No limit"},
            {1, "32"},
            {2, "16"},
            {3, "8"}
            }},
            new IEConfigObject(){ Name="Channel Schedule Management", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="Geodatabase Inband Enabling Signal", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="Network Channel Control", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="White Space Map", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="Channel Availability Query", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="Fine Timing Measurement Responder", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="Fine Timing Measurement Initiator", BitLength=1, ValuesMapping=TrueFalseDic}
        };

        /// <summary>
        /// 8 bits. The two separate 1-bit reserved entries keep the later flags at bits 5–7.
        /// </summary>
        public static List<IEConfigObject> ExtendedCapability_Byte10 = new List<IEConfigObject>
            {
            new IEConfigObject(){ Name="FILS Capable", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="Extended Spectrum Management Capable", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="Future Channel Capable", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="Reserved", BitLength=1, ValuesMapping=new Dictionary<int, string>()},
            new IEConfigObject(){ Name="Reserved", BitLength=1, ValuesMapping=new Dictionary<int, string>()},
            new IEConfigObject(){ Name="TWT Requester Support", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="TWT Responder Support", BitLength=1, ValuesMapping=TrueFalseDic},
            new IEConfigObject(){ Name="OBSS Narrow Bandwidth RU in UL OFDMA Tolerance Support", BitLength=1, ValuesMapping=TrueFalseDic}
        };


        #endregion

        #region variables for Quality of service

        /// <summary>
        /// Keyed by the 2-bit ACI value.
        /// </summary>
        public static Dictionary<int, string> WMEACSMappings = new Dictionary<int, string>
        {
        {0, "Best Effort"},
        {1, "Background" },
        {2, "Video" },
        {3, "Voice" }
        };

        #endregion

        /// <summary>
        /// One byte of an AC record: AIFSN 4 bits, ACM 1, ACI 2, reserved 1. AIFSN has an empty map
        /// and OutputFormat "int", so it prints in decimal. For example, 0x23 gives AIFSN "3", ACM
        /// "No", ACI 1 "Background" and reserved "0x0". ACM's ShortName becomes its
        /// ShortDisplayName.
        /// </summary>
        public static List<IEConfigObject> ACIAIFSNValueMappings = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="AIFSN", BitLength=4, ValuesMapping=new Dictionary<int, string>(), OutputFormat="int"},
            new IEConfigObject(){ Name="Admission Control Mandatory", ShortName="ACM", BitLength=1, ValuesMapping=new Dictionary<int, string>
            {
            {1, "Yes"},
            {0, "No"}
            }},
        new IEConfigObject(){ Name="ACI", BitLength=2, ValuesMapping=WMEACSMappings},
        new IEConfigObject(){ Name="Reserved", BitLength=1, ValuesMapping=new Dictionary<int, string>()}
        };

        #region variables for VHT
        /// <summary>
        /// 32 bits (four bytes), lowest bits first: Maximum MPDU Length occupies bits 0–1 and
        /// Extended NSS BW Support bits 30–31. Labels use a space as the thousands separator.
        /// </summary>
        public static List<IEConfigObject> VHTFirstFourBytesMappings = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="Maximum MPDU Length", BitLength=2, ValuesMapping=new Dictionary<int, string>
            {
            {0, "3 895"},
            {1, "7 991" },
            {2, "11 454"},
            {3, "Reserved" }
            }},
        new IEConfigObject(){ Name="Supported Channel Width Set", BitLength=2, ValuesMapping=new Dictionary<int, string>
        {
            {0, "Neither 160MHz nor 80+80 supported"},
            {1, "160MHz supported" },
            {2, "160MHz and 80+80 Supported"},
            {3, "Reserved" }
        }},
        new IEConfigObject(){ Name="Rx LDPC", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="Short GI for 80MHz/TVHT_MODE_4C", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="Short GI for 160MHz and 80+80MHz", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="Tx STBC", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="Rx STBC", BitLength=3, ValuesMapping=new Dictionary<int, string>
        {
            {0, "None"},
            {1, "1 Spatial Stream Supported" },
            {2, "1 to 2 Spatial Stream Supported"},
            {3, "1 to 3 Spatial Stream Supported" },
            {4, "1 to 4 Spatial Stream Supported" },
            {5, "Reserved" },
            {6, "Reserved" },
            {7, "Reserved" }
        }},
        new IEConfigObject(){ Name="SU Beamformer Capable", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="SU Beamformee Capable", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="Beamformee STS Capability", BitLength=3, ValuesMapping=new Dictionary<int, string>
        {
            {0, "1"},
            {1, "2" },
            {2, "3"},
            {3, "4" },
            {4, "5" },
            {5, "6" },
            {6, "7" },
            {7, "8" }
        }},
        new IEConfigObject(){ Name="Number of Sounding Dimensions", BitLength=3, ValuesMapping=new Dictionary<int, string>
        {
            {0, "1"},
            {1, "2" },
            {2, "3"},
            {3, "4" },
            {4, "5" },
            {5, "6" },
            {6, "7" },
            {7, "8" }
        }},
        new IEConfigObject(){ Name="MU Beamformer Capable", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="MU Beamformee Capable", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="TXOP PS", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="+HTC-VHT Capable", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="Max A-MPDU Length Exponent", BitLength=3, ValuesMapping=new Dictionary<int, string>
        {
            {0, "8 191"},
            {1, "16 383" },
            {2, "32 767"},
            {3, "65 535" },
            {4, "131 071" },
            {5, "262 143" },
            {6, "524 287" },
            {7, "1 048 575" }
        }},
        new IEConfigObject(){ Name="VHT Link Adaptation", BitLength=2, ValuesMapping=new Dictionary<int, string>
        {
            {0, "No Feedback"},
            {1, "Reserved (logically only solicited feedback)" },
            {2, "Unsolicited feedback only"},
            {3, "Both (can provide unsolicited feedback and respond to VHT MRQ)" }
            }},
        new IEConfigObject(){ Name="Rx Antenna Pattern Consistency", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="Tx Antenna Pattern Consistency", BitLength=1, ValuesMapping=SupportedUnSupportedDic},
        new IEConfigObject(){ Name="Extended NSS BW Support", BitLength=2, ValuesMapping=new Dictionary<int, string>
        {
            {0, "0x00"},
            {1, "0x01" },
            {2, "0x10" },
            {3, "0x11" }
        }}
        };

        /// <summary>
        /// Value of each 2-bit per-stream field, where 3 means that stream count is not supported.
        /// Shared by the Rx, Tx and basic MCS lists below.
        /// </summary>
        public static Dictionary<int, string> VHT_SUPPORTED_MCS_FLAGS = new Dictionary<int, string>
        {
            {0, "MCS 0-7"},
            {1, "MCS 0-8"},
            {2, "MCS 0-9"},
            {3, "Not supported"}
        };

        /// <summary>
        /// Eight 2-bit fields, 16 bits in total: 1 SS at bits 0–1 and 8 SS at bits 14–15.
        /// </summary>
        public static List<IEConfigObject> VHT_MCS_SET_RX = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="Rx 1 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS},
            new IEConfigObject(){ Name="Rx 2 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS},
            new IEConfigObject(){ Name="Rx 3 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS},
            new IEConfigObject(){ Name="Rx 4 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS},
            new IEConfigObject(){ Name="Rx 5 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS},
            new IEConfigObject(){ Name="Rx 6 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS},
            new IEConfigObject(){ Name="Rx 7 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS},
            new IEConfigObject(){ Name="Rx 8 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS}
        };

        /// <summary>
        /// Same layout as VHT_MCS_SET_RX.
        /// </summary>
        public static List<IEConfigObject> VHT_MCS_SET_TX = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="Tx 1 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS},
            new IEConfigObject(){ Name="Tx 2 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS},
            new IEConfigObject(){ Name="Tx 3 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS},
            new IEConfigObject(){ Name="Tx 4 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS},
            new IEConfigObject(){ Name="Tx 5 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS},
            new IEConfigObject(){ Name="Tx 6 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS},
            new IEConfigObject(){ Name="Tx 7 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS},
            new IEConfigObject(){ Name="Tx 8 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS}
        };

        /// <summary>
        /// Same layout as VHT_MCS_SET_RX.
        /// </summary>
        public static List<IEConfigObject> VHT_OPERATIONS_BASIC_MCS_SET = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="Basic 1 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS},
            new IEConfigObject(){ Name="Basic 2 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS},
            new IEConfigObject(){ Name="Basic 3 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS},
            new IEConfigObject(){ Name="Basic 4 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS},
            new IEConfigObject(){ Name="Basic 5 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS},
            new IEConfigObject(){ Name="Basic 6 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS},
            new IEConfigObject(){ Name="Basic 7 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS},
            new IEConfigObject(){ Name="Basic 8 SS", BitLength=2, ValuesMapping=VHT_SUPPORTED_MCS_FLAGS}
        };

        #endregion

        #region variables for extended channel switch announcement

        /// <summary>
        /// Unlike the lists above, no entry here sets BitLength. Only Channel Switch Mode has a
        /// value map; the others have nothing to look up.
        /// </summary>
        public static List<IEConfigObject> ExtChannelSwitchAnnouncement = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="Channel Switch Mode", ValuesMapping=new Dictionary<int, string>
            {
            {0, "Frames may be transmitted before the channel switch has been completed"},
            {1, "No more frames are to be transmitted until the channel switch has been completed"}
            }},
        new IEConfigObject(){ Name="New Operating Class"},
        new IEConfigObject(){ Name="New Channel Number"},
        new IEConfigObject(){ Name="Channel Switch Count"}
        };
        #endregion

        #region parameters capability information

        /// <summary>
        /// Keys 0–3 are the values the 2-bit CFP field in FixedParamCapabilityConfig_SecondByte can
        /// produce. Entries are out of numeric order (2 before 1), which a keyed lookup ignores.
        /// </summary>
        public static Dictionary<int, string> Fixed_STA_CF_Pollable = new Dictionary<int, string>
        {
        {0, "Station is not CF-Pollable"},
        {2, "Station is CF-Pollable, not requesting to be placed on the  CF-polling list"},
        {1, "Station is CF-Pollable, requesting to be placed on the CF-polling list"},
        {3, "Station is CF-Pollable, requesting never to be polled"},
        {128, "QSTA requesting association in QBSS"},
        {129, "Reserved"},
        {130, "Reserved"},
        {131, "Reserved"}
        };

        /// <summary>
        /// Same key scheme as Fixed_STA_CF_Pollable.
        /// </summary>
        public static Dictionary<int, string> Fixed_AP_CF_Pollable = new Dictionary<int, string>
        {
        {0, "No point coordinator at AP"},
        {2, "Point coordinator at AP for delivery only (no polling)"},
        {1, "Point coordinator at AP for delivery and polling"},
        {3, "Reserved"},
        {128, "QAP (HC) does not use CFP for delivery of unicast data type frames"},
        {130, "QAP (HC) uses CFP for delivery, but does not send CF-Polls to non-QoS STAs"},
        {129, "QAP (HC) uses CFP for delivery, and sends CF-Polls to non-QoS STAs"},
        {131, "Reserved"}
        };

        /// <summary>
        /// 15 bits over two bytes, starting with ESS at bit 0 of the first byte. CFP participation
        /// takes bits 2–3 and reads Fixed_STA_CF_Pollable, so it must stay declared below that
        /// table.
        /// </summary>
        public static List<IEConfigObject> FixedParamCapabilityConfig_SecondByte = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="ESS capabilities", BitLength=1, ValuesMapping=new Dictionary<int, string>
            {
            {0, "Transmitter is an STA"},
            {1, "Transmitter is an AP"}
            }},
        new IEConfigObject(){ Name="IBSS status", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {1, "Transmitter belongs to an IBSS"},
            {0, "Transmitter belongs to a BSS"}
        }},
        new IEConfigObject(){ Name="CFP participation capabilities", BitLength=2, ValuesMapping=Fixed_STA_CF_Pollable},
        new IEConfigObject(){ Name="Privacy", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {1, "AP/STA can support WEP"},
            {0, "AP/STA cannot support WEP"}
        }},
        new IEConfigObject(){ Name="Short Preamble", BitLength=1, ValuesMapping=AllowedNotAllowed},
        new IEConfigObject(){ Name="PBCC", BitLength=1, ValuesMapping=AllowedNotAllowed},
        new IEConfigObject(){ Name="Channel Agility", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {1, "In use"},
            {0, "Not in use"}
        }},
        new IEConfigObject(){ Name="Spectrum Management", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {1, "Implemented"},
            {0, "Not Implemented"}
        }},
        new IEConfigObject(){ Name="Short Slot Time", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {1, "In use"},
            {0, "Not in use"}
        }},
        new IEConfigObject(){ Name="Automatic Power Save Delivery", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {1, "Implemented"},
            {0, "Not Implemented"}
        }},
        new IEConfigObject(){ Name="Radio Measurement", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {1, "Implemented"},
            {0, "Not Implemented"}
        }},
        new IEConfigObject(){ Name="DSSS-OFDM", BitLength=1, ValuesMapping=AllowedNotAllowed},
        new IEConfigObject(){ Name="Delayed Block Ack", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {1, "Implemented"},
            {0, "Not Implemented"}
        }},
        new IEConfigObject(){ Name="Immediate Block Ack", BitLength=1, ValuesMapping=new Dictionary<int, string>
        {
            {1, "Implemented"},
            {0, "Not Implemented"}
        }},
        };

        #endregion
    }
}
