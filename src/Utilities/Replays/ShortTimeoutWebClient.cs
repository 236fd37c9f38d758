/*
 * WebClient whose requests time out after 25000 ms, i.e. 25 seconds, instead of the default.
 */
using System;
using System.Net;

namespace Utilities.Replays
{
    public class ShortTimeoutWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            var w = base.GetWebRequest(address);
            w.Timeout = 25000;
            return w;
        }
    }
}
