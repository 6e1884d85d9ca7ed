/*
 * Scores pricing strategies against a vendor, user type, project activity, language pair and
 * keyword string, and picks the highest-scoring one. CalculatePriceFitness adds points for
 * activity, vendor and language-pair matches, plus two per shared keyword.
 * DetermineBestFittingPricingStrategy scores each strategy in order and keeps the first one with
 * the strictly highest score of at least 15.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.Security.LT;

namespace RentaZo.Networking.Common.LanguageTerminal.UC3
{
	// Its callers (120's price offer selector and people-and-prices view) pass RentaZo.Security.LT's type, which this namespace's own LTUserType would shadow.
	using LTUserType = RentaZo.Security.LT.LTUserType;

	public class PricingStrategyFitnessHelper
	{
		/// <summary>
		/// Points are awarded as follows. Activity: a project override gives 5 and a matching
		/// activity gives 20. Vendor: Any gives 5, a matching external/contractor or in-house user
		/// type gives 5, and an exact id gives 19. Language pair: none gives 5 and an exact match
		/// gives 18. For example, Translation for a Translator, an exact vendor, an exact pair and
		/// one shared keyword give 20+19+18+2 = 59.
		/// </summary>
		public static int CalculatePriceFitness(PricingStrategy pricingStrategy, Guid vendorLTId, LTUserType userLTType,
			UC3ProjectActivities projectActivity, LanguagePair languagePair, string keywords)
		{
			int sortWeight = 0;

			if (pricingStrategy.Activity == UC3PricingStrategyActivities.ProjectOverride)
			{
				sortWeight += 5;
			}
			else
			{
				// This is reached only for non-override strategies. A project activity outside the
				// three cases throws, while a mismatched strategy activity just adds nothing.
				switch (projectActivity)
				{
					case UC3ProjectActivities.Translator:
						if (pricingStrategy.Activity == UC3PricingStrategyActivities.Translation)
						{
							sortWeight += 20;
						}
						break;
					case UC3ProjectActivities.Reviewer1:
						if (pricingStrategy.Activity == UC3PricingStrategyActivities.Review1)
						{
							sortWeight += 20;
						}
						break;
					case UC3ProjectActivities.Reviewer2:
						if (pricingStrategy.Activity == UC3PricingStrategyActivities.Review2)
						{
							sortWeight += 20;
						}
						break;
					default:
						throw new ArgumentException("Unexpected activity");
				}
			}

			// Vendor 19
			switch (pricingStrategy.Vendor.Type)
			{
				case PricingStrategyVendorType.Any:
					sortWeight += 5;
					break;
				case PricingStrategyVendorType.AnyExternal:
					if (userLTType == LTUserType.External || userLTType == LTUserType.Contractor)
						sortWeight += 5;
					break;
				case PricingStrategyVendorType.AnyInHouse:
					if (userLTType == LTUserType.InHouse)
						sortWeight += 5;
					break;
				case PricingStrategyVendorType.Normal:
					// Comparing a Guid with a null Guid? is false, so a Normal vendor without an
					// id never scores here.
					if (vendorLTId == pricingStrategy.Vendor.Id)
						sortWeight += 19;
					break;
			}

			// Language pair 18
			if (pricingStrategy.LanguagePair == null)
			{
				sortWeight += 5;
			}
			else
			{
				// The == operator compares strings ordinally and is case-sensitive. languagePair
				// and its Source and Target must be non-null when the strategy has a pair.
				if (pricingStrategy.LanguagePair.SourceLangCode == languagePair.Source.LangCode &&
				    pricingStrategy.LanguagePair.TargetLangCode == languagePair.Target.LangCode)
				{
					sortWeight += 18;
				}
			}

			// Keywords
			sortWeight += CalculatePointsForKeywords(pricingStrategy.Description, keywords);

			return sortWeight;
		}

		private static int CalculatePointsForKeywords(string pricingStrategyDescription, string keywords)
		{
			// Null or empty keywords, or a null or empty description, score 0.
			if (string.IsNullOrEmpty(keywords) || string.IsNullOrEmpty(pricingStrategyDescription))
				return 0;

			// Splitting with null separators breaks on whitespace, and ToLower uses the current
			// culture. The sets drop duplicates, so a repeated word counts once. For example, the
			// description "Urgent legal text" and the keywords "legal LEGAL medical" share one
			// word, giving 2 points.
			var strategyDescription = new HashSet<string>(pricingStrategyDescription.ToLower().Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
			var keywordSet = new HashSet<string>(keywords.ToLower().Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
			var numOfKeywordsFound = strategyDescription.Intersect(keywordSet).Count();
			return numOfKeywordsFound * 2;
		}

		/// <summary>
		/// Determines which pricing strategy is the best fit for the given input parameters.
		/// </summary>
		public static PricingStrategy DetermineBestFittingPricingStrategy(PricingStrategy[] pricingStrategies, Guid vendorLTId, LTUserType userLTType,
			UC3ProjectActivities projectActivity, LanguagePair languagePair, string keywords)
		{
			// With an empty array, or with no strategy reaching the threshold, the method returns
			// null.
			var highestSortWeight = -1;
			PricingStrategy chosenStrategy = null;
			for (int i = 0; i < pricingStrategies.Length; i++)
			{
				var fitness = CalculatePriceFitness(pricingStrategies[i], vendorLTId, userLTType, projectActivity, languagePair, keywords);
				// 15 is the minimum threshold here
				if (fitness >= 15 && fitness > highestSortWeight)
				{
					highestSortWeight = fitness;
					chosenStrategy = pricingStrategies[i];
				}
			}

			return chosenStrategy;
		}
	}
}
