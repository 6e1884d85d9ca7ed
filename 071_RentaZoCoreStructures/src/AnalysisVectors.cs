using System;
using System.Linq;

using Bridarix.Utils.Serialization;

using RentaZo.CoreStructures;


namespace RentaZo.CoreStructures
{
	/// <summary>
	/// Stored layout is a flags block, then Words, Chars and the report GUID. Derived classes
	/// append their own flags block after this one.
	/// </summary>
	public abstract class AnalysisVectorsBase : ICompactSerializable
	{
		/// <summary>
		/// The analysis counts for words.
		/// </summary>
		public readonly DocumentAnalysisVector Words;
		/// <summary>
		/// The analysis counts for characters.
		/// </summary>
		public readonly DocumentAnalysisVector Chars;
		/// <summary>
		/// The report's ID
		/// </summary>
		public readonly Guid ReportID;
		/// <summary>
		/// Tells if the analysis counts are available. If the document was not translated, this is false.
		/// </summary>
		public readonly bool VectorsAvailable;

		/// <summary>
		/// Both vectors are required, and an instance built here is always marked available.
		/// </summary>
		public AnalysisVectorsBase(DocumentAnalysisVector words, DocumentAnalysisVector chars, Guid reportId)
		{
			if (words == null || chars == null)
				throw new ArgumentNullException();

			Words = words;
			Chars = chars;
			ReportID = reportId;
			VectorsAvailable = true;
		}

		/// <summary>
		/// A protected, parameterless constructor that represents an "unknown" 
		/// value to avoid having nulls all over the place.
		/// </summary>
		protected AnalysisVectorsBase()
		{
			VectorsAvailable = false;
			Words = DocumentAnalysisVector.NotAvailable;
			Chars = DocumentAnalysisVector.NotAvailable;
		}

		/// <summary>
		/// The write order must match the read order in the ByteBuffer constructor; any change
		/// breaks data that is already stored.
		/// </summary>
		public virtual void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper flags = new CompactSerializationHelper(buf, false, false);
			flags.SaveFlags();
			Words.CompactSave(buf);
			Chars.CompactSave(buf);
			buf.WriteGUID(ReportID);
		}

		/// <summary>
		/// A loaded instance is always marked available, even if a not-available instance with zero
		/// counts was saved.
		/// </summary>
		public AnalysisVectorsBase(ByteBuffer buf)
		{
			CompactSerializationHelper flags = new CompactSerializationHelper(buf);
			Words = new DocumentAnalysisVector(buf);
			Chars = new DocumentAnalysisVector(buf);
			ReportID = buf.ReadGUID();
			VectorsAvailable = true;
			//no data defined inside skip region, so no check for skip bytes
			if (flags.GetSkipBytes())
			{
				// Skipping to the end of the region lets data written with extra fields still be
				// read.
				flags.SkipToEndOfSkipRegion();
			}
		}
	}

	public class AnalysisVectors : AnalysisVectorsBase, ICompactSerializable
	{
		/// <summary>
		/// Indicates if the report was pinned. If this is true, the
		/// report must be saved separately in a report archive.
		/// </summary>
		public readonly bool IsPinned;

		public AnalysisVectors(DocumentAnalysisVector words, DocumentAnalysisVector chars, Guid reportId, bool isPinned = false)
			: base(words, chars, reportId)
		{
			IsPinned = isPinned;
		}

		/// <summary>
		/// Used only to build NotAvailable.
		/// </summary>
		private AnalysisVectors()
		{
		}

		/// <summary>
		/// The pinned flags block follows the base block, and the reader reads them in that same
		/// order.
		/// </summary>
		public override void CompactSave(ByteBuffer buf)
		{
			base.CompactSave(buf);
			CompactSerializationHelper flags = new CompactSerializationHelper(buf, false, false);
			// Flag number 1 is part of the stored format, so the writer and the reader must use
			// the same number.
			if (IsPinned)
				flags.SetFlag(1); //_flag1.Pinned

			flags.SaveFlags();
		}

		public AnalysisVectors(ByteBuffer buf) : base(buf)
		{
			CompactSerializationHelper flags = new CompactSerializationHelper(buf);
			IsPinned = flags.IsFlagSet(1); //_flag1.Pinned

			if (flags.GetSkipBytes()) //no data defined inside skip region, so no check for skip bytes
				flags.SkipToEndOfSkipRegion();
        }

		/// <summary>
		/// The analysis data for an "unknown" analysis result. We pass this instead of null all 
		/// over the place.
		/// </summary>
		public static AnalysisVectors NotAvailable = new AnalysisVectors();
	}

	/// <summary>
	/// Holds counts for nine match categories, none of them negative.
	/// </summary>
	[Serializable]
	/// <summary>
	/// An analysis vector (word counts for all the match categories).
	/// </summary>
	public class DocumentAnalysisVector : ICompactSerializable
	{
		/// <summary>
		/// The number of external translation source-matched strings.
		/// </summary>
		public readonly int XTranslated;
		/// <summary>
		/// The number of 101%-matched strings.
		/// </summary>
		public readonly int Match101;
		/// <summary>
		/// The number of repetitions.
		/// </summary>
		public readonly int Repetition;
		/// <summary>
		/// The number of 100%-matched strings.
		/// </summary>
		public readonly int Match100;
		/// <summary>
		/// The number of 95-99%-matched strings.
		/// </summary>
		public readonly int Match9599;
		/// <summary>
		/// The number of 85-94%-matched strings.
		/// </summary>
		public readonly int Match8594;
		/// <summary>
		/// The number of 75-84%-matched strings.
		/// </summary>
		public readonly int Match7584;
		/// <summary>
		/// The number of 50-74%-matched strings.
		/// </summary>
		public readonly int Match5074;
		/// <summary>
		/// The number of new strings.
		/// </summary>
		public readonly int NoMatch;

		/// <summary>
		/// Caches the total number.
		/// </summary>
		private int? _totalCount;

		/// <summary>
		/// Returns the total number of word counts.
		/// </summary>
		public int TotalCount
		{
			get
			{
				// Caching is possible because every count is readonly. The sum is not checked for
				// overflow and wraps in the default unchecked context. Example: 10 + 0 + 5 + 20 +
				// 0 + 0 + 0 + 0 + 65 = 100.
				if (!_totalCount.HasValue)
					_totalCount = XTranslated + Match101 + Repetition + Match100 +
						Match9599 + Match8594 + Match7584 + Match5074 + NoMatch;
				return _totalCount.Value;
			}
		}

		/// <summary>
		/// Constructs a new instance from the values for all match categories.
		/// </summary>
		public DocumentAnalysisVector(int xTranslated, int match101, int repetition, int match100, int match9599, int match8594, int match7584, int match5074, int noMatch)
		{
			// Zero is allowed and any negative count throws. The ByteBuffer constructor does not
			// apply this check.
			if (xTranslated < 0 || match101 < 0 || repetition < 0 || match100 < 0 || match9599 < 0 || match8594 < 0 || match7584 < 0 || match5074 < 0 || noMatch < 0)
				throw new ArgumentOutOfRangeException();

			XTranslated = xTranslated;
			Match101 = match101;
			Repetition = repetition;
			Match100 = match100;
			Match9599 = match9599;
			Match8594 = match8594;
			Match7584 = match7584;
			Match5074 = match5074;
			NoMatch = noMatch;
		}

		/// <summary>
		/// The analysis data for an "unknown" analysis result. We pass this instead of null all 
		/// over the place.
		/// </summary>
		public readonly static DocumentAnalysisVector NotAvailable = new DocumentAnalysisVector(0, 0, 0, 0, 0, 0, 0, 0, 0);

		/// <summary>
		/// The nine numbers are written in a fixed order, so reordering them breaks stored data.
		/// </summary>
		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper flags = new CompactSerializationHelper(buf, false, false);
			flags.SaveFlags();
			buf.WriteCompactNumber(XTranslated);
			buf.WriteCompactNumber(Match101);
			buf.WriteCompactNumber(Repetition);
			buf.WriteCompactNumber(Match100);
			buf.WriteCompactNumber(Match9599);
			buf.WriteCompactNumber(Match8594);
			buf.WriteCompactNumber(Match7584);
			buf.WriteCompactNumber(Match5074);
			buf.WriteCompactNumber(NoMatch);
		}

		public DocumentAnalysisVector(ByteBuffer buf)
		{
			CompactSerializationHelper flags = new CompactSerializationHelper(buf);
			XTranslated = buf.ReadCompactNumber();
			Match101 = buf.ReadCompactNumber();
			Repetition = buf.ReadCompactNumber();
			Match100 = buf.ReadCompactNumber();
			Match9599 = buf.ReadCompactNumber();
			Match8594 = buf.ReadCompactNumber();
			Match7584 = buf.ReadCompactNumber();
			Match5074 = buf.ReadCompactNumber();
			NoMatch = buf.ReadCompactNumber();
			//no data defined inside skip region, so no check for skip bytes
			if (flags.GetSkipBytes()) flags.SkipToEndOfSkipRegion();
		}
	}

	/// <summary>
	/// Combined class of DocumentAnalysisVector and WeightedCounts. Used to calculate 
	/// word and character counts. Is used in rate events.
	/// </summary>
	public class DocumentAnalyzedSize : ICompactSerializable
	{
		public WeightedCounts WeightedCounts;
		public AnalysisVectors AnalysisVectors;
		public PostTranslationAnalysisVectors PTAVectors;

		public DocumentAnalyzedSize(WeightedCounts weightedCounts, AnalysisVectors analysisVectors, PostTranslationAnalysisVectors ptaVectors)
		{
			WeightedCounts = weightedCounts;
			AnalysisVectors = analysisVectors;
			PTAVectors = ptaVectors;
		}

		private DocumentAnalyzedSize()
		{
			WeightedCounts = WeightedCounts.NotAvailable;
			AnalysisVectors = AnalysisVectors.NotAvailable;
			PTAVectors = PostTranslationAnalysisVectors.NotAvailable;
		}

		public bool HasAnyValidCounts
		{
			get
			{
				return WeightedCounts.CountsAvailable || AnalysisVectors.VectorsAvailable || PTAVectors.VectorsAvailable;
			}
		}

		public static DocumentAnalyzedSize CreateNotAvailable()
		{
			return new DocumentAnalyzedSize();
		}

		/// <summary>
		/// Returns null when nothing is available, so an empty value is not stored.
		/// </summary>
		public static DocumentAnalyzedSize GetDataToSaveInDB(DocumentAnalyzedSize value)
		{
			if (!value.HasAnyValidCounts)
				return null;

			return value;
		}

		public void CompactSave(ByteBuffer buf)
		{
			// Flag 1 is set when weighted counts are missing, so a clear flag means they are
			// present. The reader tests it the same way.
			CompactSerializationHelper flags = new CompactSerializationHelper(buf, true, false);

			//create flags
			if (!WeightedCounts.CountsAvailable)
				flags.SetFlag(1); //_flag1.AnalyzedSizeAvailable
			if (AnalysisVectors.VectorsAvailable)
				flags.SetFlag(2); //_flag1.AnalysisVectorAvailable
			if (PTAVectors.VectorsAvailable)
				flags.SetFlag(3); //_flag1.PTAVectorAvailable

			flags.SaveFlags();

			//save members
			if (WeightedCounts.CountsAvailable)
			{
				buf.WriteFloat(WeightedCounts.Chars);
				buf.WriteFloat(WeightedCounts.Words);
				buf.WriteGUID(WeightedCounts.ReportID);
			}
			else
			{
				// Zero placeholders keep the layout fixed; the reader reads them and then discards
				// them.
				buf.WriteFloat(0.0f);
				buf.WriteFloat(0.0f);
				buf.WriteGUID(Guid.Empty);
			}

			//new fields, save in skip region only
			flags.StartSkipBytesRegion();
			if (AnalysisVectors.VectorsAvailable)
			{
				AnalysisVectors.CompactSave(buf);
			}

			if (PTAVectors.VectorsAvailable)
			{
				PTAVectors.CompactSave(buf);
			}

			flags.EndSkipBytesRegion();
		}

		public DocumentAnalyzedSize(ByteBuffer buf)
		{
			CompactSerializationHelper flags = new CompactSerializationHelper(buf);

			//load members
			if (!flags.IsFlagSet(1)) //_flag1.AnalyzedSizeAvailable
			{
				float chars = buf.ReadFloat();
				float words = buf.ReadFloat();
				Guid reportID = buf.ReadGUID();
				WeightedCounts = new WeightedCounts(words, chars, reportID);
			}
			else
			{
				WeightedCounts = WeightedCounts.NotAvailable;
				// The placeholder values are read only to advance the buffer.
				buf.ReadFloat();
				buf.ReadFloat();
				buf.ReadGUID();
			}

			// Defaults apply when there is no skip region or a flag is not set.
			AnalysisVectors = AnalysisVectors.NotAvailable;
			PTAVectors = PostTranslationAnalysisVectors.NotAvailable;

			if (flags.GetSkipBytes()) 
			{
				if (flags.IsFlagSet(2)) //_flag1.AnalysisVectorAvailable
				{
					AnalysisVectors = new AnalysisVectors(buf);
				}
				if (flags.IsFlagSet(3)) //_flag1.PTAVectorAvailable
				{
					PTAVectors = new PostTranslationAnalysisVectors(buf);
				}
				flags.SkipToEndOfSkipRegion();
			}
		}
	}
}
