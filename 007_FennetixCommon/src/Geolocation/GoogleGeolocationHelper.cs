/*
 * Builds a Google Static Maps image URL centered on a coordinate at zoom 16 with the requested
 * pixel size, optionally adding a red marker. The text and SimpleGeocoordinate overloads both
 * delegate to the overload that takes two doubles.
 */
using System;
using System.Globalization;

namespace Fennetix.Common.Geolocation
{
    public class GoogleGeolocationHelper
    {
        public static string GetGoogleMapsStaticImageURL(string localization, int width = 640, int height = 320, 
                                                         bool showMarker = false, char? markerCharacter = null)
        {
            // The text is parsed by GeolocationHelper, so the same "lat;lon" rules and exceptions
            // apply.
            SimpleGeocoordinate latlon = GeolocationHelper.StringToSimpleCoordinate(localization);
            return GetGoogleMapsStaticImageURL(latlon.Latitude, latlon.Longitude, width, height, showMarker, markerCharacter);
        }

        public static string GetGoogleMapsStaticImageURL(SimpleGeocoordinate localization, int width = 640, int height = 320,
                                                         bool showMarker = false, char? markerCharacter = null)
        {
            return GetGoogleMapsStaticImageURL(localization.Latitude, localization.Longitude, width, height, showMarker, markerCharacter);
        }

        public static string GetGoogleMapsStaticImageURL(double latitude, double longitude,
                                                         int width = 640, int height = 320,
                                                         bool showMarker = false, char? markerCharacter = null)
        {
            // The invariant culture keeps "." as the decimal separator, so it cannot clash with
            // the "," placed between latitude and longitude.
            var lat = latitude.ToString(CultureInfo.InvariantCulture);
            var lon = longitude.ToString(CultureInfo.InvariantCulture);
            var widthPx = width.ToString();
            var heightPx = height.ToString();
            string URL = "http://maps.google.com/maps/api/staticmap?center=" + lat + "," + lon + "&zoom=16&size=" + widthPx + "x" + heightPx + "&sensor=false";

            if (showMarker)
            {
                // For label 'A' at 1,2 the marker part is "&markers=color:red|label:A|1,2" before
                // escaping. Only this part is escaped, which encodes characters such as '|'.
                string marker = "&markers=color:red";
                if (markerCharacter.HasValue)
                {
                    marker += "|label:" + markerCharacter;
                }

                marker += String.Format("|{0},{1}", lat, lon);

                marker = Uri.EscapeUriString(marker);
                URL += marker;
            }

            return URL;

        }
    }
}
