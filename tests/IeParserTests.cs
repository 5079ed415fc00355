using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;
using ZennoRix.Classes.Lib.Wlan;

namespace Tests
{
    public class IeParserTests
    {
        /// <summary>
        /// An element is its ID byte, a length byte, then the data.
        /// </summary>
        static byte[] IE(int id, params byte[] data)
        {
            return new byte[] { (byte)id, (byte)data.Length }.Concat(data).ToArray();
        }

        static IEElement Element(TypeNSettings settings, int id)
        {
            // Looks among the children of the first parsed element, matching the ID as a string.
            return settings.ParsedElements[0].ChildElements.First(e => e.ID == id.ToString());
        }

        static string Field(IEElement element, string group, string name)
        {
            // Finds the named group, then the detail line that starts with "name:".
            return element.ChildElements.First(e => e.IEName == group).ChildElements.Select(e => e.IEDetails).First(d => d != null && d.StartsWith(name + ":"));
        }

        [Fact]
        public void SsidOnlyApIsStillReported()
        {
            var settings = IeParser.Parse(IE(0, Encoding.ASCII.GetBytes("Office")));
            Assert.Equal("Office", settings.SSID);
            // The XP path takes elements already split; ItsLength 3 is the length of "Lab".
            var xp = IeParser.ParseForXP(new[] { new IeParser.InformationElement { ItsNumber = 0, ItsLength = 3, ItsData = Encoding.ASCII.GetBytes("Lab") } });
            Assert.Equal("Lab", xp.SSID);
        }

        [Fact]
        public void HtCapabilitiesAndOperationAreDecoded()
        {
            var htCaps = new byte[26];
            htCaps[0] = 0x62;           // 40 MHz, short GI 20 and 40
            htCaps[1] = 0x40;           // 40 MHz intolerant
            htCaps[3] = htCaps[4] = 0xFF; // MCS 0-15: two streams
            var htOperation = new byte[22];
            htOperation[0] = 6;         // primary channel
            htOperation[1] = 0x05;      // subset 1: secondary channel above
            htOperation[2] = 0x03;      // subset 2: non-HT mixed protection
            // Both elements go in one buffer, as they arrive in a beacon.
            var settings = IeParser.Parse(IE(45, htCaps).Concat(IE(61, htOperation)).ToArray());
            Assert.True(settings.Is40Mhz);
            Assert.True(settings.ShortGi20MHz);
            Assert.True(settings.ShortGi40MHz);
            Assert.True(settings.is40MHzIntolerant);
            // Two full MCS bytes give two streams.
            Assert.Equal(2, settings.Streams);
            Assert.Equal(1, settings.SecondaryChannelOffset);
            Assert.Equal("Non HT Mixed", settings.ProtectionMode);
        }

        [Fact]
        public void HtTxStreamsAndExtendedCapabilitiesUseStandardBits()
        {
            var htCaps = new byte[26];
            htCaps[3] = 0xFF;
            htCaps[15] = 0x0B;          // Tx MCS set defined, Tx/Rx not equal, Tx streams field 2
            htCaps[20] = 0x09;          // MCS feedback 1 (reserved), RD responder
            var ht = Element(IeParser.Parse(IE(45, htCaps)), 45);
            // The Tx streams field holds one less than the count: field 2 is reported as 3.
            Assert.Equal("Maximum Number of Tx Spatial Streams Supported: 3 spatial stream", Field(ht, "Rx Supported Modulation and Coding Scheme Set", "Maximum Number of Tx Spatial Streams Supported"));
            Assert.Equal("MCS Feedback capability: Reserved", Field(ht, "HT Extended Capabilities", "MCS Feedback capability"));
            Assert.Equal("High Throughput: Not supported", Field(ht, "HT Extended Capabilities", "High Throughput"));
            Assert.Equal("Reverse Direction Responder: Supported", Field(ht, "HT Extended Capabilities", "Reverse Direction Responder"));
        }

        [Fact]
        public void ConfigFieldsAreReadAcrossBytesAndAboveFourBits()
        {
            var data = new byte[] { 0xA8, 0x02 };
            // Read from bit 2 for six bits: 0xA8 shifted right by 2 is 0x2A.
            Assert.Equal("Width: 0x2A", IEUtils.GetIEElementFromIEConfig(new BitArray(data), new IEConfigObject { Name = "Width", BitLength = 6 }, 2, data).IEDetails);

            var parent = new IEElement();
            // Low takes the six low bits of 0xC0, which are 0; Spanning takes bits 6 and 7 of 0xC0
            // and bits 0 and 1 of 0x03, all set, so 1111 is 15.
            IEUtils.PopulateELUsingConfigList(new byte[] { 0xC0, 0x03 }, new List<IEConfigObject>
            {
                new IEConfigObject { Name = "Low", BitLength = 6, OutputFormat = "int" },
                new IEConfigObject { Name = "Spanning", BitLength = 4, OutputFormat = "int" }
            }, parent);
            Assert.Equal("Spanning: 15", parent.ChildElements[1].IEDetails);
        }

        [Fact]
        public void Utf8SsidIsKept()
        {
            // "Café" is five bytes in UTF-8; the é must survive decoding.
            Assert.Equal("Café", IeParser.Parse(IE(0, Encoding.UTF8.GetBytes("Café"))).SSID);
        }

        [Fact]
        public void NontransmittedProfileKeepsTransmittingApSecurity()
        {
            var rsn = IE(48, 1, 0, 0x00, 0x0F, 0xAC, 4, 1, 0, 0x00, 0x0F, 0xAC, 4, 1, 0, 0x00, 0x0F, 0xAC, 2, 0, 0);
            var profile = IE(48, 1, 0, 0x00, 0x0F, 0xAC, 2, 1, 0, 0x00, 0x0F, 0xAC, 2, 1, 0, 0x00, 0x0F, 0xAC, 1);
            // The nontransmitted profile is nested with its own length and carries an RSN element
            // whose suites differ from the outer one.
            var multipleBssid = IE(71, new byte[] { 3, 0, (byte)profile.Length }.Concat(profile).ToArray());
            var settings = IeParser.Parse(rsn.Concat(multipleBssid).ToArray());
            // The values asserted are the outer RSN element's, not the nested profile's.
            Assert.Equal("AES (CCM)", settings.GCE);
            Assert.Equal("AES (CCM)", settings.PCE);
            Assert.Equal("PSK", settings.FirstAKM);
        }

        [Fact]
        public void RsnCipherAndAkmNamesAreDecoded()
        {
            var settings = IeParser.Parse(IE(48, 1, 0, 0x00, 0x0F, 0xAC, 4, 1, 0, 0x00, 0x0F, 0xAC, 4, 1, 0, 0x00, 0x0F, 0xAC, 8, 0, 0));
            Assert.Equal("AES (CCM)", settings.GCE);
            Assert.Equal("AES (CCM)", settings.PCE);
            Assert.Equal("SAE (SHA256)", settings.FirstAKM);
            Assert.True(settings.isSAEAKMPresent);
        }

        [Fact]
        public void VendorElementsAreResolvedThroughOuiManager()
        {
            // Vendor element: OUI first, then the AP name, which must also reach DeviceName.
            var aruba = IE(221, new byte[] { 0x00, 0x0B, 0x86, 3, 0 }.Concat(Encoding.ASCII.GetBytes("AP-7")).ToArray());
            var wps = IE(221, 0x00, 0x50, 0xF2, 4, 0x10, 0x4A, 0, 1, 0x10);
            var wmm = IE(221, 0x00, 0x50, 0xF2, 2, 0, 1, 0);
            var settings = IeParser.Parse(aruba.Concat(wps).Concat(wmm).ToArray());
            var vendor = Element(settings, 221);
            Assert.Equal("00:0B:86 | Aruba, a Hewlett Packard Enterprise Company", vendor.ChildElements.First(e => e.IEName == "OUI").IEDetails);
            Assert.Equal("Aruba, a Hewlett Packard Enterprise Company | AP Name: AP-7", vendor.IEDetails);
            Assert.Equal("AP-7", settings.DeviceName);
            Assert.Equal("Yes", settings.WPS);
            // The WMM element is expected to add "e" to the amendments.
            Assert.Contains("e", settings.Amendments);
        }

        [Fact]
        public void HeOperationWith6GHzInformationIsDecoded()
        {
            // ext 36 | params: 6 GHz info present | BSS color 5 | basic HE-MCS | 6 GHz: primary 37, 80 MHz, CCFS0 39, CCFS1 0, min rate 6
            var settings = IeParser.Parse(IE(255, 36, 0x00, 0x00, 0x02, 0x05, 0xFC, 0xFF, 37, 0x02, 39, 0, 6));
            Assert.True(settings.isHEOpPresent);
            Assert.Equal(37u, settings.PrimaryChannel);
            Assert.Equal(80, settings.ChannelWidth);
            Assert.Equal(39, settings.ChannelCenterSegment0);
            Assert.Equal("Ext Tag: HE Operation", Element(settings, 255).IEName);
        }

        [Theory]
        [InlineData(new byte[] { 0, 1, 0x41, 0x07 })]        // trailing odd byte
        [InlineData(new byte[] { 85, 1, 3 })]                // one-byte Multiple BSSID-Index
        [InlineData(new byte[] { 42, 1, 0x1F })]             // ERP with reserved bits set
        [InlineData(new byte[] { 60, 4, 2, 81, 6, 3 })]      // channel switch mode 2
        public void MalformedElementsDecodeWithoutException(byte[] ies)
        {
            // Each case only has to parse without an exception and give settings.
            Assert.NotNull(IeParser.Parse(ies));
        }
    }
}
