/*
 * Manages named pseudo-translation configurations stored in the settings object and applies one of
 * them to a segment. An index dictionary maps each language code pair to the single configuration
 * that owns it. The constructor builds that index from the stored list, and the save, move and
 * delete methods keep it in step. Pairs unmarked in the UI wait in a pending list until the next
 * save. SaveConfiguration strips pairs owned by another configuration and shows a resolver dialog,
 * restoring the previous state on cancel. TransformSegment runs a fixed chain of private steps,
 * each rebuilding the segment through SegmentBuilder, per change-tracking range where
 * splitToRanges is used, with word positions shifted past tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.CoreStructures;
using System.Xml.Serialization;
using Bridarix.Utils;
using System.Windows.Forms;
using RentaZo.Common;
using Segment = RentaZo.CoreStructures.Segment;


namespace RentaZo.PseudoMT
{
    public class PseudoMTConfigurationManager
    {
        /// <summary>
        /// Its GeneralSettings.Configurations list is the stored list that every lookup, save and
        /// delete here reads and changes in place.
        /// </summary>
        private readonly PseudoMTSettings settings;
        /// <summary>
        /// Reset to false only when SaveConfiguration stores a configuration; nothing in this class
        /// sets it to true.
        /// </summary>
        internal bool unsavedChanges = false;
        internal bool newConfigCreated = false;
        /// <summary>
        /// Stride cycle used by splitSomeWords and joinSomeWords: probes advance by 5, then 8, then
        /// 13 positions after each hit, and fall back to 5 after a miss.
        /// </summary>
        private SplitJoinSteps steps = new SplitJoinSteps(5,8,13);
        /// <summary>
        /// Index from a code pair to the one configuration name owning it. Keys compare by source
        /// and target code through the custom comparer, so separate LangCodePair instances with the
        /// same codes hit the same entry.
        /// </summary>
        internal Dictionary<LangCodePair, String> languageCodePairConfigName;
        /// <summary>
        /// Filled by DeleteLanguagePairFromConfig. The save methods drop index entries for these
        /// pairs, and SaveConfiguration clears the list.
        /// </summary>
        internal List<LangCodePair> languagePairsToBeDeleted;
        /// <summary>
        /// Localized names of every script except None, filled once by initScripts.
        /// </summary>
        internal List<String> supportedScripts;

        public PseudoMTConfigurationManager(PseudoMTSettings settings)
        {
            this.settings = settings;
            // Without the comparer, lookups would use LangCodePair's own equality, and pairs from
            // different configuration objects might not match.
            languageCodePairConfigName = new Dictionary<LangCodePair, String>(new LanguageCodePairComparer());
            supportedScripts = new List<String>();
                
            foreach (PseudoMTConfiguration config in settings.GeneralSettings.Configurations)
            {
                foreach (LangCodePair codePair in config.LanguageCodePairs)
                {
                    // When two configurations claim the same pair, the first in list order wins.
                    // Later claimants keep the pair in their own list but not in the index.
                    if (!languageCodePairConfigName.ContainsKey(codePair))
                    {
                        languageCodePairConfigName.Add(codePair, config.Name);
                    }
                }
                // Every stored configuration is given the current fallback name once, at
                // construction.
                config.SetFallbackConfigurationName(settings.GeneralSettings.FallbackConfigurationName);
            }

            // Must exist before any save method runs, since all of them iterate it.
            languagePairsToBeDeleted = new List<LangCodePair>(); //collection used in case user unmarks a code pair
            initScripts();
        }

        /// <summary>
        /// The pair must already be indexed, or the indexer throws KeyNotFoundException. The owner
        /// must exist by name, or Single throws. A target not yet stored is stored first so later
        /// name lookups find it. The pair is then removed from the old owner, repointed in the
        /// index and added to the target. Finally the target is stored again, replacing the entry
        /// with the same name.
        /// </summary>
        public void MoveExistingLanguagePair(LangCodePair codePair, PseudoMTConfiguration moveToThisConfig)
        {
            PseudoMTConfiguration current = GetConfigurationByName(languageCodePairConfigName[codePair]);

            if (!ExistsConfiguration(moveToThisConfig.Name))
            {
                storeConfigChanges(moveToThisConfig);
            }

            // RemoveAll uses EqualsExtension, so every entry equal to the pair goes, not only the
            // given instance.
            current.LanguageCodePairs.RemoveAll(
                delegate(LangCodePair c) { return c.EqualsExtension(codePair); }
            );
            languageCodePairConfigName[codePair] = moveToThisConfig.Name;
            moveToThisConfig.LanguageCodePairs.Add(codePair);

            storeConfigChanges(moveToThisConfig);
        }
        /// <summary>
        /// Both scripts must be chosen, and the substitution strings must have equal length because
        /// substituteCharacters pairs them by position. With unequal lengths, substitution is
        /// skipped.
        /// </summary>
        public bool isConfigValid(PseudoMTConfiguration config)
        {
            return config.SourceScript != PseudoMTConfiguration.Script.None && config.TargetScript != PseudoMTConfiguration.Script.None && 
                config.CustomReplace.SourceChars.Length == config.CustomReplace.TargetChars.Length;
        }

        /// <summary>
        /// Returns the settings list itself, so callers that change it change the stored
        /// configurations.
        /// </summary>
        public List<PseudoMTConfiguration> GetConfigurationsList()
        {
            return settings.GeneralSettings.Configurations;
        }

        /// <summary>
        /// Appends without updating the index or checking the name. Names must stay unique, because
        /// every lookup by name goes through Single or SingleOrDefault.
        /// </summary>
        public void SaveConfigurationToNewListItem(PseudoMTConfiguration config)
        {
            settings.GeneralSettings.Configurations.Add(config);
        }

        /// <summary>
        /// Replaces the stored configuration named targetConfig.Name with the content of
        /// sourceConfig. The stored target is looked up again by name. Its pairs leave the index,
        /// and all of sourceConfig's pairs are indexed under the target name, the indexer
        /// overwriting any previous owner. The stored source is deleted, the source object takes
        /// the target name, and SaveConfiguration replaces the old target entry by name.
        /// </summary>
        public void SaveConfigurationWithExistingName(PseudoMTConfiguration sourceConfig, PseudoMTConfiguration targetConfig)
        {
            targetConfig = GetConfigurationByName(targetConfig.Name);
            // Pending deletions apply only where the source configuration still owns the pair.
            // Pairs owned by another configuration keep their entry.
            foreach (LangCodePair codePair in languagePairsToBeDeleted)
            {
                if (languageCodePairConfigName.ContainsKey(codePair) && languageCodePairConfigName[codePair].Equals(sourceConfig.Name))
                {
                    languageCodePairConfigName.Remove(codePair);
                }
            }
            foreach (LangCodePair codePair in targetConfig.LanguageCodePairs)
            {
                languageCodePairConfigName.Remove(codePair);
            }
            foreach (LangCodePair codePair in sourceConfig.LanguageCodePairs)
            {
                languageCodePairConfigName[codePair] = targetConfig.Name;
            }
           
            // Renaming comes after DeleteConfigurationByName because that call finds the stored
            // source by its old name.
            PseudoMTConfiguration config = sourceConfig;
            DeleteConfigurationByName(sourceConfig.Name);
            config.Name = targetConfig.Name;
            targetConfig = config;
            SaveConfiguration(targetConfig);
        }

        /// <summary>
        /// Renames first so that SaveConfiguration checks ownership against the new name. Pairs
        /// indexed under the old name move to the new one, and pairs not yet indexed are added.
        /// Pairs owned by other configurations are left for SaveConfiguration to report as
        /// conflicts. The configuration under the old name is deleted only if the save succeeds. A
        /// cancelled conflict dialog returns false with config.Name still set to the new name.
        /// </summary>
        public Boolean SaveConfigurationWithNewName(PseudoMTConfiguration config, string newName)
        {
            String oldName = config.Name;
            config.Name = newName;
            
            foreach (LangCodePair codePair in config.LanguageCodePairs)
            {   
                if (languageCodePairConfigName.ContainsKey(codePair))
                {
                    if (languageCodePairConfigName[codePair].Equals(oldName))
                    {
                        languageCodePairConfigName[codePair] = config.Name;
                    }                   
                }
                else
                {
                    // Safe to call Add here because the ContainsKey test above proved the pair is
                    // absent.
                    AddLanguagePairToList(newName, codePair);
                }
            }

            // Pending deletions are matched against the old name, since the index still holds that
            // name for pairs not carried over in the loop above.
            foreach (LangCodePair codePair in languagePairsToBeDeleted)
            {
                if (languageCodePairConfigName.ContainsKey(codePair) && languageCodePairConfigName[codePair].Equals(oldName))
                {
                    languageCodePairConfigName.Remove(codePair);
                }
            }

            Boolean configSaved = SaveConfiguration(config);
            
            if (configSaved)
            {
                DeleteConfigurationByName(oldName);
            }
            return configSaved;
        }

        /// <summary>
        /// Stores config after resolving pair conflicts and returns false only when the user
        /// cancels the resolver dialog. The backup is a separate list holding the same pair
        /// objects, so conflicts can be stripped from config and put back on cancel.
        /// </summary>
        public Boolean SaveConfiguration(PseudoMTConfiguration config)
        {
            List<LangCodePair> backupConfigLangCodePairs = new List<LangCodePair>();
            backupConfigLangCodePairs.AddRange(config.LanguageCodePairs);
           
            // Applies deletions from the pending list where this configuration owns the pair, then
            // empties the list. The list is not refilled on cancel.
            foreach (LangCodePair codePair in languagePairsToBeDeleted)
            {
                if (languageCodePairConfigName.ContainsKey(codePair) && languageCodePairConfigName[codePair].Equals(config.Name))
                {
                    languageCodePairConfigName.Remove(codePair);
                }
            }
            languagePairsToBeDeleted.Clear();

            List<LangCodePair> codeConflicts = new List<LangCodePair>();
            // A pair indexed under another name becomes a conflict. An unindexed pair is claimed
            // for config immediately, before the dialog. For example, if config "A" lists en-de
            // and en-fr and the index holds en-de for "B", then en-fr is indexed to "A" and en-de
            // becomes a conflict.
            foreach (LangCodePair codePair in config.LanguageCodePairs)
            {
                if (languageCodePairConfigName.ContainsKey(codePair))  //exista conflict
                {
                    if (!languageCodePairConfigName[codePair].Equals(config.Name))
                    {
                        codeConflicts.Add(codePair);
                    }
                }
                else
                {
                    AddLanguagePairToList(config.Name, codePair);
                }
            }
            //Aici exista conflicte
            foreach (LangCodePair codePair in codeConflicts)
            {
                // Conflicting pairs are taken out of config before the dialog, so the dialog and
                // any later store see only the pairs config may keep.
                config.LanguageCodePairs.Remove(codePair);
            }
            if (codeConflicts.Count > 0)
            {
                PseudoMTLanguageConflictResolverForm resolverForm = new PseudoMTLanguageConflictResolverForm(settings, config, codeConflicts, false);
                resolverForm.ShowDialog();
                if (resolverForm.DialogResult == DialogResult.OK)
                {
                    storeConfigChanges(config);
                    unsavedChanges = false;
                    newConfigCreated = false;
                }
                else
                {
                    // Cancel puts the original pair list back and rebuilds the whole index from
                    // the stored configurations with the constructor's first-claim-wins rule. This
                    // discards pairs claimed earlier in this call as well as pending deletions
                    // already applied.
                    config.LanguageCodePairs = backupConfigLangCodePairs;
                    languageCodePairConfigName.Clear();
                    foreach (PseudoMTConfiguration cfg in settings.GeneralSettings.Configurations)
                    {
                        foreach (LangCodePair codePair in cfg.LanguageCodePairs)
                        {
                            if (!languageCodePairConfigName.ContainsKey(codePair))
                            {
                                languageCodePairConfigName.Add(codePair, cfg.Name);
                            }
                        }
                    }
                    return false;
                }
            }
            else //Nu exista conflicte
            {
                storeConfigChanges(config);
                unsavedChanges = false;
                newConfigCreated = false;
            }

            return true;
        }
     
        /// <summary>
        /// Replaces the stored configuration whose name matches config.Name, or adds config if
        /// there is none. The replacement goes to the end of the list, which changes list order.
        /// SingleOrDefault throws if two stored configurations share the name.
        /// </summary>
        private void storeConfigChanges(PseudoMTConfiguration config)
        {
            PseudoMTConfiguration oldConfig = settings.GeneralSettings.Configurations.SingleOrDefault(c => c.Name.Equals(config.Name));
            if (oldConfig != null)
            {
                settings.GeneralSettings.Configurations.Remove(oldConfig);
            }
            settings.GeneralSettings.Configurations.Add(config);
        }

        /// <summary>
        /// GetConfigurationByName throws if no configuration has this name. Only pairs indexed to
        /// this name are removed, so pairs whose index entry names another configuration stay. The
        /// indexer throws KeyNotFoundException for a pair of this configuration that is not indexed
        /// at all.
        /// </summary>
        public void DeleteConfigurationByName(String configName)
        {
            foreach (LangCodePair codePair in GetConfigurationByName(configName).LanguageCodePairs)
            {
                if (languageCodePairConfigName[codePair].Equals(configName))
                {
                    languageCodePairConfigName.Remove(codePair);
                } 
            }
            if (ExistsConfiguration(configName))
            {
                settings.GeneralSettings.Configurations.Remove(GetConfigurationByName(configName));
            }
        }

        /// <summary>
        /// Builds a new configuration object from the named one, member by member, with the same
        /// name. LanguageCodePairs is the same List instance as the original's, so adding or
        /// removing pairs on the result changes the stored configuration too. The other members are
        /// assigned, not cloned.
        /// </summary>
        public PseudoMTConfiguration CopyConfigurationByName(String configName)
        {
            PseudoMTConfiguration copiedConfiguration = GetConfigurationByName(configName);

            PseudoMTConfiguration result = new PseudoMTConfiguration(settings.GeneralSettings.FallbackConfigurationName)
                {
                    CustomReplace = copiedConfiguration.CustomReplace,
                    Description = copiedConfiguration.Description,
                    LanguageCodePairs = copiedConfiguration.LanguageCodePairs,
                    LengthChangerSetting = copiedConfiguration.LengthChangerSetting,
                    MarkPseudoTransSeg = copiedConfiguration.MarkPseudoTransSeg,
                    Name = copiedConfiguration.Name,
                    ReadOnly = copiedConfiguration.ReadOnly,
                    Reverse = copiedConfiguration.Reverse,
                    SampleText = copiedConfiguration.SampleText,
                    SourceLanguageCodes = copiedConfiguration.SourceLanguageCodes,
                    SourceScript = copiedConfiguration.SourceScript,
                    SplitJoin = copiedConfiguration.SplitJoin,
                    TargetLanguageCodes = copiedConfiguration.TargetLanguageCodes,
                    TargetScript = copiedConfiguration.TargetScript,
                    WordLengthChangerConfigs = copiedConfiguration.WordLengthChangerConfigs 
                };
            return result;
        }

        public PseudoMTConfiguration GetConfigurationByName(String configName)
        {
            // Single throws InvalidOperationException when no configuration, or more than one, has
            // the name. Matching is case-sensitive through string.Equals.
            return settings.GeneralSettings.Configurations.Single(c => c.Name.Equals(configName));
        }

        public Boolean ExistsConfiguration(string configName)
        {   
            return settings.GeneralSettings.Configurations.Any(c => c.Name.Equals(configName));
        }

        /// <summary>
        /// Returns the plain resource name if it is free. Otherwise it formats the numbered
        /// resource string with 1, 2, 3 and so on until a free name appears. For example, if the
        /// plain name and number 1 are both taken, the result uses 2. Each probe rescans the list
        /// through ExistsConfiguration.
        /// </summary>
        public String NewConfigName()
        {
            string newConfigName = RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.NewConfigurationNameSimple");
            if (ExistsConfiguration(newConfigName))
            {
                int index = 1;
                newConfigName = String.Format(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.NewConfigurationNameNumbered"),index);
                while (ExistsConfiguration(newConfigName))
                {
                    index++;
                    newConfigName = String.Format(RentaZoResourceManager.Instance.GetString("MTPlugin.PseudoMT.NewConfigurationNameNumbered"), index);                      
                }
            }
            return newConfigName;
        }

        public Segment TransformSegment(Segment seg, PseudoMTConfiguration config)
        {
            Segment newSeg = seg;
            // Japanese and Hanzi targets take the Asian pipeline. Every other script, None
            // included, takes the non-Asian one.
            bool targetIsAsian = config != null && (config.TargetScript == PseudoMTConfiguration.Script.Japanese || config.TargetScript == PseudoMTConfiguration.Script.Hanzi);

            // All is true for an empty Text, so empty segments and segments made only of markers
            // come back unchanged, even when config is null.
            if (seg.Text.All(x => x.IsMarker))
            {
                return newSeg;
            }

            if (config != null)
            {
                if (!targetIsAsian)
                    newSeg = transformToNonAsianSegment(newSeg, config);
                else
                    newSeg = transformToAsianSegment(newSeg, config);
            }
            else
                newSeg = SegmentBuilder.CreateFromString(""); 

            return newSeg;
        }

        /// <summary>
        /// Split and join run before transformScript here. The Asian branch of transformScript
        /// drops the gaps between words, so after it there would be no word boundaries left to
        /// split at or join across.
        /// </summary>
        private Segment transformToAsianSegment(Segment seg, PseudoMTConfiguration config)
        {
            Segment newSeg = seg;
            
            if (config.Reverse.SpellWordsBackwards)
            {
                newSeg = spellWordsBackward(newSeg);
            }

            if (config.Reverse.ReverseWordOrder)
            {
                newSeg = reverseWordOrder(newSeg);
            }

            if (config.SplitJoin.SplitWords)
            {
                newSeg = splitSomeWords(newSeg);
            }

            if (config.SplitJoin.JoinWords)
            {
                newSeg = joinSomeWords(newSeg);
            }

            // Transliteration needs both scripts set. The target script selects the character
            // table.
            if (config.SourceScript != PseudoMTConfiguration.Script.None && config.TargetScript != PseudoMTConfiguration.Script.None)
            {
                newSeg = transformScript(newSeg, config);
            }

            if (config.CustomReplace.SubstituteCharacters)
            {
                newSeg = substituteCharacters(newSeg, config);
            }

            // Accents come after substitution, and introduceAccentedChars skips characters that
            // substitution produced.
            if (config.TargetScript!= PseudoMTConfiguration.Script.None && !config.CustomReplace.AvoidAccentedCharacters)
            {
                newSeg = introduceAccentedChars(newSeg,config);
            }

            if (config.TargetScript != PseudoMTConfiguration.Script.None)
            {
                newSeg = lengthExpansion(newSeg, config);
            }

            // The markers are added last. lengthExpansion already subtracted their lengths from
            // the growth, so the final length includes them.
            if (config.MarkPseudoTransSeg.AddToStartOfSegment)
            {
                newSeg = addToStartOfSegment(newSeg, config);
            }

            if (config.MarkPseudoTransSeg.AddToEndOfSegment)
            {
                newSeg = addToEndOfSegment(newSeg, config);
            }

            return newSeg;
        }
        /// <summary>
        /// Same steps as the Asian pipeline, but split and join run after transliteration,
        /// substitution and accents, on text whose separators transformScript kept.
        /// </summary>
        private Segment transformToNonAsianSegment(Segment seg, PseudoMTConfiguration config)
        {
            Segment newSeg = seg;
            
            if (config.Reverse.SpellWordsBackwards)
            {
                newSeg = spellWordsBackward(newSeg);
            }

            if (config.Reverse.ReverseWordOrder)
            {
                newSeg = reverseWordOrder(newSeg);
            }

            if (config.SourceScript != PseudoMTConfiguration.Script.None && config.TargetScript != PseudoMTConfiguration.Script.None)
            {
                newSeg = transformScript(newSeg, config);
            }

            if (config.CustomReplace.SubstituteCharacters)
            {
                newSeg = substituteCharacters(newSeg, config);
            }

            if (config.TargetScript != PseudoMTConfiguration.Script.None && !config.CustomReplace.AvoidAccentedCharacters)
            {
                newSeg = introduceAccentedChars(newSeg, config);
            }

            if (config.SplitJoin.SplitWords)
            {
                newSeg = splitSomeWords(newSeg);
            }
            if (config.SplitJoin.JoinWords)
            {
                newSeg = joinSomeWords(newSeg);
            }

            if (config.TargetScript != PseudoMTConfiguration.Script.None)
            {
                newSeg = lengthExpansion(newSeg, config);
            }

            if (config.MarkPseudoTransSeg.AddToStartOfSegment)
            {
                newSeg = addToStartOfSegment(newSeg,config);
            }

            if (config.MarkPseudoTransSeg.AddToEndOfSegment)
            {
                newSeg = addToEndOfSegment(newSeg, config);
            }
            return newSeg;
        }
        /// <summary>
        /// For each change-tracking range, appends the range and then overwrites accentable
        /// characters in place, at the builder offset where the range began. The nth occurrence of
        /// a character in a range takes accent variant (n-1) mod the variant count. For example,
        /// with three variants for 'a', the first four a's get variants 0, 1, 2, 0. Counts restart
        /// with each range.
        /// </summary>
        private Segment introduceAccentedChars(Segment s, PseudoMTConfiguration config)
        {
            Segment furtherProcessedSegment = s;
            SegmentBuilder builder = new SegmentBuilder();

            ScriptSpecification specs = ScriptSpecification.LoadScriptSpecs(config.TargetScript);
            List<Segment> ranges = splitToRanges(furtherProcessedSegment);
            foreach (Segment plainS in ranges)
            {
                // Builder length before appending is the offset that maps index i in the range to
                // its position in the builder.
                int lastOffsetPos = builder.Length;
                builder.AppendSegment(plainS);
                //pozitioneaza pe caractere
                Dictionary<char, int> encounters = new Dictionary<char, int>();

                for (CharIndex i = CharIndex.Zero; i.Value < plainS.Text.Length; i++)
                {
                    char c = plainS.Text[i].CharValue;

                    //do not replace if it will afterwards be substituted
                    if (config.CustomReplace.SubstituteCharacters && config.CustomReplace.TargetChars.Contains(c))
                        continue;

                    // Characters without an entry in the target script's accent table are left as
                    // they are.
                    if(specs.Accents.ContainsKey(c))
                    {
                        if (encounters.ContainsKey(c))
                        {
                            encounters[c] = encounters[c] + 1;
                        }
                        else
                        {
                            encounters.Add(c, 1);
                        }
                        int n = encounters[c];
                        int index = (n - 1) % specs.Accents[c].Length;
                        builder.ReplaceCharacterAt(lastOffsetPos + i.Value, specs.Accents[c][index]);
                    }
                }

            }

              furtherProcessedSegment = builder.ToSegment();
              return furtherProcessedSegment;
        }

        /// <summary>
        /// Transliterates word characters into the target script's table. Word analysis runs on a
        /// copy without change tracking, and its positions are converted to segment indexes by
        /// startInSegment. j marks where the previous word ended, so the gap from j to the current
        /// word start is what lies between words. For non-Asian targets, gaps and punctuation words
        /// are copied unchanged. For Asian targets, gaps are reduced to their inline tags, and
        /// punctuation is dropped unless substitution will replace it later.
        /// </summary>
        private Segment transformScript(Segment s, PseudoMTConfiguration config)
        {
            Segment furtherProcessedSegment = s;
            ScriptSpecification specs = ScriptSpecification.LoadScriptSpecs(config.TargetScript);
            SegmentBuilder builder = new SegmentBuilder();
            AnalyzedSegment analyzedSeg = AnalyzedSegment.BuildWordsForTM(segmentWithFullTextToSegmentWithoutCT(furtherProcessedSegment));
            
            bool targetScriptIsAsian = config.TargetScript == PseudoMTConfiguration.Script.Japanese || config.TargetScript == PseudoMTConfiguration.Script.Hanzi;
            CharIndex i = new CharIndex(0);
            CharIndex j = new CharIndex(0);
            foreach (AnalyzedSegment.Word w in analyzedSeg.Words)
            {
                // Only moves i forward to the current word's start in segment coordinates. If i is
                // already past it, i is left unchanged.
                for (; i.Value < startInSegment(analyzedSeg, w); i++)
                {   
                }

                if (w.Punctuation && !targetScriptIsAsian)
                {
                    // The gap before the punctuation word and the word itself are copied as one
                    // unchanged stretch.
                    builder.AppendSubsegment(furtherProcessedSegment, j, (startInSegment(analyzedSeg, w) + w.Length) - j.Value);
                    i = i + w.Length;
                    j = i ;
                }
                else if( w.Punctuation && targetScriptIsAsian )
                {
                    SegmentBuilder punctuationBuilder= new SegmentBuilder();
                    punctuationBuilder.AppendSubsegment(furtherProcessedSegment, new CharIndex(startInSegment(analyzedSeg,w)), w.Length);
                    Segment punctuationSeg = punctuationBuilder.ToSegment();
                    i = i + w.Length;
                    j = i;
                    // The whole punctuation text must occur inside SourceChars for it to be kept.
                    // Otherwise it is left out of the Asian output.
                    if (!config.CustomReplace.SubstituteCharacters || !config.CustomReplace.SourceChars.Contains(punctuationSeg.Text.ToString()))
                    {
                        continue;
                    }
                    else if (config.CustomReplace.SubstituteCharacters && config.CustomReplace.SourceChars.Contains(punctuationSeg.Text.ToString()))
                    {
                        builder.AppendSegment(punctuationSeg);
                        continue;
                    }
                }
                else
                {
                    SegmentBuilder wordBuilder = new SegmentBuilder();
                    wordBuilder.AppendSubsegment(furtherProcessedSegment,new CharIndex(startInSegment(analyzedSeg, w)),w.Length);
                    Segment wordSeg = wordBuilder.ToSegment();

                    for (CharIndex charIdx = CharIndex.Zero; charIdx.Value < wordSeg.Text.Length; charIdx++)
                    {
                        char c = wordSeg.Text[charIdx].CharValue;
                        
                        // Characters listed for custom substitution keep their source form, so
                        // substituteCharacters can still find them later.
                        if (config.CustomReplace.SubstituteCharacters && config.CustomReplace.SourceChars.Contains(c))
                            continue;

                        if (!isPunctuationLike(c) && !Char.IsDigit(c))
                        {
                            // The character code, taken modulo the table size, picks the
                            // replacement, and case follows the original. For example, with a
                            // 26-entry table, 'A' (65) maps to entry 65 % 26 = 13, uppercased.
                            int newCharIndex = (int) c;
                            List<char> chars = specs.Characters;

                            if (Char.IsUpper(c))
                                wordBuilder.ReplaceCharacterAt(charIdx.Value, Char.ToUpper(chars[newCharIndex % chars.Count]));
                            else
                                wordBuilder.ReplaceCharacterAt(charIdx.Value, Char.ToLower(chars[newCharIndex % chars.Count]));
                        }
                    }

                    wordSeg = wordBuilder.ToSegment();

                    if (targetScriptIsAsian)
                    {
                        // Only inline tags survive from the gap before an Asian word, so spaces
                        // and other separators disappear.
                        for (CharIndex tagsIdx = j; tagsIdx.Value < startInSegment(analyzedSeg, w); tagsIdx++)
                        {
                            if (furtherProcessedSegment.Text[tagsIdx].IsInlineTag)
                            {
                                builder.AppendSubsegment(furtherProcessedSegment, tagsIdx, 1);
                            }
                        }

                        builder.AppendSegment(wordSeg);
                    }
                    else
                    {
                        builder.AppendSubsegment(furtherProcessedSegment, j, startInSegment(analyzedSeg, w) - j.Value);
                        builder.AppendSegment(wordSeg);
                    }
                    i = i + w.Length;
                    j = i;
                }
            }

            // Non-Asian output keeps any text after the last word. With no words at all, the whole
            // segment is appended unchanged. Asian output keeps only the inline tags from j to the
            // end.
            if (analyzedSeg.Words.Length != 0 && !targetScriptIsAsian)
            {
                AnalyzedSegment.Word lastWord = analyzedSeg.Words.Last();
                if (startInSegment(analyzedSeg,lastWord )+ lastWord.Length < furtherProcessedSegment.Length)
                {
                    builder.AppendSubsegment(furtherProcessedSegment, new CharIndex(startInSegment(analyzedSeg, lastWord) + lastWord.Length));
                }
            }
            else if (!targetScriptIsAsian)
            {
                builder.AppendSegment(furtherProcessedSegment);
            }
            else if (targetScriptIsAsian)
            {
                for (CharIndex tagsIdx = j; tagsIdx.Value < furtherProcessedSegment.Length; tagsIdx++)
                {
                    if (furtherProcessedSegment.Text[tagsIdx].IsInlineTag)
                    {
                        builder.AppendSubsegment(furtherProcessedSegment, tagsIdx ,1);
                    }
                }
            }

            furtherProcessedSegment = builder.ToSegment();
            return furtherProcessedSegment;
        }

        /// <summary>
        /// True for anything CharType classes as punctuation and for the listed symbols, which
        /// include the space. Together with Char.IsDigit, it decides which characters
        /// transliteration and length expansion leave alone.
        /// </summary>
        private bool isPunctuationLike(char c)
        {
            string punctChars = " +|\\+%=´˝`^~§*#><[](){}";
            if (CharType.IsPunctuation(c) || punctChars.Contains(c))
                return true;                
            else
                return false;
        }

        /// <summary>
        /// Changes length either word by word or once per change-tracking range. Per-word mode
        /// needs ChangeSegmentLength off and at least one analyzed word. The other branch handles
        /// everything else, including ranges with no words.
        /// </summary>
        private Segment lengthExpansion(Segment segm, PseudoMTConfiguration config)
        {
            Segment furtherProcessedSegment = segm;
            SegmentBuilder builder = new SegmentBuilder();
            List<Segment> ranges = splitToRanges(furtherProcessedSegment);
            ScriptSpecification specs = ScriptSpecification.LoadScriptSpecs(config.TargetScript);
            foreach (Segment plainS in ranges)
            {
                AnalyzedSegment analyzedSeg = AnalyzedSegment.BuildWordsForTM(segmentWithFullTextToSegmentWithoutCT(plainS));
                // In per-word mode, i and j play the same roles as in transformScript. Each
                // rebuilt stretch covers the gap before a word plus the word.
                if (!config.LengthChangerSetting.ChangeSegmentLength && analyzedSeg.Words.Length != 0)
                {
                    // Running count of inserted expansion characters in this range, used to rotate
                    // the expansion string so consecutive words continue the sequence.
                    int modifiedChars = 0;
                    CharIndex i = new CharIndex(0);
                    CharIndex j = new CharIndex(0);

                    //Verificam care sunt primul si ultimul cuvant
                    AnalyzedSegment.Word lastWord = analyzedSeg.Words.Last();
                    AnalyzedSegment.Word firstWord = analyzedSeg.Words.First();
                    foreach (AnalyzedSegment.Word w in analyzedSeg.Words)
                    {
                        for (; i.Value < startInSegment(analyzedSeg, w); i++)
                        {
                        }

                        if(w.Punctuation)
                        {
                            builder.AppendSubsegment(plainS, j, (startInSegment(analyzedSeg, w) + w.Length)-j.Value);
                            i = i + w.Length;
                            j = i ;
                        }
                        else
                        {
                            Segment auxSeg =  SegmentBuilder.Subsegment(plainS, j, startInSegment(analyzedSeg, w)+ w.Length-j.Value);
                            string auxString = auxSeg.Text.BuildPlainText().Trim();

                            // A stretch whose trimmed text holds only punctuation-like characters
                            // and digits, such as "(12)", is copied as is and never expanded.
                            Boolean punctFlag = true;
                            foreach (char currentChar in auxString)
                            {
                                if (!isPunctuationLike(currentChar) && !Char.IsDigit(currentChar))
                                {
                                    punctFlag = false;
                                    break;
                                }
                            }

                            if(punctFlag)
                            {
                                builder.AppendSubsegment(plainS, j, startInSegment(analyzedSeg, w) + w.Length - j.Value);
                                i = i + w.Length;
                                j = i;
                            }
                            else
                            {
                                // Only the first enabled rule whose min–max range holds the word
                                // length applies; every branch breaks. If no rule matches, the word
                                // and the gap before it are kept as they are.
                                bool validConfig = false;
                                foreach (WordLengthChangerConfig expConfig in config.WordLengthChangerConfigs)
                                {
                                    if (expConfig.MinNrOfChars <= w.Length && w.Length <= expConfig.MaxNrOfChars && expConfig.IsEnabled)
                                    {
                                        validConfig = true;
                                        // Extra letters equal the ratio times the word length,
                                        // rounded away from zero, minus the length. For example,
                                        // ratio 1.3 on 5 letters gives 6.5, which rounds to 7, so
                                        // 2 letters are added. Marker text is then subtracted from
                                        // the first and last words' share.
                                        int newLetters = Convert.ToInt32(Math.Round(expConfig.EffectiveExpansionRatio * w.Length, MidpointRounding.AwayFromZero) - w.Length);

                                        if (w.Equals(firstWord) && config.MarkPseudoTransSeg.AddToStartOfSegment)
                                        {
                                            newLetters -= config.MarkPseudoTransSeg.TextToAddToStart.Length;
                                        }

                                        if (w.Equals(lastWord) && config.MarkPseudoTransSeg.AddToEndOfSegment)
                                        {
                                            newLetters = newLetters - config.MarkPseudoTransSeg.TextToAddToEnd.Length;
                                        }

                                        if (newLetters > 0)
                                        {
                                            string expansionCharacters = config.LengthChangerSetting.ExpansionCharacters.Length == 0 ? new string(specs.Characters.ToArray()) : config.LengthChangerSetting.ExpansionCharacters;
                                            // Rotation example: with expansion characters "xyz"
                                            // and 4 characters already inserted, index is 1 and
                                            // the string becomes "yzx".
                                            int index = modifiedChars % expansionCharacters.Length;
                                            expansionCharacters = expansionCharacters.Substring(index) + expansionCharacters.Substring(0, index);
                                            Segment expandedSeg = expandSegmentWithLengthExpansion(plainS.Subsegment(j, (i.Value - j.Value) + w.Length), expansionCharacters, newLetters);
                                            modifiedChars += newLetters;
                                            builder.AppendSegment(expandedSeg);
                                            break;
                                        }
                                        else if (newLetters <= 0 && expConfig.EffectiveExpansionRatio < 1.0)
                                        {
                                            if (Math.Abs(newLetters) > w.Length)
                                            {
                                                break;
                                            }
                                            builder.AppendSubsegment(plainS, j, (i.Value - j.Value) + w.Length + newLetters);
                                            break;   
                                        }
                                        else
                                        {
                                            // Reached when the ratio is at least 1 but marker
                                            // lengths used up the growth, so the stretch is copied
                                            // unchanged.
                                            builder.AppendSubsegment(plainS, j, (i.Value - j.Value) + w.Length);
                                            break;
                                        }
                                    }
                                }
                                if (!validConfig)
                                {
                                    builder.AppendSubsegment(plainS, j, (i.Value - j.Value) + w.Length);
                                }
                                i = i + w.Length;
                                j = i;
                            }
                        }
                    }

                    if (analyzedSeg.Words.Length != 0)
                    {
                        if (startInSegment(analyzedSeg, lastWord) + lastWord.Length < plainS.Length)
                        {
                            builder.AppendSubsegment(plainS, new CharIndex(startInSegment(analyzedSeg, lastWord) + lastWord.Length));
                        }
                    }
                    else
                    {
                        builder.AppendSegment(plainS);
                    }
                }
                else //overall changes
                {
                    // Whole-range mode picks the first enabled rule whose range holds the range
                    // length. Both marker lengths are subtracted from the growth of every range,
                    // and a ratio of exactly 1 also takes the truncating branch.
                    bool validConfig = false;

                    foreach(WordLengthChangerConfig expConfig in config.WordLengthChangerConfigs)
                    {
                        if (expConfig.MinNrOfChars <= plainS.Length && plainS.Length <= expConfig.MaxNrOfChars && expConfig.IsEnabled)
                        {
                            validConfig = true;
                            int newLetters = Convert.ToInt32(Math.Round(expConfig.EffectiveExpansionRatio * plainS.Length, MidpointRounding.AwayFromZero) - plainS.Length);
                            if (config.MarkPseudoTransSeg.AddToEndOfSegment)
                            {
                                newLetters = newLetters - config.MarkPseudoTransSeg.TextToAddToEnd.Length;
                            }
                            if (config.MarkPseudoTransSeg.AddToStartOfSegment)
                            {
                                newLetters = newLetters - config.MarkPseudoTransSeg.TextToAddToStart.Length;
                            }
                            if (newLetters > 0)
                            {
                                string expansionCharacters = config.LengthChangerSetting.ExpansionCharacters.Length == 0 ? new string(specs.Characters.ToArray()) : config.LengthChangerSetting.ExpansionCharacters;
                                Segment expandedSeg = expandSegmentWithLengthExpansion(plainS, expansionCharacters, newLetters);
                                builder.AppendSegment(expandedSeg);
                                break;
                            }
                            else if (newLetters <= 0 && expConfig.EffectiveExpansionRatio <= 1.0)
                            {
                                // A cut longer than the range drops the whole range, since the
                                // loop breaks without appending.
                                if (Math.Abs(newLetters) > plainS.Length) 
                                {
                                    break;
                                }
                                builder.AppendSubsegment(plainS, new CharIndex(0) ,plainS.Length + newLetters);
                                break;
                            }
                            else
                            {
                                builder.AppendSegment(plainS); 
                                break;
                            }
                        }
                    }
                    if (!validConfig)
                    {
                        builder.AppendSegment(plainS);
                    }
                }
            }

            furtherProcessedSegment = builder.ToSegment();
            return furtherProcessedSegment;
        }

        /// <summary>
        /// Inserts modifiedChars characters, cycling through expansionCharacters, before any
        /// trailing markers of s. For example, "xyz" with 5 gives "xyzxy". expansionCharacters must
        /// not be empty, since the modulo below would divide by zero. Callers fall back to the
        /// script table when the setting is empty.
        /// </summary>
        private static Segment expandSegmentWithLengthExpansion(Segment s, string expansionCharacters, int modifiedChars)
        {
            CharIndex insertPosition = getInsertionPositionForInsertionAtEnd(s);
            bool isBold = false;
            bool isItalic = false;
            bool isUnderline = false;
            bool isSuper = false;
            bool isSub = false;
            if (s.Length > 0)
            {
                // Formatting comes from the character just before the insertion point, or from the
                // first character when inserting at 0. Math.Min keeps the index inside Text.
                int offset = insertPosition.Value == 0 ? 0 : Math.Min(insertPosition.Value - 1 , s.Text.Length - 1 );
                FormattedChar fc = s[new CharIndex(offset)];
                isBold = fc.IsFmtBold;
                isItalic = fc.IsFmtItalic;
                isUnderline = fc.IsFmtUnderline;
                isSuper = fc.IsFmtSuper;
                isSub = fc.IsFmtSub;
            }



            SegmentBuilder bd = new SegmentBuilder();
            // Placeholder characters carry the copied formatting and are overwritten one by one
            // with expansion characters.
            bd.AppendString(new string('*', modifiedChars), isBold, isItalic, isUnderline, isSuper, isSub, null);
            
            for (int i = 0; i < modifiedChars; i++)
            {
                bd.ReplaceCharacterAt(i, expansionCharacters[i % expansionCharacters.Length]);
            }

            SegmentBuilder sbDone = new SegmentBuilder();

            if (insertPosition > 0)
            {
                sbDone.AppendSegment(s.Subsegment(CharRange.CreateFromStartLength(CharIndex.Zero, insertPosition.Value)));
            }
            sbDone.AppendSegment(bd.ToSegment());

            if (insertPosition < s.Length)
            {
                sbDone.AppendSegment(s.Subsegment(CharRange.CreateFromStartLength(insertPosition, s.Length - insertPosition.Value)));
            }

            Segment resultSeg = sbDone.ToSegment();
            return resultSeg;
        }

        
        /// <summary>
        /// Inserts a space in the middle of some words of at least 5 characters, choosing them by
        /// probing the plain text at strided positions starting at index 4. A probe inside such a
        /// word records the word's middle in segment coordinates and jumps past the word by the
        /// next stride in the cycle. A miss advances 5 and resets the cycle.
        /// </summary>
        private Segment splitSomeWords(Segment segm)
        {
            Segment furtherProcessedSegment = segm;
            SegmentBuilder builder = new SegmentBuilder();
            List<Segment> ranges = splitToRanges(furtherProcessedSegment);

            foreach (Segment plainS in ranges)
            {
                int step = steps.FirstStep;
                Segment newSeg = segmentWithFullTextToSegmentWithoutCT(plainS);
                AnalyzedSegment analyzedSeg = AnalyzedSegment.BuildWordsForTM(newSeg);
                List<int> positions = new List<int>();
                for (int i = 4; i < newSeg.FinalPlainText.Length; )
                {
                    if (step == steps.FirstStep)
                    {
                        int wordIndex = isPartOfWordLongerThan(analyzedSeg, i, 5);
                        if (wordIndex != -1)
                        {
                            AnalyzedSegment.Word w = analyzedSeg.Words[wordIndex];
                            int start = startInSegment(analyzedSeg, w);
                            positions.Add(start + w.Length / 2);
                            // The jump uses w.Start, a position in the analyzed text, while
                            // positions stores segment coordinates from startInSegment.
                            i = w.Start + w.Length + steps.SecondStep; 
                            step = steps.SecondStep;
                        }
                        else
                        {
                            i += steps.FirstStep;
                        }
                    }
                    else if (step == steps.SecondStep)
                    {
                        int wordIndex = isPartOfWordLongerThan(analyzedSeg, i, 5);
                        if (wordIndex != -1)
                        {
                            AnalyzedSegment.Word w = analyzedSeg.Words[wordIndex];                      
                            int start = startInSegment(analyzedSeg, w);
                            positions.Add(start + w.Length / 2);
                            i = w.Start + w.Length + steps.ThirdStep;
                            step = steps.ThirdStep;
                        }
                        else
                        {
                            i += steps.FirstStep;
                            step = steps.FirstStep;
                        }
                    }
                    else if (step == steps.ThirdStep)
                    {
                        int wordIndex = isPartOfWordLongerThan(analyzedSeg, i, 5);
                        if (wordIndex != -1)
                        {
                            AnalyzedSegment.Word w = analyzedSeg.Words[wordIndex];                           
                            int start = startInSegment(analyzedSeg, w);
                            positions.Add(start + w.Length / 2);
                            i = w.Start + w.Length + steps.FirstStep;
                        }
                        else
                        {
                            i += steps.FirstStep;
                        }
                        step = steps.FirstStep;
                    }
                }

                int lastOffsetPos = builder.Length;
                if (positions.Count == 0)
                {
                    builder.AppendSegment(plainS);
                }
                else
                {
                    // Appending the split character, overwriting it with a space, and then
                    // appending the stretch that starts at that same character inserts a space
                    // before the recorded position. For example, "abcdefgh" with position 4
                    // becomes "abcd efgh".
                    builder.AppendSubsegment(plainS, CharIndex.Zero, positions[0]); 
                    builder.AppendSubsegment(plainS, new CharIndex(positions[0]), 1);
                    builder.ReplaceCharacterAt(positions[0] + lastOffsetPos, ' ');
                    for(int i = 1;i< positions.Count;i++)
                    {
                        builder.AppendSubsegment(plainS, new CharIndex(positions[i - 1]), positions[i] - positions[i - 1]);
                        builder.AppendSubsegment(plainS, new CharIndex(positions[i]), 1);
                        // Each earlier split added one character, so the builder index is shifted
                        // by i.
                        builder.ReplaceCharacterAt(positions[i] + i + lastOffsetPos, ' ');
                    }
                    builder.AppendSubsegment(plainS, new CharIndex(positions.Last()), plainS.Length - positions.Last());
                }
            }

            furtherProcessedSegment = builder.ToSegment();
            return furtherProcessedSegment;
        }

        /// <summary>
        /// Removes the separators between some neighbouring words by probing at strided positions.
        /// From each probe, the range runs from the character after the word at or after the probe
        /// up to the start of the next word. For example, in "one two three", a probe at 4 falls in
        /// "two", giving range [7, 8), the space, so the result is "one twothree". Probing stops at
        /// the first range whose end reaches the range length.
        /// </summary>
        private Segment joinSomeWords(Segment segm)
        {
            Segment furtherProcessedSegment = segm;
            SegmentBuilder builder = new SegmentBuilder();
            List<Segment> ranges = splitToRanges(furtherProcessedSegment);

            foreach (Segment plainS in ranges)
            {
                int step = steps.FirstStep;
                Segment newSeg = segmentWithFullTextToSegmentWithoutCT(plainS);
                AnalyzedSegment analyzedSeg = AnalyzedSegment.BuildWordsForTM(newSeg);
                List<IntRange> ranges2 = new List<IntRange>();
                // Starting at -1 makes the first probe land at index 4.
                int pos2 = -1;
                bool exitFlag = false;

                while (pos2 < newSeg.FinalPlainText.Length && !exitFlag)
                {
                    if (step == steps.FirstStep)
                    {
                        pos2 = pos2 + step;
                        int begin = wordEndsAt(analyzedSeg, pos2) + 1;
                        int end = wordStartsAt(analyzedSeg, begin + 1);
                        if (end < plainS.Length)
                        {
                            ranges2.Add(IntRange.CreateFromStartEnd(begin, end));
                        }
                        else
                        {
                            exitFlag = true;
                        }
                        pos2 = wordEndsAt(analyzedSeg, end);

                        step = steps.SecondStep;
                    }
                    else if (step == steps.SecondStep)
                    {
                        pos2 = pos2 + step;
                        int begin = wordEndsAt(analyzedSeg, pos2) + 1; 
                        int end = wordStartsAt(analyzedSeg, begin + 1);
                        if (end < plainS.Length)
                        {
                            ranges2.Add(IntRange.CreateFromStartEnd(begin, end));
                        }
                        else
                        {
                            exitFlag = true;
                        }
                        pos2 = wordEndsAt(analyzedSeg, end);
                        step = steps.ThirdStep;
                    }
                    else if (step == steps.ThirdStep)
                    {
                        pos2 = pos2 + step;
                        int begin = wordEndsAt(analyzedSeg, pos2) + 1; 
                        int end = wordStartsAt(analyzedSeg, begin + 1);
                        if (end < plainS.Length)
                        {
                            ranges2.Add(IntRange.CreateFromStartEnd(begin, end));
                        }
                        else
                        {
                            exitFlag = true;
                        }
                        pos2 = wordEndsAt(analyzedSeg, end);
                        step = steps.FirstStep;
                    }
                }
                int lastOffsetPos = builder.Length;
                builder.AppendSegment(plainS);

                // Removing from the highest start down keeps the indexes of the ranges still to
                // remove valid.
                ranges2 = ranges2.OrderByDescending(r => r.Start).ToList();
                foreach(IntRange range in ranges2)
                {
                    for (int j = lastOffsetPos + range.Start + range.Length -1; j >= lastOffsetPos + range.Start; j--)
                    {
                        // Markers inside a gap are kept, so only text characters of the separator
                        // are removed.
                        if (!builder.GetElementAt(j).IsMarker)
                        {
                            builder.RemoveAt(j);
                        }
                    }
                }
            }

            furtherProcessedSegment = builder.ToSegment();
            return furtherProcessedSegment;
        }

        /// <summary>
        /// Returns the index of the first word at least length characters long that covers
        /// position, or -1 when no such word covers it.
        /// </summary>
        private int isPartOfWordLongerThan(AnalyzedSegment analyzedSeg, int position, int length)
        {
            int wordIndex = 0;
            foreach (AnalyzedSegment.Word w in analyzedSeg.Words)
            {
                if (w.Length >= length && w.Start <= position && w.Start + w.Length > position)
                {
                    return wordIndex;
                }
                wordIndex += 1;
            }
            return -1;
        }

        /// <summary>
        /// Converts a word start in the analyzed text to a segment index by adding one for each tag
        /// at or before that start. For example, a word at 3 with one tag at 0 starts at segment
        /// index 4.
        /// </summary>
        private int startInSegment(AnalyzedSegment analyzedSeg, AnalyzedSegment.Word w)
        {
            List<AnalyzedSegment.Tag> tags = analyzedSeg.Tags.ToList();
            int rslt = w.Start;
            foreach (AnalyzedSegment.Tag tag in tags)
            {
                if (tag.Pos <= w.Start )
                    rslt += 1;
            }
            return rslt;
        }

        /// <summary>
        /// Scans forward from position to the first index covered by a word and returns that word's
        /// last index. Returns the segment length when no word lies ahead.
        /// </summary>
        private int wordEndsAt(AnalyzedSegment analyzedS,int position)
        {
            for( ;position < analyzedS.Segment.Length ;position ++)
            {
                foreach (AnalyzedSegment.Word w in analyzedS.Words)
                {
                    if (w.Start <= position && position < w.Start + w.Length)
                    {
                        return w.Start + w.Length - 1;
                    }
                }
            }
            return analyzedS.Segment.Length;
        }

        /// <summary>
        /// Same forward scan as wordEndsAt, but returns the covering word's first index, or the
        /// segment length when no word lies ahead.
        /// </summary>
        private int wordStartsAt(AnalyzedSegment analyzedS, int position)
        {
            for( ;position < analyzedS.Segment.Length ;position ++)
            {
                foreach (AnalyzedSegment.Word w in analyzedS.Words)
                {
                    if (w.Start <= position && position < w.Start + w.Length)
                    {
                        return w.Start ;
                    }
                }
            }
            return analyzedS.Segment.Length;
        }

        /// <summary>
        /// Reverses the letters of each non-punctuation word in a plain-text copy, skipping words
        /// with a nonzero entity marker. Case follows position, so "Hello" becomes "Olleh". The
        /// reversed text is then written back over the non-marker elements in order, so tags and
        /// formatting stay where they were. This relies on the plain text holding exactly one
        /// character per non-marker element.
        /// </summary>
        private Segment spellWordsBackward(Segment segm)
        {
            Segment furtherProcessedSegment = segm;
            SegmentBuilder builder = new SegmentBuilder();
            
            Segment newSeg = segmentWithFullTextToSegmentWithoutCT(furtherProcessedSegment);
            StringBuilder b = new StringBuilder(newSeg.FinalPlainText);
            AnalyzedSegment sa = AnalyzedSegment.BuildWordsForTM(newSeg);

            for (int i = 0; i != sa.Words.Length; i++)
            {
                if (sa.EntityWordInfos[i] == 0)
                {
                    AnalyzedSegment.Word w = sa.Words[i];
                    if (!w.Punctuation)
                    {
                        int pos = w.Start;
                        for (int j = 0; j != w.Length; j++)
                        {
                            char c = newSeg.FinalPlainText[w.Start + w.Length - j - 1];
                            if (Char.IsUpper(newSeg.FinalPlainText[pos + j]))
                            {
                                c = Char.ToUpper(c);
                            }
                            else
                            {
                                c = Char.ToLower(c);
                            }
                            b[pos + j] = c;
                        }
                    }
                }
            }

            builder = new SegmentBuilder();
            builder.AppendSegment(furtherProcessedSegment);
            int fptPos= 0;
            for (CharIndex i = new CharIndex(0); i.Value < furtherProcessedSegment.Text.Length; i++)
            {
                if (!furtherProcessedSegment.Text[i].IsMarker )
                {
                    builder.ReplaceCharacterAt(i.Value, b[fptPos]);
                    fptPos++;
                }
            }

            furtherProcessedSegment = builder.ToSegment();
            return furtherProcessedSegment;
        }

        /// <summary>
        /// Reverses word order with respect to punctuations. This means that punctuation signs are preserved in their place.
        /// <param name="segm">Insert segment here.</param>
        /// </summary>
        private Segment reverseWordOrder(Segment segm)
        {
            Segment furtherProcessedSegment = segm;
            SegmentBuilder builder = new SegmentBuilder();
            List<Segment> ranges = splitToRanges(furtherProcessedSegment);

            foreach (Segment plainS in ranges)
            {
                Segment newSeg = segmentWithFullTextToSegmentWithoutCT(plainS);
                AnalyzedSegment analyzedSeg = AnalyzedSegment.BuildWordsForTM(newSeg);
                if (analyzedSeg.Words.Length != 0)
                {
                    // analyzedSeg's Words array is rewritten in place, while auxAnalyzedSeg keeps
                    // the original order. Both indexes walk backward, skipping punctuation slots,
                    // so non-punctuation words swap ends and punctuation stays put. For example, A
                    // B , C becomes C B , A.
                    int newWordIndex = analyzedSeg.Words.Length - 1;
                    int oldWordIndex = newWordIndex;
                    AnalyzedSegment auxAnalyzedSeg = AnalyzedSegment.BuildWordsForTM(newSeg);
                    while (oldWordIndex >= 0)
                    {
                        if (!analyzedSeg.Words[oldWordIndex].Punctuation && !auxAnalyzedSeg.Words[auxAnalyzedSeg.Words.Length - 1 - newWordIndex].Punctuation)
                        {
                            analyzedSeg.Words[oldWordIndex] = auxAnalyzedSeg.Words[auxAnalyzedSeg.Words.Length - 1 - newWordIndex];
                            newWordIndex -= 1;
                            oldWordIndex -= 1;
                        }
                        else if (analyzedSeg.Words[oldWordIndex].Punctuation)
                        {
                            oldWordIndex -= 1;
                        }
                        else
                        {
                            newWordIndex -= 1;
                        }
                    }
                    // Output is the text before the first word, then each reordered word followed
                    // by the gap that originally followed that slot, then the text after the last
                    // word, so separators keep their places.
                    builder.AppendSubsegment(plainS, CharIndex.Zero, startInSegment(auxAnalyzedSeg, auxAnalyzedSeg.Words[0]));
                    for (int i = 0; i != analyzedSeg.Words.Length; i++)
                    {
                        AnalyzedSegment.Word w = analyzedSeg.Words[i];
                        int wordStartInSegment = startInSegment(analyzedSeg, w);
                        builder.AppendSubsegment(plainS, new CharIndex(wordStartInSegment), w.Length);
                        if (i < analyzedSeg.Words.Length - 1)
                        {
                            int oldWordStart = startInSegment(auxAnalyzedSeg, auxAnalyzedSeg.Words[i]);
                            int oldNextWordStart = startInSegment(auxAnalyzedSeg, auxAnalyzedSeg.Words[i + 1]);
                            int oldWordEnd = oldWordStart + auxAnalyzedSeg.Words[i].Length;
                            builder.AppendSubsegment(plainS, new CharIndex(oldWordEnd), oldNextWordStart - oldWordEnd);
                        }
                    }

                    builder.AppendSubsegment(plainS, new CharIndex(startInSegment(auxAnalyzedSeg, auxAnalyzedSeg.Words.Last()) + auxAnalyzedSeg.Words.Last().Length));
                }
                else
                {
                    builder.AppendSegment(plainS);
                }
            }

            furtherProcessedSegment = builder.ToSegment();
            return furtherProcessedSegment;
        }

        /// <summary>
        /// Replaces each character found in SourceChars with the TargetChars character at the same
        /// index. For example, with "ab" and "xy", "bad" becomes "yxd". IndexOf returns the first
        /// match, so a character repeated in SourceChars always maps to its first partner.
        /// </summary>
        private Segment substituteCharacters(Segment segm, PseudoMTConfiguration config)
        {
            if (config.CustomReplace.SourceChars.Length != config.CustomReplace.TargetChars.Length)
            {
                return segm;
            }

            Segment furtherProcessedSegment = segm;
            string src = config.CustomReplace.SourceChars;
            string dst = config.CustomReplace.TargetChars;
            SegmentBuilder builder = new SegmentBuilder();
            builder.AppendSegment(furtherProcessedSegment);
            for (CharIndex i = new CharIndex(0); i.Value < furtherProcessedSegment.Text.Length; i++)
            {
                int index = src.IndexOf(furtherProcessedSegment[i].CharValue);

                if (index > -1)
                {
                    builder.ReplaceCharacterAt(i.Value, dst[index]);
                }
            }
            furtherProcessedSegment = builder.ToSegment();
            return furtherProcessedSegment;
        }

        /// <summary>
        /// Inserts the start text after any leading markers, with the formatting of the first
        /// non-marker character. If the segment is all markers, the formatting comes from its last
        /// element.
        /// </summary>
        private Segment addToStartOfSegment(Segment segm,PseudoMTConfiguration config)
        {
            bool isBold = false;
            bool isItalic = false;
            bool isUnderline = false;
            bool isSuper = false;
            bool isSub = false;

            CharIndex firstNonMarkerChar = new CharIndex(0);
            while (firstNonMarkerChar < segm.Length && segm[firstNonMarkerChar].IsMarker)
            {
                firstNonMarkerChar++;
            }

            if (segm.Text.Length > 0)
            {
                FormattedChar fc = segm[new CharIndex(Math.Min(firstNonMarkerChar.Value, segm.Text.Length - 1))];
                isBold = fc.IsFmtBold;
                isItalic = fc.IsFmtItalic;
                isUnderline = fc.IsFmtUnderline;
                isSuper = fc.IsFmtSuper;
                isSub = fc.IsFmtSub;
            }
            return SegmentBuilder.InsertString(segm, config.MarkPseudoTransSeg.TextToAddToStart, firstNonMarkerChar.Value, isBold, isItalic, isUnderline, isSuper, isSub, null);
        }

        /// <summary>
        /// Inserts the end text before any trailing markers, formatting it like the character just
        /// before that point.
        /// </summary>
        private Segment addToEndOfSegment(Segment segm, PseudoMTConfiguration config)
        {
            bool isBold = false;
            bool isItalic = false;
            bool isUnderline = false;
            bool isSuper = false;
            bool isSub = false;
            CharIndex insertPosition = getInsertionPositionForInsertionAtEnd(segm);
            
            if (segm.Text.Length > 0)
            {
                FormattedChar fc = segm[new CharIndex(Math.Max(insertPosition.Value - 1 , 0))];
                isBold = fc.IsFmtBold;
                isItalic = fc.IsFmtItalic;
                isUnderline = fc.IsFmtUnderline;
                isSuper = fc.IsFmtSuper;
                isSub = fc.IsFmtSub;
            }

            return SegmentBuilder.InsertString(segm, config.MarkPseudoTransSeg.TextToAddToEnd, insertPosition.Value, isBold, isItalic, isUnderline, isSuper, isSub, null);
        }

        private static CharIndex getInsertionPositionForInsertionAtEnd(Segment segm)
        {
            // Example: text "ab" followed by two markers has length 4, and the insertion position
            // becomes 2.
            CharIndex insertPosition = new CharIndex(segm.Length);  

            // Apparently we should not append after the last char if the last one is a control character, so we check for it:
            while (insertPosition > 0 && segm[insertPosition - 1].IsMarker)
            {
                insertPosition--;
            }
            return insertPosition;
        }
        
        /// <summary>
        /// Cuts a change-tracked segment into consecutive pieces so each transformation works on
        /// inserted, deleted and unchanged text separately, and callers concatenate the results.
        /// Without insertions or deletions, the segment is the only piece. Otherwise pieces are the
        /// deletions, the insertions, and the unchanged gaps before, between and after them, sorted
        /// by start.
        /// </summary>
        private List<Segment> splitToRanges(Segment segm)
        {
            List<Segment> ranges = new List<Segment>();
            if (!segm.HasInsertionsOrDeletions)
            {
                ranges.Add(segm);
            }
            else
            {
                SegmentBuilder builder;
                Segment newS = segm;
                List<ChangeTrackRange> totalC = new List<ChangeTrackRange>();
                totalC.AddRange(newS.Insertions);
                totalC.AddRange(newS.Deletions);
                List<ChangeTrackRange> itemsChanged = new List<ChangeTrackRange>();
                itemsChanged.AddRange(newS.Deletions);
                foreach (ChangeTrackRange r in newS.Insertions)
                {
                    List<IntRange> currDel = new List<IntRange>();
                    foreach (ChangeTrackRange r2 in newS.Deletions)
                    {
                        // Only deletions lying strictly inside an insertion count as nested. They
                        // leave totalC, so the gap computation below treats the insertion as one
                        // block.
                        if (r.Start.Value < r2.Start.Value && r2.Start.Value + r2.Length < r.Start.Value + r.Length)
                        {
                            currDel.Add(IntRange.CreateFromStartLength(r2.Start.Value, r2.Length));
                            totalC.Remove(r2);
                        }
                    }
                    if (currDel.Count == 0)
                    {
                        itemsChanged.Add(r);
                    }
                    else
                    {
                        // currDel is rewritten from the nested deletion spans into the stretches
                        // of the insertion around them, and those stretches join the deletions
                        // already in itemsChanged.
                        currDel.Add(IntRange.CreateFromStartEnd(currDel[currDel.Count - 1].Start + currDel[currDel.Count - 1].Length, r.Start.Value + r.Length));
                        for (int i = 1; i < currDel.Count - 1; i++)
                        {
                            currDel[i] = IntRange.CreateFromStartEnd(currDel[i-1].Start + currDel[i-1].Length,currDel[i].Start);
                        }
                        currDel[0] = IntRange.CreateFromStartEnd(r.Start.Value, currDel[0].Start);
                    }
                    
                    foreach (IntRange ir in currDel)
                    {
                        itemsChanged.Add(new ChangeTrackRange(new CharIndex(ir.Start), ir.Length, r.Author, r.TimeStamp));
                    }
                }
                totalC = totalC.OrderBy(r => r.Start.Value).ToList();
                // Any space between the end of one change and the start of the next becomes an
                // unchanged piece with no author or timestamp.
                for (int i = 0; i < totalC.Count - 1; i++)
                {
                    int currentRangeEnd = totalC[i].Start.Value + totalC[i].Length;
                    int nextRangeEnd = totalC[i + 1].Start.Value;

                    if (currentRangeEnd < nextRangeEnd)
                    {
                        itemsChanged.Add(new ChangeTrackRange(new CharIndex(currentRangeEnd), nextRangeEnd - currentRangeEnd, null, null));
                    }
                }

                int first = totalC[0].Start.Value;
                if (first > 0)
                {
                    itemsChanged.Add(new ChangeTrackRange(CharIndex.Zero, first, null, null));
                }

                int last = totalC.Last().Start.Value + totalC.Last().Length;
                if (last < newS.ChangeTrackedText.Length)
                {
                    itemsChanged.Add(new ChangeTrackRange(new CharIndex(last), newS.ChangeTrackedText.Length - last, null, null));
                }

                itemsChanged = itemsChanged.OrderBy(r => r.Start.Value).ToList();
                foreach (ChangeTrackRange range in itemsChanged)
                {
                    builder = new SegmentBuilder();
                    builder.AppendSubsegment(newS, range.Start, range.Length);
                    ranges.Add(builder.ToSegment());
                }
            }     
            return ranges;
        }

        /// <summary>
        /// Copies every element of res into a new builder, passing null as the last argument:
        /// inline tags with their tag object, structural tags by their flags, and other elements as
        /// formatted characters. Callers run word analysis on this copy while still editing the
        /// original segment.
        /// </summary>
        private Segment segmentWithFullTextToSegmentWithoutCT(Segment res)
        {
            SegmentBuilder sb = new SegmentBuilder();
            for( CharIndex i = new CharIndex(0); i.Value < res.Text.Length; i++)
            {
                if(res.Text[i].IsInlineTag)
                {
                    sb.AppendInlineTag(res.GetInlineTagAtPos(i));
                }
                else if (res.Text[i].IsStructuralTag)
                {
                    sb.AppendStructuralTag(res[i].Flags, null);
                }
                else
                {
                    sb.AppendFormattedChar(res.Text[i], null);
                }
            }
            return sb.ToSegment();
        }
        /// <summary>
        /// Fixed triple of strides, set once by the constructor and only read afterwards.
        /// </summary>
        private class SplitJoinSteps
        {
            private int firstStep;
            private int secondStep;
            private int thirdStep;

            public SplitJoinSteps(int first, int second, int third)
            {
                this.firstStep = first;
                this.secondStep = second;
                this.thirdStep = third;
            }

            public int FirstStep
            {
                get { return firstStep; }
            }
            public int SecondStep
            {
                get { return secondStep; }
            }
            public int ThirdStep
            {
                get { return thirdStep; }
            }
        }

        private void initScripts()
        {
            // Enum order decides the order of supportedScripts.
            foreach (PseudoMTConfiguration.Script sc in Enum.GetValues(typeof(PseudoMTConfiguration.Script)))
            {
                if (sc != PseudoMTConfiguration.Script.None)
                {
                    supportedScripts.Add(ScriptHelper.GetLocalizedScriptName(sc));
                }
            }
        }

        /// <summary>
        /// Returns null when the pair is not indexed, since TryGetValue leaves the string at its
        /// default.
        /// </summary>
        public String GetConfigurationNameFromLanguagePair(LangCodePair codePair)
        {
            String configName;
            languageCodePairConfigName.TryGetValue(codePair, out configName);
            return configName;
        }

        /// <summary>
        /// Finds the first pair in config whose ToStringExtension text equals codePairName, queues
        /// it for index cleanup at the next save and removes every equal pair from config. The
        /// index entry itself stays until a save method runs.
        /// </summary>
        public void DeleteLanguagePairFromConfig(String codePairName, PseudoMTConfiguration config)
        {
            LangCodePair codePairToDelete = null;
            foreach (LangCodePair l in config.LanguageCodePairs)
            {
                if (l.ToStringExtension().Equals(codePairName))
                {
                    codePairToDelete = l;
                    break;
                }
            }

            languagePairsToBeDeleted.Add(codePairToDelete);
            config.LanguageCodePairs.RemoveAll(
                delegate(LangCodePair c) { return c.EqualsExtension(codePairToDelete); }
            );
        }

        /// <summary>
        /// Reports every pair of config that is already indexed, including pairs indexed to config
        /// itself, unlike SaveConfiguration, which ignores its own name.
        /// </summary>
        public List<LangCodePair> GetCodeConflicts(PseudoMTConfiguration config)
        {
            List<LangCodePair> codeConflicts = new List<LangCodePair>();
            foreach (LangCodePair codePair in config.LanguageCodePairs)
            {
                if (languageCodePairConfigName.ContainsKey(codePair))  //exista conflict
                {
                    codeConflicts.Add(codePair);
                }
            }
            return codeConflicts;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the pair is already indexed, so callers check
        /// with ContainsKey first.
        /// </summary>
        public void AddLanguagePairToList(String configName, LangCodePair codePair)
        {
            languageCodePairConfigName.Add(codePair, configName);
        }

        private class LanguageCodePairComparer : IEqualityComparer<LangCodePair>
        {
            public bool Equals(LangCodePair x, LangCodePair y)
            {
                return (x.SourceLangCode == y.SourceLangCode && x.TargetLangCode == y.TargetLangCode); 
            }

            public int GetHashCode(LangCodePair obj)
            {
                // Pairs that are Equal have the same concatenated codes and so the same hash,
                // which keeps the comparer consistent for the dictionary.
                return (obj.SourceLangCode + obj.TargetLangCode).GetHashCode();
            }
        }
    }
}
