/*
 * Serializable reply holding a single URL string, fixed once the constructor runs.
 */
using System;

namespace RentaZo.Networking.Common.LanguageTerminal
{
	[Serializable]
	public class GetAuthenticatedLinkResponse
	{
		public readonly string Url;

		public GetAuthenticatedLinkResponse(string url)
		{
			this.Url = url;
		}
	}
}
