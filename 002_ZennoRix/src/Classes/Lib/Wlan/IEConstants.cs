using System.Collections.Generic;

namespace ZennoRix.Classes.Lib.Wlan
{
    /// <summary>
    /// Bit field layouts of the Reduced Neighbor Report element (IEEE 802.11ax, 9.4.2.170).
    /// </summary>
    public static class IEConstants
    {
        // TBTT Information Header (2 octets); its last field gives the length of each TBTT Information field
        public static List<IEConfigObject> TagRNR_TBTTInfoFieldMappings = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="TBTT Information Field Type", BitLength=2, OutputFormat="int"},
            new IEConfigObject(){ Name="Filtered Neighbor AP", BitLength=1, ValuesMapping=IEUtils.TrueFalseDic},
            new IEConfigObject(){ Name="Reserved", BitLength=1},
            new IEConfigObject(){ Name="TBTT Information Count", BitLength=4, OutputFormat="int"},
            new IEConfigObject(){ Name="TBTT Information Length", BitLength=8, OutputFormat="int"}
        };

        // BSS Parameters (1 octet) of a TBTT Information field
        public static List<IEConfigObject> TagRNR_TBTTBSSParametersMappings = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="OCT Recommended", BitLength=1, ValuesMapping=IEUtils.TrueFalseDic},
            new IEConfigObject(){ Name="Same SSID", BitLength=1, ValuesMapping=IEUtils.TrueFalseDic},
            new IEConfigObject(){ Name="Multiple BSSID", BitLength=1, ValuesMapping=IEUtils.TrueFalseDic},
            new IEConfigObject(){ Name="Transmitted BSSID", BitLength=1, ValuesMapping=IEUtils.TrueFalseDic},
            new IEConfigObject(){ Name="Member Of ESS With 2.4/5 GHz Co-Located AP", BitLength=1, ValuesMapping=IEUtils.TrueFalseDic},
            new IEConfigObject(){ Name="Unsolicited Probe Responses Active", BitLength=1, ValuesMapping=IEUtils.TrueFalseDic},
            new IEConfigObject(){ Name="Co-Located AP", BitLength=1, ValuesMapping=IEUtils.TrueFalseDic},
            new IEConfigObject(){ Name="Reserved", BitLength=1}
        };
    }
}
