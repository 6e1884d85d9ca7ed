/*
 * Serializable message that carries one AuthenticatedLink, fixed at construction in a readonly
 * field.
 */
using System;

namespace RentaZo.Networking.Common.LanguageTerminal
{
	[Serializable]
	public class GetAuthenticatedLinkRequest
	{
		public readonly AuthenticatedLink Link;

		public GetAuthenticatedLinkRequest(AuthenticatedLink link)
		{
			this.Link = link;
		}
	}
}
