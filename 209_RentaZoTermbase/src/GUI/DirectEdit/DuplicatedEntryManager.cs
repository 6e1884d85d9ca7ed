/*
 * Groups termbase entries whose terms match under the filter options, one entry at a time. For
 * each language a LanguageGroups index maps normalized term keys to group IDs. AddEntry computes
 * the entry's keys, asks each indexed language for candidate groups and narrows them by the
 * matching strategy. It then creates a new group, joins the single match, or merges several
 * matches into a fresh group. TBEntryGroupDictionary holds the live groups by ID, and after all
 * entries are added, Sort picks a master per group of two or more and fills the two output
 * collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI.DirectEdit
{
    /// <summary>
    /// it is responsable for finding duplicated entries in a termbase
    /// </summary>
    public class DuplicatedEntryManager
    {
        
        /// <summary>
        /// One index per termbase language, keyed by language name; an entry with a language
        /// outside these keys makes AddEntry throw.
        /// </summary>
        private Dictionary<string, LanguageGroups> LanguageGroupsDictionary { get; set; }

        /// <summary>
        /// Live groups by ID. Groups merged away are removed, so index sets can still name IDs that
        /// are no longer here, and every lookup checks for that.
        /// </summary>
        public Dictionary<ulong,DuplicatedTBEntryGroup> TBEntryGroupDictionary { get; set; }

        /// <summary>
        /// Built by Sort: for each group in order, its master first, then its other members.
        /// </summary>
        public List<DuplicatedTBEntryWrapper> DuplicatedEntryList { get; set; }

        /// <summary>
        /// Built by Sort; Dictionary.Add throws if the same entry ID was added twice, so each entry
        /// may be passed to AddEntry only once.
        /// </summary>
        public Dictionary<int, DuplicatedTBEntryWrapper> EntryID2EntryWrapperDict { get; set; }

        public TBDuplicateFilterOptions FilterOptions;

        /// <summary>
        /// Last group ID handed out; it is incremented before use, so the first group gets ID 1.
        /// </summary>
        private ulong entryGroupId;
       
        /// <summary>
        /// Languages whose terms take part in matching, chosen by indexNeededForLanguage from
        /// LanguageCheckingMode.
        /// </summary>
        private List<string> indexedLanguages = new List<string>();

        public DuplicatedEntryManager(TBDuplicateFilterOptions options, ReadOnlyCollection<string> languages)
        {
            LanguageGroupsDictionary = new Dictionary<string, LanguageGroups>();
            TBEntryGroupDictionary = new Dictionary<ulong, DuplicatedTBEntryGroup>();
            FilterOptions = options;
            foreach (string lang in languages)
            {
                // Add throws if the same language name is passed twice.
                LanguageGroupsDictionary.Add(lang,new LanguageGroups());
                if (indexNeededForLanguage(lang, FilterOptions))
                {
                    indexedLanguages.Add(lang);
                }
            }
            
        }

        
       
        /// <summary>
        /// Call after all AddEntry calls. It rebuilds both output collections from scratch, keeping
        /// only groups with at least two entries, ordered by their smallest first-language key;
        /// groups with no first-language term have a null key and sort first.
        /// </summary>
        public void Sort()
        {
            DuplicatedEntryList = new List<DuplicatedTBEntryWrapper>();
            EntryID2EntryWrapperDict = new Dictionary<int, DuplicatedTBEntryWrapper>();
            foreach (var group in TBEntryGroupDictionary.Values.Where(g =>  g.EntryWrappers.Count >= 2).OrderBy(gg=>gg.FirstTermInAlphabet))
            {
                
                // Resets each member to the default action and marks the winner of the priority
                // comparison as master.
                group.SelectActions(FilterOptions);
                if (group.MasterEntry != null)
                {
                    // Group is assigned only in Sort, after SelectActions; on the first run it is
                    // still null during selection, so the Action setter changes no other member.
                    group.MasterEntry.Group = group;
                    DuplicatedEntryList.Add(group.MasterEntry);
                    EntryID2EntryWrapperDict.Add(group.MasterEntry.EntryID,group.MasterEntry);
                }
                // Other members follow the master in the order they were added.
                group.EntryWrappers.ForEach(e =>
                {
                    if (group.MasterEntry != e)
                    {
                        e.Group = group;
                        DuplicatedEntryList.Add(e);
                        EntryID2EntryWrapperDict.Add(e.EntryID, e);
                    }
                });
                 
            }
            
        }

        /// <summary>
        /// Places one entry. Example with SomeTermSame and both languages indexed: the entry has de
        /// {haus} and en {house}; de matches groups {1,2} and en matches {2}, so the intersection
        /// is {2} and the union {1,2}. Group 1 is kept only if en is among its missing languages;
        /// otherwise it is dropped and the entry joins group 2.
        /// </summary>
        public void AddEntry(DuplicatedTBEntryWrapper entryWrapper)
        {
            // Per language, the distinct normalized term keys; languages with no terms are absent.
            var groupKeys = getGroupKeysFromEntry(entryWrapper.Entry, FilterOptions);
            // Groups matched in every indexed language the entry has; it starts from the first
            // such language's set and is then intersected.
            HashSet<ulong> matchingGroupIDSection = new HashSet<ulong>();
            // Groups matched in at least one indexed language.
            HashSet<ulong> allMatchingGroupIDs = new HashSet<ulong>();

            Dictionary<string, HashSet<ulong>> lang2MatchingIDsDictionary = new Dictionary<string, HashSet<ulong>>();
            bool first = true;

            foreach (var langKey in groupKeys.Keys)
            {

                // Languages not selected for checking are not used for matching, but their keys
                // are still written into the index below.
                if (indexedLanguages.Contains(langKey))
                {
                    if (LanguageGroupsDictionary.ContainsKey(langKey))
                    {
                        var matchingGroupIDs =
                            LanguageGroupsDictionary[langKey].getMatchingGroupIds(groupKeys[langKey],
                                FilterOptions.TermMatchingStrategy);
                        allMatchingGroupIDs.UnionWith(matchingGroupIDs);

                        if (first)
                        {
                            matchingGroupIDSection.UnionWith(matchingGroupIDs);
                        }
                        else
                        {
                            matchingGroupIDSection.IntersectWith(matchingGroupIDs);
                        }
                        lang2MatchingIDsDictionary.Add(langKey, matchingGroupIDs);
                        first = false;
                    }
                }
            }

            // Indexed termbase languages in which this entry has no terms; they are stored on the
            // group so that the gap can be excused for later entries.
            IEnumerable<string> missingLanguages = LanguageGroupsDictionary.Keys.Except(groupKeys.Keys)
                .Intersect(indexedLanguages);
            

            // Under SomeTermSame, groups outside the intersection get a second chance; the sizes
            // differ exactly when the union has extra groups, since the intersection is a subset
            // of the union.
            if (matchingGroupIDSection.Count != allMatchingGroupIDs.Count && FilterOptions.TermMatchingStrategy == TermMatchingStrategy.SomeTermSame)
            {
                //need to check missing languages
                var candidates = allMatchingGroupIDs.Except(matchingGroupIDSection);
                foreach (var candidate in candidates)
                {
                    bool success = true;
                    foreach (var lang in lang2MatchingIDsDictionary.Keys)
                    {
                        if (!lang2MatchingIDsDictionary[lang].Contains(candidate))
                        {
                            // A candidate absent from one language's match set is still accepted
                            // if the group lists that language as missing; a group no longer in
                            // the dictionary is rejected.
                            if (!TBEntryGroupDictionary.ContainsKey(candidate) ||
                                !TBEntryGroupDictionary[candidate].MissingLanguages.Contains(lang))
                            {
                                success = false;
                                break;
                            }
                        }
                    }

                    if (success)
                    {
                        matchingGroupIDSection.Add(candidate);
                    }
                }
            }
            else if (FilterOptions.TermMatchingStrategy == TermMatchingStrategy.AllTermsSame)
            {
                //invalidate not appropraite entries for group
                List<ulong> toremove = new List<ulong>();
                // Under AllTermsSame a group is kept only if it has the same missing languages as
                // the entry and, in each indexed language, the same presence and key count.
                // Example: entry en {a, b} matches group en {a, b, c}, but the counts 2 and 3
                // differ, so the group is dropped.
                foreach (var candidateID in matchingGroupIDSection)
                {
                    if (!TBEntryGroupDictionary.ContainsKey(candidateID))
                    {
                        toremove.Add(candidateID);
                        continue;
                    }
                    if (!TBEntryGroupDictionary[candidateID].MissingLanguages.SetEquals(missingLanguages))
                    {
                        toremove.Add(candidateID);
                    }
                    else
                    {
                        foreach (var lang in indexedLanguages)
                        {
                            var c1 = groupKeys.ContainsKey(lang);
                            var c2 = TBEntryGroupDictionary[candidateID].LangTerms.ContainsKey(lang);
                            if ( c1 != c2 
                                 || ( c1 &&groupKeys[lang].Count != TBEntryGroupDictionary[candidateID].LangTerms[lang].Count))
                            {
                                toremove.Add(candidateID);
                            }
                            
                        }
                    }
                }

                toremove.ForEach(id => matchingGroupIDSection.Remove(id));
            }
            
            // Drops IDs of groups that were removed by an earlier merge.
            matchingGroupIDSection.RemoveWhere(id => !TBEntryGroupDictionary.ContainsKey(id));

            // No match: a new group is started, and all of the entry's keys, in every language,
            // are indexed under its ID.
            if (matchingGroupIDSection.Count == 0)
            {
                entryGroupId++;
                DuplicatedTBEntryGroup newGroup = new DuplicatedTBEntryGroup(entryGroupId, FilterOptions.Language1);
                newGroup.AddEntryWrapper(entryWrapper, groupKeys);

                if (!TBEntryGroupDictionary.ContainsKey(entryGroupId))
                {
                    TBEntryGroupDictionary.Add(entryGroupId,newGroup);
                }

                foreach (var lang in groupKeys.Keys)
                {
                    if (!LanguageGroupsDictionary.ContainsKey(lang))
                    {
                        // Reached when the entry has a language that was not passed to the
                        // constructor.
                        throw new Exception("Language not defined for the termbase");
                    }

                    foreach (var key in groupKeys[lang])
                    {
                        if (!LanguageGroupsDictionary[lang].TermKey2GroupIds.ContainsKey(key))
                        {
                            LanguageGroupsDictionary[lang].TermKey2GroupIds.Add(key,new HashSet<ulong>());
                        }
                        
                        LanguageGroupsDictionary[lang].TermKey2GroupIds[key].Add(entryGroupId);
                    }
                }

                foreach (var lang in missingLanguages)
                {
                    newGroup.MissingLanguages.Add(lang);
                }
            } 
            else if (matchingGroupIDSection.Count == 1)
            {
                // Exactly one match: the entry joins that group and its ID is added to the index
                // sets of the entry's keys.
                var grID = matchingGroupIDSection.First();
                TBEntryGroupDictionary[grID].AddEntryWrapper(entryWrapper, groupKeys);
                
                foreach (var lang in groupKeys.Keys)
                {
                    if (!LanguageGroupsDictionary.ContainsKey(lang))
                    {
                        throw new Exception("Language not defined for the termbase");
                    }

                    foreach (var key in groupKeys[lang])
                    {
                        if (!LanguageGroupsDictionary[lang].TermKey2GroupIds.ContainsKey(key))
                        {
                            LanguageGroupsDictionary[lang].TermKey2GroupIds.Add(key, new HashSet<ulong>());
                        }

                        LanguageGroupsDictionary[lang].TermKey2GroupIds[key].Add(grID);
                    }
                }

                foreach (var lang in missingLanguages)
                {
                    TBEntryGroupDictionary[grID].MissingLanguages.Add(lang);
                }
            }
            else // (count >= 2 )
            {
                // Several matches: the entry links them, so a fresh group holding the entry is
                // made, the matched groups are merged into it and removed, and their IDs are taken
                // out of the index sets for the entry's keys.
                entryGroupId ++;
                var btn = new DuplicatedTBEntryGroup(entryGroupId, FilterOptions.Language1);
                btn.AddEntryWrapper(entryWrapper, groupKeys);
                TBEntryGroupDictionary.Add(entryGroupId,btn);
                
                foreach (var lang in groupKeys.Keys)
                {
                    if (!LanguageGroupsDictionary.ContainsKey(lang))
                    {
                        throw new Exception("Language not defined for the termbase");
                    }

                    foreach (var key in groupKeys[lang])
                    {
                        if (!LanguageGroupsDictionary[lang].TermKey2GroupIds.ContainsKey(key))
                        {
                            LanguageGroupsDictionary[lang].TermKey2GroupIds.Add(key, new HashSet<ulong>());
                        }

                        LanguageGroupsDictionary[lang].TermKey2GroupIds[key].Add(entryGroupId);
                        // Only the sets for this entry's keys are updated; sets for keys that only
                        // the merged groups had keep their old IDs, which later lookups discard.
                        LanguageGroupsDictionary[lang].TermKey2GroupIds[key].ExceptWith(matchingGroupIDSection);
                    }
                }

                foreach (var glltbid in matchingGroupIDSection)
                {
                    if (TBEntryGroupDictionary.ContainsKey(glltbid))
                    {
                        btn.MergeWithGroup(TBEntryGroupDictionary[glltbid]);
                        TBEntryGroupDictionary.Remove(glltbid);
                    }
                    
                }
                foreach (var lang in missingLanguages)
                {
                    btn.MissingLanguages.Add(lang);
                }

            }
        }

        /// <summary>
        /// Decides from LanguageCheckingMode whether a language takes part in matching: only the
        /// first chosen language, only the second, both of them, or all; an unknown mode throws.
        /// </summary>
        bool indexNeededForLanguage(string langKey, TBDuplicateFilterOptions filterOptions)
        {
            bool result = false;
            switch (filterOptions.LanguageCheckingMode)
            {
                case FilteredLanguages.OnlyFirstLanguage:
                    if (langKey == filterOptions.Language1)
                    {
                        result = true;
                    }
                    break;
                case FilteredLanguages.OnlySecondLanguage:
                    if (langKey == filterOptions.Language2)
                    {
                        result = true;
                    }
                    break;
                case FilteredLanguages.Both:
                    if (langKey == filterOptions.Language1 || langKey == filterOptions.Language2)
                    {
                        result = true;
                    }
                    break;
                case FilteredLanguages.All:
                    result = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return result;
        }
        
        
        
        

        /// <summary>
        /// Builds the per-language key sets for one entry; terms that normalize alike collapse into
        /// one key, so 'Haus' and 'haus' give one key when matching is not case-sensitive. Add
        /// throws if the entry lists the same language twice.
        /// </summary>
        public Dictionary<string, HashSet<string>> getGroupKeysFromEntry(TBEntry entry,TBDuplicateFilterOptions filterOptions)
        {
            Dictionary<string,HashSet<string>> langKeys= new Dictionary<string, HashSet<string>>(); 
            foreach (var langItem in entry.Languages)
            {
                if (langItem.Terms.Count>0)
                {
                    HashSet<string> newKeys = new HashSet<string>();
                    langKeys.Add(langItem.Language, newKeys);
                    foreach (var term in langItem.Terms)
                    {
                        //create Term Group Key
                        string groupKey = CalculateGroupKeyForTerm(term, filterOptions);
                        if (!newKeys.Contains(groupKey))
                        {
                            newKeys.Add(groupKey);
                        }
                    }
                }
            }

            return langKeys;
        }

        /// <summary>
        /// Makes a key for identify adequat group in termbase.
        /// It respect Option Filter options rules.
        /// </summary>
        public static string CalculateGroupKeyForTerm(TBTerm term,TBDuplicateFilterOptions filterOptions)
        {
            // Lower-cases the text unless CaseSensitive is set, then removes semicolons, commas,
            // periods and hyphens if IgnorePunctuation is set, and spaces if IgnoreWSDifference is
            // set. Example with all three: 'Well-Known, Term' gives 'wellknownterm'; tabs and
            // other whitespace stay.
            string groupKey = term.Text;
            if (!filterOptions.CaseSensitive)
            {
                groupKey = groupKey.ToLower();
            }

            

            string expression = "[";
            if (filterOptions.IgnorePunctuation)
            {
                expression += @";,.\-";
            }

            if (filterOptions.IgnoreWSDifference)
            {
                expression += " ";
            }

            // With neither option the character class would be empty, so no regex is built.
            if (expression != "[")
            {
                expression += "]";
                System.Text.RegularExpressions.Regex r =
                    new System.Text.RegularExpressions.Regex(expression);
                groupKey = r.Replace(groupKey, "");
            }

            return groupKey;
        }
        
    }
}
