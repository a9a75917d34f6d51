/*
 * Fetches a URL's body as a string and turns any failure into the literal text Exception, which
 * Geocode checks for.
 */
using System;

using System.Threading.Tasks;
using System.Net.Http;
using Android.Content;
using DormeVel.ResX;

namespace DormeVel.Droid
{
    public class DownloadString
    {
        public async Task<string> fnDownloadString(string strUri) {
            string urlString;
            MyWebClient webclient = new MyWebClient();
            try
            {
               urlString = await webclient.DownloadStringTaskAsync(new Uri(strUri));
                Console.WriteLine(urlString);
            }
            catch
            {
                // Any error, including a malformed URI, yields this marker instead of throwing.
                urlString = "Exception";
            }
            finally {
                webclient.Dispose();
                webclient = null;
            }
            return urlString;
           
        }
    } 
}
