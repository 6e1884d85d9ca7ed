/*
 * Serializable, mutable description of one pricing strategy: id, vendor, activity, description,
 * optional language pair, currency, unit, unit price and weights. The parameterless constructor
 * leaves every reference field null. The fitness helper reads Vendor.Type directly, so any
 * strategy scored there needs a Vendor.
 */
using System;
using RentaZo.Networking.Common.LanguageTerminal.Data;

namespace RentaZo.Networking.Common.LanguageTerminal.UC3
{
	[Serializable]
	public class PricingStrategy
	{
		public Guid StrategyId;
		public PricingStrategyVendor Vendor;
		public UC3PricingStrategyActivities Activity;
		public string Description;
		public PricingStrategyLanguagePair LanguagePair;
		public string Currency;
		public UC3Units Unit;
		public decimal UnitPrice;
		public LTWeightVector Weights;

		public PricingStrategy()
		{
		}

		public PricingStrategy(Guid strategyId, PricingStrategyVendor vendor, UC3PricingStrategyActivities activity, string description,
			PricingStrategyLanguagePair languagePair, string currency, UC3Units unit, decimal unitPrice, LTWeightVector weights)
		{
			StrategyId = strategyId;
			Vendor = vendor;
			Activity = activity;
			Description = description;
			LanguagePair = languagePair;
			Currency = currency;
			Unit = unit;
			UnitPrice = unitPrice;
			Weights = weights;
		}
	}
}
