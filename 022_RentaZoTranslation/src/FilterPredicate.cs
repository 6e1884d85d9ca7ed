using System;
using RentaZo.CoreStructures;
using RentaZo.Common;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using System.Collections.Generic;
using Bridarix.Utils;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Translation
{
	public partial class FilterPredicate : IFilterPredicate
	{
		public FilterPredicate(DocumentFilteringOptions dfo)
		{
			filteringOptions = dfo;
			checksSource = SplitFilteringMatchText(dfo.SourceContent);
			checksTarget = SplitFilteringMatchText(dfo.TargetContent);
		}

		public FilteringMatch MatchFilterText(Segment seg, SourceOrTarget st)
		{
			bool includesTags = filteringOptions.UseRegex;
			// Regex filters run on the text with tags so a pattern can address tags. Other modes
			// run on plain text, and the ranges are mapped back through the matching conversion
			// below.
			var text = includesTags ? seg.FinalTextWithTags() : seg.FinalView.PlainText;
			var filteringTextMatch = MatchFilterText(text, st);

			if (filteringTextMatch.Matches == null)
			{
				// If nothing in the edit state matches and we are trying to match the edit state
				// text with a whole word, then give it a try for the whole range with tags (could match joker tags as well)
				if (filteringOptions.MatchType == FindMatchType.OnlyWholeWords && !includesTags)
				{
					includesTags = true;
					filteringTextMatch = MatchFilterText(seg.FinalTextWithTags(), st);
				}

				if (filteringTextMatch.Matches == null)
					return new FilteringMatch(filteringTextMatch.HasMatch, null);
			}

			// The ranges are in the coordinates of the text that was searched, so the converter
			// has to follow includesTags. A range from tagged text converted as plain text would
			// point at the wrong characters.
			var charRanges = filteringTextMatch.Matches
				.Select(r => includesTags
					? seg.FinalRange2ChangeTrackedRange(r)
					: seg.FinalPlainTextRange2ChangeTrackedRange(r))
				.ToList();

			return new FilteringMatch(filteringTextMatch.HasMatch, charRanges);
		}

		public FilteringTextMatch MatchFilterText(string text, SourceOrTarget st)
		{
			// In whole-text mode the raw option text is compared directly and the split checks are
			// not used.
			if (filteringOptions.MatchType == FindMatchType.CompleteMatch && !filteringOptions.UseRegex)
				return MatchCompleteText(text, st);

			// A null check list means this side has no filter text, so every row passes with
			// nothing to highlight.
			var checks = st == SourceOrTarget.Source ? checksSource : checksTarget;
			if (checks == null)
				return new FilteringTextMatch(true, null);

			// Only the first check is used, because SplitFilteringMatchText never splits a regex.
			if (filteringOptions.UseRegex)
				return MatchRegex(text, checks.First());

			var ranges = new List<IntRange>();
			// All checks must hit (AND): the first check that finds nothing fails the whole text,
			// and otherwise the ranges of every check are gathered together.
			foreach (var check in checks)
			{
				if (filteringOptions.MatchType == FindMatchType.OnlyWholeWords)
				{
					if (!MatchOnlyWholeWords(text, check, out var charRanges))
						return new FilteringTextMatch(false, null);

					ranges.AddRange(charRanges);
				}
				else
				{
					if (!MatchSimpleText(text, check, out var charRanges))
						return new FilteringTextMatch(false, null);

					ranges.AddRange(charRanges);
				}
			}

			return new FilteringTextMatch(true, ranges);
		}

		private FilteringTextMatch MatchCompleteText(string text, SourceOrTarget st)
		{
			var searchContent = st == SourceOrTarget.Source ? filteringOptions.SourceContent : filteringOptions.TargetContent;
			if (string.IsNullOrEmpty(searchContent))
				return new FilteringTextMatch(true, null);

			var comparison = filteringOptions.CaseSensitiveContent ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase;
			// Only surrounding quotes are stripped, so "a b" matches the text a b exactly. Quotes
			// in the middle are kept.
			var matches = text.Equals(searchContent.Trim('"'), comparison);
			if (matches)
			{
				var charRanges = new List<IntRange> { IntRange.CreateFromStartLength(0, text.Length) };
				return new FilteringTextMatch(true, charRanges);
			}
			else
			{
				return new FilteringTextMatch(false, null);
			}
		}

		private static FilteringTextMatch MatchRegex(string text, string searchText)
		{
			var regexSearchText = RegexHelper.ReplaceTagsToUnicode(searchText);
			// The pattern is built without RegexOptions, so the case-sensitivity option does not
			// apply to regex filters. A malformed pattern throws here.
			var regex = new Regex(regexSearchText);
			var matches = regex.Matches(text);

			if (!TryGetMatches(matches, out var ranges))
				return new FilteringTextMatch(false, null);

			return new FilteringTextMatch(true, ranges);
		}

		private bool MatchOnlyWholeWords(string text, string filterText, out List<IntRange> matches)
		{
			// \b asserts a word boundary
			return MatchText(text, $@"\b{Regex.Escape(filterText)}\b", out matches);
		}

		private bool MatchSimpleText(string text, string filterText, out List<IntRange> matches)
		{
			return MatchText(text, Regex.Escape(filterText), out matches);
		}

		private bool MatchText(string text, string filterText, out List<IntRange> matches)
		{
			var options = filteringOptions.CaseSensitiveContent ? RegexOptions.None : RegexOptions.IgnoreCase;
			var regexMatches = Regex.Matches(text, filterText, options);

			return TryGetMatches(regexMatches, out matches);
		}

		private static bool TryGetMatches(MatchCollection regexMatches, out List<IntRange> matches)
		{
			matches = null;
			// Leaves matches null and returns false when nothing matched, so a null range list
			// together with HasMatch true can only mean "no filter on this side".
			if (regexMatches.Count > 0)
			{
				matches = new List<IntRange>();
				foreach (Match regexMatch in regexMatches)
				{
					matches.Add(IntRange.CreateFromStartLength(regexMatch.Index, regexMatch.Length));
				}

				return true;
			}

			return false;
		}

		#region IFilterPredicate Members

		/// <summary>
		/// Applies the matching to a row.
		/// Keeps and re-adjusts the existing filtering markers.
		/// </summary>
		public bool Visit(DocumentAccessor acc, int rowIndex)
		{
			var row = acc[rowIndex];

			// design decision: for the time being find - replace and filtering markers are two separate things
			// Filtering should not clear other marker types
			if (filteringOptions.HighlightAll)
				acc.ClearFindReplaceMarks(rowIndex, true);

			// this clearing must be in line with the optimizations in the row's visit code
			// in the jump-to-end-of-filtering case, the "false" return must be accompanied by a clear filtering if needed
			acc.ClearFilteringMarkers(rowIndex);

			// Check the row's status
			if (!DocumentAccessor.RowMatchesFilter(row, filteringOptions.StatusSettingsEx, acc, rowIndex, acc.ProjectContext))
				return false;

			// A comment or context ID hit lets the row pass even when the source or target text
			// does not match.
			var match_comment = MatchComments(row.Decoration.Comments);
			if (!match_comment)
				match_comment = MatchContextId(row.Meta.ContextId);

			// comment is not a source or target oriented searching
			if (!filteringOptions.ExcludeSourceAndTarget)
			{
				var filteringMatchSource = MatchFilterText(row.Source, SourceOrTarget.Source);

				// The source is checked before the target is evaluated, so a failing source skips
				// the target search.
				if (!match_comment && !filteringMatchSource.HasMatch)
					return false;

				var filteringMatchTarget = MatchFilterText(row.Target, SourceOrTarget.Target);

				if (!match_comment && !filteringMatchTarget.HasMatch)
					return false;

				// special: add/adjust filtering markers with new matches here
				if (filteringOptions.HighlightAll)
				{
					AddFilteringMarkers(acc, rowIndex, SourceOrTarget.Source, filteringMatchSource.Matches);
					AddFilteringMarkers(acc, rowIndex, SourceOrTarget.Target, filteringMatchTarget.Matches);
				}

				return true;
			}

			return match_comment;
		}

		private bool MatchComments(System.Collections.ObjectModel.ReadOnlyCollection<Comment> comments)
		{
			if (!filteringOptions.SearchComments)
				return false;

			// Deleted comments are skipped and never count as a match.
			foreach (var comment in comments.Where(c => !c.IsDeleted))
			{
				if (MatchAnySideFilterText(comment.Text))
					return true;
			}

			return false;
		}

		private bool MatchContextId(string contextId)
		{
			if (!filteringOptions.SearchContexts)
				return false;

			return MatchAnySideFilterText(contextId);
		}

		/// <summary>
		/// Splits the filter text into words at whitespace, keeping a double-quoted run as one
		/// check with its quotes removed. For example, ab "cd ef" g gives three checks: ab, cd ef
		/// and g. Returns null for null or empty text, which callers treat as "no text filter". A
		/// regex is kept whole as a single check.
		/// </summary>
		private List<string> SplitFilteringMatchText(string content)
		{
			if (string.IsNullOrEmpty(content))
				return null;

			List<string> checks = new List<string>();
			var currentCheck = new StringBuilder();

			// if we want to search for regex, then we should not split at all
			if (filteringOptions.UseRegex)
				currentCheck.Append(content);
			else
			{
				// if we want to sarch only the double quote, then we should not split at all
				if (content == "\"")
				{
					checks.Add(content);
					return checks;
				}

				// the text is not surrounded by double quotes (i.e. search should not find the whole text)
				bool isMatchWholeText = false;
				foreach (var ch in content)
				{
					if (char.IsWhiteSpace(ch) && !isMatchWholeText)
					{
						// end of the "word": we check it and start the next
						if (currentCheck.Length > 0)
						{
							checks.Add(currentCheck.ToString());
							currentCheck.Length = 0;
						}
					}
					else if (ch == '\"')
					{
						// starting or ending the whole text search
						isMatchWholeText = !isMatchWholeText;
					}
					else
						currentCheck.Append(ch);
				}
			}

			// last "word"
			if (currentCheck.Length > 0)
				checks.Add(currentCheck.ToString());

			return checks;
		}

		/// <summary>
		/// Comments and context IDs are tried against both the source and the target filter texts.
		/// A hit on either side is enough.
		/// </summary>
		private bool MatchAnySideFilterText(string text)
		{
			if (checksSource != null)
			{
				if (!string.IsNullOrEmpty(text))
					if (this.MatchFilterText(text, SourceOrTarget.Source).HasMatch)
						return true;
			}

			if (checksTarget != null)
			{
				if (!string.IsNullOrEmpty(text))
					if (this.MatchFilterText(text, SourceOrTarget.Target).HasMatch)
						return true;
			}

			return false;
		}

		/// <summary>
		/// Keeps already existing filtering markers. Only adds the parameter ones.
		/// </summary>
		private void AddFilteringMarkers(DocumentAccessor acc, int rowIndex, SourceOrTarget st, List<CharRange> matches)
		{
			if (matches == null || !matches.Any())
				return;

			var row = acc[rowIndex];
			bool is_source = st == SourceOrTarget.Source;

			// The source and target use different mark indices so their highlights stay apart.
			int iMark = is_source ? 6 : 7;

			var seg = is_source ? row.Source : row.Target;
			foreach (var cr in matches)
			{
				acc.AddFilteringMarker(rowIndex, new SegmentCheckInfo(
					ErrorWarningProviderID.Filtering,
					536870911,
					iMark, "", "", "", null,
					true, is_source, cr.Start, cr.Length, seg.GetHashCode()));
			}
		}
		#endregion

		#region Fields
		DocumentFilteringOptions filteringOptions;
		private readonly List<string> checksSource;
		private readonly List<string> checksTarget;

		#endregion
	}
}
