/*
 * Holds one set of entries judged duplicates, the union of their term keys per language, and the
 * master chosen among them. AddEntryWrapper and MergeWithGroup grow the group and refresh
 * FirstTermInAlphabet, which Sort orders groups by. SelectActions resets every member to the
 * default action and runs a knockout through CompareEntries, where the running winner meets each
 * next member; the final winner becomes master.
 */
using System.Collections.Generic;
using System.Linq;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI.DirectEdit
{
	public class DuplicatedTBEntryGroup
	{
        
		public List<DuplicatedTBEntryWrapper> EntryWrappers
		{
			get { return entryWrappers; }
			set { entryWrappers = value; }
		}
        /// <summary>
        /// Indexed languages in which the members have no terms; filled by the manager and checked
        /// when matching later entries.
        /// </summary>
        public HashSet<string> MissingLanguages
        {
	        get { return missingLanguages; }
	        set { missingLanguages = value; }
        }

        public ulong ID { get; set; }
        public DuplicatedTBEntryWrapper MasterEntry { get; set; }
        /// <summary>
        /// Smallest key in LangTerms for language1 by the default string comparison; stays null
        /// while no member has a term in that language.
        /// </summary>
        public string FirstTermInAlphabet;

        private string language1;

        private List<DuplicatedTBEntryWrapper> entryWrappers = new List<DuplicatedTBEntryWrapper>();
        
        private HashSet<string> missingLanguages = new HashSet<string>();

        /// <summary>
        /// Union of the members' term keys per language. The first set added for a language is
        /// stored as is, not copied, so later unions also change the set the caller passed.
        /// </summary>
        public Dictionary<string, HashSet<string>> LangTerms = new Dictionary<string, HashSet<string>>();

      

        public DuplicatedTBEntryGroup(ulong nextEntryGroupId, string language1)
        {
           
            ID = nextEntryGroupId;
            this.language1 = language1;

        }



        public void AddEntryWrapper(DuplicatedTBEntryWrapper entry,Dictionary<string, HashSet<string>> langKeys)
        {
            EntryWrappers.Add(entry);
            
            mergeTermDict(LangTerms, langKeys);
            if (LangTerms.ContainsKey(language1))
            {
                FirstTermInAlphabet = LangTerms[language1].Min();
            }
            
        }

        public void MergeWithGroup(DuplicatedTBEntryGroup group)
        {
            EntryWrappers.AddRange(group.EntryWrappers);
            
            mergeTermDict(LangTerms, group.LangTerms);
            if (LangTerms.ContainsKey(language1))
            {
                FirstTermInAlphabet = LangTerms[language1].Min();
            }
        }

        private void mergeTermDict(Dictionary<string, HashSet<string>> langTerms, Dictionary<string, HashSet<string>> langKeys)
        {
            foreach (string langKey in langKeys.Keys)
            {
                if (!langTerms.ContainsKey(langKey))
                {
                    langTerms.Add(langKey,langKeys[langKey]);
                }
                else
                {
                    langTerms[langKey].UnionWith(langKeys[langKey]);
                }
            }
        }

        /// <summary>
        /// Throws on an empty group. Example with PriorityList [1, 2]: A needs moderation, B and C
        /// do not, C modified later; A against B gives B, B against C ties on moderation and C wins
        /// on last-modified, so C becomes master.
        /// </summary>
        public void SelectActions(TBDuplicateFilterOptions filterOptions)
        {
            if (EntryWrappers.Count==0)
            {
                throw new System.ArgumentException("Group entry count zero");
            }

            EntryWrappers.First().Action = filterOptions.DefaultAction;
            MasterEntry = EntryWrappers.First();

            for (int i = 1; i < EntryWrappers.Count; i++)
            {
                // Entry 0 is reset before the loop.
                EntryWrappers[i].Action = filterOptions.DefaultAction;
                MasterEntry = CompareEntries(filterOptions,MasterEntry, EntryWrappers[i]);
            }

            
            // Only the winner's action is changed from the default.
            MasterEntry.Action = DuplicatedTBEntryAction.Master;
        }

        /// <summary>
        /// Walks PriorityList and returns the entry the first deciding criterion prefers: 0 user
        /// preference, 1 not needing moderation, 2 later LastModified then later Created, 3 more
        /// filled metadata. Other codes are skipped, and a full tie returns entry1, so the earlier
        /// member wins.
        /// </summary>
        public DuplicatedTBEntryWrapper CompareEntries(TBDuplicateFilterOptions filterOptions, DuplicatedTBEntryWrapper entry1,
            DuplicatedTBEntryWrapper entry2)
        {
            foreach (int priority in filterOptions.PriorityList)
            {
                switch (priority)
                {
                    case 0: //user name
                    {
                        var result = CompareEntriesByUser(filterOptions, entry1, entry2);
                        if (result > 0)
                        {
                            return entry1;
                        }

                        if (result < 0)
                        {
                            return entry2;
                        }
                    }
                        break;
                    case 3: //user improved
                    {
                        // Counts custom meta entries plus the built-in fields that are filled.
                        int countImprovement1 = entry1.Entry.CustomMetas.MetaInfos.Count +
                                                CountFilledBuiltInMetas(entry1.Entry);
                        int countImprovement2 = entry2.Entry.CustomMetas.MetaInfos.Count +
                                                CountFilledBuiltInMetas(entry2.Entry);

                        if (countImprovement1 > countImprovement2)
                        {
                            return entry1;
                        }

                        if (countImprovement1 < countImprovement2)
                        {
                            return entry2;
                        }
                    }
                        break;
                    case 2: //Date last ...
                    {
                        int result = entry1.Entry.LastModified.CompareTo(entry2.Entry.LastModified);
                        if (result > 0)
                        {
                            return entry1;
                        }

                        if (result < 0)
                        {
                            return entry2;
                        }

                        result = entry1.Entry.Created.CompareTo(entry2.Entry.Created);
                        if (result > 0)
                        {
                            return entry1;
                        }

                        if (result < 0)
                        {
                            return entry2;
                        }
                    }
                        break;

                    case 1: //moderation
                    {
                        if (!entry1.Entry.NeedsModeration && entry2.Entry.NeedsModeration)
                        {
                            return entry1;
                        }

                        if (entry1.Entry.NeedsModeration && !entry2.Entry.NeedsModeration)
                        {
                            return entry2;
                        }
                    }
                        break;


                }
            }

            return entry1;
        }

        /// <summary>
        /// Scores each entry's user, the modifier or else the creator, case-insensitively: 1 for a
        /// preferred pattern, -1 for an unpreferred one, otherwise 0. Patterns ending in '*' match
        /// by prefix, and the unpreferred list runs second, so a user on both scores -1. Example:
        /// preferred 'ann*' with users 'anna' and 'bob' gives 1 against 0, a positive result.
        /// </summary>
        private int CompareEntriesByUser(TBDuplicateFilterOptions filterOptions, DuplicatedTBEntryWrapper entry1,
            DuplicatedTBEntryWrapper entry2)
        {
            string user1 = (string.IsNullOrEmpty(entry1.Entry.Modifier)
                ? entry1.Entry.Creator
                : entry1.Entry.Modifier).ToLower();
            string user2 = (string.IsNullOrEmpty(entry2.Entry.Modifier)
                ? entry2.Entry.Creator
                : entry2.Entry.Modifier).ToLower();
            int point1 = 0, point2 = 0;
            filterOptions.PreferresUsers.ForEach(u =>
            {
                string s = u.ToLower();
                if (s.EndsWith("*"))
                {
                    if (user1.StartsWith(s.Substring(0, s.Length - 1)))
                    {
                        point1 = 1;
                    }

                    if (user2.StartsWith(s.Substring(0, s.Length - 1)))
                    {
                        point2 = 1;
                    }
                }
                else
                {
                    if (s == user1)
                    {
                        point1 = 1;
                    }

                    if (s == user2)
                    {
                        point2 = 1;
                    }
                }
            });
            filterOptions.UnPreferresUsers.ForEach(u =>
            {
                string s = u.ToLower();
                if (s.EndsWith("*"))
                {
                    if (user1.StartsWith(s.Substring(0, s.Length - 1)))
                    {
                        point1 = -1;
                    }

                    if (user2.StartsWith(s.Substring(0, s.Length - 1)))
                    {
                        point2 = -1;
                    }
                }
                else
                {
                    if (s == user1)
                    {
                        point1 = -1;
                    }

                    if (s == user2)
                    {
                        point2 = -1;
                    }
                }
            });
            return point1.CompareTo(point2);
        }


        private int CountFilledBuiltInMetas(TBEntry entry)
        {
            List<string> metaFields = new List<string>()
            {
                entry.ProjectID, entry.ClientID, entry.Subject, entry.Domain, entry.Note
            };
            // A field counts when it is neither null nor empty, giving a value from 0 to 5.
            return metaFields.Count(v => !string.IsNullOrEmpty(v));
        }

	}
}
