/*
 * Decodes vendor-specific element contents from several vendors into IEElement children. Most
 * decoders pick a name (AP, host or radio name) out of fixed offsets and pass it to
 * IEVendorName.Add. That method trims NUL characters, adds a child, extends the parent's IEDetails
 * summary and, only while TypeNSettings.DeviceName is still empty, stores the name there, so the
 * first name decoded wins. The Broadcom/Epigram decoder instead hands its content, without the
 * type byte, to IeParser's HT parsers. The others list raw fields or bit flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZennoRix.Classes.Lib.Wlan
{
    // Decoders of vendor-specific contents. Except for the Cisco CCX1 element (133), data starts at the
    // vendor's OUI type (data[0] == ouiType), as IeParser.ParseVendorOUIData hands it on.

    class IECISCOVendorElm
    {
        /// <summary>Cisco CCX1 CKIP + Device Name (133): Unknown (10) | Node Name (16) | Clients (1) | Unknown (3)</summary>
        public static void PopulateCISCO_CCX1Element(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            // Node Name ends at offset 26 and Clients is byte 26, so 27 bytes are needed.
            if (data.Length < 27)
            {
                parentElm.ChildElements.Add(new IEElement("Error", "Tag length " + data.Length + " is too short, must be >= 27"));
                return;
            }
            // A fixed 16-byte field padded with NULs; Trim('\0') removes the padding, so "AP1"
            // followed by 13 NULs gives "AP1".
            var name = Encoding.ASCII.GetString(data, 10, 16).Trim('\0');
            parentElm.ChildElements.Add(new IEElement("Node Name", name));
            parentElm.ChildElements.Add(new IEElement("Clients", data[26].ToString()));
            // Unlike the other vendor decoders, this replaces the parent summary instead of
            // appending to it.
            parentElm.IEDetails = "Node Name: " + name + " | Clients: " + data[26];
            if (string.IsNullOrEmpty(settings.DeviceName))
                settings.DeviceName = name;
        }

        /// <summary>Cisco Aironet (00:40:96) vendor element.</summary>
        public static void PopulateCISCOElement(IEElement parentElm, byte[] data, int startIndex, TypeNSettings settings)
        {
            // Needs the type byte and at least one value byte.
            if (data.Length < 2)
                return;
            switch (data[0])
            {
                case 0:
                    // The sbyte cast reads the byte as signed dBm: 0xF6 shows as -10 dBm.
                    parentElm.ChildElements.Add(new IEElement("Aironet DTPC Powerlevel", (sbyte)data[1] + " dBm"));
                    break;
                case 3:
                    parentElm.ChildElements.Add(new IEElement("Aironet CCX Version", data[1].ToString()));
                    break;
                case 20:
                    // Only bit 0 is read; all other bits of the byte are ignored.
                    parentElm.ChildElements.Add(new IEElement("Aironet Client MFP", (data[1] & 0x01) == 1 ? "Enabled" : "Disabled"));
                    break;
                default:
                    // Shows every byte after the type as hyphenated hex, for example "01-02-0A".
                    parentElm.ChildElements.Add(new IEElement("Aironet Data", BitConverter.ToString(data, 1)));
                    break;
            }
        }
    }

    class IEAtherosVendorElm
    {
        /// <summary>
        /// One byte, with flags running from bit 0 (Turbo Prime) up to bit 7 (Boost).
        /// </summary>
        private static List<IEConfigObject> AdvancedCapabilities = new List<IEConfigObject>
        {
            new IEConfigObject(){ Name="Turbo Prime", BitLength=1, ValuesMapping=IEUtils.SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Compression", BitLength=1, ValuesMapping=IEUtils.SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Fast Frames", BitLength=1, ValuesMapping=IEUtils.SupportedUnSupportedDic},
            new IEConfigObject(){ Name="eXtended Range", BitLength=1, ValuesMapping=IEUtils.SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Advanced Radar", BitLength=1, ValuesMapping=IEUtils.SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Burst", BitLength=1, ValuesMapping=IEUtils.SupportedUnSupportedDic},
            new IEConfigObject(){ Name="CWMin Tuning", BitLength=1, ValuesMapping=IEUtils.SupportedUnSupportedDic},
            new IEConfigObject(){ Name="Boost", BitLength=1, ValuesMapping=IEUtils.SupportedUnSupportedDic}
        };

        /// <summary>Atheros (00:03:7F): Type (1) | Subtype (1) | Version (1) | Advanced Capabilities: Capabilities (1) | Default Key Index (2)</summary>
        public static void PopulateVendorData(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            if (data.Length < 3)
                return;
            parentElm.ChildElements.Add(new IEElement("Subtype", data[1].ToString()));
            parentElm.ChildElements.Add(new IEElement("Version", data[2].ToString()));
            // Type 1 is the Advanced Capabilities layout; 6 bytes cover type, subtype, version,
            // capabilities and the two-byte key index.
            if (data[0] == 1 && data.Length >= 6)
            {
                var caps = new IEElement("Advanced Capabilities", String.Format("0x{0:X2}", data[3]));
                IEUtils.PopulateELUsingConfigList(new byte[] { data[3] }, AdvancedCapabilities, caps);
                parentElm.ChildElements.Add(caps);
                // ToUInt16 uses the machine's byte order, which is little endian on common
                // hardware, so bytes 0x01 0x00 give 1.
                parentElm.ChildElements.Add(new IEElement("Default Key Index", BitConverter.ToUInt16(data, 4).ToString()));
            }
        }
    }

    class IEArubaVendorElm
    {
        /// <summary>Aruba (00:0B:86), type 3 AP Name: Type (1) | Unknown (1) | AP Name</summary>
        public static void PopulateArubaVendorElm(IEElement parentElm, byte[] data, TypeNSettings settings, int ouiType)
        {
            // The AP name runs from offset 2 to the end of the data.
            if (ouiType == 3 && data.Length > 2)
                IEVendorName.Add(parentElm, settings, "AP Name", Encoding.ASCII.GetString(data, 2, data.Length - 2));
        }
    }

    class IERouterboardVendorElm
    {
        /// <summary>MikroTik (00:0C:42): Type (1) | Unknown (2) | sub elements: Type (1), Length (1), Data; sub element 1 holds the radio name at 10</summary>
        public static void PopulateRouterboardVendorElm(IEElement parentElm, byte[] data, TypeNSettings settings, int ouiType)
        {
            // Sub elements begin after the type byte and two unknown bytes.
            int index = 3;
            while (index + 2 <= data.Length)
            {
                int subType = data[index];
                // The declared length is clamped to the bytes left after the 2-byte header: a
                // declared 8 with only 5 bytes left takes 5.
                int subLength = Math.Min(data[index + 1], data.Length - index - 2);
                index += 2;
                parentElm.ChildElements.Add(new IEElement("Sub Element " + subType, BitConverter.ToString(data, index, subLength)));
                // The radio name is 20 bytes at offset 10 of sub element 1, so it needs at least
                // 30 bytes.
                if (subType == 1 && subLength >= 30)
                    IEVendorName.Add(parentElm, settings, "Radio Name", Encoding.ASCII.GetString(data, index + 10, 20));
                // A zero-length sub element ends the walk, so nothing after it is listed.
                if (subLength == 0)
                    break;
                index += subLength;
            }
        }
    }

    class IEAerohiveVendorElm
    {
        /// <summary>Aerohive (00:19:77), type 33 Host Name: Type (1) | Unknown (1) | Host Name Length (1) | Host Name</summary>
        public static void PopulateAerohiveVendorElm(IEElement parentElm, byte[] data, TypeNSettings settings, int ouiType)
        {
            // The name length comes from data[2], and the name begins at offset 3.
            if (ouiType == 33)
                IEVendorName.Add(parentElm, settings, "Host Name", Encoding.ASCII.GetString(data, 3, data[2]));
        }
    }

    class IEMistVendorELm
    {
        /// <summary>Mist (5C:5B:35), type 1 AP Name: Type (1) | AP Name</summary>
        public static void PopulateMistVendorElm(IEElement parentElm, byte[] data, TypeNSettings settings, int ouiType)
        {
            // Everything after the type byte is the name.
            if (ouiType == 1 && data.Length > 1)
                IEVendorName.Add(parentElm, settings, "AP Name", Encoding.ASCII.GetString(data, 1, data.Length - 1));
        }
    }

    class IEPre11VendorElm
    {
        /// <summary>Broadcom/Epigram (00:90:4C) pre-802.11n elements: type 51 HT Capabilities, type 52 HT Information</summary>
        public static void PopulatePre11VendorElm(IEElement parentElm, byte[] data, TypeNSettings settings, int ouiType)
        {
            // Drops the type byte so the HT parsers receive content that starts at the first HT
            // field.
            var content = data.Skip(1).ToArray();
            if (ouiType == 51)
                IeParser.ParseHTCapabilitiesData(parentElm, content, settings, true);
            else if (ouiType == 52)
                IeParser.ParseHTInformationData(parentElm, content, settings, true);
        }
    }

    class IEMarvellVendorElm
    {
        /// <summary>Marvell (00:50:43), type 4 Mesh: Type (1) | Subtype | Version | Active Protocol ID | Active Metric ID | Mesh Capabilities</summary>
        public static void PopulateMarvellVendorElm(IEElement parentElm, byte[] data, TypeNSettings settings, int ouiType)
        {
            // Requires type 4 and six bytes: the type plus five single-byte fields.
            if (ouiType != 4 || data.Length < 6)
                return;
            parentElm.ChildElements.Add(new IEElement("Mesh Subtype", data[1].ToString()));
            parentElm.ChildElements.Add(new IEElement("Mesh Version", data[2].ToString()));
            parentElm.ChildElements.Add(new IEElement("Active Protocol ID", data[3].ToString()));
            parentElm.ChildElements.Add(new IEElement("Active Metric ID", data[4].ToString()));
            parentElm.ChildElements.Add(new IEElement("Mesh Capabilities", String.Format("0x{0:X2}", data[5])));
        }
    }

    class IEExtremeVndorElm
    {
        /// <summary>Extreme/Zebra (00:A0:F8), type 1 AP Name: Type (1) | Unknown (7) | AP Name Length (1) | AP Name</summary>
        public static void PopulateExtremeVendorElm(IEElement parentElm, byte[] data, TypeNSettings settings, int ouiType)
        {
            // The length byte data[8] is clamped to the bytes after offset 9: a declared 20 with
            // 12 bytes left takes 12.
            if (ouiType == 1 && data.Length > 9)
                IEVendorName.Add(parentElm, settings, "AP Name", Encoding.ASCII.GetString(data, 9, Math.Min(data[8], data.Length - 9)));
        }
    }

    static class IEVendorName
    {
        // Adds a device name decoded from a vendor element; the first one found names the device.
        public static void Add(IEElement parentElm, TypeNSettings settings, string label, string name)
        {
            // A field made only of NULs becomes empty here, so it never claims DeviceName.
            name = name.Trim('\0');
            parentElm.ChildElements.Add(new IEElement(label, name));
            parentElm.IEDetails += " | " + label + ": " + name;
            // The first non-empty name wins; later names are still listed and summarized but do
            // not replace it.
            if (string.IsNullOrEmpty(settings.DeviceName))
                settings.DeviceName = name;
        }
    }
}
