/*
 * Holds the settings for filtering duplicate termbase entries, with defaults set in the
 * constructor. Lists are created empty except PriorityList, which the constructor fills with all
 * four priority codes.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.GUI.DirectEdit
{
	public class TBDuplicateFilterOptions
	{

		/// <summary>
		/// Integer codes stored in PriorityList, so the list's element order ranks these codes
		/// rather than the numeric values themselves.
		/// </summary>
		public const int UserPriority = 0;
		public const int ApprovedPriority = 1;
		public const int MoreRecentPriority = 2;
		public const int MoreMetadataPriority = 3;

		public bool CaseSensitive{ get; set;}
		public bool IgnorePunctuation { get; set; }
		public bool IgnoreWSDifference { get; set; }
		public List<string> PreferresUsers { get; set; }
		public List<string> UnPreferresUsers { get; set; }
		public List<int> PriorityList { get; set; }
		public bool MarkForDeletion { get; set; }
		public bool KeepLastModifyingInfo { get; set; }
		public bool KeepMetadata { get; set; }
		public FilteredLanguages LanguageCheckingMode { get; set; }
		public TermMatchingStrategy TermMatchingStrategy { get; set; }
		public DuplicatedTBEntryAction DefaultAction { get; set; }
		public String Language1 { get; set; }
		public String Language2 { get; set; }

		/// <summary>
		/// Defaults: the three matching flags start false, both Keep flags start true, entries are
		/// not marked for deletion, and the default action is Merge.
		/// </summary>
		public TBDuplicateFilterOptions()
		{

			CaseSensitive = false;
			IgnorePunctuation = false;
			IgnoreWSDifference = false;
			KeepLastModifyingInfo = true;
			KeepMetadata = true;
			MarkForDeletion = false;
			PreferresUsers = new List<string> ();
			UnPreferresUsers = new List<string>();
			PriorityList = new List<int> ();
			LanguageCheckingMode = FilteredLanguages.All;
			TermMatchingStrategy = TermMatchingStrategy.AtLeastOneTermSame;
			DefaultAction = DuplicatedTBEntryAction.Merge;

			// Each code is added once, in the order 0, 1, 2, 3, so a new instance never starts
			// with an empty PriorityList.
			this.PriorityList.Add(UserPriority);
			PriorityList.Add(ApprovedPriority);
			PriorityList.Add(MoreRecentPriority);
			PriorityList.Add(MoreMetadataPriority);

		}
	}
}
