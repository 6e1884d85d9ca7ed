using RentaZo.Migration.Document;

namespace RentaZo.Migration
{
	/// <summary>
	/// Stores the data that are needed for a translation row.
	/// </summary>
	class LegacyTranslationRowData
	{

		public LegacyTranslationRowData()
		{

		}

		public LegacyTranslationRowData(LegacySegment sourceSegment, LegacySegment targetSegment, LegacyTranslationSegmentStatus status)
		{
			this.SourceSegment = sourceSegment;
			this.TargetSegment = targetSegment;
			this.Status = status;
		}

		/// <summary>
		/// The source text of the translation row.
		/// </summary>
		public LegacySegment SourceSegment;
		/// <summary>
		/// The target text of the translation row.
		/// </summary>
		public LegacySegment TargetSegment;
		/// <summary>
		/// The segment status of the translation row.
		/// </summary>
		public LegacyTranslationSegmentStatus Status;
	}
}
