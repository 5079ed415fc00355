using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using ZennoRix.Classes.OUI;

namespace ZennoRix.Classes.Lib.Wlan
{
    using log4net;

    /// <summary>
    /// Turns a raw 802.11 information-element byte stream into two results: a tree of IEElement
    /// nodes for display and a TypeNSettings summary filled in by the per-tag parsers. Each parser
    /// receives the node for its tag, the tag body without the two header bytes, and usually the
    /// shared settings object.
    /// </summary>
    public static class IeParser
    {
        #region Private Members

        /// <summary>
        /// One logger serves the whole class. Per-tag failures are logged here instead of being
        /// thrown, so a bad element ends up as an error node or a log entry while the other tags
        /// still parse.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(IeParser));

        #endregion

        #region Public Methods
        /// <summary>
        /// parses IEData
        /// </summary>
        /// <returns>The settings decoded from the IEs; null when there are no IEs</returns>
        public static TypeNSettings Parse(byte[] ies)
        {
            // Null or empty input returns null rather than an empty TypeNSettings, so every caller
            // has to test the result.
            if (ies == null || ies.Length == 0)
                return null;
            // Elements come back in wire order and the loop keeps that order, so the tree lists
            // tags as the frame carried them.
            IEnumerable<InformationElement> informationElements = BuildInformationElements(ies);
                        
            var parsedIESettings = new TypeNSettings();
            bool isParseOnlyRequired = true;
            foreach (var informationElement in informationElements)
            {
                var ie = new IEElement();
                ie.ID = informationElement.ItsNumber.ToString();
                // IEData must be assigned before the switch runs. The HT Capabilities and HT
                // Information parsers read parentElm.IEData as their first step.
                ie.IEData = informationElement.ItsData;
                // This is built from the declared length byte, not from ItsData.Length, and the
                // two differ for a truncated last element. A header announcing 8 bytes with only 2
                // left shows "8 Bytes" while Data holds 2 bytes.
                ie.Length = informationElement.ItsLength.ToString() + " Bytes";
                ie.IEName = IEUtils.GetIEName(informationElement.ItsNumber);
                parsedIESettings.ParsedElements.Add(ie);

                // Child order under each tag is Number, Length, then whatever the tag parser adds,
                // with Data last. The Data node is created here but only attached after the
                // switch.
                IEElement childIE = new IEElement();
                childIE.IEName = "Number";
                childIE.IEDetails = informationElement.ItsNumber.ToString();
                ie.ChildElements.Add(childIE);
                IEElement childIE1 = new IEElement();
                childIE1.IEName = "Data";
                // BitConverter.ToString yields "0A-1B-2C"; removing the dashes gives "0A1B2C".
                childIE1.IEDetails = BitConverter.ToString(informationElement.ItsData).Replace("-", "");

                IEElement childIE2 = new IEElement();
                childIE2.IEName = "Length";
                childIE2.IEDetails = ie.Length;
                ie.ChildElements.Add(childIE2);

                // This placeholder survives for tags without a case and for cases that neither
                // clear it nor have their parser overwrite it. Examples are tags 70 and 113, which
                // only record an amendment, and tag 10 with an empty body.
                ie.IEDetails = "Parsing not yet implemented";
                // Each case either decodes the body, records an amendment, or both. Unlisted
                // numbers still get Number, Length and Data children.
                switch (informationElement.ItsNumber)
                {
                    case 0:
                        {
                            ie.IEDetails = "";
                            IEUtils.PopulateSSID(ie, informationElement.ItsData, parsedIESettings);
                            break;
                        }
                    case 1:
                        {
                            ie.IEDetails = "";
                            ParseSuppRates(ie, informationElement.ItsData, parsedIESettings);
                            break;
                        }
                    case 2:
                        {
                            ie.IEDetails = "";
                            ParseFHParameter(ie, informationElement.ItsData);
                            break;
                        }
                    case 3:
                        {
                            ParseDSParameterSet(ie, informationElement.ItsData, parsedIESettings);
                            break;
                        }
                    case 4:
                        {
                            ie.IEDetails = "";
                            ParseCFInformationData(ie, informationElement.ItsData);
                            break;
                        }
                    case 5:
                        {
                            ie.IEDetails = "";
                            ParseTrafficIndicationData(ie, informationElement.ItsData);
                            break;
                        }
                    case 6:
                        {
                            ParseIBSSInformationData(ie, informationElement.ItsData);
                            break;
                        }
                    case 7:
                        {
                            ParseCountryInformationData(ie, informationElement.ItsData);
                            // This is read separately from ParseCountryInformationData. The
                            // country code is therefore captured whenever at least two bytes
                            // exist, even when the parser rejects a body shorter than 6 and shows
                            // an error node.
                            if (informationElement.ItsData.Length >= 2)
                                parsedIESettings.CountryCode = Encoding.ASCII.GetString(informationElement.ItsData, 0, 2);
                            // "d" is added for every tag 7, whatever its length or content.
                            parsedIESettings.Amendments.Add("d");
                            isParseOnlyRequired = false;
                            break;
                        }
                    case 8:
                        {
                            ie.IEDetails = "";
                            ParseHoppingParameterData(ie, informationElement.ItsData);
                            break;
                        }
                    case 9:
                        {
                            ie.IEDetails = "";
                            ParseHoppingTableData(ie, informationElement.ItsData);
                            break;
                        }
                    case 10:
                        {
                            ParseTagRequestData(ie, informationElement.ItsData);
                            break;
                        }
                    case 11:
                        {
                            ie.IEDetails = "";
                            ParseQBSSLoadData(ie, informationElement.ItsData, parsedIESettings);
                            break;
                        }
                    case 32:
                        {
                            parsedIESettings.Amendments.Add("h");
                            ParsePowerConstraintData(ie, informationElement.ItsData, parsedIESettings);
                            break;
                        }
                    case 35:
                        {
                            ParseTPCReportData(ie, informationElement.ItsData, parsedIESettings);
                            break;
                        }
                    case 42:
                        {
                            ie.IEDetails = "";
                            ParseERPInformationData(ie, informationElement.ItsData, parsedIESettings);
                            break;
                        }
                    case 45:
                        {
                            ie.IEDetails = "";
                            ParseHTCapabilitiesData(ie, informationElement.ItsData, parsedIESettings);
                            isParseOnlyRequired = false;
                            break;
                        }
                    case 47:
                        {
                            ie.IEDetails = "";
                            // Tag 47 goes through the same ERP parser as tag 42, so it gets the
                            // same one-byte length check and the same child layout.
                            ParseERPInformationData(ie, informationElement.ItsData, parsedIESettings);
                            break;
                        }
                    case 48:
                        {
                            ie.IEDetails = "";
                            ParseRSNInformationElementData(ie, informationElement.ItsData, parsedIESettings);
                            isParseOnlyRequired = false;
                            break;
                        }
                    case 50:
                        {
                            ie.IEDetails = "";
                            ParseExtendedSupportedRates(ie, informationElement.ItsData, parsedIESettings);
                            break;
                        }
                    case 51:
                        {
                            ie.IEDetails = "";
                            ParseAPChannelReport(ie, informationElement.ItsData, parsedIESettings);
                            break;
                        }
                    case 54:
                        {
                            ie.IEDetails = "";
                            parsedIESettings.Amendments.Add("r");
                            // A failure in the Mobility Domain parser is logged and swallowed, the
                            // node keeps the children added before the exception, and the loop
                            // continues. "r" was recorded before the call, so it is present even
                            // when parsing fails.
                            try
                            {
                                ParseMobilityDomainData(ie, informationElement.ItsData, parsedIESettings);
                            }
                            catch (Exception ex)
                            {
                                _logger.Error(ex);
                            }
                            break;
                        }
                    case 60:
                        {
                            ParseExtendedChannelSwitchData(ie, informationElement.ItsData, parsedIESettings);
                            break;
                        }
                    case 61:
                        {
                            ie.IEDetails = "";
                            ParseHTInformationData(ie, informationElement.ItsData, parsedIESettings);
                            isParseOnlyRequired = false;
                            break;
                        }
                    case 70:
                        {
                            parsedIESettings.Amendments.Add("k");
                            break;
                        }
                    case 71:
                        {
                            // Exceptions from the Multiple BSSID walk, such as an index past the
                            // end of a short or inconsistent body, end up here. Children already
                            // attached stay in the tree.
                            try
                            {
                                ParseMultipleBSSIDData(ie, informationElement.ItsData, parsedIESettings);
                            }
                            catch (Exception ex)
                            {
                                _logger.Error(ex);
                            }
                            break;
                        }
                    case 85:
                        {
                            ParseMultipleBSSIDIndex(ie, informationElement.ItsData, parsedIESettings);
                            break;
                        }
                    case 113:
                        {
                            parsedIESettings.Amendments.Add("s");
                            break;
                        }
                    case 127:
                        {
                            ParseExtendedCapabilities(ie, informationElement.ItsData, parsedIESettings);
                            break;
                        }
                    case 133:
                        {
                            ie.IEDetails = "";
                            IECISCOVendorElm.PopulateCISCO_CCX1Element(ie, informationElement.ItsData, parsedIESettings);
                            break;
                        }
                    case 150:
                        {
                            ie.IEDetails = "";
                            ParseVendorOUIData(ie, informationElement.ItsData, parsedIESettings);
                            break;
                        }
                    case 191:
                        {
                            parsedIESettings.Amendments.Add("e");
                            ParseVHTCapabilityData(ie, informationElement.ItsData, parsedIESettings);
                            break;
                        }
                    case 192:
                        {
                            ParseVHTOperationData(ie, informationElement.ItsData, parsedIESettings);
                            break;
                        }
                    case 201:
                        {
                            ParseRNRData(ie, informationElement.ItsData, parsedIESettings);
                            break;
                        }
                    case 221:
                        {
                            // Vendor parsers can throw on short or unexpected bodies. Logging here
                            // lets the remaining tags still parse.
                            try
                            {
                                ie.IEDetails = "";
                                ParseVendorOUIData(ie, informationElement.ItsData, parsedIESettings);
                                isParseOnlyRequired = false;
                            }
                            catch (Exception ex)
                            {
                                _logger.Error(ex);
                            }
                            break;
                        }
                    case 255:
                        {
                            var nTagNumber = 0;
                            IEElement childIE5 = null;
                            try
                            {
                                // An empty tag 255 body makes this index throw. The catch below
                                // logs it and the node keeps the placeholder details.
                                nTagNumber = informationElement.ItsData[0];
                                childIE5 = new IEElement() { IEName = "Ext Tag Number", IEDetails = nTagNumber.ToString() };
                                ie.ChildElements.Add(childIE5);
                                switch (nTagNumber)
                                {
                                    // Ext tag 35 only sets isHEOpPresent and renames the node; its
                                    // body is not decoded.
                                    case 35:
                                        parsedIESettings.isHEOpPresent = true;
                                        ie.IEDetails = "HE Capabilities";
                                        ie.IEName = "Ext Tag: " + ie.IEDetails;
                                        childIE5.IEDetails = "HE Capabilities (35)";
                                        break;
                                    case 36:
                                        ie.IEDetails = "HE Operation";
                                        childIE5.IEDetails = "HE Operation (36)";
                                        ie.IEName = "Ext Tag: " + ie.IEDetails;
                                        IEExtensionTagParsing.ParseExtTagHEOperation(ie, informationElement.ItsData, parsedIESettings);
                                        break;
                                    case 55:
                                        ie.IEDetails = "Multiple BSSID Configuration";
                                        childIE5.IEDetails = "Multiple BSSID Configuration (36)";
                                        ie.IEName = "Ext Tag: " + ie.IEDetails;
                                        IEExtensionTagParsing.ParseExtTagMultiBSSID(ie, informationElement.ItsData, parsedIESettings);
                                        break;
                                    case 59:
                                        ie.IEDetails = "HE 6GHz Band Capabilities";
                                        childIE5.IEDetails = ie.IEDetails + " (36)";
                                        ie.IEName = "Ext Tag: " + ie.IEDetails;
                                        IEExtensionTagParsing.ParseExtTag6GHzBandCapabilityInfo(ie, informationElement.ItsData, parsedIESettings);
                                        break;
                                    // Unknown extension numbers keep only the "Ext Tag Number"
                                    // child and the placeholder details.
                                    default:
                                        break;
                                }
                                

                            }
                            catch (Exception ex)
                            {
                                _logger.Error(ex);
                            }
                            isParseOnlyRequired = false;
                            break;
                        }
                    default:
                        {
                            break;
                        }

                }
                ie.ChildElements.Add(childIE1);
            }
            // After the loop, all per-tag nodes move under one synthetic root, so consumers get a
            // single "Tagged Parameters" node. Its Length counts the whole input including the two
            // header bytes of every tag. Three tags with bodies of 5, 10 and 1 bytes give "22
            // Bytes" and "3 Parameters".
            var sysData = new IEElement();
            sysData.ID = "-999";
            sysData.Length = ies.Length.ToString() + " Bytes";
            sysData.IEName = "Tagged Parameters";
            sysData.IEDetails = parsedIESettings.ParsedElements.Count.ToString() + " Parameters"; 
            var newParsedData = new List<IEElement>();
            newParsedData.Add(sysData);
            sysData.ChildElements = new ObservableCollection<IEElement>(parsedIESettings.ParsedElements);
            // ParsedElements is replaced by a one-item list. Code running during the loop saw the
            // flat list; code reading the result after Parse sees only the root.
            parsedIESettings.ParsedElements = newParsedData;

            return parsedIESettings;
        }

        /// <summary>
        /// parses the information elements read on XP (xp_scanner output) by joining them into IE bytes
        /// </summary>
        public static TypeNSettings ParseForXP(IEnumerable<InformationElement> informationElements)
        {
            // This rebuilds the raw TLV stream so XP results go through the same Parse path.
            // ItsLength must equal ItsData.Length, and both number and length must be within
            // 0-255, because the casts keep only the low byte. A mismatched length shifts every
            // later element when the stream is split again. A null ItsData makes AddRange throw.
            var ies = new List<byte>();
            foreach (var informationElement in informationElements)
            {
                ies.Add((byte)informationElement.ItsNumber);
                ies.Add((byte)informationElement.ItsLength);
                ies.AddRange(informationElement.ItsData);
            }
            // No elements yield an empty array, so this returns null just as Parse does for empty
            // input.
            return Parse(ies.ToArray());
        }

        /// <summary>
        /// Splits a TLV stream that repeats one ID byte, one length byte, and then that many data
        /// bytes. ies must not be null; Parse checks that before calling.
        /// </summary>
        public static IEnumerable<InformationElement> BuildInformationElements(byte[] ies)
        {
            var informationElements = new List<InformationElement>();
            int currentIndex = 0;

            // The loop runs only while both header bytes are available, so a single trailing byte
            // is ignored. A length of 0 yields an empty ItsData and advances the index by 2.
            while (currentIndex + 1 < ies.Length)
            {
                InformationElement informationElement;
                informationElement = new InformationElement();
                informationElement.ItsNumber = ies[currentIndex];
                informationElement.ItsLength = ies[currentIndex + 1];
                informationElement.ItsData = new byte[informationElement.ItsLength];
                int copyLen = informationElement.ItsLength;
                try
                {
                    // Array.Copy throws when fewer than ItsLength bytes follow the header. That
                    // exception is how a truncated last element is detected.
                    Array.Copy(ies, currentIndex + 2, informationElement.ItsData, 0, informationElement.ItsLength);
                }
                catch (Exception ex) 
                {
                    _logger.Error("Looks like incomplete IE data is received.." + ex.Message);
                    // remainingLen counts from the ID byte, so the body that is actually present
                    // is remainingLen - 2 bytes. The loop condition guarantees remainingLen is at
                    // least 2. Example: with a 10-byte input and an element at index 6 that
                    // announces 8 bytes, remainingLen is 4 and 2 bytes are copied.
                    var remainingLen = ies.Length - currentIndex;
                    _logger.Error("Remaining length is: " + remainingLen + " whereas expected was: " + informationElement.ItsLength);
                    informationElement.ItsData = new byte[remainingLen - 2];
                    // Setting copyLen to remainingLen moves currentIndex past the end of the input
                    // (6 + 4 + 2 = 12 in the example above). A truncated element is therefore
                    // always the last one returned.
                    copyLen = remainingLen;
                    try
                    {
                        Array.Copy(ies, currentIndex + 2, informationElement.ItsData, 0, remainingLen - 2);
                    }
                    catch 
                    {
                        // If even the shortened copy fails, this element is dropped and everything
                        // parsed before it is returned.
                        _logger.Error("second attempt failed, no more parsing and loop will be terminated...");
                        break;
                    }
                }
                
                informationElements.Add(informationElement);
                // This advances past the two header bytes plus the body; a tag of length 5 at
                // index 0 puts the next tag at index 7.
                currentIndex += copyLen + 2;
            }

            return informationElements;
        }

        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Method to parse Supported rates
        /// </summary>
        /// <param name="parentElm">parent element of IE 1</param>
        /// <param name="data">
        /// a byte array containing information element contents.
        /// </param>
        /// <param name="settings">hold current IE information</param>
        /// <remarks>
        /// IEEE 802.11-2016, section 9.4.2
        /// Size (bits): 
        /// 1 - 8
        /// -------------------------------------------------------------------------------------------------
        /// | Supported Rates |
        /// -------------------------------------------------------------------------------------------------
        /// | Rates(1) | ... | Rates(n) |
        /// -------------------------------------------------------------------------------------------------
        /// 
        /// </remarks>
        //////////////////////////////////////////////////////////////////////////
        public static void ParseSuppRates(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            // An empty body only adds an error node and leaves minRate and SupportedRates
            // unchanged.
            if (data.Length < 1)
            {
                var errorElm = new IEElement();
                errorElm.IEName = "Error";
                errorElm.IEDetails = "Tag length is too short, must be greater than 0.";
                parentElm.ChildElements.Add(errorElm);
                return;
            }
            var cnt = 0;
            List<string> rates = new List<string>();
            foreach (int r in data)
            {
                var element = new IEElement();
                element.IEName = "Supported Rate:";
                element.IEDetails = IEUtils.GetSupportedRateDisplayValue(r);
                // minRate comes from the first listed rate, not the numerically smallest one.
                // "(B)" is removed and the rest trimmed, so "1(B)" becomes "1".
                if (cnt == 0)
                {
                    var minRate = element.IEDetails;
                    minRate = minRate.Replace("(B)", "");
                    settings.minRate = minRate.Trim();
                }
                rates.Add(element.IEDetails);
                parentElm.ChildElements.Add(element);
                cnt++;
            }

            parentElm.IEDetails = string.Join(", ", rates) + " Mbit/sec";
            // This keeps only display strings that contain "B", so the result depends on
            // GetSupportedRateDisplayValue marking basic rates that way. With "1(B), 2(B), 5.5,
            // 11" it yields "1(B), 2(B)". Only tag 1 sets this value.
            settings.SupportedRates = string.Join(", ", rates.FindAll(item => item.Contains("B")));

        }
        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        ///     The Frequency Hopping(FH) Parameter set following information
        ///     The value required to configure a STA's PHY as an FHSS PHY
        /// </summary>
        /// <param name="parentElm">parent element of IE 2</param>
        /// <param name="data">
        /// a byte array containing information element contents.
        /// </param>
        /// <remarks>
        ///     IEEE 802.11-2016, section 9.4.2.12
        ///     1-2   2   1   1   1
        ///     --------------------------------------------------------------------------------------------
        ///     |Dwell  | Hop Set |Hop  |Hop  |
        ///     |Time   |         |Pattern  |Index|
        ///     -------------------------------------------------------------------------------------------
        ///     |Octets:2|Octet: 1|Octet: 1|Octet: 1|
        ///     -------------------------------------------------------------------------------------------
        /// </remarks>
        //////////////////////////////////////////////////////////////////////////
        public static void ParseFHParameter(IEElement parentElm, byte[] data)
        {
            // The body must hold the 2-byte dwell time and three single bytes. Longer bodies are
            // accepted and the extra bytes ignored.
            if (data.Length < 5)
            {
                var errorElm = new IEElement();
                errorElm.IEName = "Error";
                errorElm.IEDetails = "Tag length is too short, must be >= 5.";
                parentElm.ChildElements.Add(errorElm);
                return;
            }

            // Dwell Time
            var ie = new IEElement();
            ie.IEName = "Dwell Time";
            // BitConverter reads in host byte order and returns a signed value. On a little-endian
            // host this matches the field, and values from 0x8000 upward print as negative. The
            // same holds for every ToInt16 call in this file.
            ie.IEDetails = BitConverter.ToInt16(data, 0).ToString();
            parentElm.ChildElements.Add(ie);

            // Hop Set
            ie = new IEElement();
            ie.IEName = "Hop Set";
            ie.IEDetails = data[2].ToString();
            parentElm.ChildElements.Add(ie);

            // Hop Pattern
            ie = new IEElement();
            ie.IEName = "Hop Pattern";
            ie.IEDetails = data[3].ToString();
            parentElm.ChildElements.Add(ie);

            // Hop Index
            ie = new IEElement();
            ie.IEName = "Hop Index";
            ie.IEDetails = data[4].ToString();
            parentElm.ChildElements.Add(ie);
        }
        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Parse DS Parameter Set
        /// </summary>
        /// <param name="parentElm">parent element of IE 3</param>
        /// <param name="data">
        /// a byte array containing information element contents.
        /// </param>
        //////////////////////////////////////////////////////////////////////////
        public static void ParseDSParameterSet(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            // Only the first byte is used; a longer body is accepted without any message.
            if (data.Length < 1)
            {
                var errorElm = new IEElement();
                errorElm.IEName = "Error";
                errorElm.IEDetails = "Tag length " + data.Length.ToString() + " is wrong, must be 1.";
                parentElm.ChildElements.Add(errorElm);
                return;
            }
            var ie = new IEElement();
            ie.IEName = "Channel Number";
            var channel = data[0];
            ie.IEDetails = channel.ToString();
            // The DS channel is written unconditionally. HT Information only fills PrimaryChannel
            // while it is still 0, so the DS value wins whichever of the two tags comes first.
            settings.PrimaryChannel = channel;
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = ie.IEName + ": " + ie.IEDetails;
        }
        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Parse CF Parameter Set
        /// </summary>
        /// <param name="parentElm">parent element of IE 4</param>
        /// <param name="data">
        /// a byte array containing information element contents.
        /// </param>
        //////////////////////////////////////////////////////////////////////////
        public static void ParseCFInformationData(IEElement parentElm, byte[] data)
        {
            // The body must be exactly 6 bytes: count, period, and two 2-byte durations at offsets
            // 2 and 4.
            if (data.Length != 6)
            {
                var errorElm = new IEElement();
                errorElm.IEName = "Error";
                errorElm.IEDetails = "Tag length " + data.Length.ToString() + " is wrong, must be = 6.";
                parentElm.ChildElements.Add(errorElm);
                return;
            }

            // CFP Count
            var ie = new IEElement();
            ie.IEName = "CFP Count";
            ie.IEDetails = data[0].ToString();
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = ie.IEName + ": " + ie.IEDetails;

            // CFP Period
            ie = new IEElement();
            ie.IEName = "CFP Period";
            ie.IEDetails = data[1].ToString();
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = parentElm.IEDetails + " | " + ie.IEName + ": " + ie.IEDetails;

            // CFP Max Duration
            ie = new IEElement();
            ie.IEName = "CFP Max Duration";
            ie.IEDetails = BitConverter.ToInt16(data, 2).ToString();
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = parentElm.IEDetails + " | " + ie.IEName + ": " + ie.IEDetails;

            // CFP Dur Remaining
            ie = new IEElement();
            ie.IEName = "CFP Dur Remaining";
            ie.IEDetails = BitConverter.ToInt16(data, 4).ToString();
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = parentElm.IEDetails + " | " + ie.IEName + ": " + ie.IEDetails;
        }
        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Parse Traffic Indication Information Data
        /// </summary>
        /// <param name="parentElm">parent element of IE 5</param>
        /// <param name="data">
        /// a byte array containing information element contents.
        /// </param>
        //////////////////////////////////////////////////////////////////////////
        public static void ParseTrafficIndicationData(IEElement parentElm, byte[] data)
        {
            // The body needs DTIM count, DTIM period, bitmap control and at least one bitmap byte.
            if (data.Length < 4)
            {
                var errorElm = new IEElement();
                errorElm.IEName = "Error";
                errorElm.IEDetails = "Tag length " + data.Length.ToString() + " is too short, must be >= 4";
                parentElm.ChildElements.Add(errorElm);
                return;
            }
            var ie = new IEElement();
            ie.IEName = "DTIM Count";
            ie.IEDetails = data[0].ToString();
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = ie.IEName + ": " + ie.IEDetails;
            ie = new IEElement();
            ie.IEName = "DTIM Period";
            ie.IEDetails = data[1].ToString();
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = parentElm.IEDetails + " | " + ie.IEName + ": " + ie.IEDetails;



            // BITMAP CONTROL
            IEElement iePayload;
            iePayload = new IEElement();
            iePayload.IEName = "Bitmap Control";
            iePayload.IEDetails = string.Format("0x{0:X2}", data[2]);
            parentElm.ChildElements.Add(iePayload);



            //Multicast
            ie = new IEElement();
            ie.IEName = "Multicast";
            // Bit 0 of bitmap control is the multicast indicator; bits 1-7 form the bitmap offset
            // below.
            ie.IEDetails = ie.IEName + ": " + IEUtils.GetBitValue(data[2], 0).ToString();
            ie.IEName = IEUtils.ConvertByteToTextFormat(new byte[] { data[2] }, 0, 0);

            iePayload.ChildElements.Add(ie);


            //Offset
            ie = new IEElement();
            ie.IEName = "Bitmap Offset";
            // Shifting right by one drops the multicast bit, so control 0x05 gives multicast 1 and
            // offset "02".
            ie.IEDetails = ie.IEName + ": " + (data[2] >> 1).ToString("X2");
            ie.IEName = IEUtils.ConvertByteToTextFormat(new byte[] { data[2] }, 1, 6);
            iePayload.ChildElements.Add(ie);

            //Virtual Bitmap
            ie = new IEElement();
            ie.IEName = "Partial Virtual Bitmap";
            var strBitmat = "";
            // Everything from byte 3 on is the partial virtual bitmap, shown as one hex string; a
            // 4-byte body gives a single byte. This node goes under the tag node, not under Bitmap
            // Control.
            for (int i = 3; i < data.Length; i++)
            {
                strBitmat += string.Format("{0:X2}", data[i]);
            }
            ie.IEDetails = "0x" + strBitmat;
            parentElm.ChildElements.Add(ie);
        }

        public static void ParseERPInformationData(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            // ERP Information must be exactly one byte.
            if (data.Length != 1)
            {
                var errorElm = new IEElement();
                errorElm.IEName = "Error";
                errorElm.IEDetails = "Tag length " + data.Length.ToString() + " is wrong, must be 1.";
                parentElm.ChildElements.Add(errorElm);
                return;
            }

            // ERP INFO
            // Reference - IEEE Std 802.11TM-2012
            IEElement erpElement;
            erpElement = new IEElement();
            erpElement.IEName = "ERP Information";
            erpElement.IEDetails = string.Format("0x{0:X2}", data[0]);
            parentElm.ChildElements.Add(erpElement);

            IEElement ieBits;
            ieBits = new IEElement();
            ieBits.IEName = "Non ERP Present";
            var bit = IEUtils.GetBitValue(data[0], 0);
            ieBits.IEDetails = bit ? "Set" : "Not set";
            ieBits.IEDetails = ieBits.IEName + ": " + ieBits.IEDetails;
            ieBits.IEName = IEUtils.ConvertByteToTextFormat(data, 0, 0);
            erpElement.ChildElements.Add(ieBits);

            ieBits = new IEElement();
            ieBits.IEName = "Use Protection";
            bit = IEUtils.GetBitValue(data[0], 1);
            ieBits.IEDetails = bit ? "Set" : "Not set";
            ieBits.IEDetails = ieBits.IEName + ": " + ieBits.IEDetails;
            ieBits.IEName = IEUtils.ConvertByteToTextFormat(data, 1, 0);
            erpElement.ChildElements.Add(ieBits);

            ieBits = new IEElement();
            ieBits.IEName = "Barker Preamble Mode";
            ieBits.IEDetails = IEUtils.GetBitValue(data[0], 2) ? "Set" : "Not set";
            ieBits.IEDetails = ieBits.IEName + ": " + ieBits.IEDetails;
            // The tag summary is the Barker Preamble Mode text only; the other bits appear only as
            // children.
            parentElm.IEDetails = ieBits.IEDetails;
            ieBits.IEName = IEUtils.ConvertByteToTextFormat(data, 2, 0);
            erpElement.ChildElements.Add(ieBits);

            ieBits = new IEElement();
            ieBits.IEName = "Reserved";
            // Takes the five high-order bits (7 to 3) and shifts them down, which equals data[0]
            // >> 3. Example: 0x5A is 01011010, and its first five characters "01011", padded to
            // "00001011", give 0x0B.
            var totalBits = "000" + System.Convert.ToString(data[0], 2).PadLeft(8, '0').Substring(0, 5);
            ieBits.IEDetails = ieBits.IEName + ": " + string.Format("0x{0:X2}", System.Convert.ToByte(totalBits, 2));
            ieBits.IEName = IEUtils.ConvertByteToTextFormat(data, 3, 4);
            erpElement.ChildElements.Add(ieBits);
        }

        public static void ParsePowerConstraintData(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            // The body must be exactly one byte, shown as an unsigned value.
            if (data.Length != 1)
            {
                var errorElm = new IEElement();
                errorElm.IEName = "Error";
                errorElm.IEDetails = "Tag length " + data.Length.ToString() + " is wrong, must be 1.";
                parentElm.ChildElements.Add(errorElm);
                return;
            }
            parentElm.IEDetails = "";
            var ie = new IEElement();
            ie.IEName = "Local Power Constraint";
            ie.IEDetails = data[0].ToString();
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = ie.ToString();
        }
        //
        //   Parsing TPC Report element
        //
        public static void ParseTPCReportData(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            if (data.Length != 2)
            {
                var errorElm = new IEElement();
                errorElm.IEName = "Error";
                errorElm.IEDetails = "Tag length " + data.Length.ToString() + " is wrong, must be 2.";
                parentElm.ChildElements.Add(errorElm);
                return;
            }
            parentElm.IEDetails = "";
            var ie = new IEElement();
            ie.IEName = "Transmit Power";
            ie.IEDetails = data[0].ToString() + "dBm";
            // The raw unsigned byte is stored; the display appends "dBm" to the same number.
            settings.TPC = data[0];
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = ie.ToString();
            ie = new IEElement();
            ie.IEName = "Link Margin";
            ie.IEDetails = data[1].ToString();
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = parentElm.IEDetails + " | " + ie.ToString();
        }

        public static void ParseIBSSInformationData(IEElement parentElm, byte[] data)
        {
            // The body must be exactly 2 bytes, holding the ATIM window.
            if (data.Length != 2)
            {
                var errorElm = new IEElement();
                errorElm.IEName = "Error";
                errorElm.IEDetails = "Tag length " + data.Length.ToString() + " is wrong, must be = 2.";
                parentElm.ChildElements.Add(errorElm);
                return;
            }

            // ATIM Window
            var ie = new IEElement();
            ie.IEName = "ATIM Window";
            ie.IEDetails = BitConverter.ToInt16(data, 0).ToString();
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = ie.IEName + ": " + ie.IEDetails;
        }

        public static void ParseCountryInformationData(IEElement parentElm, byte[] data)
        {
            // Bodies shorter than 6 bytes are rejected. Only the code and environment byte become
            // children here.
            if (data.Length < 6)
            {
                var errorElm = new IEElement();
                errorElm.IEName = "Error";
                errorElm.IEDetails = "Tag length " + data.Length.ToString() + " too short, must be >= 6.";
                parentElm.ChildElements.Add(errorElm);
                return;
            }
            // Country Code
            var ie = new IEElement();
            ie.IEName = "Country Code";
            // The code is two ASCII characters; Encoding.ASCII turns bytes above 0x7F into '?'.
            ie.IEDetails = System.Text.Encoding.ASCII.GetString(data, 0, 2);
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = ie.IEName + ": " + ie.IEDetails;

            // Environment
            ie = new IEElement();
            ie.IEName = "Environment";
            ie.IEDetails = IEUtils.GetCountryEnvInfo(data[2]);
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = parentElm.IEDetails + " | " + ie.IEName + ": " + ie.IEDetails;

        }
        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Parse Hopping Pattern Parameters
        /// </summary>
        /// <param name="parentElm">parent element of IE 8</param>
        /// <param name="data">
        /// a byte array containing information element contents.
        /// </param>
        /// <remarks>
        ///     IEEE 802.11-2012
        ///     Size (bits): 1 1
        ///     -------------------------------------------------
        ///     | Prime Radix | Number of Channels |
        ///     -------------------------------------------------
        ///     | Octet: 1 | Octet: 1 |
        ///     -------------------------------------------------
        /// </remarks>
        //////////////////////////////////////////////////////////////////////////
        public static void ParseHoppingParameterData(IEElement parentElm, byte[] data)
        {
            // Prime radix and channel count are one byte each; extra bytes are ignored.
            if (data.Length < 2)
            {
                var errorElm = new IEElement();
                errorElm.IEName = "Error";
                errorElm.IEDetails = "Tag length " + data.Length.ToString() + " too short, must be >= 2.";
                parentElm.ChildElements.Add(errorElm);
                return;
            }

            var ie = new IEElement();
            ie.IEName = "Prime Radix";
            ie.IEDetails = data[0].ToString();
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = ie.IEName + ": " + ie.IEDetails;
            ie = new IEElement();
            ie.IEName = "Number of Channels";
            ie.IEDetails = data[1].ToString();
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = parentElm.IEDetails + " | " + ie.IEName + ": " + ie.IEDetails;

        }
        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Parse Hopping Pattern Table
        /// </summary>
        /// <param name="parentElm">parent element of IE 9</param>
        /// <param name="data">
        /// a byte array containing information element contents.
        /// </param>
        /// <remarks>
        ///     --------------------------------------------------------------------------------------------
        ///     |Flag |Number |Modulus  |Offset |
        ///     -------------------------------------------------------------------------------------------
        ///     |Octets:2|Octet: 1|Octet: 1|Random Table |
        ///     -------------------------------------------------------------------------------------------
        /// </remarks>
        //////////////////////////////////////////////////////////////////////////
        public static void ParseHoppingTableData(IEElement parentElm, byte[] data)
        {
            if (data.Length < 4)
            {
                var errorElm = new IEElement();
                errorElm.IEName = "Error";
                errorElm.IEDetails = "Tag length " + data.Length.ToString() + " too short, must must be >= 4.";
                parentElm.ChildElements.Add(errorElm);
                return;
            }

            var ie = new IEElement();
            ie.IEName = "Flag";
            ie.IEDetails = data[0].ToString();
            ie.HelpInfo = "Indicates that a Random Table is present when the value is 1";
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = ie.IEName + ": " + ie.IEDetails;

            ie = new IEElement();
            ie.IEName = "Number of Sets";
            ie.IEDetails = data[1].ToString();
            ie.HelpInfo = "Indicates the total number of sets within the hopping patterns";
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = parentElm.IEDetails + " | " + ie.IEName + ": " + ie.IEDetails;

            ie = new IEElement();
            ie.IEName = "Modulus";
            ie.IEDetails = data[2].ToString();
            ie.HelpInfo = "Indicate the values to be used in the equations to create a hopping sequence from the Random Table information";
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = parentElm.IEDetails + " | " + ie.IEName + ": " + ie.IEDetails;

            ie = new IEElement();
            ie.IEName = "Offset";
            ie.IEDetails = data[3].ToString();
            ie.HelpInfo = "Indicate the values to be used in the equations to create a hopping sequence from the Random Table information";
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = parentElm.IEDetails + " | " + ie.IEName + ": " + ie.IEDetails;

            List<String> randomTableValue = new List<string>();
            // Each byte after the fixed 4 is one Random Table entry and gets its own child node.
            for (var i = 4; i < data.Length; i = i + 1)
            {
                ie = new IEElement();
                ie.IEName = "Random Table";
                ie.IEDetails = data[i].ToString();
                randomTableValue.Add(ie.IEDetails);
                ie.HelpInfo = "It is a vector of single octet values that indicate the random sequence to be followed during a hopping sequence";
                parentElm.ChildElements.Add(ie);
            }

            // With no Random Table bytes, the summary ends after Offset.
            if (randomTableValue.Count > 0)
            {
                parentElm.IEDetails = parentElm.IEDetails + " | Random Table: " + String.Join(", ", randomTableValue);
            }

        }
        /// <summary>
        /// Parse Tag Request
        /// </summary>
        /// <param name="parentElm">parent element of IE 10</param>
        /// <param name="data">
        /// a byte array containing information element contents.
        /// </param>
        /// <remarks>
        /// IEEE 802.11 Clause 9.4.2.9
        /// </remarks>
        //////////////////////////////////////////////////////////////////////////
        public static void ParseTagRequestData(IEElement parentElm, byte[] data)
        {
            // Every byte is one requested element ID. An empty body adds no children and leaves
            // the caller's placeholder details.
            List<String> requestedElementIDs = new List<string>();
            for (var i = 0; i < data.Length; i = i + 1)
            {
                var ie = new IEElement();
                ie.IEName = "Requested Element ID";
                ie.IEDetails = data[i].ToString();
                parentElm.ChildElements.Add(ie);
                requestedElementIDs.Add(ie.IEDetails);
            }

            if (requestedElementIDs.Count > 0)
            {
                parentElm.IEDetails = "Requested Element ID: " + String.Join(",", requestedElementIDs);
            }
        }
        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Parse QBSS Load
        /// </summary>
        /// <param name="parentElm">parent element of IE 11</param>
        /// <param name="data">
        /// a byte array containing information element contents.
        /// </param>
        /// <remarks>
        ///     IEEE 802.11-2016, section 9.4.2.28
        ///     -------------------------------------------------
        ///     | Station Count | Channel Utilization | Available Admission Capacity |
        ///     -------------------------------------------------
        ///     | Octet: 2 | Octet: 1(2) | Octet: 1(2)|
        ///     -------------------------------------------------
        /// </remarks>
        //////////////////////////////////////////////////////////////////////////
        public static void ParseQBSSLoadData(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            // data length may be 4 or 5
            int dataLength = data.Length;
            // The length picks the layout: 4 bytes means version 1 and 5 bytes means version 2,
            // where the admission capacity grows to two bytes.
            if (dataLength < 4 || dataLength > 5)
            {
                var errorElm = new IEElement();
                errorElm.IEName = "Error";
                errorElm.IEDetails = "Tag length " + data.Length.ToString() + " is wrong, must be 4 or 5";
                parentElm.ChildElements.Add(errorElm);
                return;
            }
            // QBSS Version is based on first element length

            var ie = new IEElement();
            ie.IEName = "QBSS Version";
            if (dataLength == 4)
            { 
                parentElm.IEDetails = "Cisco QBSS Version 1 - non CCA";
                ie.IEDetails = "1";
            }
            else if (dataLength == 5)
            {
                parentElm.IEDetails = "802.11e CCA Version";
                ie.IEDetails = "2";
            }
            parentElm.ChildElements.Add(ie);

            // Station Count same for QBSS V1 and V2
            ie = new IEElement();
            ie.IEName = "Station Count";
            ie.IEDetails = BitConverter.ToInt16(data, 0).ToString();
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = parentElm.IEDetails + " | " + ie.IEName + ": " + ie.IEDetails;
            // The count is stored as display text, so a raw value from 0x8000 upward is stored as
            // a negative number.
            settings.ConnectedClients = ie.IEDetails;
            // Channel Utilization
            ie = new IEElement();
            ie.IEName = "Channel Utilization";
            int val = data[2];
            // Version 2 scales utilization from 0-255 to a rounded-up percentage: 128 gives
            // ceil(50.2) = 51%, 0 gives 0% and 255 gives 100%. Version 1 stores an empty
            // ChannelUtilization.
            if (dataLength == 5)
            {
                // valid for QBSS V2
                int utilPercent = (int)Math.Ceiling(((((double)val) / 255) * 100));
                ie.IEDetails = val.ToString() + " (" + utilPercent.ToString() + "%)";
                settings.ChannelUtilization = utilPercent.ToString();
            }
            else
            {
                ie.IEDetails = val.ToString();
                settings.ChannelUtilization = "";
            }
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = parentElm.IEDetails + " | " + ie.IEName + ": " + ie.IEDetails;

            // Available Admission Capacity
            ie = new IEElement();
            ie.IEName = "Available Admission Capacity";
            val = data[3];
            // For version 2, capacity is the 2-byte value at offset 3 in units of 32 us/s, so
            // bytes 0x10 0x00 give 16 and "512 us/s". Version 1 shows byte 3 unchanged.
            if (dataLength == 5)
            {
                // valid for QBSS V2
                val = BitConverter.ToInt16(data, 3);
                ie.IEDetails = val.ToString() + " (" + (val * 32) + " us/s)";
            }
            else
            {
                ie.IEDetails = val.ToString();
            }
            parentElm.ChildElements.Add(ie);
            parentElm.IEDetails = parentElm.IEDetails + " | " + ie.IEName + ": " + ie.IEDetails;
            // "e" is recorded for both layouts, version 1 included.
            settings.Amendments.Add("e");
        }
        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Parse HT Capabilities IE data and populate child elements
        /// </summary>
        /// <param name="parentElm">parent element of IE 45</param>
        /// <param name="data">
        /// a byte array containing information element contents.
        /// </param>
        /// <param name="vendorSpecific">
        /// vendorSpecific Flag is true then this HT CAPA is inside Vendor specific tag (221) 
        /// hence the child elements are marked as vendor specific
        /// </param>
        /// <remarks>
        ///     IEEE 802.11-2016, section 9.4.2.56
        ///     2   2   1   16  2   4   1
        ///     ------------------------------------------------------------------------------
        ///     |HT Cap | A-MPDU| Supported | Extended | TxBF | ASEL |
        ///     |Info | Params| Mcs Set | Cap | Cap | Cap |
        ///     ------------------------------------------------------------------------------
        ///     | Octet: 2 | Octet: 1 | Octet: 16 | Octet: 2 | Octet: 4 | Octet: 1 |
        ///     ------------------------------------------------------------------------------
        /// </remarks>
        //////////////////////////////////////////////////////////////////////////
        public static void ParseHTCapabilitiesData(IEElement parentElm, byte[] data, TypeNSettings settings, bool vendorSpecific = false)
        {
            // This reads parentElm.IEData before any length check, so every caller, including
            // vendor-specific paths, must set IEData on the node first. The node summary becomes
            // the whole body as space-separated hex.
            parentElm.IEDetails = BitConverter.ToString(parentElm.IEData).Replace("-", " ");
            // The body must be exactly 26 bytes: 2 info + 1 A-MPDU + 16 MCS + 2 extended + 4 TxBF
            // + 1 ASEL.
            if (data.Length != 26)
            {
                IEElement ie = new IEElement();
                ie.IEName = "Error";
                ie.IEDetails = "HT Capabilities IE length " + data.Length.ToString() + " is wrong, must be 26";
                parentElm.ChildElements.Add(ie);
                return;
            }

            // HT Capabilities Info
            {
                var ie = new IEElement();
                ie.IEDetails = "";
                if (vendorSpecific == true)
                {
                    ie.IEName = "HT Capabilities Info (VS)";
                    ie.HelpInfo = "Vendor Specific HT Capabilities information";
                }
                else
                {
                    ie.IEName = "HT Capabilities Info";
                    ie.HelpInfo = "HT Capabilities information";
                }
                parentElm.ChildElements.Add(ie);

                byte[] htCapa = { data[0], data[1] };
                IEUtils.AddHTCapabilitiesInfoFields(ie, htCapa, settings);

                // The bytes are printed in wire order, not as a little-endian number, so {0x6F,
                // 0x01} shows as "0x6F01".
                ie.IEDetails = "0x" + BitConverter.ToString(htCapa, 0).Replace("-", "");
            }

            // A-MPDU Parameters
            {
                var ie = new IEElement();
                ie.IEDetails = "";
                if (vendorSpecific == false)
                {
                    ie.IEName = "A-MPDU Parameters";
                }
                else
                {
                    ie.IEName = "A-MPDU Parameters (VS)";
                }
                parentElm.ChildElements.Add(ie);
                IEUtils.PopulateAMPDUParams(ie, data[2]);
                ie.IEDetails = "0x" + BitConverter.ToString(new byte[] { data[2] }, 0);
            }

            // Supported MCS Set
            {
                var ie = new IEElement();
                ie.IEDetails = "MCS Set";
                if (vendorSpecific == false)
                {
                    ie.IEName = "Rx Supported Modulation and Coding Scheme Set";
                }
                else
                {
                    ie.IEName = "Rx Supported Modulation and Coding Scheme Set (VS)";
                }
                parentElm.ChildElements.Add(ie);
                // Bytes 3 to 18 form the 16-byte MCS set; the sections below start at 19, 21 and
                // 25.
                var mcsSetElmData = data.Skip(3).Take(16).ToArray();
                IEUtils.PopulateMCSIndexData(ie, mcsSetElmData, settings);
            }

            // HT Extended Capabilities
            {
                var ie = new IEElement();
                ie.IEDetails = "";
                ie.IEName = "HT Extended Capabilities";
                if (vendorSpecific == true)
                {
                    ie.IEName = "Vendor Specific " + ie.IEName;
                }
                // Skip/Take would return fewer bytes on a short body, but the 26-byte check above
                // rules that out.
                var pdata = data.Skip(19).Take(2).ToArray();
                IEUtils.PopulateHTExtendedCapabilities(ie, pdata);
                parentElm.ChildElements.Add(ie);
            }

            // Transmit Beam Forming (TxBF) Capabilities
            {
                var ie = new IEElement();
                ie.IEDetails = "";
                ie.IEName = "Transmit Beam Forming (TxBF) Capabilities";
                if (vendorSpecific == true)
                {
                    ie.IEName = "Vendor Specific " + ie.IEName;
                }
                var pdata = data.Skip(21).Take(4).ToArray();
                IEUtils.PopulateHTTxBF(ie, pdata);
                parentElm.ChildElements.Add(ie);
            }

            // Antenna Selection (ASEL) Capabilities
            {
                var ie = new IEElement();
                ie.IEDetails = "";
                ie.IEName = "Antenna Selection (ASEL) Capabilities";
                if (vendorSpecific == true)
                {
                    ie.IEName = "Vendor Specific " + ie.IEName;
                }
                var pdata = data.Skip(25).Take(1).ToArray();
                IEUtils.PopulateHTASELData(ie, pdata);
                parentElm.ChildElements.Add(ie);
            }
        }
        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Parse RSN IE and populate child elements
        /// </summary>
        /// <param name="parentElm">parent element of IE 48</param>
        /// <param name="data">
        /// a byte array containing information element contents.
        /// </param>
        /// <remarks>
        ///     IEEE 802.11-2016, section 9.4.2.25
        ///     2   4   2   m • [4]     2   n • [4]     2
        ///     ------------------------------------------------------------------------------
        ///     |Version  | Group Data  |Pairwise  | Pairwise | Auth and | RSN |    ....    |
        ///     |Cipher   |Cipher     | Key      | Cipher   | Key      | Capabilities  |
        ///     |Suite    |Suite      | Management| Suite    | Management| Suite         |
        ///     |         |Data       |Suite      |    List  | Suite    |	             |
        ///     |         |           |Count      |          | List     |               |
        ///     ------------------------------------------------------------------------------
        ///     |Octet: 2 |Octet: 4   |Octet: 2  |Octet:Pwae| Octet: 2 | Octet: 4  |       |
        ///     |(Fixed) |           |(Optional)  |Cipher    |(Optional)| Suite     |       |
        ///										     |Suite     |	            | List
        /// </remarks>
        //////////////////////////////////////////////////////////////////////////
        public static void ParseRSNInformationElementData(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            // Only the 2-byte version is required. Each later section returns quietly when the
            // body ends before it.
            if (data.Length < 2)
            {
                var ie = new IEElement();
                ie.IEName = "Error";
                ie.IEDetails = "Tag length " + data.Length.ToString() + " is wrong, must be >=2";
                parentElm.ChildElements.Add(ie);
                return;
            }
            int currentIndex = 0;


            // RSN version
            {
                var ie = new IEElement();
                ie.IEName = "RSN Version";
                ie.IEDetails = BitConverter.ToInt16(data, 0).ToString();
                parentElm.ChildElements.Add(ie);

                currentIndex = 2;
            }

            // A body with nothing beyond the version returns before "i" is recorded, so the
            // amendment appears only when a group cipher suite is present.
            if ((data.Length - currentIndex) < 4)
                return;
            settings.Amendments.Add("i");
            // Group Cipher Suit
            {
                var parent = new IEElement();
                parent.IEName = "Group Cipher Suit";
                parentElm.ChildElements.Add(parent);

                // OUI
                {
                    var ie = new IEElement();
                    ie.IEName = "Group Cipher Suit OUI";
                    // The OUI is formatted as uppercase "XX:XX:XX" so that it can be compared as
                    // text with the string below.
                    ie.IEDetails = String.Format("{0:X2}:{1:X2}:{2:X2}", data[currentIndex],
                       data[currentIndex + 1], data[currentIndex + 2]);
                    //Check if this OUI is the IEEE 802.11 one
                    if (ie.IEDetails.Equals("00:0F:AC"))
                    {
                        ie.IEDetails = ie.IEDetails + " (IEEE 802.11)";
                    }
                    else
                    {
                        ie.IEDetails = ie.IEDetails;
                    }
                    // parent.IEDetails starts null, so the summary begins with a space followed by
                    // the OUI.
                    parent.IEDetails = parent.IEDetails + " " + ie.IEDetails;
                    parentElm.IEDetails = parent.IEDetails;
                    parent.ChildElements.Add(ie);
                }

                // Cipher Suit
                {
                    var ie = new IEElement();
                    ie.IEName = "Group Cipher Suite type";
                    ie.IEDetails = IEUtils.GetGCESuitTypeValue(data[currentIndex + 3]);
                    // GCE holds the display text of the suite type, not the raw byte.
                    settings.GCE = ie.IEDetails;
                    parent.IEDetails = parent.IEDetails + " | " + ie.IEDetails;
                    parent.ChildElements.Add(ie);
                }
                currentIndex += 4;
            }

            // At least the 2-byte pairwise count must follow the group suite. The rest, counts
            // included, is handed over as one block.
            if ((data.Length - currentIndex) < 2)
                return;

            {
                int count = data.Length - currentIndex;
                byte[] temp = new byte[count];
                Array.Copy(data, currentIndex, temp, 0, count);
                IEUtils.PopulatePCEAndAKMData(parentElm, temp, settings);
            }
        }

        public static void ParseAPChannelReport(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            #region AP Channel Report
            {
                // Any length is accepted. An empty body adds nothing and leaves the details
                // already cleared by the caller.
                var length = data.Length;
                if (length > 0)
                {
                    var ie = new IEElement();
                    ie.IEName = "Operating Class";
                    ie.IEDetails = data[0].ToString();
                    parentElm.ChildElements.Add(ie);
                    parentElm.IEDetails = ie.ToString();
                }

                if (length > 1)
                {
                    var ie = new IEElement();
                    ie.IEName = "Channel List";
                    // Bytes after the operating class are listed in decimal, so {12, 1, 6, 11}
                    // gives "1, 6, 11".
                    ie.IEDetails = string.Join(", ", data.Skip(1));
                    parentElm.ChildElements.Add(ie);
                    parentElm.IEDetails = parentElm.IEDetails + ", " + ie.ToString();
                }

            }
            #endregion AP Channel Report
        }

        /// <summary>
        ///     Method to parse Extended Supported rates
        /// </summary>
        /// <param name="parentElm">parent element of IE 50</param>
        /// <param name="data">a byte array containing information element contents.</param>
        /// <param name="settings">hold current IE information</param>
        /// <remarks>
        ///     IEEE 802.11-2016, section 9.4.2.16
        ///     
        ///     A STA shall include the Extended Supported Rates element if the number of rates in the Supported Rates
        ///     element is not sufficient to indicate all the rates the STA supports.
        ///     
        ///     Size (bits):
        ///     1 - 8
        ///     --------------------------------------------------------------------------------------
        ///     |Supported rates |
        ///     --------------------------------------------------------------------------------------
        ///     |Rates(1) | ... | Rates(n) |
        ///     --------------------------------------------------------------------------------------
        /// </remarks>
        public static void ParseExtendedSupportedRates(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            if (data.Length < 1)
            {
                var errorElm = new IEElement();
                errorElm.IEName = "Error";
                errorElm.IEDetails = "Tag length " + data.Length.ToString() + " is wrong, must be > 0";
                parentElm.ChildElements.Add(errorElm);
                return;
            }

            // Unlike ParseSuppRates, this updates neither minRate nor SupportedRates.
            List<String> rates = new List<string>();
            for (var i = 0; i < data.Length; i++)
            {
                var element = new IEElement();
                element.IEName = "Extended Supported Rate:";
                element.IEDetails = IEUtils.GetSupportedRateDisplayValue(data[i]);
                parentElm.ChildElements.Add(element);
                rates.Add(element.IEDetails);
            }

            parentElm.IEDetails = string.Join(", ", rates) + " Mbit/sec";
        }

        /// <summary>
        /// Parses the HT Information Element
        /// </summary>
        /// <param name="parentElm">parent element of IE 61</param>
        /// <param name="data">Data bytes</param>
        /// <param name="settings">TypeNSettings</param>
        public static void ParseHTInformationData(IEElement parentElm, byte[] data, TypeNSettings settings, bool vendorSpecific = false)
        {
            // Same precondition as HT Capabilities: IEData must be set on the node before this
            // call.
            parentElm.IEDetails = BitConverter.ToString(parentElm.IEData).Replace("-", " ");
            if (data.Length < 22)
            {
                var errorElm = new IEElement();
                errorElm.IEName = "Error";
                errorElm.IEDetails = "HT Information IE content length " + data.Length.ToString() + " wrong, must be at least 22 bytes";
                parentElm.ChildElements.Add(errorElm);
                return;
            }

            var nIndex = 0;

            // Primary Channel
            {
                var primaryChannel = new IEElement();
                primaryChannel.IEName = "Primary Channel";
                var val = data[nIndex];
                primaryChannel.IEDetails = val.ToString();
                // This only fills a PrimaryChannel that is still 0, so a value already set by the
                // DS Parameter Set is kept.
                if (settings.PrimaryChannel == 0)
                {
                    settings.PrimaryChannel = val;
                }
                parentElm.ChildElements.Add(primaryChannel);
                parentElm.IEDetails = primaryChannel.IEName + ": " + primaryChannel.IEDetails;
                nIndex++;
            }
            // The flag is set before PopulateHTInfoSubsets, so it stays true even if that call
            // throws. That exception is logged, not passed on.
            settings.isHTOpPresent = true;
            try
            {
                IEUtils.PopulateHTInfoSubsets(parentElm, data, settings, vendorSpecific);
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to populate HTInfo Subsets: " + ex.Message);
            }
        }

        /// <summary>
        /// Parses the Extended Capabilities data
        /// </summary>
        /// <param name="parentElm">Parent element</param>
        /// <param name="data">Data bytes</param>
        /// <param name="settings">Type N Settings</param>
        public static void ParseExtendedCapabilities(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            // An empty body returns without touching the node, so tag 127 keeps the caller's
            // placeholder details.
            if (data.Length == 0)
            {
                return;
            }

            IEUtils.PopulateExtendedCapabilities(parentElm, data, settings);
        }

        public static void ParseMultipleBSSIDIndex(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            parentElm.IEDetails = "Multiple BSSID Index (85)";
            // Each field is optional, and missing bytes show "Not present" instead of throwing; a
            // 1-byte body shows the index and two "Not present" entries.
            var childIE = new IEElement("BSSID Index", data.Length > 0 ? data[0].ToString() : "Not present");
            var childIE1 = new IEElement("DTIM Period", data.Length > 1 ? data[1].ToString() : "Not present");
            var childIE2 = new IEElement("DTIM Count", data.Length > 2 ? data[2].ToString() : "Not present");

            parentElm.ChildElements.Add(childIE);
            parentElm.ChildElements.Add(childIE1);
            parentElm.ChildElements.Add(childIE2);

            parentElm.IEName = "Tag: Multiple BSSID Index";
            // This overwrites the details set at the top of the method, so the summary ends up as
            // the BSSID Index child's text.
            parentElm.IEDetails = childIE.ToString();
        }

        public static void ParseMultipleBSSIDData(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            parentElm.IEDetails = "";
            if (data.Length < 1)
            {
                IEElement ie = new IEElement();
                ie.IEName = "Error";
                ie.IEDetails = "Multiple BSSID Tag length is wrong, must be at least 1";
                parentElm.ChildElements.Add(ie);
                return;
            }
            var index = 0;
            // Byte 0 is the Max BSSID Indicator, and subelements start at index 1.
            var childIE = new IEElement("Max BSSID Indicator", data[index].ToString());
            parentElm.ChildElements.Add(childIE);
            parentElm.IEDetails = childIE.ToString();
            index += 1;

            #region Parsing the available subelements

            // Only IDs 0 and 221 have names; any other ID is labelled "Unknown" and shown as raw
            // data.
            Dictionary<int, string> subelementsParse = new Dictionary<int, string>();
            subelementsParse.Add(0, "Nontransmitted BSSID Profile");
            subelementsParse.Add(221, "Vendor Specific");

            // Each subelement is an ID byte, a length byte and a body. If only the ID byte is
            // left, reading the length throws, and the catch around tag 71 in Parse logs it.
            while (index < data.Length)
            {
                var subelementID = data[index];
                index++;
                var subelemlength = data[index];
                index++;

                var title = IEUtils.GetValueFromDictionary(subelementID, subelementsParse, "Unknown");

                // A zero-length subelement ends the whole walk, not just that subelement, so
                // everything after it stays unparsed.
                if (subelemlength == 0)
                {
                    _logger.Debug("Subtag length is 0, looks like an data issue, data is- " + data.ToString());
                    return;
                }

                var subelement = new IEElement(title, "");

                parentElm.ChildElements.Add(subelement);

                string subelementitem = title + " (" + subelementID.ToString() + ")";
                childIE = new IEElement("Subelement ID", subelementitem);
                subelement.IEDetails = "ID: " + childIE.IEDetails;
                subelement.ChildElements.Add(childIE);

                childIE = new IEElement("Subelement Length", subelemlength.ToString());
                subelement.IEDetails = subelement.IEDetails + " | Length: " + childIE.IEDetails;
                subelement.ChildElements.Add(childIE);

                // Checking if sufficient octets available
                if (data.Length < index + subelemlength)
                {
                    // The ID and length children are already attached, so a subelement whose
                    // length runs past the body still shows its header before the walk stops.
                    break;
                }

                #region Parsing based on subelements

                switch (subelementID)
                {
                    case 0:
                        {
                            // The raw profile bytes are shown as dash-separated hex before its
                            // tags are decoded one by one.
                            childIE = new IEElement("Nontransmitted Profile", BitConverter.ToString(data, index, subelemlength));
                            subelement.ChildElements.Add(childIE);

                            byte[] temp = new byte[subelemlength];
                            Array.Copy(data, index, temp, 0, subelemlength);

                            var tempIndex = 0;
                            // A profile body is itself a TLV list of tags. A tag length running
                            // past the profile makes Array.Copy throw, and the caller catches it.
                            while (tempIndex < subelemlength)
                            {
                                var tag = temp[tempIndex];
                                tempIndex += 1;
                                var taglength = temp[tempIndex];
                                tempIndex += 1;

                                int i1 = 0;
                                byte[] tagdata = new byte[taglength];
                                Array.Copy(temp, tempIndex, tagdata, 0, taglength);

                                var reference = new IEElement("Tag: " + tag.ToString(), "");
                                var tagNumber = new IEElement("Tag number", "");
                                var tagLength = new IEElement("Tag length", taglength.ToString());        
                                reference.ChildElements.Add(tagNumber);
                                reference.ChildElements.Add(tagLength);

                                subelement.ChildElements.Add(reference);

                                switch (tag)
                                {
                                    case 0:
                                        {
                                            tagNumber.IEDetails = "SSID parameter set (0)";
                                            // PopulateSSID writes the SSID into settings. The
                                            // previous value is restored afterwards, so a
                                            // nontransmitted profile never replaces the SSID of
                                            // the transmitting BSS; the profile's own SSID is
                                            // copied into the node details before the restore.
                                            var tempSSID = settings.SSID;
                                            IEUtils.PopulateSSID(reference, tagdata, settings);
                                            reference.IEName = "Tag: SSID parameter set";
                                            reference.IEDetails = " " + settings.SSID;
                                            settings.SSID = tempSSID;
                                            break;
                                        }
                                    case 48:
                                        {
                                            tagNumber.IEDetails = "RSN Information (48)";
                                            // A fresh TypeNSettings keeps the profile's RSN and
                                            // Extended Capabilities results, such as GCE and the
                                            // "i" amendment, out of the main settings.
                                            ParseRSNInformationElementData(reference, tagdata, new TypeNSettings());
                                            reference.IEName = "Tag: RSN Information";
                                            reference.IEDetails = "";
                                            break;
                                        }
                                    case 83:
                                        {
                                            tagNumber.IEDetails = "Non Transmitted BSSID Capability (" + tag.ToString() + ")";
                                            reference.IEName = "Tag: Non Transmitted BSSID Capability";
                                            var strData = BitConverter.ToString(tagdata).Replace("-", "");
                                            var temNTBSSSIDCaps = new IEElement("Capabilities Information", "0x" + strData);
                                            IEUtils.Populate_CapabilitiesInfo_FixedSet("", temNTBSSSIDCaps, tagdata, strData);
                                            reference.ChildElements.Add(temNTBSSSIDCaps);
                                            break;
                                        }
                                    case 85:
                                        {
                                            // This case uses the shared settings, and its
                                            // tagNumber child keeps empty details.
                                            ParseMultipleBSSIDIndex(reference, tagdata, settings);
                                            reference.IEName = "Tag: Multiple BSSID Index";
                                            reference.IEDetails = "";
                                            break;
                                        }

                                    case 127:
                                        {
                                            tagNumber.IEDetails = "Extended Capabilities (127)";
                                            ParseExtendedCapabilities(reference, tagdata, new TypeNSettings());
                                            reference.IEName = "Tag: Extended Capabilities (" + tagdata.Length + ")";
                                            reference.IEDetails = "";
                                            break;
                                        }
                                    case 255:
                                        {
                                            tagNumber.IEDetails = "Non-Inheritance (" + tag.ToString() + ")";
                                            reference.IEName = "Ext Tag: Non-Inheritance";
                                            // The layout read here is: byte 0 the extension
                                            // number, then an element ID count followed by that
                                            // many IDs, then an optional extension ID count
                                            // followed by that many extension IDs. Counts larger
                                            // than the remaining bytes make an index throw, which
                                            // the caller catches.
                                            var extTagNumber = new IEElement("Ext Tag Number:", "Non-Inheritance (" + tagdata[i1] + ")");
                                            reference.ChildElements.Add(extTagNumber);
                                            i1++;
                                            var elelementIDList = new IEElement("Element ID List", "");
                                            reference.ChildElements.Add(elelementIDList);

                                            var elementIDListLength = tagdata[i1];
                                            var childIE4 = new IEElement("Length", elementIDListLength.ToString());
                                            elelementIDList.ChildElements.Add(childIE4);

                                            _logger.Debug("elemnt id list length is: " + elementIDListLength.ToString());
                                            i1++;
                                            for (var i2 = 0; i2 < elementIDListLength; i2++)
                                            {
                                                var tempElement = tagdata[i1];
                                                var childIE3 = new IEElement("Element ID", tempElement.ToString());
                                                elelementIDList.ChildElements.Add(childIE3);
                                                i1++;
                                            }

                                            var elelementIDExtList = new IEElement("Element ID Extension List", "");
                                            var childIE5 = new IEElement("Length", "0");
                                            reference.ChildElements.Add(elelementIDExtList);
                                            elelementIDExtList.ChildElements.Add(childIE5);

                                            // The extension list is optional. When the body ends
                                            // right after the ID list, its length stays "0"; for
                                            // example, body {x, 2, a, b} gives two Element IDs and
                                            // an empty extension list.
                                            if (tagdata.Length > i1)
                                            {
                                                var elementIDExtListLength = tagdata[i1];
                                                childIE5.IEDetails = elementIDExtListLength.ToString();
                                                i1++;

                                                for (var i2 = 0; i2 < elementIDExtListLength; i2++)
                                                {
                                                    var tempElement = tagdata[i1];
                                                    var childIE6 = new IEElement("Element ID Extension", tempElement.ToString());
                                                    elelementIDExtList.ChildElements.Add(childIE6);
                                                    i1++;
                                                }
                                            }

                                            break;
                                        }
                                    default:
                                        {
                                            _logger.Debug("Parsing not done for Tag: " + tag.ToString());
                                            break;
                                        }
                                }

                                // This moves to the next tag inside the profile; its two header
                                // bytes were already skipped above.
                                tempIndex += taglength;
                            }
                            break;
                        }
                    case 221:
                        {
                            childIE = new IEElement("Vendor Specific", BitConverter.ToString(data, index, subelemlength));
                            subelement.ChildElements.Add(childIE);
                            break;
                        }
                    default:
                        {
                            childIE = new IEElement("Data", BitConverter.ToString(data, index, subelemlength));
                            subelement.ChildElements.Add(childIE);
                            break;
                        }
                }

                #endregion

                // The header bytes were consumed when ID and length were read, so only the body
                // length is added here.
                index += subelemlength;
            }

            #endregion
        }

        /// <summary>
        /// Parses the Vendor OUI IE data field.
        /// </summary>
        /// <param name="parentElm">parent element of IE 221</param>
        /// <param name="data">
        /// An byte array containing the information element (IE) data to parse.
        /// </param>
        /// <remarks>
        ///     IEEE 802.11-2016, section 9.4.2.26
        ///
        ///     3   3   var
        ///     -----------------------------------------------------
        /// |   OUI   |   OUI Type   |   OUI Specific Content   |
        /// -------------------------------------------------------
        /// </remarks>
        public static void ParseVendorOUIData(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            var length = data.Length;
            // The OUI needs three bytes; with exactly three, only the OUI node is added.
            if (length < 3)
            {
                IEElement ie = new IEElement();
                ie.IEName = "Error";
                ie.IEDetails = "Tag length " + data.Length.ToString() + " is wrong, must be >= 3";
                parentElm.ChildElements.Add(ie);
                return;
            }

            // OUI
            var newData = string.Empty;
            int startIndex = 0;
            {
                var ie = new IEElement();
                ie.IEName = "OUI";
                ie.IEDetails = String.Format("{0:X2}:{1:X2}:{2:X2}", data[0], data[1], data[2]);

                #region VendorCheck

                newData = ie.IEDetails;
                var vendor = string.Empty;
                try
                {
                    // The lookup key is the OUI text with ":00" appended. Any exception is logged
                    // and the raw OUI is shown instead of a name.
                    vendor = OUIManager.GetSharedOUIManager().GetVendorName(ie.IEDetails + ":00");
                }
                catch (Exception e)
                {
                    _logger.Error("unable to get VendorOUI name (" + ie.IEDetails + ") - " + e.Message);
                }
                // The tag summary becomes the vendor name when one is found, otherwise the
                // "XX:XX:XX" text.
                if (!string.IsNullOrEmpty(vendor))
                {
                    ie.IEDetails = ie.IEDetails + " | " + vendor;
                    parentElm.IEDetails = vendor;
                }
                else
                {
                    parentElm.IEDetails = ie.IEDetails;
                }

                parentElm.ChildElements.Add(ie);

                startIndex = 3;
                #endregion
            }

            // Without an OUI type byte there is no type child and no vendor-specific decoding.
            if (length < 4)
            {
                return;
            }

            // OUI Type
            {
                var nOUIType = 0;
                {
                    var ie = new IEElement();
                    ie.IEName = "Vendor Specific OUI Type";
                    var typeValue = nOUIType = data[3];

                    switch (typeValue)
                    {
                        // Type 2 records "e" only for the single OUI compared here; other OUIs
                        // with type 2 add nothing.
                        case 2:
                            {
                                if (newData.Equals("00:50:F2"))
                                {
                                    settings.Amendments.Add("e");
                                }
                                break;
                            }
                        // Type 4 sets WPS for any OUI.
                        case 4:
                            {
                                settings.WPS = "Yes";
                                break;
                            }
                        default:
                            break;
                    }
                    ie.IEDetails = typeValue.ToString();
                    parentElm.ChildElements.Add(ie);
                }

                // The vendor parsers get the body from the OUI type byte onward, so tempData[0]
                // equals data[3]; a 7-byte body gives a 4-byte tempData.
                var tempData = new byte[data.Length - startIndex];
                Array.Copy(data, startIndex, tempData, 0, data.Length - startIndex);

                if (nOUIType == 1)
                {
                    // Only the first type 1 element with 3 in the byte after the type sets
                    // DeviceName. The name is the decimal value of the next byte, so body {o1, o2,
                    // o3, 1, 3, 7} gives "7".
                    if (string.IsNullOrEmpty(settings.DeviceName) && data.Length > startIndex + 2 &&
                        data[startIndex + 1] == (byte)3)
                    {
                        settings.DeviceName = (System.Convert.ToInt32(data[startIndex + 2])).ToString();
                    }
                }

                // The three OUI bytes are read as one big-endian number, so 0x12 0x34 0x56 gives
                // 0x123456, which is matched against the case labels below.
                var computOUI = Convert.ToInt32(String.Format("{0:X2}{1:X2}{2:X2}", data[0], data[1], data[2]), 16);
                switch (computOUI)
                {
                    case 0x00037F:
                        {
                            IEAtherosVendorElm.PopulateVendorData(parentElm, tempData, settings);
                            break;
                        }
                    case 0x000B86:
                        {
                            IEArubaVendorElm.PopulateArubaVendorElm(parentElm, tempData, settings, nOUIType);
                            break;
                        }
                    case 0x000C42:
                        {
                            IERouterboardVendorElm.PopulateRouterboardVendorElm(parentElm, tempData, settings, nOUIType);
                            break;
                        }
                    case 0x001977:
                        {
                            try
                            {
                                IEAerohiveVendorElm.PopulateAerohiveVendorElm(parentElm, tempData, settings, nOUIType);
                            }
                            catch (Exception ex)
                            {
                                _logger.Error("OUI_AEROHIVE:", ex);
                            }
                            break;
                        }
                    case 0x5C5B35:
                        {
                            IEMistVendorELm.PopulateMistVendorElm(parentElm, tempData, settings, nOUIType);
                            break;
                        }
                    case 0x0050F2:
                        {
                            IEUtils.PopulateVendorOUI_WPAWME(parentElm, tempData, settings);
                            break;
                        }
                    case 0x00904C:
                        {
                            IEPre11VendorElm.PopulatePre11VendorElm(parentElm, tempData, settings, nOUIType);
                            break;
                        }
                    //Cisco
                    case 0x004096:
                        {
                            // This parser also receives startIndex (3), the offset at which
                            // tempData begins in the original body.
                            IECISCOVendorElm.PopulateCISCOElement(parentElm, tempData, startIndex, settings);
                            break;
                        }
                    case 0x005043:
                        {
                            IEMarvellVendorElm.PopulateMarvellVendorElm(parentElm, tempData, settings, nOUIType);
                            break;
                        }
                    case 0x00A0F8:
                        {
                            IEExtremeVndorElm.PopulateExtremeVendorElm(parentElm, tempData, settings, nOUIType);
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Parses the Mobility Domain element.
        /// </summary>
        /// <param name="parentElm">parent element of IE 54</param>
        /// <param name="data">a byte array containing information element contents.</param>
        /// <param name="settings">hold current IE information</param>
        public static void ParseMobilityDomainData(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            // The body needs the 2-byte MDID and the one-byte FT policy; further bytes are
            // ignored.
            if (data.Length < 3)
            {
                IEElement ie = new IEElement();
                ie.IEName = "Error";
                ie.IEDetails = "Mobility Domain IE tag content length " + data.Length.ToString() + " must be at least 3 bytes";
                parentElm.ChildElements.Add(ie);
                return;
            }

            int index = 0;

            // MDID Mobility Domain Identifier
            {
                var ie = new IEElement("Mobility Domain Identifier", BitConverter.ToInt16(data, index).ToString());
                parentElm.ChildElements.Add(ie);
                index += 2;
            }

            // FT Capability and Policy
            {
                var newByte = data[index];
                byte[] tempData = new byte[1];
                tempData[0] = newByte;
                var ie = new IEElement("FT Capability and Policy", BitConverter.ToString(tempData));
                parentElm.ChildElements.Add(ie);
                IEElement childElement;
                // FT over DS
                {
                    childElement = new IEElement("Fast BSS Transition over DS", "");
                    childElement.IEName = IEUtils.ConvertByteToTextFormat(tempData, 0, 0);
                    childElement.IEDetails = "Fast BSS Transition over DS: Over-the-DS Fast BSS Transition";
                    // Bit 0 set means over-the-DS ("OTD") and clear means over-the-air ("OTA"). So
                    // 0x01 gives OTD with RRP No, and 0x02 gives OTA with RRP Yes.
                    settings.MobilityDomain = "OTD";
                    if ((newByte & 0x1) == 0)
                    {
                        settings.MobilityDomain = "OTA";
                        childElement.IEDetails = "Fast BSS Transition over DS: Over-the-Air Fast BSS Transition";
                    }
                    ie.ChildElements.Add(childElement);
                }

                // RRP
                {
                    childElement = new IEElement("Resource Request Protocol Capability", "");
                    childElement.IEName = IEUtils.ConvertByteToTextFormat(tempData, 1, 0);
                    childElement.IEDetails = "Resource Request Protocol Capability: No";
                    if ((newByte & 0x2) != 0)
                    {
                        childElement.IEDetails = "Resource Request Protocol Capability: Yes";
                    }
                    ie.ChildElements.Add(childElement);
                }
            }
        }

        /// <summary>
        /// Parses Extended Channel Switch Announcement Data
        /// </summary>
        /// <param name="parentElm">parent element of IE 60</param>
        /// <param name="data">
        /// a byte array containing information element contents.
        /// </param>
        /// <remarks>
        /// IEEE 802.11-2016, section 9.4.2.163
        ///	-------------------------------------------------------------------------------------------------
        ///		|Extended Channel
        ///Switch Announcement|
        /// -------------------------------------------------------------------------------------------------
        ///	|Field|
        /// -------------------------------------------------------------------------------------------------
        ///	|Mode|New OperatingClass|New Channel Number |Channel Switch Count|Octet:1|
        /// ------------------------------------------------------------------------------------------------
        /// </remarks>
        public static void ParseExtendedChannelSwitchData(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            parentElm.IEDetails = "";
            // At least 4 bytes are required. The loop below reads one byte per entry of
            // ExtChannelSwitchAnnouncement, so that list must not have more entries than the body
            // has bytes.
            if (data.Length < 4)
            {
                IEElement ie = new IEElement();
                ie.IEName = "Error";
                ie.IEDetails = "Tag length " + data.Length.ToString() + " is wrong, must be = 4";
                parentElm.ChildElements.Add(ie);
                return;
            }
            IEElement child = new IEElement();
            child.IEName = "Extended Channel Switch Announcement";
            parentElm.ChildElements.Add(child);

            var nChannelSwitchValue = 0xFF;
            var index = 0;
            foreach (var ext in IEUtils.ExtChannelSwitchAnnouncement)
            {
                var value = ((data[index] & nChannelSwitchValue));
                var ie = new IEElement();
                ie.IEName = ext.Name;
                var strValue = value.ToString("X2");
                parentElm.IEDetails = parentElm.IEDetails + strValue + " ";
                // Only the first byte is looked up by value, falling back to "Reserved"; the
                // remaining bytes are shown as hex.
                if (index == 0)
                {
                    ie.IEDetails = IEUtils.GetValueFromDictionary(value, ext.ValuesMapping, "Reserved");
                }
                else
                {
                    ie.IEDetails = "0x" + strValue;
                }
                ie.IEDetails = ie.IEName + ": " + ie.IEDetails;
                ie.IEName = IEUtils.ConvertByteToTextFormat(data, index * 8, 7);
                child.ChildElements.Add(ie);
                index += 1;
            }
            // The summary collects every byte as two hex digits, so {1, 81, 6, 3} gives "01 51 06
            // 03".
            parentElm.IEDetails = parentElm.IEDetails.Trim();
        }

        /// <summary>
        /// Parses the VHT Capability Information Element data.
        /// </summary>
        /// <param name="parentElm">parent element of IE 191</param>
        /// <param name="data">
        /// a byte array containing information element contents.
        /// </param>
        /// <param name="settings">
        /// hold current IE information
        /// </param>
        public static void ParseVHTCapabilityData(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            // Bodies shorter than 12 bytes are rejected; longer ones are passed on whole.
            if (data.Length < 12)
            {
                IEElement ie = new IEElement();
                ie.IEName = "Error";
                ie.IEDetails = "VHT Capabilities IE length " + data.Length.ToString() + " is wrong, must be = 12";
                parentElm.ChildElements.Add(ie);
                return;
            }
            parentElm.IEDetails = "";
            IEUtils.PopulateVHTCapabilties(parentElm, data, settings);
        }

        /// <summary>
        /// Parses the Reduced Neighbor Report data.
        /// </summary>
        /// <param name="parentElm"></param>
        /// <param name="data"></param>
        /// <param name="settings"></param>
        public static void ParseRNRData(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            // Only an empty body is rejected here; any other body is handed whole to
            // PopulateRNRInfo.
            if (data.Length == 0)
            {
                IEElement ie = new IEElement();
                ie.IEName = "Error";
                ie.IEDetails = "Invalid IE data length as: " + data.Length.ToString();
                parentElm.ChildElements.Add(ie);
                return;
            }
            parentElm.IEDetails = "";
            IEUtils.PopulateRNRInfo(parentElm, data, settings);
        }
        /// <summary>
        /// Parses the VHT Operation Information Element data.
        /// </summary>
        /// <param name="parentElm"></param>
        /// <param name="data"></param>
        /// <param name="settings"></param>
        public static void ParseVHTOperationData(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            // The body must be exactly 5 bytes.
            if (data.Length != 5)
            {
                IEElement ie = new IEElement();
                ie.IEName = "Error";
                ie.IEDetails = "VHT Operations IE length " + data.Length.ToString() + " is wrong, must be = 5";
                parentElm.ChildElements.Add(ie);
                return;
            }
            parentElm.IEDetails = "";
            IEUtils.PopulateVHTOperationsInfo(parentElm, data, settings);
        }

        /// <summary>
        /// Maps a supported-rate byte, given as two uppercase hex digits, to Mbit/s text. The low
        /// seven bits count 500 kbit/s steps, and the high bit is the 802.11 basic-rate flag shown
        /// as "(B)". "96" is 0x96 &amp; 0x7F = 22, giving "11(B)"; "6C" is 108, giving "54".
        /// Lowercase or unlisted input returns "".
        /// </summary>
        private static string getBitRate(string receivedBytes)
        {
            if ("02".Equals(receivedBytes))
            {
                return "1";
            }
            else if ("03".Equals(receivedBytes))
            {
                return "1.5";
            }
            else if ("04".Equals(receivedBytes))
            {
                return "2";
            }
            else if ("05".Equals(receivedBytes))
            {
                return "2.5";
            }
            else if ("06".Equals(receivedBytes))
            {
                return "3";
            }
            else if ("09".Equals(receivedBytes))
            {
                return "4.5";
            }
            else if ("0B".Equals(receivedBytes))
            {
                return "5.5";
            }
            else if ("0C".Equals(receivedBytes))
            {
                return "6";
            }
            else if ("12".Equals(receivedBytes))
            {
                return "9";
            }
            else if ("16".Equals(receivedBytes))
            {
                return "11";
            }
            else if ("18".Equals(receivedBytes))
            {
                return "12";
            }
            else if ("1B".Equals(receivedBytes))
            {
                return "13.5";
            }
            else if ("24".Equals(receivedBytes))
            {
                return "18";
            }
            else if ("2C".Equals(receivedBytes))
            {
                return "22";
            }
            else if ("30".Equals(receivedBytes))
            {
                return "24";
            }
            else if ("36".Equals(receivedBytes))
            {
                return "27";
            }
            else if ("42".Equals(receivedBytes))
            {
                return "33";
            }
            else if ("48".Equals(receivedBytes))
            {
                return "36";
            }
            else if ("60".Equals(receivedBytes))
            {
                return "48";
            }
            else if ("6C".Equals(receivedBytes))
            {
                return "54";
            }
            else if ("82".Equals(receivedBytes))
            {
                return "1(B)";
            }
            else if ("83".Equals(receivedBytes))
            {
                return "1.5(B)";
            }
            else if ("84".Equals(receivedBytes))
            {
                return "2(B)";
            }
            else if ("85".Equals(receivedBytes))
            {
                return "2.5(B)";
            }
            else if ("86".Equals(receivedBytes))
            {
                return "3(B)";
            }
            else if ("89".Equals(receivedBytes))
            {
                return "4.5(B)";
            }
            else if ("8B".Equals(receivedBytes))
            {
                return "5.5(B)";
            }
            else if ("8C".Equals(receivedBytes))
            {
                return "6(B)";
            }
            else if ("92".Equals(receivedBytes))
            {
                return "9(B)";
            }
            else if ("96".Equals(receivedBytes))
            {
                return "11(B)";
            }
            else if ("98".Equals(receivedBytes))
            {
                return "12(B)";
            }
            else if ("9B".Equals(receivedBytes))
            {
                return "13.5(B)";
            }
            else if ("A4".Equals(receivedBytes))
            {
                return "18(B)";
            }
            else if ("AC".Equals(receivedBytes))
            {
                return "22(B)";
            }
            else if ("B0".Equals(receivedBytes))
            {
                return "24(B)";
            }
            else if ("B6".Equals(receivedBytes))
            {
                return "27(B)";
            }
            else if ("C2".Equals(receivedBytes))
            {
                return "33(B)";
            }
            else if ("C8".Equals(receivedBytes))
            {
                return "36(B)";
            }
            else if ("E0".Equals(receivedBytes))
            {
                return "48(B)";
            }
            else if ("EC".Equals(receivedBytes))
            {
                return "54(B)";
            }
            else if ("FF".Equals(receivedBytes))
            {
                // The all-ones byte is reported as an HT PHY requirement rather than as a rate.
                return "BSS requires support for mandatory features of HT PHY (IEEE 802.11 - Clause 20)";
            }

            return "";
        }

        #endregion

        #region Nested types

        /// <summary>
        /// Struct to store an IE TLV broken down.
        /// </summary>
        public struct InformationElement
        {
            /// <summary>
            /// The number and length are filled from single bytes, so both stay within 0-255 even
            /// though the type is wider. ParseForXP relies on this when it casts them back to byte.
            /// </summary>
            public UInt16 ItsNumber { get; set; }
            public UInt16 ItsLength { get; set; }
            public Byte[] ItsData { get; set; }
        }

        /// <summary>
        /// Rate lookup for HT MCS indices 0-31. The index picks a stream count (8 indices per
        /// stream) and a per-stream rate from one of four tables, chosen by channel width and guard
        /// interval.
        /// </summary>
        private class McsSet
        {
            #region Public Methods
            /// <summary>
            /// Gets the MCS Rate for HT and VHT based on inputs
            /// </summary>
            /// <param name="index">Index Number</param>
            /// <param name="shortGi20MHz">Whether SGI20 is supported</param>
            /// <param name="shortGi40MHz">Whether SGI40 is supported</param>
            /// <param name="fortyMHz">40 MHZ supported</param>
            /// <returns>Returns the rate computed</returns>
            public static float GetSpeed(uint index, bool shortGi20MHz, bool shortGi40MHz, bool fortyMHz)
            {
                float a;
                int s = 1;
                // Indices above 32 return 1 instead of a rate.
                if (index > 32)
                {
                    return 1;
                }
                if (index >= 0 && index < 8)
                {
                    s = 1;
                }
                else if (index >= 8 && index < 16)
                {
                    s = 2;
                    index -= 8;
                }
                else if (index >= 16 && index < 24)
                {
                    s = 3;
                    index -= 16;
                }
                else if (index >= 24 && index < 32)
                {
                    s = 4;
                    index -= 24;
                }

                // Example: index 13 at 40 MHz with short GI gives 2 streams and base index 5, so
                // the result is 120 * 2 = 240.
                if (fortyMHz)
                {
                    if (shortGi40MHz)
                    {
                        a = SGiTable40[index];
                        a *= s;
                    }
                    else
                    {
                        a = LGiTable40[index];
                        a *= s;
                    }
                }
                else
                {
                    if (shortGi20MHz)
                    {
                        a = SGiTable20[index];
                        a *= s;
                    }
                    else
                    {
                        a = LGiTable20[index];
                        a *= s;
                    }
                }
                return a;
            }
            /// <summary>
            /// Gets the Number of streams for the index
            /// </summary>
            /// <param name="index">Index Number</param>
            /// <returns>Returns the stream count</returns>
            public static int GetStream(int index)
            {
                // Same grouping as GetSpeed: 0-7 gives 1, 8-15 gives 2, 16-23 gives 3, 24-31 gives
                // 4, and anything else gives 1.
                int stream = 1;
                if (index > 32)
                {
                    return 1;
                }
                if (index >= 0 && index < 8)
                {
                    stream = 1;
                }
                else if (index >= 8 && index < 16)
                {
                    stream = 2;
                }
                else if (index >= 16 && index < 24)
                {
                    stream = 3;
                }
                else if (index >= 24 && index < 32)
                {
                    stream = 4;
                }
                return stream;
            }
            #endregion

            #region Speed table definitions
            /// <summary>
            /// Per-stream rates in Mbit/s for MCS 0-7, rounded to whole numbers. Only keys 0-7
            /// exist, so GetSpeed must reduce the index before the lookup.
            /// </summary>
            private static readonly Dictionary<uint, float> LGiTable20 =
            new Dictionary<uint, float> { { 0, 6 }, { 1, 13 }, { 2, 19 }, { 3, 26 }, { 4, 39 }, { 5, 52 }, { 6, 58 }, { 7, 65 } };
            private static readonly Dictionary<uint, float> SGiTable20 =
            new Dictionary<uint, float> { { 0, 7 }, { 1, 14 }, { 2, 22 }, { 3, 29 }, { 4, 43 }, { 5, 58 }, { 6, 65 }, { 7, 72 } };
            private static readonly Dictionary<uint, float> LGiTable40 =
            new Dictionary<uint, float> { { 0, 13 }, { 1, 27 }, { 2, 40 }, { 3, 54 }, { 4, 81 }, { 5, 108 }, { 6, 121 }, { 7, 135 } };
            private static readonly Dictionary<uint, float> SGiTable40 =
            new Dictionary<uint, float> { { 0, 15 }, { 1, 30 }, { 2, 45 }, { 3, 60 }, { 4, 90 }, { 5, 120 }, { 6, 135 }, { 7, 150 } };
            #endregion
        }

        /// <summary>
        /// TypeNSettings plus VHT capability and operation data. Both properties stay null until
        /// something assigns them.
        /// </summary>
        public class TypeACSettings : TypeNSettings
        {
            #region Properties

            public VHTCapabilities Capabilities { get; set; }
            public VHTOperations Operations { get; set; }

            #endregion

            #region Nested Types

            /// <summary>
            /// Strucutre to store VHT Capabilities of the STA
            /// </summary>
            public class VHTCapabilities
            {
                #region public fields
                /// <summary>
                /// short GI 80Mhz
                /// </summary>
                public bool ShortGi80MHz;
                /// <summary>
                /// Short GI 160 Mhz
                /// </summary>
                public bool ShortGi160MHz;
                /// <summary>
                /// Supported 160MHZ
                /// </summary>
                public bool Supports160Mhz;
                /// <summary>
                /// Supports 80+80mhz
                /// </summary>
                public bool Supports80Plus80Mhz;
                /// <summary>
                /// Maximum recieve rate
                /// </summary>
                public ushort MaxRecieveRate;
                /// <summary>
                /// Max Transmit Rate
                /// </summary>
                public ushort MaxTransmitRate;
                #endregion
            }

            /// <summary>
            /// Stores the VHT Operating information
            /// </summary>
            public class VHTOperations
            {
                #region properties
                /// <summary>
                /// Channel Width
                /// </summary>
                public VHTChannelWidth ChannelWidth;
                #endregion

                #region nested types
                /// <summary>
                /// Enum to store the channel widths
                /// </summary>
                public enum VHTChannelWidth : byte
                {
                    /// <summary>
                    /// 20 or 40 MHz
                    /// </summary>
                    TwentyOrForty = 0,
                    /// <summary>
                    /// 80 MHz
                    /// </summary>
                    Eighty = 1,
                    /// <summary>
                    /// 160MHz
                    /// </summary>
                    OneSixty = 2,
                    /// <summary>
                    /// 80+80MHz
                    /// </summary>
                    EightyPlusEighty = 3
                }
                #endregion
            }

            #endregion
        }
        #endregion  
    }
}
