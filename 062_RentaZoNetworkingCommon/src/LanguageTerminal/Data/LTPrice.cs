/*
 * Serializable pair of a decimal amount and its currency string, both set by the constructor.
 */
using System;

namespace RentaZo.Networking.Common.LanguageTerminal.Data
{
	[Serializable]
	public class LTPrice
	{
		public decimal Amount;
		public string Currency;

		public LTPrice(decimal amount, string currency)
		{
			Amount = amount;
			Currency = currency;
		}
	}
}
