using System;
using System.Net.NetworkInformation;
using System.Security.Authentication.ExtendedProtection;
using log4net;

namespace ZennoRix.Model
{
    class LocalSystemInfo
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(LocalSystemInfo));
        /// <summary>
        /// Read once per instance from COMPUTERNAME. It is null when that variable is unset, unlike
        /// the other properties, which start empty.
        /// </summary>
        public string PCName { get; set; } = Environment.GetEnvironmentVariable("COMPUTERNAME");
        public string PCIP { get; set; } = "";
        public string PCMAC { get; set; } = "";
        public string AdapterName { get; set; } = "";
        public string GatewayIP { get; set; } = "";
        public string DNS { get; set; } = "";
        public string Subnet { get; set; } = "";
        public string DriverVersion { get; set; } = "";

       

        /// <summary>
        /// One comma-separated line in a fixed field order.
        /// </summary>
        public override string ToString()
        {
            return "PCName: " +PCName + ", PCIP: " +PCIP+ ", PCMAC: "+PCMAC+", AdapterName: " +AdapterName + ", DNS: "+DNS + ", Subnet: "+Subnet + ", GatewayIP:"+ GatewayIP+ ", DriverVersion:"+ DriverVersion;
        }
    }
}
