using System;
using System.Linq;

using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
	/// <summary>
	/// Adds only an empty flags block after the base layout.
	/// </summary>
	public class PostTranslationAnalysisVectors: AnalysisVectorsBase, ICompactSerializable
	{
		public PostTranslationAnalysisVectors(DocumentAnalysisVector words, DocumentAnalysisVector chars, Guid reportId)
			: base(words, chars, reportId)
		{
		}

		private PostTranslationAnalysisVectors()
		{
		}

		public override void CompactSave(ByteBuffer buf)
		{
			base.CompactSave(buf);
			// The empty flags block must still be written because the reader always reads one.
			CompactSerializationHelper flags = new CompactSerializationHelper(buf, false, false);

			flags.SaveFlags();
		}

		public PostTranslationAnalysisVectors(ByteBuffer buf)
			: base(buf)
		{
			CompactSerializationHelper flags = new CompactSerializationHelper(buf);
			//nothing defined inside the skip region for now
			if (flags.GetSkipBytes()) 
			{
				flags.SkipToEndOfSkipRegion();
			}
		}

		/// <summary>
		/// The post-translation analysis data for an "unknown" analysis result. We pass this instead of null all 
		/// over the place.
		/// </summary>
		public static PostTranslationAnalysisVectors NotAvailable = new PostTranslationAnalysisVectors();
	}

	/// <summary>
	/// Represents a weight word count.
	/// </summary>
	public class WeightedCounts
	{
		/// <summary>
		/// The "words" for a weighted count (word weight).
		/// </summary>
		public readonly float Words;
		/// <summary>
		/// The "chars" for a weighted count (actually Asian letters).
		/// </summary>
		public readonly float Chars;
		/// <summary>
		/// The report's ID
		/// </summary>
		public readonly Guid ReportID;
		/// <summary>
		/// Tells if the counts are available. If the document was not translated, this is false.
		/// </summary>
		public readonly bool CountsAvailable;

		/// <summary>
		/// Constructs a new instance from the given words and chars.
		/// </summary>
		public WeightedCounts(float words, float chars, Guid reportId)
		{
			// Zero is allowed and a negative value throws. NaN passes, because comparisons with
			// NaN are false.
			if (words < 0 || chars < 0)
				throw new ArgumentOutOfRangeException();

			Words = words;
			Chars = chars;
			ReportID = reportId;
			CountsAvailable = true;
		}

		/// <summary>
		/// Used only for NotAvailable: Words and Chars stay zero and CountsAvailable is false.
		/// </summary>
		private WeightedCounts()
		{
			CountsAvailable = false;
		}

		/// <summary>
		/// This constant instance is used to signal that the weighted count is unknown at some place.
		/// </summary>
		public static WeightedCounts NotAvailable = new WeightedCounts();
	}
}
