/*
 * Turns the languagerules and maprules read from an SRX file into LanguageRule entries named after
 * language display names. A reader feeds it in document order with AddLanguageRule,
 * AddRuleToLastLanguageRule, AddMapRule and AddLanguageMapToLastMapRule. It then calls
 * SetRuleNames, which resolves each languagemap pattern to the languages it matches and merges the
 * mapped rules into LanguageRules, one entry per name. File rules that no languagemap used are
 * kept only when their own name equals a language display name or is "Default". Reset empties all
 * three collections for the next file.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using RentaZo.Languages;

namespace RentaZo.TranslationEnvironment.SRX
{
    /// <summary>
    /// Summary description for LanguageRuleImportHelper.
    /// </summary>
    public class LanguageRuleImportHelper
    {       
        /// <summary>
        /// Output store, filled only by SetRuleNames, with one LanguageRule per name.
        /// </summary>
        public LanguageRuleCollection LanguageRules = new LanguageRuleCollection();
        /// <summary>
        /// Rules exactly as read; NameVerified marks those already merged into LanguageRules, and
        /// SetRuleNames removes those it cannot place.
        /// </summary>
        private LanguageRuleCollection languageRulesReadFromFile = new LanguageRuleCollection();
        private MapRuleCollection maprules = new MapRuleCollection();

        public LanguageRuleImportHelper()
        {
            
        }

        public void AddLanguageRule(LanguageRule languageRule) {
            languageRulesReadFromFile.Add(languageRule);
        }

        /// <summary>
        /// Appends to the most recently added language rule, so AddLanguageRule must come first;
        /// Last on an empty collection indexes -1 and throws.
        /// </summary>
        public void AddRuleToLastLanguageRule(Rule rule) {
            languageRulesReadFromFile.Last.Rules.Add(rule);
        }

        public void AddMapRule(MapRule mapRule) {          
            maprules.Add(mapRule);
        }

        /// <summary>
        /// Same ordering rule: AddMapRule must come first.
        /// </summary>
        public void AddLanguageMapToLastMapRule(LanguageMap languageMap) {           
            maprules.Last.LanguageMaps.Add(languageMap);
        }

        /// <summary>
        /// Works in two passes: the first follows every languagemap, and the second handles file
        /// rules no languagemap reached by deriving a languagemap from the rule's own name.
        /// </summary>
        public void SetRuleNames() {
            // Find actual rule names from language codes...
            for (int i = 0; i < maprules.Count; i++ )
            {
                for (int j = 0; j < maprules[i].LanguageMaps.Count; j++)
                {
                    string isoCode2LetterPattern = maprules[i].LanguageMaps[j].LanguagePattern;
                    if (isoCode2LetterPattern != ".*")  // Is it not just a default rule?
                    {
                        // Find language codes for iso2lettercodes:
                        List<string> rulenames = new List<string>();
                        // The pattern is tested against every known two-letter code and the
                        // three-letter codes of all matches are collected; unless anchored,
                        // IsMatch succeeds when the pattern occurs anywhere in the code.
                        Regex rx = new Regex(isoCode2LetterPattern);
                        foreach (LanguageAllDataItem item in LanguageData.LanguageDataItems)
                        {
                            if (rx.IsMatch(item.IsoCode2Letter))
                                rulenames.Add(item.IsoCode3Letter);
                        }

                        // Expects the languagemap's rule name to exist among the rules read from
                        // the file.
                        this.collectLanguageRulesForLanguages(maprules[i].LanguageMaps[j].LanguageRuleName, rulenames);
                    }
                    else // add "Default" language
                        this.collectLanguageRulesForLanguages(maprules[i].LanguageMaps[j].LanguageRuleName, new List<string>() { "Default" });
                }
            }
            // Guarantees that maprules[0] exists for the languagemaps generated below.
            if (maprules.Count == 0) // The "Default" language maprule may not be there, as .NET allows default rules...
                maprules.Add(new MapRule());

            // find and correct rulenames that are not corresponding to the .NET culture info names:
            int r = 0;
            // r advances only when the current rule stays, because RemoveAt shifts the next rule
            // to index r.
            while (r < languageRulesReadFromFile.Count)
            {                
                if(languageRulesReadFromFile[r].NameVerified == true)
                {
                    r++;
                }
                else
                {
                    if(languageRulesReadFromFile[r].LanguageRulename!="Default")
                    {
                        bool foundMatch = false;
                        
                        for (int j = 0; j < LanguageData.Languages.Length; j++)
                        {
                            // The rule name is compared with the DisplayName of each entry of
                            // LanguageData.Languages, and the first equal one wins.
                            Language currentLanguage = new Language(LanguageData.Languages[j]);

                            if (currentLanguage.DisplayName == languageRulesReadFromFile[r].LanguageRulename)
                            {
                                foundMatch = true;
                                languageRulesReadFromFile[r].NameVerified = true;
                                collectLanguageRulesForLanguage(currentLanguage.DisplayName, languageRulesReadFromFile[r]);

                                // Make a generic languagemap for the language
                                LanguageMap languageMap = new LanguageMap();
                                languageMap.LanguageRuleName = languageRulesReadFromFile[r].LanguageRulename;
                                // A language whose three-letter code maps to the two-letter code
                                // "xx" gets the pattern "xx.*".
                                languageMap.LanguagePattern = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(currentLanguage.LangCode) + ".*";
                                maprules[0].LanguageMaps.Add(languageMap);

                                break;
                            }
                        }

                        if(foundMatch)
                        {
                            r++;
                        }
                        else
                        {
                            // A rule whose name matches no language is dropped and never reaches
                            // LanguageRules.
                            languageRulesReadFromFile.RemoveAt(r);
                        }
                    }
                    else
                    {
                        languageRulesReadFromFile[r].NameVerified = true;
                        collectLanguageRulesForLanguage("Default", languageRulesReadFromFile[r]);
                        
                        // Make a generic languagemap for the language
                        LanguageMap languageMap = new LanguageMap();
                        languageMap.LanguageRuleName = languageRulesReadFromFile[r].LanguageRulename;
                        languageMap.LanguagePattern = ".*";
                        maprules[0].LanguageMaps.Add(languageMap);
                        
                        r++;
                    }
                }                
            }           
        }
           
        /// <summary>
        /// Merges one file rule into the store under the DisplayName of a Language built from each
        /// given code, then marks it verified so the second pass of SetRuleNames skips it. With an
        /// empty list nothing is merged, but the rule is still marked.
        /// </summary>
        private void collectLanguageRulesForLanguages(string languageRuleName, List<string> rulenames)
        {
            LanguageRule temprule = languageRulesReadFromFile.GetLanguageRuleByName(languageRuleName);
            for (int i = 0; i < rulenames.Count; i++)
            {
                string langName = new Language(rulenames[i]).DisplayName;
                collectLanguageRulesForLanguage(langName, temprule);
            }
            temprule.NameVerified = true;
        }

        /// <summary>
        /// If a rule for the language already exists, only rules it lacks are added; otherwise the
        /// new entry gets its own RuleCollection holding a copy of the file rule's rules.
        /// </summary>
        private void collectLanguageRulesForLanguage(string langName, LanguageRule lrReadFromFile)
        {
            LanguageRule lrInStore = LanguageRules.GetLanguageRuleByName(langName);
            if (lrInStore != null)
            {
                // A rule equal by value to one already stored is skipped; the Rule objects are
                // shared with the file rule, not copied.
                foreach (Rule r in lrReadFromFile.Rules)
                {
                    if(!lrInStore.Rules.Contains(r))
                        lrInStore.Rules.Add(r);
                }
            }

            else
            {
                LanguageRule temprule = new LanguageRule();
                temprule.LanguageRulename = langName;
                temprule.NameVerified = true;
                temprule.Rules = new RuleCollection();
                foreach (Rule r in lrReadFromFile.Rules)
                    temprule.Rules.Add(r);
                LanguageRules.Add(temprule);
            }
        }

        /// <summary>
        /// Clears the output, the file rules and the maprules so the next file starts empty.
        /// </summary>
        public void Reset()
        {
            LanguageRules.Clear();
            this.languageRulesReadFromFile.Clear();
            maprules.Clear();
        }
    }
   
}
