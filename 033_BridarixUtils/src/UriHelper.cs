using System;

namespace Bridarix.Utils
{
	public static class UriHelper
	{
		/// <summary>
		/// Joins the two parts with exactly one slash between them.
		/// </summary>
		public static string SafeAppendRelativeUrl(string baseUrl, string relativeUrl)
		{
			return baseUrl.TrimEnd('/') + "/" + relativeUrl.TrimStart('/');
		}

		/// <summary>
		/// Drops the last path segment: http://host/a/b.svc gives http://host/a/.
		/// </summary>
		public static Uri RemoveLastRelativePart(Uri uri)
		{
			return new Uri(uri, ".");
		}
	}
}
