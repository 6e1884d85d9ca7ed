/*
 * Named link targets; Index is the 0 default.
 */
using System;

namespace RentaZo.Networking.Common.LanguageTerminal
{
	public enum AuthenticatedLink
	{
		Index,
		Profile,
		Storage,
		Project,
		Vendor,
		Login
	}
}
