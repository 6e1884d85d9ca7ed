using System.Collections.ObjectModel;
using RentaZo.CoreStructures;

namespace RentaZo.Controls
{
	/// <summary>
	/// What a find and replace replaces with, and how (the options of the replace dialog).
	/// </summary>
	public class ReplaceOptions
	{
		public ReplaceOptions() { }

		/// <summary>
		/// 022's SpellingController replaces a word by its correction this way. wholeWord is the
		/// earlier options' flag that this class no longer keeps (the range to replace is given).
		/// </summary>
		public ReplaceOptions(string replacement, bool matchCase, bool saveFormatting, bool regex, bool expandedTags,
			bool listResults, bool allowReplacementsInSource, bool wholeWord, string findWhat, bool askOrWarnIfProblem, bool saveAndUpdateUI)
		{
			Replacement = replacement;
			MatchCase = matchCase;
			SaveFormatting = saveFormatting;
			Regex = regex;
			ExpandedTags = expandedTags;
			ListResults = listResults;
			AllowReplacementsInSource = allowReplacementsInSource;
			FindWhat = findWhat;
			AskOrWarnIfProblem = askOrWarnIfProblem;
			SaveAndUpdateUI = saveAndUpdateUI;
		}

		public string FindWhat { get; set; }
		public string Replacement { get; set; }
		public bool MatchCase { get; set; }
		public bool Regex { get; set; }
		public bool SaveFormatting { get; set; }
		public bool ExpandedTags { get; set; }
		public ReadOnlyCollection<TagDefinitionElement> TagList { get; set; }
		public bool ListResults { get; set; }
		public bool AllowReplacementsInSource { get; set; }
		public bool AskOrWarnIfProblem { get; set; }
		/// <summary>
		/// False in replace-all runs: the document is saved and the view updated once at the end.
		/// </summary>
		public bool SaveAndUpdateUI { get; set; }
	}
}
