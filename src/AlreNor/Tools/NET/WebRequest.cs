using System;
using System.Linq;

using AlreNor.Libs.JSON;

namespace AlreNor.Tools.NET
{
    public static class WebRequest
    {
        /// <summary>
        /// Appends the query's keys and values, URL-encoded, to the url.
        /// </summary>
        public static string BuildQueryString(string url, JSONObject query)
        {
            var pairs = query.Keys.Select(key => Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(query[key].Value ?? ""));
            return url + (url.Contains("?") ? "&" : "?") + string.Join("&", pairs);
        }
    }
}
