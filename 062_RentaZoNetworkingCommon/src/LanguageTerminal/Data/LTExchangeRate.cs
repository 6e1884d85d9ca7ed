/*
 * Serializable rate from one currency code to another with its creation time; Rate may be null.
 */
using System;

namespace RentaZo.Networking.Common.LanguageTerminal.Data
{
	[Serializable]
	public class LTExchangeRate
	{
		public DateTime CreatedAt;

		public string CurrencyFrom;
		public string CurrencyTo;

		public decimal? Rate;
	}
}
