// Stand-in for NSpeedTest's Models.Server, because no package registry serves the NSpeedTest library:
// one entry of the speed-test servers list, with only the members the agent and SpeedTestNet use.
namespace NSpeedTest.Models
{
    public class Server
    {
        // "host:port"
        public string Host { get; set; }
        public string Name { get; set; }
        public string Sponsor { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public string ipAddress()
        {
            return Host.Split(':')[0];
        }

        public int Port()
        {
            return int.Parse(Host.Split(':')[1]);
        }
    }
}
