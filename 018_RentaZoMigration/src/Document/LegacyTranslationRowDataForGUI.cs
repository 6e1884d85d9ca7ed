using System;

using RentaZo.Migration.Document;
using RentaZo.Common;

namespace RentaZo.Migration.Document
{
	// this is data that is displayed for a row in the editor grid.
	// it is used directly in paint: do not change the public API without changing the drawing code!
	[Serializable]
	internal class LegacyTranslationRowDataForGUI
	{
		public LegacySegment SourceSegment;
		public LegacySegment TargetSegment;
		public LegacyTranslationSegmentStatus Status;

		/// <summary>
		/// Leaves both segments null.
		/// </summary>
		public LegacyTranslationRowDataForGUI()
		{
		}

        /// <summary>
        /// References are stored as given, with no copying and no null checks.
        /// </summary>
        public LegacyTranslationRowDataForGUI(LegacySegment sourceSegment, LegacySegment targetSegment, LegacyTranslationSegmentStatus status)
        {
            SourceSegment = sourceSegment;
            TargetSegment = targetSegment;
            Status = status;
        }
	}
}
