/*
 * Holds latitude and longitude pairs and map markers, and converts coordinates to and from
 * "lat;lon" text using the invariant culture. The invariant culture keeps the result independent
 * of the current culture.
 */
using System;
using System.Globalization;

namespace Fennetix.Common.Geolocation
{
    public class SimpleGeocoordinate
    {
        public SimpleGeocoordinate()
        {
        }

        public SimpleGeocoordinate(double lat, double lon)
        {
            Latitude = lat;
            Longitude = lon;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public  class SimpleMarker
    {

        public SimpleMarker(SimpleGeocoordinate loc, string color, string text = null)
        {
            Color = color;
            Location = loc;
        }

        public SimpleMarker(double lat, double lon, string color)
        {
            Color = color;
            Location = new SimpleGeocoordinate(lat, lon);
        }
        public string Color { get; set; }
        public SimpleGeocoordinate Location { get; set; }

    }

    public class GeolocationHelper
    {
        /// <summary>
        /// Uses "." for decimals whatever the current culture, so -34.6 and -58.4 give
        /// "-34.6;-58.4".
        /// </summary>
        public static string GeocoordinateToString(double latitude, double longitude)
        {
            return String.Format("{0};{1}",
                                            latitude.ToString(CultureInfo.InvariantCulture),
                                            longitude.ToString(CultureInfo.InvariantCulture));
        }

        public static Tuple<double, double> StringToGeocoordinate(string geocoordinate)
        {
            if (String.IsNullOrEmpty(geocoordinate))
            {
                throw new ArgumentNullException("geocoordinate");
            }

            string[] latlon = geocoordinate.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (latlon.Length != 2)
            {
                throw new ArgumentException("geocoordinate");
            }
            double lat = Convert.ToDouble(latlon[0], CultureInfo.InvariantCulture);
            double lon = Convert.ToDouble(latlon[1], CultureInfo.InvariantCulture);

            return new Tuple<double, double>(lat, lon);
        }

        /// <summary>
        /// Same format and exceptions as StringToGeocoordinate, returned as a SimpleGeocoordinate.
        /// </summary>
        public static SimpleGeocoordinate StringToSimpleCoordinate(string geoLocationStr)
        {
            var latlon = StringToGeocoordinate(geoLocationStr);
            return new SimpleGeocoordinate(latlon.Item1, latlon.Item2);
        }
    }
}
