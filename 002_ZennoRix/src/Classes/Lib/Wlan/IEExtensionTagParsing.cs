/*
 * Decodes three Element ID Extension contents into IEElement children of the element on display:
 * HE Operation, Multiple BSSID Configuration and HE 6 GHz Band Capabilities. Each method first
 * checks the length, and on short data it adds one Error child and returns. Otherwise fixed bit
 * fields are split by IEUtils.PopulateELUsingConfigList, using the static layout lists, whose
 * BitLength values add up to 24, 8 and 16 bits for the bytes passed. Some results are also
 * appended to the parent's IEDetails summary or written into the shared TypeNSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZennoRix.Classes.Lib.Wlan
{
    /// <summary>
    /// Decoders of Element ID Extension (255) elements; data[0] is the extension ID (IEEE 802.11ax, 9.4.2).
    /// </summary>
    public static class IEExtensionTagParsing
    {
        /// <summary>
        /// Offsets count up from bit 0 in list order: Co-Hosted BSS is bit 15 (3+1+10+1) and 6 GHz
        /// Operation Information Present is bit 17, the same bits later read as data[2] bit 7 and
        /// data[3] bit 1.
        /// </summary>
        private static List<IEConfigObject> HEOperationParameters = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="Default PE Duration", BitLength=3, OutputFormat="int"},
            new IEConfigObject(){ Name="TWT Required", BitLength=1, ValuesMapping=IEUtils.RequiredNotRequired},
            new IEConfigObject(){ Name="TXOP Duration RTS Threshold", BitLength=10, OutputFormat="int"},
            new IEConfigObject(){ Name="VHT Operation Information Present", BitLength=1, ValuesMapping=IEUtils.TrueFalseDic},
            new IEConfigObject(){ Name="Co-Hosted BSS", BitLength=1, ValuesMapping=IEUtils.TrueFalseDic},
            new IEConfigObject(){ Name="ER SU Disable", BitLength=1, ValuesMapping=IEUtils.TrueFalseDic},
            new IEConfigObject(){ Name="6 GHz Operation Information Present", BitLength=1, ValuesMapping=IEUtils.TrueFalseDic},
            new IEConfigObject(){ Name="Reserved", BitLength=6}
        };

        /// <summary>
        /// BSS Color fills the low 6 bits, so the parent summary masks data[4] with 0x3F to show
        /// it.
        /// </summary>
        private static List<IEConfigObject> HEBSSColorInformation = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="BSS Color", BitLength=6, OutputFormat="int"},
            new IEConfigObject(){ Name="Partial BSS Color", BitLength=1, ValuesMapping=IEUtils.TrueFalseDic},
            new IEConfigObject(){ Name="BSS Color Disabled", BitLength=1, ValuesMapping=IEUtils.TrueFalseDic}
        };

        /// <summary>
        /// Two bytes, low byte first. For example, Maximum MPDU Length sits at bits 6-7 of data[1]
        /// (after 3+3 bits), and a value of 1 shows as 7991.
        /// </summary>
        private static List<IEConfigObject> HE6GHzBandCapabilities = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="Minimum MPDU Start Spacing", BitLength=3, OutputFormat="int"},
            new IEConfigObject(){ Name="Maximum A-MPDU Length Exponent", BitLength=3, OutputFormat="int"},
            new IEConfigObject(){ Name="Maximum MPDU Length", BitLength=2, ValuesMapping=new Dictionary<int, string>
            {
            {0, "3895"},
            {1, "7991"},
            {2, "11454"},
            {3, "Reserved"}
            }},
            new IEConfigObject(){ Name="Reserved", BitLength=1},
            new IEConfigObject(){ Name="SM Power Save", BitLength=2, ValuesMapping=new Dictionary<int, string>
            {
            {0, "Static"},
            {1, "Dynamic"},
            {2, "Reserved"},
            {3, "Disabled"}
            }},
            new IEConfigObject(){ Name="RD Responder", BitLength=1, ValuesMapping=IEUtils.SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Rx Antenna Pattern Consistency", BitLength=1, ValuesMapping=IEUtils.SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Tx Antenna Pattern Consistency", BitLength=1, ValuesMapping=IEUtils.SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Reserved", BitLength=2}
        };

        /// <remarks>
        /// HE Operation Parameters (3) | BSS Color Information (1) | Basic HE-MCS And NSS Set (2) |
        /// VHT Operation Information (0 or 3) | Max Co-Hosted BSSID Indicator (0 or 1) | 6 GHz Operation Information (0 or 5)
        /// </remarks>
        public static void ParseExtTagHEOperation(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            // data[0] is the extension ID, so 7 bytes are the 6 mandatory content bytes; the error
            // text reports the length without that ID byte.
            if (data.Length < 7)
            {
                parentElm.ChildElements.Add(new IEElement("Error", "HE Operation length " + (data.Length - 1) + " is wrong, must be >= 6"));
                return;
            }
            // Set only after the mandatory part is known to be present.
            settings.isHEOpPresent = true;

            // The 24-bit field is little endian, so the text prints data[3] first: bytes 04 40 00
            // show as 0x004004.
            var ie = new IEElement("HE Operation Parameters", String.Format("0x{0:X2}{1:X2}{2:X2}", data[3], data[2], data[1]));
            IEUtils.PopulateELUsingConfigList(data.Skip(1).Take(3).ToArray(), HEOperationParameters, ie);
            parentElm.ChildElements.Add(ie);

            ie = new IEElement("BSS Color Information", String.Format("0x{0:X2}", data[4]));
            IEUtils.PopulateELUsingConfigList(new byte[] { data[4] }, HEBSSColorInformation, ie);
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails += " | BSS Color: " + (data[4] & 0x3F);

            parentElm.ChildElements.Add(new IEElement("Basic HE-MCS And NSS Set", String.Format("0x{0:X2}{1:X2}", data[6], data[5])));
            // The optional blocks follow in a fixed order and are present only when their bits are
            // set, so each block that is read advances index by its own size.
            int index = 7;

            // Bit 6 of data[2] is bit 14 of the parameters, VHT Operation Information Present.
            if (IEUtils.GetBitValue(data[2], 6))
            {
                ie = new IEElement("VHT Operation Information", "");
                ie.ChildElements.Add(new IEElement("Channel Width", IEUtils.GetValueFromDictionary(data[index], IEUtils.VHT_CHANNEL_MAPPING, data[index].ToString())));
                ie.ChildElements.Add(new IEElement("Channel Center Frequency Segment 0", data[index + 1].ToString()));
                ie.ChildElements.Add(new IEElement("Channel Center Frequency Segment 1", data[index + 2].ToString()));
                parentElm.ChildElements.Add(ie);
                index += 3;
            }

            // Bit 7 of data[2] is Co-Hosted BSS; the indicator byte comes after any VHT block.
            if (IEUtils.GetBitValue(data[2], 7))
            {
                parentElm.ChildElements.Add(new IEElement("Max Co-Hosted BSSID Indicator", data[index].ToString()));
                index += 1;
            }

            // Bit 1 of data[3] is bit 17, 6 GHz Operation Information Present.
            if (IEUtils.GetBitValue(data[3], 1))
            {
                // The low two bits of the Control byte select the width: a value of 2 gives 20 <<
                // 2 = 80 MHz, and 3 gives 160.
                int width = 20 << (data[index + 1] & 0x03);
                ie = new IEElement("6 GHz Operation Information", "");
                ie.ChildElements.Add(new IEElement("Primary Channel", data[index].ToString()));
                ie.ChildElements.Add(new IEElement("Channel Width", width + " MHz"));
                ie.ChildElements.Add(new IEElement("Duplicate Beacon", IEUtils.GetBitValue(data[index + 1], 2).ToString()));
                // Regulatory Info is bits 3-5 of the Control byte.
                ie.ChildElements.Add(new IEElement("Regulatory Info", ((data[index + 1] >> 3) & 0x07).ToString()));
                ie.ChildElements.Add(new IEElement("Channel Center Frequency Segment 0", data[index + 2].ToString()));
                ie.ChildElements.Add(new IEElement("Channel Center Frequency Segment 1", data[index + 3].ToString()));
                ie.ChildElements.Add(new IEElement("Minimum Rate", data[index + 4].ToString()));
                parentElm.ChildElements.Add(ie);
                // A primary channel found earlier is kept, but width and center segments are
                // always replaced by the 6 GHz values.
                if (settings.PrimaryChannel == 0)
                    settings.PrimaryChannel = data[index];
                settings.ChannelWidth = width;
                settings.ChannelCenterSegment0 = data[index + 2];
                settings.ChannelCenterSegment1 = data[index + 3];
            }
        }

        public static void ParseExtTagMultiBSSID(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            // Needs the extension ID plus two bytes: the BSSID count and then the full set Rx
            // periodicity.
            if (data.Length < 3)
            {
                parentElm.ChildElements.Add(new IEElement("Error", "Multiple BSSID Configuration length " + (data.Length - 1) + " is wrong, must be 2"));
                return;
            }
            var ie = new IEElement("BSSID Count", data[1].ToString());
            parentElm.ChildElements.Add(ie);
            parentElm.ChildElements.Add(new IEElement("Full Set Rx Periodicity", data[2].ToString()));
            // ToString yields "BSSID Count: n", so the summary gains text such as " | BSSID Count:
            // 3".
            parentElm.IEDetails += " | " + ie.ToString();
        }

        public static void ParseExtTag6GHzBandCapabilityInfo(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            if (data.Length < 3)
            {
                parentElm.ChildElements.Add(new IEElement("Error", "HE 6 GHz Band Capabilities length " + (data.Length - 1) + " is wrong, must be 2"));
                return;
            }
            // Little endian, so data[2] prints first: bytes 0x05 0x30 show as 0x3005.
            var ie = new IEElement("Capabilities Information", String.Format("0x{0:X2}{1:X2}", data[2], data[1]));
            IEUtils.PopulateELUsingConfigList(new byte[] { data[1], data[2] }, HE6GHzBandCapabilities, ie);
            parentElm.ChildElements.Add(ie);
        }
    }
}
