using System;

namespace ZennoRix.Classes.Utils
{
    public static class HexConverter
    {
        /// <summary>
        /// Converts a hex string ("0A1B..") to its bytes.
        /// </summary>
        public static byte[] ToByteArray(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return bytes;
        }
    }
}
