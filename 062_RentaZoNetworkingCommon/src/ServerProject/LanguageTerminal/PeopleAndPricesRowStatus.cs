/*
 * Serializable row status; Unprocessed is 0, the default value.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.LanguageTerminal
{
	[Serializable]
	public enum PeopleAndPricesRowStatus
	{
		Unprocessed = 0,
		Found,
		NoLtUser,
		NoPricingStrategy,
	}
}
