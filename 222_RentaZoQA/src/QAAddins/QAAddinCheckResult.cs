using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.QA.QAAddins
{
	/// <summary>
	/// What the QA add-ins found, by row ID, and the add-ins that failed.
	/// </summary>
	public class QAAddinCheckResult
	{
		public readonly Dictionary<Guid, List<SegmentCheckInfo>> Errors = new Dictionary<Guid, List<SegmentCheckInfo>>();
		public readonly Dictionary<Guid, List<SegmentCheckInfo>> Warnings = new Dictionary<Guid, List<SegmentCheckInfo>>();
		public readonly List<QAAddinException> Exceptions = new List<QAAddinException>();

		public void AddErrors(Guid rowId, IEnumerable<SegmentCheckInfo> errors) => add(Errors, rowId, errors);

		public void AddWarnings(Guid rowId, IEnumerable<SegmentCheckInfo> warnings) => add(Warnings, rowId, warnings);

		private static void add(Dictionary<Guid, List<SegmentCheckInfo>> byRow, Guid rowId, IEnumerable<SegmentCheckInfo> items)
		{
			if (!byRow.TryGetValue(rowId, out List<SegmentCheckInfo> list))
				byRow[rowId] = list = new List<SegmentCheckInfo>();
			list.AddRange(items);
		}
	}
}
