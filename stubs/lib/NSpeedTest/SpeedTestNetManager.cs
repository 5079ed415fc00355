// Stand-in for NSpeedTest's SpeedTestNetManager, because no package registry serves the NSpeedTest library.
// Loads the speed-test servers list (<settings><servers><server host="host:port" name=".." sponsor=".." lat=".." lon=".."/>)
// from the URL in appSettings "SpeedTestServersUrl"; "nearest" is measured from the device position in appSettings "GpsPosition" ("lat,lon").
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using NSpeedTest.Models;

namespace NSpeedTest
{
    public static class SpeedTestNetManager
    {
        private static List<Server> servers;

        public static List<Server> GetSpeedTestNetSettings()
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    servers = XDocument.Parse(client.DownloadString(ConfigurationManager.AppSettings["SpeedTestServersUrl"]))
                        .Descendants("server")
                        .Select(s => new Server
                        {
                            Host = (string)s.Attribute("host"),
                            Name = (string)s.Attribute("name"),
                            Sponsor = (string)s.Attribute("sponsor"),
                            Latitude = (double)s.Attribute("lat"),
                            Longitude = (double)s.Attribute("lon")
                        }).ToList();
                }
            }
            catch (Exception e)
            {
                // the agent loads the list on a thread of its own at start: an unreachable list must not end the agent
                Console.Error.WriteLine("SpeedTestNetManager: cannot load the servers list - " + e.Message);
            }
            return servers ?? new List<Server>();
        }

        public static List<Server> GetNearestServers()
        {
            string[] position = (ConfigurationManager.AppSettings["GpsPosition"] ?? "0,0").Split(',');
            double lat = ToRadians(position[0]);
            double lon = ToRadians(position[1]);
            // haversine term: grows with the great-circle distance
            return (servers ?? GetSpeedTestNetSettings())
                .OrderBy(s => Math.Pow(Math.Sin((s.Latitude * Math.PI / 180 - lat) / 2), 2)
                    + Math.Cos(lat) * Math.Cos(s.Latitude * Math.PI / 180) * Math.Pow(Math.Sin((s.Longitude * Math.PI / 180 - lon) / 2), 2))
                .ToList();
        }

        public static Server GetServerForHost(string host)
        {
            return (servers ?? GetSpeedTestNetSettings()).FirstOrDefault(s => s.Host == host);
        }

        private static double ToRadians(string degrees)
        {
            return double.Parse(degrees, CultureInfo.InvariantCulture) * Math.PI / 180;
        }
    }
}
