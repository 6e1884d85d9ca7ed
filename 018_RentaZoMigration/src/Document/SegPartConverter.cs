using System.Collections.Generic;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.Migration.Document
{
	/// <summary>
	/// Renumbers the labels of legacy segment parts into the current model's structural labels, as the
	/// converter framework's RowStatusConverter does for its own legacy segments: labels run from 1 in the
	/// order met, a repeated old label keeps its first new number, and the counter moves on only after a
	/// part with a following object. Written from its callers (the document and corpus migrators): no part
	/// holds it.
	/// </summary>
	internal class SegPartConverter
	{
		private int lastNewLabel = 1;
		private Dictionary<int, int> oldLabNewLabDict = new Dictionary<int, int>();

		/// <summary>
		/// The first and last new label of the segment's parts (-1 where a part has no label).
		/// </summary>
		public void ConvertSegParts(LegacySegment seg, out int firstLabel, out int lastLabel)
		{
			firstLabel = lastLabel = -1;
			foreach (LegacySegmentPart sp in seg.SegmentParts)
			{
				lastLabel = convertToNewLabel(sp);
				if (firstLabel == -1)
					firstLabel = lastLabel;
			}
		}

		private int convertToNewLabel(LegacySegmentPart sp)
		{
			int oldLab = sp.GetNumLabelIndex();
			if (oldLab == -1)
				return -1;
			int l;
			if (oldLabNewLabDict.TryGetValue(oldLab, out l))
				return l;
			oldLabNewLabDict.Add(oldLab, l = lastNewLabel);
			if (sp.HasFollowingObject)
				lastNewLabel++;
			return l;
		}

		public LabelTransformationDictionary GetLabelTransformationDictionary()
		{
			LabelTransformationDictionary dict = new LabelTransformationDictionary();
			foreach (KeyValuePair<int, int> p in oldLabNewLabDict)
				dict.MapOldLabel(p.Value, p.Key, false);
			return dict;
		}
	}
}
