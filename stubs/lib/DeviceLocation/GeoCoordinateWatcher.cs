// Stand-in for System.Device.Location (the Windows location API, not in Mono): a plain watcher whose device
// reports the position in appSettings "GpsPosition" ("latitude,longitude"); without it there is no fix and no event.
using System.Configuration;
using System.Globalization;

namespace System.Device.Location
{
    public class GeoCoordinate
    {
        /// <summary>
        /// This stub accepts any latitude or longitude, unlike .NET's GeoCoordinate, which throws
        /// ArgumentOutOfRangeException for out-of-range values.
        /// </summary>
        public GeoCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public class GeoPosition<T>
    {
        public GeoPosition(T location)
        {
            Location = location;
        }

        public T Location { get; }
    }

    public class GeoPositionChangedEventArgs<T> : EventArgs
    {
        public GeoPositionChangedEventArgs(GeoPosition<T> position)
        {
            Position = position;
        }

        public GeoPosition<T> Position { get; }
    }

    public class GeoCoordinateWatcher
    {
        public event EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>> PositionChanged;

        public void Start()
        {
            string position = ConfigurationManager.AppSettings["GpsPosition"];
            if (String.IsNullOrEmpty(position))
            {
                return;
            }
            string[] latLon = position.Split(',');
            GeoCoordinate location = new GeoCoordinate(double.Parse(latLon[0], CultureInfo.InvariantCulture), double.Parse(latLon[1], CultureInfo.InvariantCulture));
            PositionChanged?.Invoke(this, new GeoPositionChangedEventArgs<GeoCoordinate>(new GeoPosition<GeoCoordinate>(location)));
        }
    }
}
