using System;

namespace Bridarix.Utils
{
	public static class ServiceHelper
	{
		public static Uri[] GetBaseUris(string baseAddress, string urlPart)
		{
			if (!baseAddress.EndsWith("/")) {
				baseAddress += "/";
			}

			String provUrlStr = baseAddress + urlPart;
			Uri[] baseAddys ={
							   new Uri(provUrlStr)
						   };

			return baseAddys;
		}

		/// <summary>
		/// Only the path is rebuilt. Scheme, host and port come from each base Uri, and any query
		/// string is dropped.
		/// </summary>
		public static Uri[] GetBaseAddresses(Uri[] baseUris, string postfix) {
			var baseAddys = new Uri[baseUris.Length];
			for (int i = 0; i < baseUris.Length; i++)
			{
				string path = baseUris[i].AbsolutePath;
				if (!path.EndsWith("/")) {
					path += "/";
				}
				path += postfix;
				var baseAddress = new Uri(baseUris[i], path);

				baseAddys[i] = baseAddress;
			}
			return baseAddys;
		}
	}
}
