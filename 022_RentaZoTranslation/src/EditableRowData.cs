/*
 * Takes a snapshot of a row's editable state: the target, a copy of the comments, and the lock,
 * translation state, inserted match and auto-propagate flags from its decoration. EditedSource
 * always starts as null. Segment ranges are sorted by validity: a range counts as valid only if
 * the hash recorded at its creation equals the current segment's hash.
 */
using System.Collections.Generic;

using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;

namespace RentaZo.Translation
{
	public class EditableRowData
	{
		public Segment EditedSource = null;
		public List<SegmentRange> SourceRanges;
        public List<SegmentRange> InvalidSourceRanges;

		public Segment Target;
		public List<SegmentRange> TargetRanges;
        public List<SegmentRange> InvalidTargetRanges;

		public List<Comment> Comments;

		public bool Locked;
		public ushort TranslationState;
		public InsertedMatch InsertedMatch;
		public bool AutoPropagateDisabled;

        public EditableRowData(TranslationRow row)
		{
			EditedSource = null;
            SourceRanges = new List<SegmentRange>();
            InvalidSourceRanges = new List<SegmentRange>();

            // Example: a range created when the source hashed to 42 stays in SourceRanges only
            // while row.Source still hashes to 42. After the source text changes, that range goes
            // to InvalidSourceRanges.
            int sourceHash = row.Source.GetHashCode();
            foreach (var range in row.Decoration.SourceSegmentRanges)
            {
                if (range.SegmentHashAtCreation == sourceHash)
                {
                    SourceRanges.Add(range);
                }
                else
                {
                    InvalidSourceRanges.Add(range);
                }
            }

			Target = row.Target;
            TargetRanges = new List<SegmentRange>();
            InvalidTargetRanges = new List<SegmentRange>();

            int targetHash = row.Target.GetHashCode();
			foreach (var range in row.Decoration.TargetSegmentRanges)
			{
                if (range.SegmentHashAtCreation == targetHash)
				{
					TargetRanges.Add(range);
				}
				else
				{
				    InvalidTargetRanges.Add(range);
				} 
			}

            Comments = new List<Comment>(row.Decoration.Comments);

			Locked = row.Decoration.Locked;
			InsertedMatch = row.Decoration.InsertedMatch;
			TranslationState = row.Decoration.TranslationState;
			AutoPropagateDisabled = row.Decoration.AutoPropagateDisabled;

		}
	}
}
