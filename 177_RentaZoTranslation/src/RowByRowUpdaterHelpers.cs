using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RentaZo.CoreStructures;

// The row-by-row updater's helper types (held by no part; written from their callers, RowByRowUpdater and RowUpdater).
namespace RentaZo.Translation
{
	/// <summary>
	/// Pairs the rows of a returned bilingual file with the rows of a document.
	/// </summary>
	interface IRowMatcher
	{
		/// <summary>
		/// One entry a document row: the index of the input row that updates it, or -1 when none does; null when
		/// the input rows cannot be paired with the document (nothing is updated then).
		/// </summary>
		IList<int> GetMatchingInputRows(IDocumentAccessor document, ReadOnlyCollection<TranslationRowImpl> inputRows);
	}

	/// <summary>
	/// How serious a warning of the update is.
	/// </summary>
	enum SegmentCheckSeverities
	{
		Serious,
		Error
	}

	/// <summary>
	/// The warnings an updater can give: each warning code's name and text.
	/// </summary>
	class BilingualUpdateWarningRegistry
	{
		private readonly Dictionary<int, KeyValuePair<string, string>> warnings = new Dictionary<int, KeyValuePair<string, string>>();

		public void Add(int code, string name, string text)
		{
			warnings[code] = new KeyValuePair<string, string>(name, text);
		}

		public string GetName(int code)
		{
			KeyValuePair<string, string> w;
			return warnings.TryGetValue(code, out w) ? w.Key : null;
		}

		public string GetText(int code)
		{
			KeyValuePair<string, string> w;
			return warnings.TryGetValue(code, out w) ? w.Value : null;
		}
	}

	/// <summary>
	/// Records the warnings an updater gives for one row as the row's segment check infos (the bilingual update's
	/// provider, the registry's name and text of the code): into the row's new warnings and into the list that
	/// becomes the row's warnings.
	/// </summary>
	class BilingualUpdateWarningRecorder
	{
		private readonly List<SegmentCheckInfo> warnings;
		private readonly List<SegmentCheckInfo> warningHistory;
		private readonly BilingualUpdateWarningRegistry registry;
		private readonly List<KeyValuePair<int, SegmentCheckSeverities>> recorded = new List<KeyValuePair<int, SegmentCheckSeverities>>();

		public BilingualUpdateWarningRecorder(List<SegmentCheckInfo> warnings, List<SegmentCheckInfo> warningHistory, BilingualUpdateWarningRegistry registry)
		{
			this.warnings = warnings;
			this.warningHistory = warningHistory;
			this.registry = registry;
		}

		public void AddWarning(int code, SegmentCheckSeverities severity, string[] textArgs, bool ignorable, int segmentHash)
		{
			const ErrorWarningProviderID provider = ErrorWarningProviderID.BilingUpdateWarningProviderID;
			int category = SegmentCheckCategories.GetCategory(provider, (int)provider * 1000 + code);
			string text = registry.GetText(code);
			SegmentCheckInfo info = new SegmentCheckInfo(provider, code, category, registry.GetName(code), text, text, textArgs,
				ignorable, false, CharIndex.Invalid, 0, segmentHash);
			warnings.Add(info);
			warningHistory.Add(info);
			recorded.Add(new KeyValuePair<int, SegmentCheckSeverities>(code, severity));
		}

		/// <summary>How many warnings of the given codes were recorded.</summary>
		public int GetWarningNumber(List<int> codes)
		{
			int count = 0;
			foreach (KeyValuePair<int, SegmentCheckSeverities> r in recorded)
			{
				if (codes.Contains(r.Key))
					count++;
			}
			return count;
		}
	}
}
