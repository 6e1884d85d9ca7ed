/*
 * Builds a SegmentationHandler from project segmentation-rule resources for a language pair, then
 * pulls regex rules and abbreviation lists from its list containers. PrepareSegHandler must run
 * first. It replaces the caller's handler, opens the source rules and then the target rules, and
 * rebuilds both regex lists. CreateCustomLists, GetAbbreviations and GetRules then work on the
 * containers the handler produces. If a rule resource fails to open, the failure goes to the
 * application exception handler and PrepareSegHandler returns false instead of throwing.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.CoreStructures;
using RentaZo.Common.Application;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationEnvironment.SegmentationRules
{
    public class SegmentationRuleHelper
    {
        /// <summary>
        /// Pairs a list of segments with a language code. Both are set only in the constructor.
        /// </summary>
        public class DocParagraphsWithLanguage
        {
            public List<Segment> Paragraphs { get; private set; }

            public string LanguageCode { get; private set; }

            public DocParagraphsWithLanguage(List<Segment> paragraphs, string langCode)
            {
                Paragraphs = paragraphs;
                LanguageCode = langCode;
            }
        }

        public static bool PrepareSegHandler(ProjectResourceRegistry segmentationRuleResources, ref SegmentationHandler segmentationHandler, LanguagePair langPair)
        {
            // The new handler is stored through the ref parameter before any rule is opened. On a
            // false return the caller therefore holds a partly configured handler.
            segmentationHandler = new SegmentationHandler();


            segmentationHandler.SourceSegmentationLanguage = langPair.Source;
            segmentationHandler.TargetSegmentationLanguage = langPair.Target;

            ResourceRef sourceRef = segmentationRuleResources.GetSingleResource(langPair.Source.LangCode);
            ResourceRef targetRef = segmentationRuleResources.GetSingleResource(langPair.Target.LangCode);

            bool ret = true;
            if (false == openSegRule(sourceRef, false, segmentationHandler))
                return false;

            // When source and target codes are equal, the target reuses the source rules data and
            // the resource is not opened a second time.
            if (langPair.Source.LangCode != langPair.Target.LangCode)
            {
                if (false == openSegRule(targetRef, true, segmentationHandler))
                    return false;
            }
            else
            {
                segmentationHandler.TargetSegmentationRulesData = segmentationHandler.SourceSegmentationRulesData;
            }

            // Both regex lists are rebuilt only after source and target rules data are in place.
            segmentationHandler.UpdateSourceRegexList();
            segmentationHandler.UpdateTargetRegexList();

            return ret;
        }

        public static ListContainer CreateCustomLists(SegmentationHandler segmHandler)
        {
            return segmHandler.RulePreprocesser.SplitTransform(segmHandler.SourceRegexExtensionNames, false);
        }

        public static List<string> GetAbbreviations(ListContainer customLists, string listName)
        {
            List<string> ret = new List<string>();
            // Returns an empty list when no list has that name or when the named entry is null.
            // Each item is added by its ToString value.
            int index = customLists.FindName(listName);
            if (index < 0)
                return ret;

            // The direct cast lets a null entry through to the check below. A non-null entry of
            // another type throws InvalidCastException.
            ListContainer abbrList = (ListContainer)customLists.List[index];
            if (null == abbrList)
                return ret;

            foreach (object o in abbrList.List)
                ret.Add(o.ToString());

            return ret;
        }

        public static List<Regex> GetRules(ListContainer sentenceRegexList)
        {
            FullyResolvedSegRule rule = new FullyResolvedSegRule(sentenceRegexList);
            // Copies the rules into a new list, so callers can change the result without touching
            // the rule object.
            return new List<Regex>(rule.RulesWithoutExceptions);
        }

        private static bool openSegRule(ResourceRef sRef, bool isTarget, SegmentationHandler segmentationHandler)
        {
            try
            {
                if (isTarget)
                {
                    segmentationHandler.OpenTargetSegmentationRule(sRef);
                }
                else
                {
                    segmentationHandler.OpenSourceSegmentationRule(sRef);
                }

                return true;
            }
            catch (System.Exception ex)
            {
                // The open failure is wrapped with a localized caption and passed to the shared
                // exception handler. It is then reported to the caller as false.
                string caption = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.SegruleUnavailable");
                RentazoAppException rentazoEx = new RentazoAppException(caption, ex);
                Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(rentazoEx, true);
                return false;
            }
        }
    }
}
