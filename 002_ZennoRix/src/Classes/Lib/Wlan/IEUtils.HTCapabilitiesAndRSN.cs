using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Microsoft.Win32;
using ZennoRix.Classes.OUI;

namespace ZennoRix.Classes.Lib.Wlan
{
    public partial class IEUtils
    {
        /// <summary>
        /// Decodes the 2-octet HT Capabilities Info field into one child per field. It also copies
        /// channel width, short GI, STBC and 40 MHz intolerance into settings. data needs at least
        /// two bytes.
        /// </summary>
        public static void AddHTCapabilitiesInfoFields(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            IEElement elm;

            //LDCP Coding Capability
            elm = new IEElement();
            elm.IEName = HTCapabilitiesInfoFields[0];
            if (GetBitValue(data[0], 0))
            {
                elm.IEDetails = "Transmitter supports receiving LDPC coded packets";
            } else
            {
                elm.IEDetails = "Transmitter does not support receiving LDPC coded packets";
            }
            // Details are built from the label before IEName is replaced by the bit-position text.
            // Swapping the order of these two steps loses the label.
            elm.IEDetails = HTCapabilitiesInfoFields[0] + ": " + elm.IEDetails;
            // ConvertByteToTextFormat gets the field's first bit counted across data and its width
            // less one. Here that is bit 0, one bit wide.
            elm.IEName = ConvertByteToTextFormat(data, 0, 0);
            parentElm.ChildElements.Add(elm);

            //Supported channel width set
            elm = new IEElement();
            elm.IEName = HTCapabilitiesInfoFields[1];
            bool is40Mhz = GetBitValue(data[0], 1);
            if (is40Mhz)
            {
                elm.IEDetails = "Transmitter supports 20MHz and 40MHz operation";
            }
            else
            {
                elm.IEDetails = "Transmitter only supports 20MHz operation";
            }
            // settings take bit 1 here, before is40Mhz is reassigned to other bits below.
            settings.Is40Mhz = is40Mhz;
            settings.ChannelWidth = is40Mhz ? 40 : 20;
            elm.IEName = ConvertByteToTextFormat(data, 1, 0);
            elm.IEDetails = HTCapabilitiesInfoFields[1] + ": " + elm.IEDetails;
            parentElm.ChildElements.Add(elm);

            //SM Power Save
            elm = new IEElement();
            elm.IEName = HTCapabilitiesInfoFields[2];
            // The high bit comes first: bit 3 = 0 and bit 2 = 1 give "01", Dynamic.
            string bitMask = (GetBitValue(data[0], 3) ? "1" : "0") + (GetBitValue(data[0], 2) ? "1" : "0");
            if (bitMask == "00")
            {
                elm.IEDetails = "Static SM Power Save mode";
            }
            else if (bitMask.Equals("01"))
            {
                elm.IEDetails = "Dynamic SM Power Save mode";
            }
            else if (bitMask.Equals("10"))
            {
                elm.IEDetails = "Reserved";
            }
            else
            {
                elm.IEDetails = "SM Power Save disabled"; 
            }
            elm.IEDetails = elm.IEName + ": " + elm.IEDetails;
            elm.IEName = ConvertByteToTextFormat(data, 2, 1);
            parentElm.ChildElements.Add(elm);
            //HT-GreenField
            elm = new IEElement();
            elm.IEName = HTCapabilitiesInfoFields[3];
            if (GetBitValue(data[0], 4))
            {
                elm.IEDetails = "Transmitter is able to receive PPDUs with Green Field (GF) preamble";
            }
            else
            {
                elm.IEDetails = "Transmitter is not able to receive PPDUs with Green Field (GF) preamble";
            }
            elm.IEDetails = elm.IEName + ": " + elm.IEDetails;
            elm.IEName = ConvertByteToTextFormat(data, 4, 0);
            parentElm.ChildElements.Add(elm);
            //Short GI for 20 MHz
            elm = new IEElement();
            elm.IEName = HTCapabilitiesInfoFields[4];
            is40Mhz = GetBitValue(data[0], 5);
            if (is40Mhz)
            {
                elm.IEDetails = "Supported";
            }
            else
            {
                elm.IEDetails = "Not supported";
            }
            settings.ShortGi20MHz = is40Mhz;
            elm.IEDetails = elm.IEName + ": " + elm.IEDetails;
            elm.IEName = ConvertByteToTextFormat(data, 5, 0);
            parentElm.ChildElements.Add(elm);
            //Short GI for 40 MHz
            elm = new IEElement();
            elm.IEName = HTCapabilitiesInfoFields[5];
            is40Mhz = GetBitValue(data[0], 6);
            if (is40Mhz)
            {
                elm.IEDetails = "Supported";
            } else
            {
                elm.IEDetails = "Not supported";
            }
            settings.ShortGi40MHz = is40Mhz;
            elm.IEDetails = elm.IEName + ": " + elm.IEDetails;
            elm.IEName = ConvertByteToTextFormat(data, 6, 0);
            parentElm.ChildElements.Add(elm);
            //TX STBC
            elm = new IEElement();
            elm.IEName = HTCapabilitiesInfoFields[6];
            if (GetBitValue(data[0], 7))
            {
                elm.IEDetails = "Supported";
                // This method only ever sets isSTBCDetected to true. When the STBC bits are clear
                // it keeps whatever value it had before.
                settings.isSTBCDetected = true;
            } else
            {
                elm.IEDetails = "Not supported";
            }
            elm.IEDetails = elm.IEName + ": " + elm.IEDetails;
            elm.IEName = ConvertByteToTextFormat(data, 7, 0);
            parentElm.ChildElements.Add(elm);
            //RX STBC
            elm = new IEElement();
            elm.IEName = HTCapabilitiesInfoFields[7];
            // These are field bits 8-9, i.e. bits 0-1 of data[1]. Any non-zero value counts as Rx
            // STBC.
            bitMask = (GetBitValue(data[1], 1) ? "1" : "0") + (GetBitValue(data[1], 0) ? "1" : "0");
            if (bitMask == "00")
            {
                elm.IEDetails = "No Rx STBC support";
            }
            else if(bitMask.Equals("01"))
            { 
                settings.isSTBCDetected = true;
                elm.IEDetails = "Rx support of one spatial stream";
            }
            else if (bitMask.Equals("10"))
            {
                settings.isSTBCDetected = true;
                elm.IEDetails = "Rx support of one and two spatial streams";
            }
            else
            {
                settings.isSTBCDetected = true;
                elm.IEDetails = "Rx support of one, two, and three spatial streams";
            }
            elm.IEDetails = elm.IEName + ": " + elm.IEDetails;
            elm.IEName = ConvertByteToTextFormat(data, 8, 1);
            parentElm.ChildElements.Add(elm);
            //HT-Delayed BlockAck
            elm = new IEElement();
            elm.IEName = HTCapabilitiesInfoFields[8];
            if (GetBitValue(data[1], 2))
            {
                elm.IEDetails = "Transmitter supports HT-Delayed BlockAck";
            }
            else
            {
                elm.IEDetails = "Transmitter does not support HT-Delayed BlockAck";
            }
            elm.IEDetails = elm.IEName + ": " + elm.IEDetails;
            // From here on, positions count across both bytes: data[1] bit 2 is field bit 10.
            elm.IEName = ConvertByteToTextFormat(data, 10, 0);
            parentElm.ChildElements.Add(elm);
            //Maximum A-MSDU Length
            elm = new IEElement();
            elm.IEName = HTCapabilitiesInfoFields[9];
            is40Mhz = GetBitValue(data[1], 3);
            if (is40Mhz)
            {
                elm.IEDetails = "7935 bytes";
            }
            else
            {
                elm.IEDetails = "3839 bytes";
            }
            elm.IEDetails = elm.IEName + ": " + elm.IEDetails;
            elm.IEName = ConvertByteToTextFormat(data, 11, 0);
            parentElm.ChildElements.Add(elm);
            //DSSS/CCK Mode in 40 MHz
            elm = new IEElement();
            elm.IEName = HTCapabilitiesInfoFields[10];
            if (GetBitValue(data[1], 4))
            {
                elm.IEDetails = "Will/Can use DSSS/CCK in 40 MHz";
            }
            else
            {
                elm.IEDetails = "Won't/Can't use of DSSS/CCK in 40 MHz";
            }
            elm.IEDetails = elm.IEName + ": " + elm.IEDetails;
            elm.IEName = ConvertByteToTextFormat(data, 12, 0);
            parentElm.ChildElements.Add(elm);
            //PSMP Support
            elm = new IEElement();
            elm.IEName = HTCapabilitiesInfoFields[11];
            if (GetBitValue(data[1], 5))
            {
                elm.IEDetails = "Will/Can support PSMP operation";
            }
            else
            {
                elm.IEDetails = "Won't/Can't support PSMP operation";
            }  
            elm.IEDetails = elm.IEName + ": " + elm.IEDetails;
            elm.IEName = ConvertByteToTextFormat(data, 13, 0);
            parentElm.ChildElements.Add(elm);
            //40 MHz Intolerant
            elm = new IEElement();
            elm.IEName = HTCapabilitiesInfoFields[12];
            if (GetBitValue(data[1], 6))
            {
                elm.IEDetails = "Use of 40 MHz transmissions restricted/disallowed";
                settings.is40MHzIntolerant = true;
            }
            else
            {
                elm.IEDetails = "Use of 40 MHz transmissions unrestricted/allowed";
            }
            elm.IEDetails = elm.IEName + ": " + elm.IEDetails;
            elm.IEName = ConvertByteToTextFormat(data, 14, 0);
            parentElm.ChildElements.Add(elm);
            //L-SIG TXOP Protection Support
            elm = new IEElement();
            elm.IEName = HTCapabilitiesInfoFields[13];
            if (GetBitValue(data[1], 7))
            {
                elm.IEDetails = "Supported";
            }
            else
            {
                elm.IEDetails = "Not supported";
            }
            elm.IEDetails = elm.IEName + ": " + elm.IEDetails;
             elm.IEName = ConvertByteToTextFormat(data, 15, 0);
            parentElm.ChildElements.Add(elm);
        }

        public static void PopulateAMPDUParams(IEElement parentElm, byte data)
        {
            IEElement elm;
            //Maximum Rx A-MPDU Length
            elm = new IEElement();
            elm.IEName = "Maximum Rx A-MPDU Length";
            string bitMask = (GetBitValue(data, 1) ? "1" : "0") + (GetBitValue(data, 0) ? "1" : "0");
            bitMask = bitMask.PadLeft(8, '0');
            // The low two bits are the exponent: exp 0 gives 2^13 = 8192 bytes and exp 3 gives
            // 65536.
            int exp = data & 0b00000011;
            bitMask = string.Format("0x{0:X2}", Convert.ToByte(bitMask, 2));

            elm.Value = Math.Pow(2, 13 + exp).ToString();
            elm.IEDetails = bitMask + " (" + Math.Pow(2, 13 + exp).ToString() + "[Bytes])";
            elm.IEDetails = elm.IEName + ": " + elm.IEDetails;
            elm.IEName = ConvertByteToTextFormat(new byte[] { data }, 0, 1);
            parentElm.ChildElements.Add(elm);

            //MPDU Density
            elm = new IEElement();
            elm.IEName = "MPDU Density";
            // Bits 4, 3 and 2 are read high bit first, giving 0..7; e.g. 0b101 is 5, "4 [usec]".
            bitMask = (GetBitValue(data, 4) ? "1" : "0") + (GetBitValue(data, 3) ? "1" : "0") + (GetBitValue(data, 2) ? "1" : "0");
            bitMask = bitMask.PadLeft(8, '0');
            int density = Convert.ToByte(bitMask, 2);
            if (density == 0)
            {
                elm.IEDetails = "no restriction";
            }
            else if (density == 1)
            {
                elm.IEDetails = "1/4 [usec]";
            }
            else if (density == 2)
            {
                elm.IEDetails = "1/2 [usec]";
            }
            else if (density == 3)
            {
                elm.IEDetails = "1 [usec]";
            }
            else if (density == 4)
            {
                elm.IEDetails = "2 [usec]";
            }
            else if (density == 5)
            {
                elm.IEDetails = "4 [usec]";
            }
            else if (density == 6)
            {
                elm.IEDetails = "8 [usec]";
            }
            else if (density == 7)
            {
                elm.IEDetails = "16 [usec] " ;
            }
            else
            {
                elm.IEDetails = "Unknown";
            }
            elm.IEDetails = elm.IEName + ": " + elm.IEDetails + " (" + string.Format("0x{0:X2}", Convert.ToByte(bitMask, 2)) + ")";
            elm.IEName = ConvertByteToTextFormat(new byte[] { data }, 2, 2);
            parentElm.ChildElements.Add(elm);

            //Reserved
            elm = new IEElement();
            elm.IEName = "Reserved";
            // Bits 5-7 are shifted down, so a byte of 0xE0 shows 0x07.
            bitMask = (GetBitValue(data, 7) ? "1" : "0") + (GetBitValue(data, 6) ? "1" : "0") + (GetBitValue(data, 5) ? "1" : "0");
            bitMask = bitMask.PadLeft(8, '0');
            elm.IEDetails = elm.IEName + ": " + elm.IEDetails + string.Format("0x{0:X2}", Convert.ToByte(bitMask, 2));
            elm.IEName = ConvertByteToTextFormat(new byte[] { data }, 5, 2);
            parentElm.ChildElements.Add(elm);

        }

        /// <summary>
        /// Decodes the Supported MCS Set: Rx bitmask in bytes 0-9, highest rate in bytes 10-11, Tx
        /// flags in byte 12. Data shorter than 13 bytes throws partway; the error is logged and the
        /// children added so far stay.
        /// </summary>
        public static void PopulateMCSIndexData(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            try
            {
                //Supported MCS Set
                IEElement elm = new IEElement();
                elm.IEDetails = "";
                elm.IEName = "Rx Supported Modulation and Coding Scheme Set";
                parentElm.ChildElements.Add(elm);

                byte[] rxMaskSet = data.Take(4).ToArray();
                int rxMaskValue = BitConverter.ToInt32(data, 0);
                IEElement mcsChildElm = new IEElement();
                int streamCount = 0;
                //Bitmask value bits 0-7
                mcsChildElm.IEName = "Rx Bitmask Bits 0-7";
                string bmsValue = string.Format("0x{0:X2}", data[0]);
                mcsChildElm.IEDetails = mcsChildElm.IEName + ": " + bmsValue;
                // Each non-zero byte of bits 0-31 counts as one spatial stream: FF FF 00 00 gives
                // 2.
                if (!bmsValue.Equals("0x00"))
                {
                    streamCount++;
                }
                mcsChildElm.IEName = ConvertByteToTextFormat(rxMaskSet, 0, 7);
                elm.ChildElements.Add(mcsChildElm);
                //Bitmask value bits 8-15
                mcsChildElm = new IEElement();
                mcsChildElm.IEName = "Rx Bitmask Bits 8-15";
                bmsValue = string.Format("0x{0:X2}", data[1]);
                mcsChildElm.IEDetails = mcsChildElm.IEName + ": " + bmsValue;
                if (!bmsValue.Equals("0x00"))
                {
                    streamCount++;
                }
                mcsChildElm.IEName = ConvertByteToTextFormat(rxMaskSet, 8, 7);
                elm.ChildElements.Add(mcsChildElm);
                //Bitmask value bits 16-23
                mcsChildElm = new IEElement();
                mcsChildElm.IEName = "Rx Bitmask Bits 16-23";
                bmsValue = string.Format("0x{0:X2}", data[2]);
                mcsChildElm.IEDetails = mcsChildElm.IEName + ": " + bmsValue;
                if (!bmsValue.Equals("0x00"))
                {
                    streamCount++;
                }
                mcsChildElm.IEName = ConvertByteToTextFormat(rxMaskSet, 16, 7);
                elm.ChildElements.Add(mcsChildElm);
                //Bitmask value bits 24-31
                mcsChildElm = new IEElement();
                mcsChildElm.IEName = "Rx Bitmask Bits 24-31";
                bmsValue = string.Format("0x{0:X2}", data[3]);
                mcsChildElm.IEDetails = mcsChildElm.IEName + ": " + bmsValue;
                if (!bmsValue.Equals("0x00"))
                {
                    streamCount++;
                }
                mcsChildElm.IEName = ConvertByteToTextFormat(rxMaskSet, 24, 7);
                elm.ChildElements.Add(mcsChildElm);

                // settings may be null; the stream count is then neither shown nor stored.
                if (settings != null)
                {
                    elm.IEDetails = streamCount.ToString() + " spatial streams";
                    settings.Streams = streamCount;
                }
                //Bitmask value bit 32
                rxMaskSet = data.Skip(4).Take(4).ToArray();
                // rxMaskSet now starts at byte 4, so bit positions passed below are relative to it
                // and bit 32 is position 0.
                bool one = GetBitValue(rxMaskSet[0], 0);
                bmsValue = one ? "1" : "0";
                bmsValue = bmsValue.PadLeft(8, '0');
                mcsChildElm = new IEElement();
                mcsChildElm.IEName = "Rx Bitmask Bits 32";
                mcsChildElm.IEDetails = mcsChildElm.IEName + ": " + (one ? "0xFF" : "0x00");
                mcsChildElm.IEName = ConvertByteToTextFormat(rxMaskSet, 0, 0);
                elm.ChildElements.Add(mcsChildElm);
                //Bitmask value bits 33-38
                mcsChildElm = new IEElement();
                string stmp = Convert.ToString(rxMaskSet[0], 2).PadLeft(8, '0');
                // Keeps bits 1-6 of byte 4 in place: 0x83 gives 0x02.
                stmp = "0" + stmp.Substring(1, 6) + "0";
                mcsChildElm.IEName = "Rx Bitmask Bits 33-38";
                bmsValue = string.Format("0x{0:X2}", Convert.ToByte(stmp, 2));
                mcsChildElm.IEDetails = mcsChildElm.IEName + ": " + bmsValue;
                mcsChildElm.IEName = ConvertByteToTextFormat(rxMaskSet, 1, 6);
                elm.ChildElements.Add(mcsChildElm);
                //Bitmask bits 39-52
                mcsChildElm = new IEElement();
                // Bytes 4-7 are reversed and written high bit first, so relative bit 31 sits at
                // index 0. Indices 11-24 are then relative bits 20 down to 7, which are overall
                // bits 52 down to 39.
                stmp = string.Join("", Enumerable.Reverse(rxMaskSet).Select(x => Convert.ToString(x, 2).PadLeft(8, '0'))).Substring(11, 14).PadLeft(16, '0');
                mcsChildElm.IEName = "Rx Bitmask Bits 39-52";
                bmsValue = string.Format("0x{0:X2}", Convert.ToByte(stmp.Substring(0, 8), 2)) + string.Format("{0:X2}", Convert.ToByte(stmp.Substring(8, 8), 2));
                mcsChildElm.IEDetails = mcsChildElm.IEName + ": " + bmsValue;
                mcsChildElm.IEName = ConvertByteToTextFormat(rxMaskSet, 7, 13);
                elm.ChildElements.Add(mcsChildElm);

                //Bitmask Bits 53-76
                rxMaskSet = data.Skip(6).Take(4).ToArray();
                mcsChildElm = new IEElement();
                // The same over bytes 6-9: indices 3-26 are relative bits 28 down to 5, which are
                // overall bits 76 down to 53.
                stmp = string.Join("", Enumerable.Reverse(rxMaskSet).Select(x => Convert.ToString(x, 2).PadLeft(8, '0'))).Substring(3, 24);
                mcsChildElm.IEName = "Rx Bitmask Bits 53-76";
                bmsValue = "0x" + BinaryStringToHexString(stmp);
                mcsChildElm.IEDetails = mcsChildElm.IEName + ": " + bmsValue;
                mcsChildElm.IEName = ConvertByteToTextFormat(rxMaskSet, 5, 23);
                elm.ChildElements.Add(mcsChildElm);

                int offset = 10;
                //Highest Supported Data Rate
                rxMaskSet = data.Skip(offset).Take(2).ToArray();
                mcsChildElm = new IEElement();
                mcsChildElm.IEName = "Highest Supported Data Rate";
                bmsValue = "0x" + string.Format("{0:X2}", rxMaskSet[0]) + string.Format("{0:X2}", rxMaskSet[1]);
                // The value is read little-endian, but the hex shows the bytes in wire order:
                // bytes 2C 01 print as 300 and 0x2C01.
                mcsChildElm.IEDetails = mcsChildElm.IEName + ": " + BitConverter.ToInt16(rxMaskSet, 0).ToString() + " " + bmsValue;
                mcsChildElm.IEName = ConvertByteToTextFormat(rxMaskSet, 0, 10);
                parentElm.ChildElements.Add(mcsChildElm);
                offset += 2;

                // Byte 12; bit positions below count from it.
                rxMaskSet = data.Skip(offset).Take(2).ToArray();
                //Octet 12
                byte octet12 = data[offset];
                //Tx Supported MCS Set
                mcsChildElm = new IEElement();
                mcsChildElm.IEName = "Tx Supported MCS Set";
                bool txSetSupported = GetBitValue(octet12, 0);
                if (txSetSupported)
                {
                    bmsValue = "Defined";
                }
                else
                {
                    bmsValue = "Not defined";
                }
                mcsChildElm.IEDetails = mcsChildElm.IEName + ": " + bmsValue;
                mcsChildElm.IEName = ConvertByteToTextFormat(rxMaskSet, 0, 0);
                parentElm.ChildElements.Add(mcsChildElm);
                //Tx and Rx MCS Set
                mcsChildElm = new IEElement();
                mcsChildElm.IEName = "Tx and Rx MCS Set";
                // Bit 1 set means the Tx and Rx sets differ.
                bool txRxEqual = !GetBitValue(octet12, 1);
                if (txRxEqual)
                {
                    bmsValue = "Equal";
                }
                else
                {
                    bmsValue = "Not equal";
                }
                mcsChildElm.IEDetails = mcsChildElm.IEName + ": " + bmsValue;
                mcsChildElm.IEName = ConvertByteToTextFormat(rxMaskSet, 1, 0);
                parentElm.ChildElements.Add(mcsChildElm);
                //Maximum Number of Tx Spatial Streams Supported
                mcsChildElm = new IEElement();
                mcsChildElm.IEName = "Maximum Number of Tx Spatial Streams Supported";
                // The stream count only applies when a Tx set is defined and differs from Rx. Bit
                // 3 = 1 and bit 2 = 0 give "3 spatial stream".
                if (txSetSupported && !txRxEqual)
                {
                    bmsValue = (GetBitValue(octet12, 3) ? "1" : "0") + (GetBitValue(octet12, 2) ? "1" : "0");
                    int bits = Convert.ToByte(bmsValue, 2);
                    if (bits <= 3)
                    {
                        bmsValue = (bits + 1).ToString() + " spatial stream";
                    }
                }
                else
                {
                    bmsValue = "TX MCS Set Not Defined";
                }
                mcsChildElm.IEDetails = mcsChildElm.IEName + ": " + bmsValue;
                mcsChildElm.IEName = ConvertByteToTextFormat(rxMaskSet, 2, 1);
                parentElm.ChildElements.Add(mcsChildElm);
                //Unequal modulation
                mcsChildElm = new IEElement();
                mcsChildElm.IEName = "Unequal modulation";
                if (GetBitValue(octet12, 4))
                {
                    bmsValue = "Supported";
                }
                else
                {
                    bmsValue = "Not supported";
                }
                mcsChildElm.IEDetails = mcsChildElm.IEName + ": " + bmsValue;
                mcsChildElm.IEName = ConvertByteToTextFormat(rxMaskSet, 4, 0);
                parentElm.ChildElements.Add(mcsChildElm);
            } catch (Exception ex)
            {
                _logger.Error("Unable to parse MCS Index Data: ", ex);
            }
        }

        /// <summary>
        /// Decodes the 2-octet HT Extended Capabilities field. parentElm gets the raw bytes as hex
        /// in wire order.
        /// </summary>
        public static void PopulateHTExtendedCapabilities(IEElement parentElm, byte[] data)
        {
            parentElm.IEDetails = "0x" + string.Format("{0:X2}", data[0]) + string.Format("{0:X2}", data[1]);
            bool bitValue = GetBitValue(data[0], 0);
            string bitMask;
            IEElement elm = new IEElement();
            string details = "Not supported";
            if (bitValue)
            {
                details = "Supported";
            }
            elm.IEName = "Transmitter supports PCO";
            elm.IEDetails = elm.IEName + ": " + details;
            elm.IEName = ConvertByteToTextFormat(data, 0, 0);
            parentElm.ChildElements.Add(elm);
            //Adjustment to Pco
            elm = new IEElement();
            // The transition time is read only when PCO is supported; otherwise it shows Reserved.
            if (bitValue)
            {
                bitMask = (GetBitValue(data[0], 2) ? "1" : "0") + (GetBitValue(data[0], 1) ? "1" : "0");
                int val = Convert.ToByte(bitMask, 2);
                if (val == 0)
                {
                    bitMask = "No transition";
                }
                else if (val == 1)
                {
                    bitMask = "400 µs";
                }
                else if (val == 2)
                {
                    bitMask = "1.5 ms";
                }
                else if (val == 3)
                {
                    bitMask = "5 ms";
                }
            }
            else
            {
                bitMask = "Reserved";
            }
            elm.IEName = "Time needed to transition between 20MHz and 40MHz";
            elm.IEDetails = elm.IEName + ": " + bitMask;
            elm.IEName = ConvertByteToTextFormat(data, 1, 1);
            parentElm.ChildElements.Add(elm);
            //MCS Feedback
            elm = new IEElement();
            // These are field bits 8-9, i.e. bits 0-1 of data[1].
            bitMask = (GetBitValue(data[1], 1) ? "1" : "0") + (GetBitValue(data[1], 0) ? "1" : "0");
            int bitValue2 = Convert.ToByte(bitMask, 2);
            if (bitValue2 == 0)
            {
                bitMask = "STA does not provide MCS feedback";
            }
            else if (bitValue2 == 1)
            {
                bitMask = "Reserved";
            }
            else if (bitValue2 == 2)
            {
                bitMask = "STA can only provide unsolicited MCS feedback";
            }
            else if (bitValue2 == 3)
            {
                bitMask = "STA can provide MCS feedback in response to MRQ as well as unsolicited MCS feedback";
            }
            elm.IEName = "MCS Feedback capability";
            elm.IEDetails = elm.IEName + ": " + bitMask;
            elm.IEName = ConvertByteToTextFormat(data, 8, 1);
            parentElm.ChildElements.Add(elm);
            //High Throughput
            elm = new IEElement();
            bool recState = GetBitValue(data[1], 2);
            details = "Not supported";
            if (recState)
            {
                details = "Supported";
            }
            elm.IEName = "High Throughput";
            elm.IEDetails = elm.IEName + ": " + details;
            elm.IEName = ConvertByteToTextFormat(data, 10, 0);
            parentElm.ChildElements.Add(elm);
            //Reverse Direction Responder
            elm = new IEElement();
            bool recState2 = GetBitValue(data[1], 3);
            details = "Not supported";
            if (recState2)
            {
                details = "Supported";
            }
            elm.IEName = "Reverse Direction Responder";
            elm.IEDetails = elm.IEName + ": " + details;
            elm.IEName = ConvertByteToTextFormat(data, 11, 0);
            parentElm.ChildElements.Add(elm);
        }

        /// <summary>
        /// Walks TxBFValueMappings across four bytes, from bit 0 of data[0] upward, with each node
        /// taking BitLength bits. The lengths must not add up to more than 32.
        /// </summary>
        public static void PopulateHTTxBF(IEElement parentElm, byte[] data)
        {
            parentElm.IEDetails = "0x" + string.Format("{0:X2}", data[0]) + string.Format("{0:X2}", data[1]) + string.Format("{0:X2}", data[2]) + string.Format("{0:X2}", data[3]);
            int bitPtr = 0;
            BitArray bits = new BitArray(data);
            foreach (IEConfigObject node in TxBFValueMappings)
            {
                IEElement elm = GetIEElementFromIEConfig(bits, node, bitPtr, data, false);
                parentElm.ChildElements.Add(elm);
                bitPtr += node.BitLength;
            }
        }

        /// <summary>
        /// Only one-bit nodes get a value. A wider node keeps -1 and shows "Unknown" unless its
        /// mapping has a -1 key. Every node needs a non-null ValuesMapping.
        /// </summary>
        public static void PopulateHTASELData(IEElement parentElm, byte[] data)
        {
            parentElm.IEDetails = "0x" + string.Format("{0:X2}", data[0]);
            int bitPtr = 0;
            BitArray bits = new BitArray(data);
            foreach (IEConfigObject node in ASELValueMappings)
            {
                int bitLen = node.BitLength;
                int value = -1;
                if (bitLen == 1)
                {
                    value = bits[bitPtr] ? 1 : 0;
                }
                string value2 = "Unknown";
                if (node.ValuesMapping.ContainsKey(value))
                {
                    value2 = node.ValuesMapping[value];
                }
                IEElement elm = new IEElement();
                elm.IEName = ConvertByteToTextFormat(data, bitPtr, bitLen - 1);
                elm.IEDetails = node.Name + ": " + value2;
                parentElm.ChildElements.Add(elm);
                bitPtr += bitLen;
            }
        }

        /// <summary>
        /// Reads a little-endian 16-bit count at offset, then up to that many 4-byte suites (3-byte
        /// OUI plus a type byte). Returns the offset just past the last suite read. At least two
        /// bytes must remain at offset.
        /// </summary>
        public static int PopulateAKMData(IEElement parentElm, byte[] data, TypeNSettings settings, int offset)
        {
            int akmSuiteCount = BitConverter.ToInt16(data, offset);
            offset += 2;
            IEElement akmSuiteList = new IEElement();
            akmSuiteList.IEName = "Auth Key Management (AKM) Suite List";
            akmSuiteList.IEDetails = "Suite Count: " + akmSuiteCount.ToString();
            parentElm.ChildElements.Add(akmSuiteList);
            for (int i = 0; i < akmSuiteCount; i++)
            {
                // A count larger than the data stops at the last whole suite. A count of 0x8000 or
                // more reads as negative and adds no suites.
                if (offset + 4 > data.Length)
                {
                    break;
                }
                IEElement akmSuite = new IEElement();
                akmSuite.IEName = "Auth Key Management (AKM) Suite";
                akmSuite.IEDetails = "";
                IEElement temp = new IEElement();
                temp.IEName = "Auth Key Management (AKM) Suite OUI";
                string oui = string.Format("{0:X2}:{1:X2}:{2:X2}", data[offset], data[offset + 1], data[offset + 2]);
                temp.IEDetails = oui + ", " + OUIManager.GetSharedOUIManager().GetVendorName(oui);
                if (oui.Equals("00:0F:AC"))
                {
                    temp.IEDetails = temp.IEDetails + " (IEEE 802.11)";
                }
                akmSuite.IEDetails = temp.IEDetails;
                akmSuite.ChildElements.Add(temp);

                temp = new IEElement();
                temp.IEName = "Auth Key Management (AKM) type";
                temp.IEDetails = GetRSNAuthKeyManagementValue(data[offset + 3]);
                // FirstAKM is the first suite's type; a later suite fills it only if that value
                // came out empty.
                if (i == 0 || string.IsNullOrEmpty(settings.FirstAKM))
                {
                    settings.FirstAKM = temp.IEDetails;
                }
                // Set as soon as any suite's type text contains "SAE"; it is never cleared here.
                if (!string.IsNullOrEmpty(settings.FirstAKM) && temp.IEDetails.Contains("SAE") && !settings.isSAEAKMPresent)
                {
                    settings.isSAEAKMPresent = true;
                }
                akmSuite.IEDetails = akmSuite.IEDetails + " | " + temp.IEDetails;
                parentElm.IEDetails = parentElm.IEDetails + " | " + temp.IEDetails;

                akmSuite.ChildElements.Add(temp);
                offset += 4;
                akmSuiteList.ChildElements.Add(akmSuite);
            }
            return offset;
        }

        /// <summary>
        /// Same layout and bounds as PopulateAKMData; settings is not used.
        /// </summary>
        public static int PopulateUnicastCipherSuiteData(IEElement parentElm, byte[] data, TypeNSettings settings, int offset)
        {
            int cipherSuiteCount = BitConverter.ToInt16(data, offset);
            offset += 2;
            IEElement cipherSuiteList = new IEElement();
            cipherSuiteList.IEName = "Unicast Cipher Suite List";
            cipherSuiteList.IEDetails = "Suite Count: " + cipherSuiteCount.ToString();
            parentElm.ChildElements.Add(cipherSuiteList);
            for (int i = 0; i < cipherSuiteCount; i++)
            {
                if (offset + 4 > data.Length)
                {
                    break;
                }
                IEElement cipherSuite = new IEElement();
                cipherSuite.IEName = "Unicast Cipher Suite";
                cipherSuite.IEDetails = "";
                IEElement temp = new IEElement();
                temp.IEName = "Unicast Cipher Suite OUI";

                string oui = string.Format("{0:X2}:{1:X2}:{2:X2}", data[offset], data[offset + 1], data[offset + 2]);
                temp.IEDetails = oui + ", " + OUIManager.GetSharedOUIManager().GetVendorName(oui);

                if (oui.Equals("00:0F:AC"))
                {
                    temp.IEDetails = temp.IEDetails + " (IEEE 802.11)";
                }
                cipherSuite.IEDetails = temp.IEDetails;
                cipherSuite.ChildElements.Add(temp);

                temp = new IEElement();
                temp.IEName = "Unicast Cipher Suite type";
                temp.IEDetails = GetGCESuitTypeValue(data[offset + 3]);
                cipherSuite.IEDetails = cipherSuite.IEDetails + " | " + temp.IEDetails;
                parentElm.IEDetails = parentElm.IEDetails + " | " + temp.IEDetails;
                cipherSuite.ChildElements.Add(temp);
                offset += 4;
                cipherSuiteList.ChildElements.Add(cipherSuite);
            }
            return offset;
        }

        /// <summary>
        /// Reads from offset 0: pairwise count, its suites, AKM count, its suites, then 2 bytes of
        /// capabilities. Each later part is optional, and the method returns when fewer than two
        /// bytes are left for it.
        /// </summary>
        public static void PopulatePCEAndAKMData(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            int offset = 0;
            int pairwiseCipherSuiteCount = BitConverter.ToInt16(data, 0);
            offset += 2;
            IEElement temp = new IEElement();
            IEElement pairwiseCipherSuiteList = new IEElement();
            pairwiseCipherSuiteList.IEName = "Pairwise Cipher Suite List";
            pairwiseCipherSuiteList.IEDetails = "Suite Count: " + pairwiseCipherSuiteCount.ToString();
            parentElm.ChildElements.Add(pairwiseCipherSuiteList);
            // PCE is rebuilt from scratch as a comma-separated list, e.g. "A, B" for two suites.
            settings.PCE = "";
            for (int i = 0; i < pairwiseCipherSuiteCount; i++)
            {
                if (offset + 4 > data.Length)
                {
                    break;
                }
                IEElement pairwiseCipherSuite = new IEElement();
                pairwiseCipherSuite.IEName = "Pairwise Cipher Suit";
                pairwiseCipherSuite.IEDetails = "";
                temp = new IEElement();
                temp.IEName = "Pairwise Cipher Suit OUI";

                string oui = string.Format("{0:X2}:{1:X2}:{2:X2}", data[offset], data[offset + 1], data[offset + 2]);
                temp.IEDetails = oui + ", " + OUIManager.GetSharedOUIManager().GetVendorName(oui + ":00");
                if (oui.Equals("00:0F:AC"))
                {
                    temp.IEDetails = temp.IEDetails + " (IEEE 802.11)";
                }

                pairwiseCipherSuite.IEDetails = pairwiseCipherSuite.IEDetails + " " + temp.IEDetails;
                pairwiseCipherSuite.ChildElements.Add(temp);
                temp = new IEElement();
                temp.IEName = "Pairwise Cipher Suite type";
                temp.IEDetails = GetGCESuitTypeValue(data[offset + 3]);
                if (string.IsNullOrEmpty(settings.PCE))
                {
                    settings.PCE = temp.IEDetails;
                }
                else
                {
                    settings.PCE = settings.PCE + ", " + temp.IEDetails;
                }
                if (i == 0 || string.IsNullOrEmpty(settings.FirstPCE))
                {
                    settings.FirstPCE = temp.IEDetails;
                }
                pairwiseCipherSuite.IEDetails = pairwiseCipherSuite.IEDetails + " " + temp.IEDetails;
                pairwiseCipherSuite.ChildElements.Add(temp);
                offset += 4;
                parentElm.IEDetails = parentElm.IEDetails + " | " + temp.IEDetails;
                pairwiseCipherSuiteList.ChildElements.Add(pairwiseCipherSuite);
            }
            // With no room for an AKM count, stop after the pairwise suites.
            if (data.Length < offset + 2)
            {
                return;
            }
            offset = PopulateAKMData(parentElm, data, settings, offset);
            if (data.Length < offset + 2)
            {
                return;
            }
            //RSN Capabilities
            byte[] flags = new byte[2];
            Array.Copy(data, offset, flags, 0, 2);
            IEElement rsnCapabilitiesElm = new IEElement();
            rsnCapabilitiesElm.IEName = "RSN Capabilities";
            rsnCapabilitiesElm.IEDetails = string.Format("0x{0:X2}{1:X2}", data[offset], data[offset + 1]);
            parentElm.ChildElements.Add(rsnCapabilitiesElm);
            int bitPtr = 0;
            BitArray bits = new BitArray(flags);
            byte firstByte = flags[0];

            // Bit 7 set gives Capable, or Required when bit 6 is also set; bit 6 alone reads as
            // Disabled. Both Capable and Required add amendment "w".
            int bit6 = firstByte & 0b01000000;
            int bit7 = firstByte & 0b10000000;
            if (bit7 == 128 && bit6 == 64)
            {
                settings.MFP = "Required";
                settings.Amendments.Add("w");
            }
            else if (bit7 == 128 && bit6 != 64)
            {
                settings.MFP = "Capable";
                settings.Amendments.Add("w");
            }
            else
            {
                settings.MFP = "Disabled";
            }

            // Walks RSNCapabilitiesMapping over the 16 bits from bit 0 of the first byte. Two-bit
            // fields read the higher bit first; widths other than 1 or 2 keep -1.
            foreach (IEConfigObject node in RSNCapabilitiesMapping)
            {
                int bitLen = node.BitLength;
                int value = -1;
                string bitValue = null;
                if (bitLen == 1)
                {
                    value = bits[bitPtr] ? 1 : 0;
                }
                else if (bitLen == 2)
                {
                    bitValue = (bits[bitPtr + 1] ? "1" : "0") + (bits[bitPtr] ? "1" : "0");
                }
                if (bitValue != null)
                {
                    value = Convert.ToInt32(bitValue, 2);
                }
                string value2 = "Unknown";
                if (node.ValuesMapping.ContainsKey(value))
                {
                    value2 = node.ValuesMapping[value];
                    // A mapping to an empty string shows the raw value instead: 2 becomes "0x02".
                    if (string.IsNullOrEmpty(value2))
                    {
                        value2 = string.Format("0x{0:X2}", value);
                    }
                }
                temp = new IEElement();
                temp.IEName = ConvertByteToTextFormat(flags, bitPtr, bitLen - 1);
                temp.IEDetails = node.Name + ": " + value2;
                rsnCapabilitiesElm.ChildElements.Add(temp);
                bitPtr += bitLen;
            }
        }
    }
}
