/*
 * Serializable, readonly price with its currency string, both fixed at construction.
 */
using System;

namespace RentaZo.Networking.Common.LanguageTerminal.UC3
{
	[Serializable]
	public class FlatFee
	{
		public readonly decimal Price;
		public readonly string Currency;

		public FlatFee(decimal price, string currency)
		{
			Price = price;
			Currency = currency;
		}
	}
}
