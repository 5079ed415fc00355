using System;
using System.Collections.Generic;
using System.IO;
using log4net;

namespace ZennoRix.Classes.OUI
{
    /// <summary>
    /// Vendor names of OUIs, read from oui.txt (IEEE MA-L listing) in the application folder.
    /// </summary>
    public class OUIManager
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(OUIManager));
        private static OUIManager _sharedManager;
        private readonly Dictionary<string, string> _vendors = new Dictionary<string, string>();

        public static OUIManager GetSharedOUIManager()
        {
            if (_sharedManager == null)
                _sharedManager = new OUIManager(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "oui.txt"));
            return _sharedManager;
        }

        public OUIManager(string ouiFilePath)
        {
            if (!File.Exists(ouiFilePath))
            {
                _logger.Error("OUI file not found: " + ouiFilePath);
                return;
            }
            // IEEE format: "00-0F-AC   (hex)\t\tIEEE 802.11"
            foreach (var line in File.ReadAllLines(ouiFilePath))
            {
                int hexMark = line.IndexOf("(hex)");
                if (hexMark > 0)
                    _vendors[line.Substring(0, hexMark).Trim().Replace("-", "")] = line.Substring(hexMark + 5).Trim();
            }
        }

        /// <summary>
        /// Vendor name for an OUI written as "00:0F:AC" or a longer address ("00:0F:AC:00"); "" when unknown.
        /// </summary>
        public string GetVendorName(string oui)
        {
            string key = oui.Replace(":", "").Replace("-", "").ToUpperInvariant();
            string vendor;
            return key.Length >= 6 && _vendors.TryGetValue(key.Substring(0, 6), out vendor) ? vendor : "";
        }
    }
}
