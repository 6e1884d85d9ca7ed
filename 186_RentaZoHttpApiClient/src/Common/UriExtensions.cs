/*
 * Expands a relative URL template: path segments written in braces are filled from an object's
 * members, then a second object's members are appended as query parameters through Flurl. Path
 * substitution splits on '/', maps each member name to a '{name}' key and rebuilds the URL with
 * Url.Combine; a template without any '{' is returned untouched.
 */
using Flurl;
using Flurl.Util;
using System;
using System.Linq;
using System.Text.RegularExpressions;

using static System.StringComparison;

namespace RentaZo.HttpApiClient.Common
{
    internal static class UriExtensions
    {
        private static readonly TimeSpan defaultTimeout = TimeSpan.FromSeconds(2);

        private static readonly char BRACKET_START = '{';
        private static readonly char SEPARATOR = '/';
        private static readonly char VARIABLE_TYPE_SEP = ':';
        /// <summary>
        /// Matches a '{name:constraint}' segment so the constraint can be dropped, leaving '{name}'
        /// to look up; the two-second timeout makes an overlong match throw
        /// RegexMatchTimeoutException.
        /// </summary>
        private static readonly Regex VariableRegex =
            new Regex(@"{(\w+)(:.*)}", RegexOptions.Compiled, defaultTimeout);
        private static readonly string regexReplace = "{$1}";

        public static string AddUrlParams(this string relativeApiUrl, object pathVariables, object queryParams)
        {
            var url = relativeApiUrl;
            if (pathVariables != null)
            {
                url = SetPathVariables(url, pathVariables);
            }

            if (queryParams != null)
            {
                url = url.SetQueryParams(queryParams).ToString();
            }

            return url;
        }

        private static string SetPathVariables(this string relativeApiUrl, object pathVariables)
        {
            if (relativeApiUrl.Contains(BRACKET_START))
            {
                var segments = relativeApiUrl.Split(SEPARATOR);
                // Example: template 'orders/{id:int}/lines/{line}' with new { id = 7, line = 2 }
                // gives keys '{id}' and '{line}' mapped to '7' and '2'; '{id:int}' is stripped to
                // '{id}', both segments match, and Url.Combine yields 'orders/7/lines/2'.
                var pathVariableMap = pathVariables.ToKeyValuePairs()
                    .ToDictionary(x => $"{{{x.Item1}}}", x => x.Item2?.ToString());

                for (var i = 0; i < segments.Length; ++i)
                {
                    var segment = segments[i];
                    // Only segments that begin with '{' are considered, so a variable inside a
                    // segment, such as 'v{id}', is left as is.
                    if (segment.Length > 0 && segment[0] == BRACKET_START)
                    {
                        var strippedSegment = segment.Contains(VARIABLE_TYPE_SEP) ?
                            VariableRegex.Replace(segment, regexReplace) :
                            segment;

                        // A segment with no matching member stays unchanged, constraint included,
                        // while a member whose value is null puts back the stripped '{name}'.
                        if (pathVariableMap.TryGetValue(strippedSegment, out var value))
                        {
                            segments[i] = value ?? strippedSegment;
                        }
                    }
                }

                return Url.Combine(segments);
            }
            return relativeApiUrl;
        }
    }
}
