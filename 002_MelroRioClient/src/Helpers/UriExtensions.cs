/*
 * Adds or replaces one query parameter on a Uri and returns a newly built Uri, leaving the input
 * Uri untouched.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Web;

namespace MelroRio.Client.Helpers
{
    public static class UriExtensions
    {
        /// <summary>
        /// A null uri or a blank paramName returns the input as it is. Example: upserting a=2 on
        /// ?a=1 gives ?a=2, and upserting b=3 on ?a=1 gives ?a=1&amp;b=3.
        /// </summary>
        public static Uri UpsertParameter(this Uri uri, string paramName, string paramValue)
        {
            if (uri == null)
            {
                return uri;
            }

            if (string.IsNullOrWhiteSpace(paramName))
            {
                return uri;
            }

            // Get the builder
            var uriBuilder = new UriBuilder(uri);

            NameValueCollection queryParameters = HttpUtility.ParseQueryString(uriBuilder.Query);

            if (queryParameters.AllKeys.Contains(paramName))
            {
                queryParameters[paramName] = paramValue;
            }
            else
            {
                queryParameters.Add(paramName, paramValue);
            }

            // Write the query string back
            uriBuilder.Query = queryParameters.ToString();

            // And return the new Uri value
            return uriBuilder.Uri;
        }
    }
}
