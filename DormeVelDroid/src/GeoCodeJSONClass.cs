/*
 * Plain Json.NET targets for a geocoding JSON response. The root holds a status and a list of
 * results, and each result has address components, a formatted address and a geometry of point,
 * bounds and viewport. Geocode reads only the first result's component short names and its
 * formatted address.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DormeVel.Droid
{
    public class GeoCodeJSONClass
    {
        /// <summary>
        /// Property names match the JSON keys as they stand, so renaming one without a JsonProperty
        /// attribute stops it from being filled.
        /// </summary>
        [JsonProperty("results")]
        public List<ResultGeoCode> results { get; set; }
        public string status { get; set; }
    }
    public class AddressComponent
    {
        public string long_name { get; set; }
        public string short_name { get; set; }
        public List<string> types { get; set; }
    }

    public class Northeast
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Southwest
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Bounds
    {
        public Northeast northeast { get; set; }
        public Southwest southwest { get; set; }
    }

    public class LocationGeoCode
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    /// <summary>
    /// Same shape as Northeast, but a separate type used for the viewport instead of the bounds;
    /// Southwest2 works the same way.
    /// </summary>
    public class Northeast2
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Southwest2
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Viewport
    {
        public Northeast2 northeast { get; set; }
        public Southwest2 southwest { get; set; }
    }

    public class Geometry
    {
        public Bounds bounds { get; set; }
        [JsonProperty("location")]
        public LocationGeoCode location { get; set; }
        public string location_type { get; set; }
        public Viewport viewport { get; set; }
    }

    public class ResultGeoCode
    {
        public List<AddressComponent> address_components { get; set; }
        public string formatted_address { get; set; }
        public Geometry geometry { get; set; }
        public string place_id { get; set; }
        public List<string> types { get; set; }
    }
}
