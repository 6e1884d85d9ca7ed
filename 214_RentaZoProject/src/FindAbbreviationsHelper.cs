using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using RentaZo.TranslationEnvironment.SegmentationRules;

namespace RentaZo.Project
{
    /// <summary>
    /// A class for finding abbreviations used in a given context
    /// </summary>
    public class FindAbbreviationsHelper
    {
        /// <summary>
        /// Finds abbreviations in the given paragraphs by means of an abbreviation finder
        /// </summary>
        /// <param name="docData">data which contain information about paragraphs with segments and their text and language</param>
        /// <param name="justRules">already defined rules</param>
        /// <param name="existingLists">lists of abbreviations which are used in the context</param>
        /// <param name="abbreviations">the potential abbreviations found</param>
        public static void FindAbbreviations(RentaZo.TranslationEnvironment.SegmentationRules.SegmentationRuleHelper.DocParagraphsWithLanguage docData, List<Regex> justRules, string[][] existingLists, out List<string> abbreviations)
        {
            // Set before the try, so callers get an empty list rather than null when the finder
            // fails.
            abbreviations = new List<string>();
            try
            {
                List<CoreStructures.Segment> docParagraphs = docData.Paragraphs;
                string langCode = docData.LanguageCode;
                AbbreviationFinder finder = new AbbreviationFinder(docParagraphs, langCode, justRules, existingLists);
                List<string> locAbbreviations = finder.Abbreviations;
                abbreviations = locAbbreviations;
            }
            catch (Exception ex)
            {
                // The exception is handed to the shared handler and not rethrown, so a failure
                // shows up only as an empty result.
                Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(ex, true);
            }
        }
    }
}
