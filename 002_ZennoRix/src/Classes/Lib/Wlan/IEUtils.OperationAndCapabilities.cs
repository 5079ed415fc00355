using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;

namespace ZennoRix.Classes.Lib.Wlan
{
    public partial class IEUtils
    {
        //For Parsing the Information Element Payload
        public static void PopulateHTInfoSubsets(IEElement parentElm, Byte[] data, TypeNSettings settings, bool vendorSpecific = false)
        {
            // Seven bytes cover the skipped first byte, five subset bytes, and at least one MCS
            // byte.
            if (data == null || data.Length < 7) return;
            int start = 1; //Element Id is the first byte; Length is second byte
            IEElement subElm = new IEElement();
            int highThroughputInfoCount = 1;

            List<List<IEConfigObject>> HiThroughputInfoConfig = new List<List<IEConfigObject>>
            {
                HTInfoSubset1ValueMappings,
                HTInfoSubset2ValueMappings,
                HTInfoSubset3ValueMappings,
            };


            foreach (var HTInfoSubset in HiThroughputInfoConfig)
            {
                // Subset 1 is one byte, and subsets 2 and 3 are two bytes each. After the loop
                // start is 1 + 1 + 2 + 2 = 6, and everything after that is the MCS set.
                Byte[] subarr = highThroughputInfoCount == 1 ? new Byte[] { data[start] } : new Byte[] { data[start], data[start + 1] };

                subElm = new IEElement();
                subElm.IEName = "HT Information Subset (" + highThroughputInfoCount + " of 3)";
                subElm.IEDetails = "0x" + BitConverter.ToString(subarr).Replace("-", "");
                parentElm.ChildElements.Add(subElm);

                PopulateELUsingConfigList(subarr, HTInfoSubset, subElm);

                if (highThroughputInfoCount == 1)
                {
                    // The low two bits of subset 1 give the secondary channel offset. Example:
                    // 0x07 gives 3.
                    int secondaryChannelOffset = subarr[0] & 0x03;
                    settings.SecondaryChannelOffset = secondaryChannelOffset;
                }

                if (highThroughputInfoCount == 2)
                {
                    foreach (IEElement mappedItem in subElm.ChildElements)
                    {
                        // Only the first HT Protection child is used, because every branch breaks.
                        // Any value not listed maps to "Disabled".
                        if (mappedItem.IEDetails.StartsWith("HT Protection"))
                        {
                            if (mappedItem.Value.Equals("No protection mode"))
                            {
                                settings.ProtectionMode = "Disabled";
                                break;
                            }
                            if (mappedItem.Value.Equals("HT non-member protection mode"))
                            {
                                settings.ProtectionMode = "Non Member";
                                break;
                            }
                            if (mappedItem.Value.Equals("20 MHz protection mode"))
                            {
                                settings.ProtectionMode = "20 MHz";
                                break;
                            }
                            if (mappedItem.Value.Trim().Equals("non-HT mixed mode"))
                            {
                                settings.ProtectionMode = "Non HT Mixed";
                                break;
                            }
                            else
                            {
                                settings.ProtectionMode = "Disabled";
                                break;
                            }
                        }


                    }

                }
                start = start + subarr.Length;
                highThroughputInfoCount = highThroughputInfoCount + 1;
            }
            // With the minimum of 7 bytes this copies a single byte. Anything from index 6 onward
            // goes to the MCS parser.
            Byte[] mcsSetData = new byte[data.Length - start];
            Array.Copy(data, start, mcsSetData, 0, data.Length - start);
            IEElement supportedModCodingScheme = new IEElement();
            supportedModCodingScheme.IEName = "Rx Supported Modulation and Coding Scheme Set";
            if (vendorSpecific) supportedModCodingScheme.IEName += " (VS)";
            supportedModCodingScheme.IEDetails = "MCS Set";

            parentElm.ChildElements.Add(supportedModCodingScheme);

            //MCS Set
            PopulateMCSIndexData(supportedModCodingScheme, mcsSetData, null);
        }

        public static void PopulateExtendedCapabilities(IEElement parentElm, Byte[] data, TypeNSettings settings)
        {
            if (data == null || data.Length == 0) return;
            int start = 0;
            int cnt = 1;
            List<List<IEConfigObject>> configList = new List<List<IEConfigObject>>
            {
                ExtendedCapability_Byte1,
                ExtendedCapability_Byte2,
                ExtendedCapability_Byte3,
                ExtendedCapability_Byte4,
                ExtendedCapability_Byte5,
                ExtendedCapability_Byte6,
                ExtendedCapability_Byte7
            };
            // The single-octet config for byte 8 is used only when octets 8 and 9 will not be
            // parsed together below. This means at most 8 octets are parsed one by one.
            if (data.Length < 9) configList.Add(ExtendedCapability_Byte8);

            List<string> octetDetails = new List<string>();
            foreach (List<IEConfigObject> extCapsOctetByte in configList)
            {
                Byte[] octetByte = { data[start] };
                IEElement extCapsOctet = new IEElement();
                extCapsOctet.IEName = "Extended Capabilities Octet " + cnt;
                extCapsOctet.IEDetails = String.Format("0x{0:X2}", octetByte[0]);
                parentElm.ChildElements.Add(extCapsOctet);
                octetDetails.Add("Octet " + cnt + ": " + extCapsOctet.IEDetails);

                PopulateELUsingConfigList(octetByte, extCapsOctetByte, extCapsOctet);

                if (start == 2 && GetBitValue(octetByte[0], 3))
                {
                    //bit 3 of the third octet set: record the 11v amendment
                    settings.Amendments.Add("v");
                }

                start++;
                cnt++;
                // This stops early when data has fewer octets than configs, so data[start] never
                // reads past the end.
                if (start == data.Length) break;
            }
            parentElm.IEDetails = String.Join(" | ", octetDetails);

            // Reaching here with 9 or more bytes means the loop ran all 7 configs, so start is 7.
            // Octets 8 and 9 are data[7] and data[8].
            if (data.Length < 9) return;
            IEElement octet8And9 = new IEElement();
            octet8And9.IEName = "Extended Capabilities Octet 8 & 9";
            octet8And9.IEDetails = String.Format("0x{0:X2}{1:X2}", data[start], data[start + 1]);
            parentElm.IEDetails += " | Octet: " + octet8And9.IEDetails;

            Byte[] byteStream = { data[start], data[start + 1] };
            parentElm.ChildElements.Add(octet8And9);

            int currPosition = 0;
            // BitArray numbers bits least-significant first within each byte. Bits 0–7 come from
            // octet 8 and bits 8–15 from octet 9.
            var bitIndexer = new BitArray(byteStream);
            foreach (var configObject in ExtendedCapability_Byte89)
            {
                int bitLength = configObject.BitLength;
                int extendedStatus = -1;
                string bitStreamStr = null;
                string valueFromMapping = null;
                IEElement extendedCapactityElm;
                //Get Value
                try
                {
                    if (bitLength == 1)
                    {
                        extendedStatus = bitIndexer[currPosition] ? 1 : 0;
                    }
                    else if (bitLength == 2)
                    {
                        // The higher-numbered bit is placed first so the base-2 parse gives the
                        // field value. Example: bit[pos]=1 and bit[pos+1]=0 give "01", which is 1.
                        bitStreamStr = (bitIndexer[currPosition + 1] ? "1" : "0")
                                      + (bitIndexer[currPosition] ? "1" : "0");

                    }
                }
                catch (Exception e) { _logger.Debug(e.Message ?? ""); }

                if (!String.IsNullOrEmpty(bitStreamStr))
                {
                    extendedStatus = Convert.ToInt32(bitStreamStr, 2);
                }
                //Get mapping
                valueFromMapping = null;
                if (configObject.ValuesMapping.ContainsKey(extendedStatus))
                {
                    valueFromMapping = configObject.ValuesMapping[extendedStatus];
                }
                // Values with no mapping are shown as hex instead.
                if (valueFromMapping == null)
                {
                    valueFromMapping = String.Format("0x{0:X2}", Convert.ToByte(extendedStatus));
                }

                extendedCapactityElm = new IEElement();
                extendedCapactityElm.IEName = ConvertByteToTextFormat(byteStream, currPosition, bitLength - 1);
                extendedCapactityElm.IEDetails = configObject.Name + ": " + valueFromMapping;
                octet8And9.ChildElements.Add(extendedCapactityElm);

                currPosition = currPosition + bitLength;
            }
            if (data.Length < 10) return;
            // After octets 8 and 9, start points to index 9, which is octet 10.
            start = start + 2; ;
            IEElement octetSrt = new IEElement();
            octetSrt.IEName = "Extended Capabilities Octet 10";
            octetSrt.IEDetails = String.Format("0x{0:X2}", data[start]);

            parentElm.IEDetails += " | Octet: " + octetSrt.IEDetails;

            Byte[] ocByte = { data[start] };
            parentElm.ChildElements.Add(octetSrt);

            PopulateELUsingConfigList(ocByte, ExtendedCapability_Byte10, octetSrt);

        }

        public static void PopulateVHTCapabilties(IEElement parentElm, Byte[] data, TypeNSettings settings)
        {
            // Ten bytes are required because the Tx MCS map is read from bytes 8 and 9.
            if (data == null || data.Length < 10) return;
            IEElement vhtOperationSegment = new IEElement();
            vhtOperationSegment.IEName = "VHT Operation Info";

            // The first four bytes are decoded bit by bit through VHTFirstFourBytesMappings,
            // starting at bit 0.
            Byte[] subData = new Byte[4];
            Array.Copy(data, 0, subData, 0, 4);

            parentElm.ChildElements.Add(vhtOperationSegment);
            int startPosition = 0;

            var bitIndexer = new BitArray(subData);

            foreach (IEConfigObject configObj in VHTFirstFourBytesMappings)
            {
                IEElement currentIE = GetIEElementFromIEConfig(bitIndexer, configObj, startPosition, subData, false);
                vhtOperationSegment.ChildElements.Add(currentIE);
                startPosition = startPosition + configObj.BitLength;
            }

            //VHT MCS Set
            subData = new Byte[2];
            // The Rx MCS map is taken from bytes 4 and 5.
            Array.Copy(data, 4, subData, 0, 2);

            vhtOperationSegment = new IEElement();
            vhtOperationSegment.IEName = "VHT Supported MCS Set";
            parentElm.ChildElements.Add(vhtOperationSegment);

            IEElement vhtOperationSegmentRX = new IEElement();
            vhtOperationSegmentRX.IEName = "Rx MCS Map";
            vhtOperationSegment.ChildElements.Add(vhtOperationSegmentRX);

            bitIndexer = new BitArray(subData);
            startPosition = 0;
            foreach (IEConfigObject configObj in VHT_MCS_SET_RX)
            {
                IEElement currentIE = GetIEElementFromIEConfig(bitIndexer, configObj, startPosition, subData, false);
                vhtOperationSegmentRX.ChildElements.Add(currentIE);
                startPosition = startPosition + configObj.BitLength;
            }
            vhtOperationSegmentRX.IEDetails = String.Format("0x{0:X2}{1:X2}", subData[0], subData[1]);

            subData = new Byte[2];
            // The Tx MCS map is taken from bytes 8 and 9, so bytes 6 and 7 are not decoded here.
            Array.Copy(data, 8, subData, 0, 2);

            IEElement vhtOperationSegmentTX = new IEElement();
            vhtOperationSegmentTX.IEName = "Tx MCS Map";
            vhtOperationSegment.ChildElements.Add(vhtOperationSegmentTX);


            bitIndexer = new BitArray(subData);
            startPosition = 0;
            foreach (IEConfigObject configObj in VHT_MCS_SET_TX)
            {
                IEElement currentIE = GetIEElementFromIEConfig(bitIndexer, configObj, startPosition, subData, false);
                vhtOperationSegmentTX.ChildElements.Add(currentIE);
                startPosition = startPosition + configObj.BitLength;
            }
            vhtOperationSegmentTX.IEDetails = String.Format("0x{0:X2}{1:X2}", subData[0], subData[1]);
        }

        public static void PopulateRNRInfo(IEElement parentElm, Byte[] data, TypeNSettings settings)
        {
            // Four bytes cover the 2-byte TBTT header, the operating class and the channel number.
            if (data == null || data.Length < 4) return;
            IEElement rnrInfoElm = new IEElement();
            rnrInfoElm.IEName = "Neighbor AP Information";
            rnrInfoElm.IEDetails = "";
            parentElm.ChildElements.Add(rnrInfoElm);
            settings.isRNRDetected = true;

            int startPosition = 0;

            IEElement tbttInfoFieldHdrElm = new IEElement();
            tbttInfoFieldHdrElm.IEName = "TBTT Information Field Header";
            Byte[] subData = data.Skip(startPosition).Take(2).ToArray();
            // The two header bytes are shown high byte first. Example: bytes 0x00 0x0D display as
            // "0x0D00".
            tbttInfoFieldHdrElm.IEDetails = String.Format("0x{0:X1}{1:X2}", subData[1], subData[0]);
            rnrInfoElm.ChildElements.Add(tbttInfoFieldHdrElm);
            PopulateELUsingConfigList(subData, IEConstants.TagRNR_TBTTInfoFieldMappings, tbttInfoFieldHdrElm);

            int TBTT_Info_Length = 0;
            // If the length cannot be read, TBTT_Info_Length stays 0. Only the header, class and
            // channel are shown, and no entries are parsed.
            if (tbttInfoFieldHdrElm.ChildElements.Count > 0)
            {
                try
                {
                    //Last Element in Tag Header gives TBTT_Info_Length
                    TBTT_Info_Length = Convert.ToInt32(tbttInfoFieldHdrElm.ChildElements.Last().Value);
                }
                catch (Exception e) { _logger.Error("TBTT length can't be determined: ", e); }
            }

            startPosition += 2;

            IEElement currentIE = new IEElement();
            currentIE.IEName = "Operating Class";
            currentIE.IEDetails = data.Skip(startPosition).Take(1).ToArray()[0] + "";
            rnrInfoElm.ChildElements.Add(currentIE);
            parentElm.IEDetails = currentIE.ToString();

            startPosition += 1;
            currentIE = new IEElement();
            currentIE.IEName = "Channel Number";
            currentIE.IEDetails = data.Skip(startPosition).Take(1).ToArray()[0] + "";
            rnrInfoElm.ChildElements.Add(currentIE);
            parentElm.IEDetails += ", " + currentIE.ToString();


            List<String> fieldsToBeParsed = new List<string>();
            if (TBTT_Info_Length > 0) fieldsToBeParsed.Add("offset");

            // Lengths not listed here, such as 1, 3 or 4, parse only the 1-byte TBTT offset.
            // Example: for length 12, 1 + 6 (BSSID) + 4 (Short SSID) + 1 (BSS parameters) = 12.
            switch (TBTT_Info_Length)
            {
                case 2: //Neighbor AP TBTT Offset and BSS-parameters
                    fieldsToBeParsed.Add("bssparameter");
                    break;
                case 5: //Neighbor AP TBTT Offset and Short-SSID
                    fieldsToBeParsed.Add("shortssid");
                    break;
                case 6: //Neighbor AP TBTT Offset, Short-SSID and BSS-parameters
                    fieldsToBeParsed.Add("shortssid");
                    fieldsToBeParsed.Add("bssparameter");
                    break;
                case 7: //Neighbor AP TBTT Offset and BSSID
                    fieldsToBeParsed.Add("bssid");
                    break;
                case 8: //Neighbor AP TBTT Offset, BSSID and BSS-parameters
                    fieldsToBeParsed.Add("bssid");
                    fieldsToBeParsed.Add("bssparameter");
                    break;
                case 9: //Neighbor AP TBTT Offset, BSSID, BSS-Parameters and 20MHz PSD
                    fieldsToBeParsed.Add("bssid");
                    fieldsToBeParsed.Add("bssparameter");
                    fieldsToBeParsed.Add("20mhz");
                    break;
                case 11: //Neighbor AP TBTT Offset, BSSID and Short-SSID
                    fieldsToBeParsed.Add("bssid");
                    fieldsToBeParsed.Add("shortssid");
                    break;
                case 12: //Neighbor AP TBTT Offset, BSSID, Short-SSID and BSS-parameters
                    fieldsToBeParsed.Add("bssid");
                    fieldsToBeParsed.Add("shortssid");
                    fieldsToBeParsed.Add("bssparameter");
                    break;
                case 13: //Neighbor AP TBTT Offset, BSSID, Short-SSID, BSS-parameters and 20MHz PSD
                    fieldsToBeParsed.Add("bssid");
                    fieldsToBeParsed.Add("shortssid");
                    fieldsToBeParsed.Add("bssparameter");
                    fieldsToBeParsed.Add("20mhz");
                    break;
                case 16: //Neighbor AP TBTT Offset, BSSID, Short-SSID, BSS-parameters , 20MHz PSD And MLD Parameters
                    fieldsToBeParsed.Add("bssid");
                    fieldsToBeParsed.Add("shortssid");
                    fieldsToBeParsed.Add("bssparameter");
                    fieldsToBeParsed.Add("20mhz");
                    fieldsToBeParsed.Add("mldparam");
                    break;
            }
            // Entries start at byte 4, right after the channel number.
            startPosition += 1;
            int counter = 0;
            while (TBTT_Info_Length > 0 && startPosition <= data.Length)
            {
                // An entry is parsed only if all TBTT_Info_Length bytes fit inside data. A
                // trailing partial entry is dropped.
                if (startPosition + TBTT_Info_Length > data.Length) //Stop at end of the tag
                    break;
                try
                {
                    // Up to 13 bytes are taken, but the next entry always starts TBTT_Info_Length
                    // bytes later. Subfields are therefore read in the fixed order offset, BSSID,
                    // Short SSID, BSS parameters, 20 MHz PSD.
                    subData = data.Skip(startPosition).Take(13).ToArray();

                    currentIE = new IEElement();
                    currentIE.IEName = "TBTT " + counter;
                    currentIE.IEDetails = "";
                    rnrInfoElm.ChildElements.Add(currentIE);
                    counter++;


                    int subFieldPosition = 0;

                    Byte[] currSegment = subData.Take(1).ToArray(); //1 byte
                    subFieldPosition += 1;

                    IEElement segmentElm = new IEElement();
                    segmentElm.IEName = "Neighbor AP TBTT Offset";
                    segmentElm.IEDetails = String.Format("0x{0:X1}", currSegment[0]);
                    currentIE.ChildElements.Add(segmentElm);

                    if (fieldsToBeParsed.Contains("bssid"))
                    {
                        currSegment = subData.Skip(subFieldPosition).Take(6).ToArray();//6 bytes
                        segmentElm = new IEElement();
                        segmentElm.IEName = "BSSID";
                        segmentElm.IEDetails = BitConverter.ToString(currSegment).Replace("-", ":");
                        currentIE.ChildElements.Add(segmentElm);
                        parentElm.IEDetails += ", " + segmentElm.ToString();
                        subFieldPosition += 6;
                    }

                    if (fieldsToBeParsed.Contains("shortssid"))
                    {
                        currSegment = subData.Skip(subFieldPosition).Take(4).ToArray(); //4 bytes;
                        segmentElm = new IEElement();
                        segmentElm.IEName = "Short SSID";
                        segmentElm.IEDetails = BitConverter.ToString(currSegment).Replace("-", "");

                        currentIE.ChildElements.Add(segmentElm);
                        parentElm.IEDetails += ", " + segmentElm.ToString();
                        subFieldPosition += 4;
                    }

                    if (fieldsToBeParsed.Contains("bssparameter"))
                    {
                        currSegment = subData.Skip(subFieldPosition).Take(1).ToArray(); //1 bytes;
                        segmentElm = new IEElement();
                        segmentElm.IEName = "BSS Parameters";
                        segmentElm.IEDetails = "0x" + BitConverter.ToString(currSegment).Replace("-", "");

                        PopulateELUsingConfigList(currSegment, IEConstants.TagRNR_TBTTBSSParametersMappings, segmentElm);

                        currentIE.ChildElements.Add(segmentElm);
                        subFieldPosition += 1;
                    }

                    if (fieldsToBeParsed.Contains("20mhz"))
                    {
                        currSegment = subData.Skip(subFieldPosition).Take(1).ToArray(); //1 bytes;
                        segmentElm = new IEElement();
                        segmentElm.IEName = "20 MHz PSD";
                        segmentElm.IEDetails = currSegment[0] + "";
                        currentIE.ChildElements.Add(segmentElm);
                        subFieldPosition += 1;
                    }
                }
                catch (Exception e)
                {
                    _logger.Error(e);
                }

                //Skip to the next TBTT entry
                startPosition += TBTT_Info_Length;
            }
        }

        public static void PopulateVHTOperationsInfo(IEElement parentElm, Byte[] data, TypeNSettings settings)
        {
            // Five bytes cover channel width, the two center segments and the 2-byte Basic MCS
            // map.
            if (data == null || data.Length < 5) return;
            IEElement vhtOperationSegment = new IEElement();
            vhtOperationSegment.IEName = "VHT Operation Info";

            Byte[] subData = new Byte[3];
            Array.Copy(data, 0, subData, 0, 3);

            parentElm.ChildElements.Add(vhtOperationSegment);


            //First Element
            int currensVhtInfo = subData[0];
            IEElement currentIE = new IEElement("Channel Width", GetValueFromDictionary(currensVhtInfo, VHT_CHANNEL_MAPPING, ""));
            // The raw width byte is stored, not the text from VHT_CHANNEL_MAPPING.
            settings.VHTWidthIndex = currensVhtInfo;
            vhtOperationSegment.ChildElements.Add(currentIE);
            parentElm.IEDetails += currentIE.ToString();

            //Second Element
            currensVhtInfo = subData[1];
            settings.ChannelCenterSegment0 = currensVhtInfo;
            currentIE = new IEElement("Channel Center Segment 0", currensVhtInfo + "");
            vhtOperationSegment.ChildElements.Add(currentIE);
            parentElm.IEDetails += " | " + currentIE.ToString();

            //Third Element
            currensVhtInfo = subData[2];
            settings.ChannelCenterSegment1 = currensVhtInfo;
            currentIE = new IEElement("Channel Center Segment 1", currensVhtInfo + "");
            vhtOperationSegment.ChildElements.Add(currentIE);
            parentElm.IEDetails += " | " + currentIE.ToString();

            vhtOperationSegment = new IEElement();
            vhtOperationSegment.IEName = "Basic MCS Map";
            parentElm.ChildElements.Add(vhtOperationSegment);

            subData = new Byte[2];
            // The Basic MCS map is bytes 3 and 4. Bits are read least-significant first, starting
            // at bit 0.
            Array.Copy(data, 3, subData, 0, 2);

            var bitIndexer = new BitArray(subData);
            int startPosition = 0;
            foreach (IEConfigObject configObj in VHT_OPERATIONS_BASIC_MCS_SET)
            {
                currentIE = GetIEElementFromIEConfig(bitIndexer, configObj, startPosition, subData, false);
                vhtOperationSegment.ChildElements.Add(currentIE);
                startPosition = startPosition + configObj.BitLength;
            }

            vhtOperationSegment.IEDetails = String.Format("0x{0:X2}{1:X2}", subData[0], subData[1]);
        }

        public static void PopulateVendorOUI_WPAWME(IEElement parentElm, Byte[] data, TypeNSettings settings)
        {
            int offset = 0;

            if (data == null || data.Length == 0) return;
            int wfaSubType = data[0];
            IEElement currentIE = new IEElement();
            currentIE.IEName = "Type";
            currentIE.IEDetails = (GetValueFromDictionary(wfaSubType, WFAIETypeValues, "Unknown"))
                        + " (0x" + Convert.ToString(wfaSubType, 16).PadLeft(2, '0') + ")";
            parentElm.ChildElements.Add(currentIE);
            parentElm.IEDetails += " | " + currentIE.IEDetails;
            offset = offset + 1;

            switch (wfaSubType)
            {
                case 0x01://WPA
                    // Six bytes follow the type byte: version (2), group OUI (3) and group cipher
                    // type (1).
                    if (data.Length < offset + 6) break;
                    currentIE = new IEElement();
                    currentIE.IEName = "WPA Version";
                    // The version is read as a little-endian 16-bit value.
                    currentIE.IEDetails = BitConverter.ToInt16(data, offset) + "";
                    parentElm.ChildElements.Add(currentIE);
                    offset += 2;

                    //Group Cipher Suite OUI
                    IEElement wpaElementGroup = new IEElement();
                    wpaElementGroup.IEName = "Multicast Cipher Suite";
                    String temp = String.Format("{0:X2}:{1:X2}:{2:X2}", data[offset], data[offset + 1], data[offset + 2]);
                    // The three OUI bytes are combined big-endian into one integer. Example: 00 50
                    // F2 gives 0x0050F2.
                    int ouiValue = Convert.ToInt32(String.Format("{0:X2}{1:X2}{2:X2}",
                                                            data[offset], data[offset + 1], data[offset + 2]), 16);
                    // The vendor lookup is given four colon-separated octets, with ":00" added
                    // after the three OUI bytes.
                    string vendorOuiRes2 = ZennoRix.Classes.OUI.OUIManager.GetSharedOUIManager().GetVendorName(temp + ":00");
                    wpaElementGroup.IEDetails = temp + " (" + vendorOuiRes2 + ")";
                    parentElm.ChildElements.Add(wpaElementGroup);
                    offset += 3;

                    //Data from the Cipher Suite OUI parsed here
                    currentIE = new IEElement();
                    currentIE.IEName = "Multicast Cipher Suite OUI";
                    currentIE.IEDetails = temp + " (" + vendorOuiRes2 + ")";
                    wpaElementGroup.ChildElements.Add(currentIE);

                    currentIE = new IEElement();
                    currentIE.IEName = "Multicast Cipher Suite type";
                    currentIE.IEDetails = "";
                    wpaElementGroup.ChildElements.Add(currentIE);

                    var gtype = data[offset];

                    // Cipher names are used only for this OUI value. Otherwise the type is shown
                    // as unpadded hex, for example 4 as "4".
                    if (0x50f2 == ouiValue && WPACipherValues.ContainsKey(gtype))
                    {
                        currentIE.IEDetails = WPACipherValues[gtype];
                    }
                    else
                        currentIE.IEDetails = Convert.ToString(gtype, 16);

                    wpaElementGroup.IEDetails += " | " + currentIE.IEDetails;
                    parentElm.IEDetails += " | " + currentIE.IEDetails;

                    offset = offset + 1;
                    // Both helpers take the offset just after the group cipher type and return it
                    // advanced past what they consumed.
                    offset = PopulateUnicastCipherSuiteData(parentElm, data, settings, offset);
                    offset = PopulateAKMData(parentElm, data, settings, offset);

                    break;
                case 0x02://WMM/Wi-Fi Multimedia
                    // Two bytes are needed for the WME subtype and the version.
                    if (data.Length < offset + 2) break;
                    int subType = data[offset];
                    currentIE = new IEElement()
                    {
                        IEName = "WME Subtype",
                        IEDetails = (GetValueFromDictionary(subType, WMETypeValues, "Unknown")) + " (" + subType + ")"
                    };
                    parentElm.ChildElements.Add(currentIE);
                    parentElm.IEDetails += " | " + currentIE.IEDetails;
                    offset = offset + 1;

                    currentIE = new IEElement("WME Version", data[offset] + "");
                    parentElm.ChildElements.Add(currentIE);
                    offset = offset + 1;

                    switch (subType)
                    {
                        case 0://WME Information Element
                            // For the information element, the reserved byte is shown but offset
                            // is not advanced, since nothing is read after it.
                            offset = Populate_VS_WME_QOSInfo(parentElm, data, offset);
                            if (data.Length > offset)
                            {
                                currentIE = new IEElement()
                                {
                                    IEName = "Reserved",
                                    IEDetails = "0x" + Convert.ToString(data[offset], 16)
                                                                        .PadLeft(2, '0')
                                };
                                parentElm.ChildElements.Add(currentIE);
                            }
                            break;
                        case 1://WME Parameter Element
                            offset = Populate_VS_WME_QOSInfo(parentElm, data, offset);
                            if (data.Length > offset)
                            {
                                currentIE = new IEElement()
                                {
                                    IEName = "Reserved",
                                    IEDetails = "0x" + Convert.ToString(data[offset], 16)
                                                                            .PadLeft(2, '0')
                                };
                                parentElm.ChildElements.Add(currentIE);
                                offset++;
                            }

                            // Four AC records of 4 bytes each follow the reserved byte.
                            offset = PopulateQOS_ACParamerSets(parentElm, data, offset, settings);
                            // This is set whenever a parameter element is seen, even if the AC
                            // records are truncated, because the AC parser logs errors instead of
                            // throwing.
                            settings.isWMMEnabled = true;
                            break;
                        case 2:
                            offset = Populate_VS_WME_TSPECInfo(parentElm, data, offset);
                            break;

                    }
                    break;
                case 0x04: //Wi-Fi Protected Setup Information Element
                    IEElement wpsElm = new IEElement(
                            "WiFi Protected Setup",
                            "Parsing not implemented"
                        );
                    parentElm.ChildElements.Add(wpsElm);
                    break;
                default:
                    break;
            }

            return;
        }

        public static int Populate_VS_WME_QOSInfo(IEElement parentElm, Byte[] data, int offset)
        {
            // An out-of-range offset is returned unchanged and nothing is added.
            if (data == null || offset < 0 || offset >= data.Length) return offset;
            IEElement wme_QOSInfo = new IEElement()
            {
                IEName = "WME QoS Info",
                IEDetails = "Parsing not implemented (" + String.Format("0x{0:X2}", data[offset]) + ")"
            };
            parentElm.ChildElements.Add(wme_QOSInfo);
            offset++;

            return offset;
        }

        public static int PopulateQOS_ACParamerSets(IEElement parentElm, Byte[] data, int offset, TypeNSettings settings)
        {
            try
            {

                // Each AC record is 4 bytes: ACI/AIFSN (1), ECW (1) and TXOP limit (2,
                // little-endian).
                for (int aciIndex = 0; aciIndex < 4; aciIndex++)
                {
                    var acInput = data[offset];
                    IEElement aciParamerSetElm = new IEElement("Ac Parameters ACI " + aciIndex, "");
                    IEElement aciAifsnElement = new IEElement("ACI / AIFSN Field", String.Format("0x{0:X2}", acInput));
                    aciParamerSetElm.ChildElements.Add(aciAifsnElement);

                    //AC Index and mandatory info parse
                    PopulateELUsingConfigList(new byte[] { acInput }, IEUtils.ACIAIFSNValueMappings, aciAifsnElement);

                    List<String> details = new List<string>();
                    foreach (IEElement item in aciAifsnElement.ChildElements)
                    {
                        details.Add((String.IsNullOrEmpty(item.ShortDisplayName) ? item.IEName : item.ShortDisplayName) + " " + item.Value);
                    }
                    aciParamerSetElm.IEDetails = String.Join(" | ", details);
                    parentElm.ChildElements.Add(aciParamerSetElm);

                    offset++;
                    //ECW min/max
                    acInput = data[offset];
                    IEElement egwByteElm = new IEElement("ECW", String.Format("0x{0:X2}", acInput));
                    // The low nibble is ECWmin and the high nibble is ECWmax. Example: 0x43 gives
                    // min exponent 3 and max exponent 4.
                    int cwExpMin = acInput & 0x0f;
                    int cwExpMax = (acInput & 0xf0) >> 4;
                    // CW = 2^ECW − 1. For 0x43 this gives CWmin 7 and CWmax 15.
                    int minCW = (1 << cwExpMin) - 1;
                    int maxCw = (1 << cwExpMax) - 1;
                    aciParamerSetElm.ChildElements.Add(egwByteElm);

                    IEElement ecwMax = new IEElement(IEUtils.ConvertByteToTextFormat(new Byte[] { acInput }, 4, 3), "ECW Max: " + cwExpMax);
                    egwByteElm.ChildElements.Add(ecwMax);


                    IEElement ecwMin = new IEElement(IEUtils.ConvertByteToTextFormat(new Byte[] { acInput }, 0, 3), "ECW Min: " + cwExpMin);
                    egwByteElm.ChildElements.Add(ecwMin);

                    IEElement cwMin = new IEElement("CW Min", minCW + "");
                    IEElement cwMax = new IEElement("CW Max", maxCw + "");
                    // CW Max is added before CW Min, which matches the order of the ECW Max and
                    // ECW Min children above.
                    egwByteElm.ChildElements.Add(cwMax);
                    egwByteElm.ChildElements.Add(cwMin);

                    if (aciIndex == 2 && cwExpMin == 3 && cwExpMax == 4)
                    {
                        //AC_VI- CWmin=7, CWmax=15, default=(7=>(2^3)-1, 15=>(2^4)-1)
                        settings.isACIWMMChangesSuggested = true;
                    }

                    if (aciIndex == 3 && cwExpMin == 2 && cwExpMax == 3)
                    {
                        //AC_VO- CWmin=3, CWmax=7, default=(3=>(2^2)-1, 7=>(2^3)-1)
                        settings.isACIWMMChangesSuggested = true;
                    }

                    aciParamerSetElm.IEDetails += " | ECW min/max (" + cwExpMin + "/" + cwExpMax + ") | CW min/max (" + minCW + "/" + maxCw + ")";
                    //AC TXOP
                    offset++;
                    // Reads two bytes, so a record cut short here throws. The catch then returns
                    // the offset reached so far, and earlier records stay in the tree.
                    int txopVal = BitConverter.ToInt16(data, offset);
                    IEElement txopLimitElm = new IEElement("TXOP Limit", txopVal + "");
                    aciParamerSetElm.IEDetails += " | TXOP " + txopVal;
                    aciParamerSetElm.ChildElements.Add(txopLimitElm);

                    offset += 2;
                }
            }
            catch (Exception e)
            {
                _logger.Error(e);
            }

            return offset;
        }

        public static int Populate_VS_WME_TSPECInfo(IEElement parentElm, Byte[] data, int offset)
        {
            IEElement wme_TSPEC = new IEElement()
            {
                IEName = "WME TSPEC Element",
                IEDetails = "Parsing not implemented",
            };
            parentElm.ChildElements.Add(wme_TSPEC);
            // No TSPEC bytes are consumed, so the offset comes back unchanged.
            return offset;
        }

        /// <summary>
        /// Returns the index of the highest set bit, or −1 when n is 0 or negative. Example: 0x50
        /// gives 6.
        /// </summary>
        private static int msbPos(long n)
        {
            int m = -1;
            while (n > 0)
            {
                n >>= 1;
                m++;
            }
            return m;
        }

        //Please Refer https://www.geeksforgeeks.org/bit-manipulation-properties-of-and-or-and-xor/
        private static long andOperator(long x, long y)
        {
            // Bits are collected only while both values share the same highest set bit, and the
            // loop stops at the first mismatch. Example: 12 (1100) and 10 (1010) share bit 3, then
            // differ, so the result is 8.
            long result = 0;
            while (x > 0 && y > 0)
            {
                int bitX = msbPos(x);
                int bitY = msbPos(y);

                if (bitX != bitY)
                    break;

                long temp = 1 << bitX;
                result += temp;
                x -= temp;
                y -= temp;

            }
            return result;
        }


        public static void Populate_CapabilitiesInfo_FixedSet(string ssid, IEElement parentElm, byte[] data, string hexData)
        {
            // The capability field is read little-endian from the first two bytes, so data must
            // hold at least two bytes. Example: bytes 0x11 0x04 give 0x0411.
            int fixedval = BitConverter.ToUInt16(data, 0);
            // Throws if hexData is not valid hex, even though only data drives the field values
            // below.
            var capacityHex = int.Parse(hexData, System.Globalization.NumberStyles.HexNumber);

            List<int> bitMaskValues = new List<int>();
            bitMaskValues.Add(0x001);
            bitMaskValues.Add(0x002);
            // This mask spans bits 2, 3 and 9, and the masked value itself (not 0/1) is the lookup
            // key. For example, 0x020C & 0x020C gives the key 0x20C, and 0x0004 gives 0x004.
            bitMaskValues.Add(0x20c);
            bitMaskValues.Add(0x010);
            bitMaskValues.Add(0x020);
            bitMaskValues.Add(0x040);
            bitMaskValues.Add(0x080);
            bitMaskValues.Add(0x100);
            bitMaskValues.Add(0x400);
            bitMaskValues.Add(0x800);
            bitMaskValues.Add(0x1000);
            bitMaskValues.Add(0x2000);
            bitMaskValues.Add(0x4000);
            bitMaskValues.Add(0x8000);

            // Bit 0 of the first byte picks the AP or STA meaning for the combined CF-Pollable
            // field.
            var isAP = GetBitValue(data[0], 0) ? 1 : 0;
            List<IEConfigObject> fieldMapping = FixedParamCapabilityConfig_SecondByte;
            // This writes into the shared static config list. The chosen CF-Pollable mapping stays
            // in place for every later reader until the next call replaces it.
            IEConfigObject secObj = fieldMapping[2];
            if (isAP == 1) { 
                secObj.ValuesMapping = Fixed_AP_CF_Pollable; 
            } else { 
                secObj.ValuesMapping = Fixed_STA_CF_Pollable; 
            }

            int index = 0;
            int bitStartPos = 0;
            // The loop indexes fieldMapping in step with bitMaskValues, so the config list needs
            // at least 14 entries.
            foreach (int bitmask in bitMaskValues)
            {
                var currFieldConfig = fieldMapping[index];
                int val1 = fixedval & bitmask;
                // For single-bit masks this is 1 when the bit is set and 0 otherwise. It is used
                // as the key for every field except index 2.
                int val2 = val1 == bitmask ? 1 : 0;
                string valueSelected = "NA";
                if (index == 2)
                {
                    if (currFieldConfig.ValuesMapping.ContainsKey(val1))
                        valueSelected = currFieldConfig.ValuesMapping[val1];
                }
                else if (currFieldConfig.ValuesMapping.ContainsKey(val2))
                    valueSelected = currFieldConfig.ValuesMapping[val2];
                var subField = new IEElement();
                subField.IEName = ConvertByteToTextFormat(data, bitStartPos, currFieldConfig.BitLength - 1);
                subField.IEDetails = currFieldConfig.Name + ": " + valueSelected;
                subField.Value = valueSelected;
                subField.ShortDisplayName = String.IsNullOrEmpty(currFieldConfig.ShortName) ? currFieldConfig.Name : currFieldConfig.ShortName;
                parentElm.ChildElements.Add(subField);

                // The summary starts with field 0 and then appends only fields 3, 4 and 8.
                if (index == 0)
                    parentElm.IEDetails = valueSelected;
                else if (index == 3 || index == 4 || index == 8)
                    parentElm.IEDetails += " | " + subField.IEDetails;

                index++;
                bitStartPos += currFieldConfig.BitLength;

                // The masks jump from 0x100 to 0x400, so one bit is skipped to keep bitStartPos
                // aligned with them. Bit 9 is only read through the combined 0x20c mask.
                if (index == 8)
                    bitStartPos += 1; //Skip Dot11 spectrum Management

            }
        }
    }
}
