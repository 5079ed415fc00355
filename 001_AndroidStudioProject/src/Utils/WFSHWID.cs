using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace CoreWlcClient
{
    // Hardware id of this machine: the MD5 of the OS machine id (else the machine name), in groups of four hex digits
    public static class WFSHWID
    {
        public static string getComputerFingerPrint()
        {
            // Trimmed so a trailing newline does not change the hash. Changing the source gives
            // every machine a new id.
            string machineId = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
            using (MD5 md5 = MD5.Create())
            {
                string hex = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(machineId))).Replace("-", "");
                // The 32 uppercase hex digits are cut into eight groups of four joined by '-', 39
                // characters in all.
                return String.Join("-", Enumerable.Range(0, 8).Select(i => hex.Substring(i * 4, 4)));
            }
        }
    }
}
