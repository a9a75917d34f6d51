/*
 * Turns a latitude and longitude into a street address by calling a geocoding web service and
 * reading its JSON. Direccion builds the request URL in a shared StringBuilder, downloads it
 * through DownloadString and parses it into GeoCodeJSONClass. It returns an empty string when
 * offline or when the download failed, the text no when nothing matched, or otherwise the first
 * result's formatted address.
 */
using System;
using System.Text;
using Android.Content;
using Newtonsoft.Json;
using Plugin.Connectivity;

namespace DormeVel.Droid
{
    public class Geocode
    {
        const string strGoogleApiKey = "YOUR_GOOGLE_API_KEY";
        /// <summary>
        /// The host can be replaced through the DORMEVEL_MAPS_URL environment variable, which is
        /// read once, when the class is first used.
        /// </summary>
        static readonly string strGeoCodingUrl = (System.Environment.GetEnvironmentVariable("DORMEVEL_MAPS_URL") ?? "https://maps.googleapis.com") + "/maps/api/geocode/json";
        /// <summary>
        /// The builder is created once per instance and reset to the base URL on every call. A
        /// second Direccion call on the same instance therefore builds its query string from the
        /// base URL alone.
        /// </summary>
        StringBuilder stringBuilder;
        GeoCodeJSONClass objGeoCodeJSONClass;
        public Geocode() 
        {
            stringBuilder = new StringBuilder();
            stringBuilder.Append(strGeoCodingUrl);
        }
        public async System.Threading.Tasks.Task<string> Direccion(string lat, string lon) 
        {
            string direccion = "";
            if (!CrossConnectivity.Current.IsConnected)
            {
                return direccion;
            }
            stringBuilder.Clear().Append(strGeoCodingUrl);
            // For lat 1.5 and lon 2.5, the query becomes ?latlng=1.5,2.5&key= followed by the key
            // constant.
            stringBuilder.Append("?latlng=").Append(lat + "," + lon).Append("&key=" + strGoogleApiKey);
            DownloadString ds = new DownloadString();
            string geoString = await ds.fnDownloadString(stringBuilder.ToString());
            if (geoString != null && geoString != "Exception")
            {
                objGeoCodeJSONClass = JsonConvert.DeserializeObject<GeoCodeJSONClass>(geoString);
                direccion = "no";
                if (objGeoCodeJSONClass.results.Count == 0)
                {
                    return direccion;
                }
                foreach (AddressComponent ac in objGeoCodeJSONClass.results[0].address_components)
                {
                    if (ac.short_name.Equals("PE"))
                    {
                        direccion = objGeoCodeJSONClass.results[0].formatted_address;
                        break;
                    }
                }
            }
            return direccion;
        }
    }
}
