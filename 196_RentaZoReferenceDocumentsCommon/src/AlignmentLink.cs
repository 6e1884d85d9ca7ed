/*
 * Describes one link between a source and a target segment index, with -1 marking a side that has
 * no segment, plus a link type and a confidence.
 */
using System;

namespace RentaZo.ReferenceDocuments.Common
{
	public class AlignmentLink
	{
		public int SourceIndex;

		public int TargetIndex;

		public float Confidence;

		public AlignmentLinkType Type;

		public AlignmentLink(int sourceIndex, int targetIndex, AlignmentLinkType type, float confidence)
		{
			// At least one side must be set, and a Confirmed link needs both; e.g. (3, -1,
			// Confirmed) throws while (3, -1, another type) passes.
			if (sourceIndex == -1 && targetIndex == -1)
			{
				throw new Exception("One of source and target indeces must be non-negative.");
			}
			if (type == AlignmentLinkType.Confirmed && (sourceIndex == -1 || targetIndex == -1))
			{
				throw new Exception("In KeepOrderUser type alignment links both source and target segment indices must be set.");
			}
			SourceIndex = sourceIndex;
			TargetIndex = targetIndex;
			Type = type;
			Confidence = confidence;
		}

		public AlignmentLink(int sourceIndex, int targetIndex, AlignmentLinkType type)
			: this(sourceIndex, targetIndex, type, 0f)
		{
		}

		/// <summary>
		/// Skips all index checks, leaving both indices at 0.
		/// </summary>
		public AlignmentLink()
		{
		}

		public override string ToString()
		{
			return string.Format("s: {0},  t: {1},  l: {2}", SourceIndex, TargetIndex, Type);
		}
	}
}
