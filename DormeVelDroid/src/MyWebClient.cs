/*
 * A WebClient that gives every request it builds a ten-second timeout and passes download
 * completion straight to the base handler.
 */
using System;
using System.Net;

namespace DormeVel.Droid
{
    public class MyWebClient : WebClient
    {
        protected override void OnDownloadDataCompleted(DownloadDataCompletedEventArgs e)
        {
            base.OnDownloadDataCompleted(e);
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            WebRequest w = base.GetWebRequest(uri);
            // WebRequest.Timeout is in milliseconds, so 10 * 1000 is ten seconds.
            w.Timeout = 10 * 1000; // set your timeout value
            return w;
        }
    }
}
