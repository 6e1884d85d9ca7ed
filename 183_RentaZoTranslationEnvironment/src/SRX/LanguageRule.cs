/*
 * Converts between the flat SRX rule list and SegmentationRulesData. In the flat list, non-break
 * rules are exceptions for the break rule that follows them. In SegmentationRulesData, each break
 * pattern names a list of its exception patterns. Each pattern is a rule's before and after parts
 * joined by Rule.Join and parsed back by Rule.Split.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using RentaZo.Languages;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.SegmentationRules;

namespace RentaZo.TranslationEnvironment.SRX
{
    /// <summary>
    /// Summary description for LanguagRule.
    /// </summary>
    [Serializable]
    public class LanguageRule
    {
        public RuleCollection Rules = new RuleCollection();
        public string LanguageRulename;
        public bool NameVerified;
        
        public LanguageRule()
        {  }

        /// <summary>
        /// Groups each break rule with the exception rules before it, and exception rules after the
        /// last break rule are not stored. With rules N1, B1, N2, B2 and collectExceptionRuless
        /// false, B1 gets [N1] and B2 gets [N2]. With true the list is never reset, so B2 gets [N1,
        /// N2].
        /// </summary>
        public static SegmentationRulesData ToSegmentationRulesData(LanguageRule lr, bool collectExceptionRuless) {
            SegmentationRulesData ret = new SegmentationRulesData();
            ret.RegexExtensionNames = new ListContainer();
            ret.SentenceMatchPatterns = new ListContainer();
            ListContainer splitpoint = new ListContainer();
            ret.SentenceMatchPatterns.Name = lr.LanguageRulename;
            for(int i = 0; i < lr.Rules.Count; i++)
            {
                if(lr.Rules[i].Break == false)
                {
                    splitpoint.Add(Rule.Join(lr.Rules[i]));
                }
                else
                {
                    splitpoint.Name = (object)Rule.Join(lr.Rules[i]);
                    ret.SentenceMatchPatterns.Add(splitpoint.Clone(), splitpoint.Name);

                    if (!collectExceptionRuless)
                        splitpoint = new ListContainer();
                }
            }

            return ret;
        }

        /// <summary>
        /// Rebuilds the flat list from the preprocessed regex list: for each break pattern, its
        /// exception rules come first and then the break rule, which is the order
        /// ToSegmentationRulesData reads. An exception shared by several break patterns appears
        /// once, at its first occurrence.
        /// </summary>
        public static LanguageRule FromSegmentationRulesData(SegmentationRulesData sd, string langName) {
            RulePreprocesser preProcessor = new RulePreprocesser();

            ListContainer regexList = preProcessor.CreateRegexList(sd.SentenceMatchPatterns, sd.RegexExtensionNames, 
                sd.CaseSensitiveAbbr, RegexOptions.Compiled);
            
            regexList = preProcessor.SplitTransform(regexList, true);
            regexList.Name = langName;

            LanguageRule ret = new LanguageRule();
            ret.LanguageRulename = regexList.Name.ToString();
                      
            Rule currentRule;
            RuleCollection uniqueness = new RuleCollection(); 
            
            for (int i = 0; i < regexList.Names.Count; i++)
            {
                ListContainer splitpointsForName = (ListContainer)regexList.List[i];
                for (int splitpointsCount = 0; splitpointsCount < splitpointsForName.List.Count; splitpointsCount++)
                {
                    currentRule = Rule.Split(splitpointsForName.List[splitpointsCount].ToString());
                    currentRule.Break = false;
                    // Contains compares before, after and Break by value; break rules skip this
                    // check and are always added.
                    if(!uniqueness.Contains(currentRule))
                    {
                        ret.Rules.Add(currentRule);
                        uniqueness.Add(currentRule);
                    }
                }
                currentRule = Rule.Split(splitpointsForName.Name.ToString());
                currentRule.Break = true;
                ret.Rules.Add(currentRule);
            }

            return ret;
        }
    }
}
