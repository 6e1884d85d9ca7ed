/*
 * Bit flags for cost problems that can be combined, for example 1 | 4 = 5.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.LanguageTerminal
{
	[Flags]
	public enum CostCalculationIssue
	{
		None = 0,
		NotAllFilesAreAnalyzed = 1,
		VendorWithoutPricing = 2,
		NotAllExchangeRatesAvailable = 4,
	}
}
