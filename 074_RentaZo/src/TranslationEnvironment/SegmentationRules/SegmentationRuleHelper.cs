/*
 * Helpers for setting up a SegmentationHandler for a language pair and for reading lists out of
 * its loaded rules. PrepareSegHandler looks up a rule resource for each language in a
 * ProjectResourceRegistry and opens it through OpenSegRule. OpenSegRule turns any failure into a
 * reported error and a false result. After setup, CreateCustomLists, GetAbbreviations and GetRules
 * pull extension lists, abbreviations and regexes from the handler's rule data.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Bridarix.Utils.Application;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.ResFx;
using RentaZo.Languages;
using RentaZo.Common.Framework;
using Segment = RentaZo.CoreStructures.Segment;
using ExceptionHandler = RentaZo.Common.Application.ExceptionHandler;

namespace RentaZo.TranslationEnvironment.SegmentationRules
{
	
	public class SegmentationRuleHelper
	{
        /// <summary>
        /// Pairs a list of segments with the language code they are in. The setters are private, so
        /// both references are fixed once the object is built.
        /// </summary>
        public class DocParagraphsWithLanguage
        {
            public List<Segment> Paragraphs { get; private set; }
            public string LanguageCode { get; private set; }
            public DocParagraphsWithLanguage(List<Segment> paragraphs, string langCode)
            {
                this.Paragraphs = paragraphs;
                this.LanguageCode = langCode;
            }
        }

        /// <summary>
        /// A new handler is always assigned through the ref parameter, even when false is returned,
        /// so on failure the caller holds a partly initialized handler. Both resources are looked
        /// up before any rule is opened.
        /// </summary>
        public static bool PrepareSegHandler(ProjectResourceRegistry segmentationRuleResources, ref SegmentationHandler segmentationHandler, LanguagePair langPair)
        {
            segmentationHandler = new SegmentationHandler();
            segmentationHandler.SourceSegmentationLanguage = langPair.Source;
            segmentationHandler.TargetSegmentationLanguage = langPair.Target;
            ResourceRef sRef1 = segmentationRuleResources.GetSingleResource(langPair.Source.LangCode);
            ResourceRef sRef2 = segmentationRuleResources.GetSingleResource(langPair.Target.LangCode);
            bool result = true;
            if (!OpenSegRule(sRef1, false, segmentationHandler))
                return false;
            // When the source and target codes are equal, the target rules are not opened again.
            // Instead they point to the same rules data object as the source.
            if (langPair.Source.LangCode != langPair.Target.LangCode)
            {
                if (!OpenSegRule(sRef2, true, segmentationHandler))
                    return false;
            }
            else
                segmentationHandler.TargetSegmentationRulesData = segmentationHandler.SourceSegmentationRulesData;
            // The regex lists are rebuilt only after both rule sets are in place, so they reflect
            // the rules just loaded, or the shared rules in the same-language case.
            segmentationHandler.UpdateSourceRegexList();
            segmentationHandler.UpdateTargetRegexList();
            return result;
        }

        public static ListContainer CreateCustomLists(SegmentationHandler segmHandler)
        {
            return segmHandler.RulePreprocesser.SplitTransform(segmHandler.SourceRegexExtensionNames, false);
        }

        /// <summary>
        /// Returns an empty list in two cases: when no list has that name (FindName gives a
        /// negative index) or when the entry found is null. Otherwise each item is turned into a
        /// string with ToString.
        /// </summary>
        public static List<string> GetAbbreviations(ListContainer customLists, string listName)
        {
            List<string> ret = new List<string>();
            int listIndex = customLists.FindName(listName);
            if (listIndex < 0)
                return ret; //empty list
            ListContainer abbrevList = (ListContainer)customLists.List[listIndex];
            if (abbrevList == null)
                return ret; //empty list
            foreach (Object item in abbrevList.List)
                ret.Add(item.ToString());
            return ret;
        }

        /// <summary>
        /// Copies RulesWithoutExceptions into a new list, so the caller can change the result
        /// without touching the resolved rule's own collection.
        /// </summary>
        public static List<Regex> GetRules(ListContainer sentenceRegexList)
        {
            FullyResolvedSegRule rule = new FullyResolvedSegRule(sentenceRegexList);
            return new List<Regex>(rule.RulesWithoutExceptions);
        }

        //Private methods----------------------------------------------------------------
        //-------------------------------------------------------------------------------
        public static bool OpenSegRule(ResourceRef sRef, bool isTarget, SegmentationHandler segmentationHandler)
        {
            // Any exception from opening the rule is wrapped with a localized message and passed
            // to the application exception handler, and the method returns false instead of
            // rethrowing.
            try
            {
                if (isTarget)
                    segmentationHandler.OpenTargetSegmentationRule(sRef);
                else
                    segmentationHandler.OpenSourceSegmentationRule(sRef);
                return true;
            }
            catch (Exception ex)
            {
                string msg = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.SegruleUnavailable");
                RentazoAppException orgExc = new RentazoAppException(msg, ex);
                ExceptionHandler.Instance.ProcessException(orgExc, true);
                return false;
            }
        }
	}
}
