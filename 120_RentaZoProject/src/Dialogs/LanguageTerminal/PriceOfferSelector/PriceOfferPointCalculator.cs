/*
 * Scores how well a price offer's details fit a given client, activity and language pair by
 * summing three PricingStrategyRanking.CalculatePoints results, one per criterion, each called
 * with its own pair of integer arguments. The language pair is first converted to
 * LanguagePairDisplayed, with Guid.Empty as its id, so both sides of that comparison have the same
 * type.
 */
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Data;
using Bridarix.Utils;
using System;

namespace RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector
{
    public class PriceOfferPointCalculator
    {
        public static int CalculatePoints(PriceOfferDetailsViewModel details, LTClient client, LTPricingStrategy.Activities activity, LTLanguagePair languagePair)
        {
            LanguagePairDisplayed languagePairDisplayed = null;

            // A null pair or a null client is not rejected; it is passed on to the ranking call as
            // null.
            if (languagePair != null)
            {
                languagePairDisplayed = new LanguagePairDisplayed(Guid.Empty, new Language(languagePair.SourceLanguage), new Language(languagePair.TargetLanguage));
            }

            var result = 0;
            result += PricingStrategyRanking.CalculatePoints(details.Activity.ToString(), activity.ToString(), 20, 5);
            result += PricingStrategyRanking.CalculatePoints(details.Client, client?.Name, 19, 5);
            result += PricingStrategyRanking.CalculatePoints(details.LanguagePair, languagePairDisplayed, 18, 5);

            return result;
        }
    }
}
