/*
 * Makes a base URL end in a slash, and fetches a URL's body as UTF-8 text that is URL-decoded
 * before it is returned.
 */
using System.Net;
using System.Text;
using System.Web;

namespace RentaZo.VelroDex.Helpers
{
	static class RestHelper
	{
		public static string FixTrailingBackslashOnUrl(string originalUrl)
		{
			var result = originalUrl;
			// An empty string throws here, because index -1 is read.
			if (originalUrl[originalUrl.Length - 1] != '/')
			{
				result = originalUrl + "/";
			}

			return result;
		}

		public static string DownloadUTF8String(string url)
		{
			string json = null;
			using (WebClient wc = new WebClient())
			{
				wc.Encoding = System.Text.Encoding.UTF8;
				json = wc.DownloadString(url);
			}

			return HttpUtility.UrlDecode(json);
		}
	}
}
