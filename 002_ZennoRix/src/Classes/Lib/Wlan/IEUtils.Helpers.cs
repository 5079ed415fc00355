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
        /// <summary>
        /// Relies on RSN_CIPHER_VALUES keys running 0..Count-1 with no gaps. SuitType must be
        /// non-negative: a negative value passes the test and the indexer then throws
        /// KeyNotFoundException.
        /// </summary>
        public static string GetGCESuitTypeValue(int SuitType)
        {
            if (SuitType < RSN_CIPHER_VALUES.Count)
                return RSN_CIPHER_VALUES[SuitType];
            else
                return "Unknown";
        }

        /// <summary>
        /// Same contiguous-key rule, for RSN_AUTH_KEY_VALUES. For example, 19 or above gives
        /// "Unknown".
        /// </summary>
        public static string GetRSNAuthKeyManagementValue(int AuthType)
        {
            if (AuthType < RSN_AUTH_KEY_VALUES.Count)
                return RSN_AUTH_KEY_VALUES[AuthType];
            else
                return "Unknown";
        }

        /// <summary>
        /// Compares the exact labels from RSN_CIPHER_VALUES and RSN_AUTH_KEY_VALUES, so renaming a
        /// label there changes the result here.
        /// </summary>
        public static string SecurityString(string CipherString, string AuthenticationString)
        {
            if (string.IsNullOrEmpty(CipherString))
                return "";

            // A null AuthenticationString makes StartsWith throw once the cipher is TKIP or AES
            // (CCM). The catch then returns e.g. "TKIP / ".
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
                // "FT using PSK" needs its own test because it does not start with "PSK".
                if (CipherString == "AES (CCM)" && AuthenticationString == "FT using PSK")
                    return "WPA2";
                if (CipherString == "AES (CCM)" && AuthenticationString == "FT-802.1X")
                    return "WPA2 Enterprise";

                // Unmatched pairs are shown raw, e.g. "GCMP (128) / SAE (SHA256)".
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
            // The size is that of the marshalled native layout, not the managed object, so the
            // array holds the native struct bytes.
            int size = Marshal.SizeOf<Wlan.WlanBssEntry>(entry);
            byte[] buffer = new byte[size];
            IntPtr ptr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr<Wlan.WlanBssEntry>(entry, ptr, true);
            Marshal.Copy(ptr, buffer, 0, size);
            Marshal.FreeHGlobal(ptr);
            return buffer;
        }

        /// <summary>
        /// IDs absent from InfoElementNamesMapping come back labelled, e.g. 77 gives "77 Reserved".
        /// </summary>
        public static string GetIEName(int elementID)
        {
            if (InfoElementNamesMapping.ContainsKey(elementID))
                return InfoElementNamesMapping[elementID];
            else
                return elementID.ToString() + " Reserved";
        }

        /// <summary>
        /// Known rates carry a trailing space, e.g. 150 gives "11 (B) ".
        /// </summary>
        public static string GetSupportedRateDisplayValue(int rate)
        {
            if (SupportedRatesMapping.ContainsKey(rate))
                return SupportedRatesMapping[rate] + " ";
            else
                return rate.ToString() + " Unknown Rate.";
        }

        public static string GetCountryEnvInfo(int environment)
        {
            if (CountryEnvMapping.ContainsKey(environment))
                return CountryEnvMapping[environment] + " ";
            else
                return "Unknown environment (" + environment.ToString() + ")";
        }

        public static string GetValueFromDictionary(int key, Dictionary<int, string> dataDict, string defaultValue)
        {
            if (dataDict.ContainsKey(key))
                return dataDict[key];
            else
                return defaultValue;
        }

        /// <summary>
        /// Reads bits from bitOffset + bitLength - 1 down to bitOffset, so bits[bitOffset] is the
        /// least significant bit. For example, 3 bits at offset 0 holding 1,0,1 read as "101",
        /// which is 5. bitLength must be at most 32 for Convert.ToInt32.
        /// </summary>
        public static IEElement GetIEElementFromIEConfig(BitArray bits, IEConfigObject config, int bitOffset, byte[] dataAsArray, bool debug = false)
        {
            int bitLength = config.BitLength;
            int intValue = -1;
            string strValue = null;

            if (bitLength == 1)
            {
                intValue = bits[bitOffset] ? 1 : 0;
            }
            else if (bitLength >= 2)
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

            // A map hit wins. Otherwise the value prints as two-digit hex, e.g. 5 gives "0x05". A
            // bitLength below 1 leaves -1, which prints as "0xFFFFFFFF".
            if (paramValue == null)
                paramValue = string.Format("0x{0:X2}", intValue);

            if (debug)
                _logger.Debug("StrValue=" + strValue + ", intValue=" + intValue.ToString() + " paramValue=" + paramValue);

            // ConvertByteToTextFormat takes an inclusive end offset, hence bitLength - 1.
            return new IEElement()
            {
                IEName = ConvertByteToTextFormat(dataAsArray, bitOffset, bitLength - 1),
                IEDetails = config.Name + ": " + paramValue
            };
        }

        /// <summary>
        /// Left-pads to a whole number of bytes before converting. For example, "101" gives "05"
        /// and nine 1s give "01FF". Characters other than 0 and 1 throw FormatException.
        /// </summary>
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

        /// <summary>
        /// Bit 0 is the least significant bit here, while GetBitValueInReverseOrder counts from the
        /// most significant. For 0x80, bit 0 is false here and true there.
        /// </summary>
        public static bool GetBitValue(byte data, int bitnumber)
        {
            return ((data >> bitnumber) & 1) != 0;
        }

        public static bool GetBitValueInReverseOrder(byte data, int bitnumber)
        {
            return ((data >> (7 - bitnumber)) & 1) != 0;
        }

        /// <summary>
        /// Shows bits startPos..startPos+length inclusive and marks the rest with ". ". The text is
        /// built by prepending, so the highest bit index ends up leftmost, with two spaces every 4
        /// bits.
        /// </summary>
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

        /// <summary>
        /// Walks configs in list order from bit 0 (the LSB of data[0]), each consuming BitLength
        /// bits. data must cover the sum of all BitLengths. The read of data[byteIndex] sits
        /// outside the try, so a short array throws IndexOutOfRangeException to the caller.
        /// </summary>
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
                        // Each bit is fetched by its own byte index, so a 2–4 bit field may cross
                        // a byte boundary.
                        strValue = "";
                        for (int i = bitLength - 1; i >= 0; i--)
                            strValue += GetBitValue(data[(bitPosition + i) / 8], (bitPosition + i) % 8) ? "1" : "0";
                    }
                    else
                    {
                        string bitText = ConvertByteToTextFormat(data, bitPosition, bitLength - 1);
                        if (!string.IsNullOrEmpty(bitText))
                        {
                            // Strips the group spaces and ". " markers, leaving only the field's
                            // bits, highest first. Zeros padded on the left leave the parsed value
                            // unchanged.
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
                    // "int" prints decimal, e.g. an AIFSN of 3 shows as "3" rather than "0x3".
                    if ("int".Equals(config.OutputFormat) && !string.IsNullOrEmpty(strValue))
                    {
                        paramValue = (intValue != -1 ? intValue : Convert.ToByte(strValue, 2)).ToString();
                    }
                    else if (intValue != -1)
                    {
                        // Unpadded lowercase hex, e.g. 10 gives "0xa", unlike the "0x0A" style of
                        // GetIEElementFromIEConfig.
                        paramValue = "0x" + Convert.ToString(intValue, 16);
                    }
                    else
                    {
                        // Reached only when no value was extracted above. It rereads the bits, and
                        // ToUInt32 accepts at most 32 of them.
                        string bits = "";
                        for (int i = bitLength - 1; i >= 0; i--)
                            bits += GetBitValue(data[(bitPosition + i) / 8], (bitPosition + i) % 8) ? "1" : "0";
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

        /// <summary>
        /// Decodes as UTF-8 and strips NUL padding. Null data, a decode failure, and an empty or
        /// all-NUL SSID all end as "[Hidden]", which is also written to parentElm and settings.
        /// </summary>
        public static void PopulateSSID(IEElement parentElm, byte[] data, TypeNSettings settings)
        {
            string ssid = "[Hidden]";
            try
            {
                ssid = Encoding.UTF8.GetString(data);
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
