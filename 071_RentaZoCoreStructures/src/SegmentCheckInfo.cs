using System;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures.DocElements.SegmentCheck;

namespace RentaZo.CoreStructures
{
	/// <summary>
	/// One issue found by a segment check, with its position, texts and optional correction. It is
	/// immutable after construction, apart from the lazily cached fingerprint.
	/// </summary>
	public class SegmentCheckInfo : Bridarix.Utils.Serialization.ICompactSerializable
	{
		private readonly ErrorWarningProviderID generatorId;
		private readonly int code;
		private readonly int categoryId;
		private readonly string problemName_NotLocalized;	// short description, used in tooltips.
		//	(Used to be: for "Most common problems" list.)
		private readonly string shortText_NotLocalized;	// for legacy filter window

		private readonly string longText_NotLocalized = "";
		private readonly bool ignorable;
		private readonly bool dataSpecific;
		private readonly int segmentHash;
		private readonly CharIndex startPosition;
		private readonly int length;
		private readonly bool positionInSource;
		private readonly Segment correction;
		public readonly string[] TextLocalizedArgs;

		#region Public fields
		public int Code
		{
			get { return code; }
		}
		public ErrorWarningProviderID GeneratorId
		{
			get { return generatorId; }
		}
		public int CategoryId
		{
			get { return categoryId; }
		}
		public string ProblemName_NotLocalized
		{
			get { return problemName_NotLocalized; }
		}
		public string ShortText_NotLocalized
		{
			get { return shortText_NotLocalized; }
		}
		public string LongText_NotLocalized
		{
			get { return longText_NotLocalized; }
		}
		public bool Ignorable
		{
			get { return ignorable; }
		}
		public bool DataSpecific
		{
			get { return dataSpecific; }
		}
		public int SegmentHash
		{
			// hash code computed from source segment
			get { return segmentHash; }
		}
		public CharIndex StartPosition
		{
			// 0-based index relative to source segment text.
			get { return startPosition; }
		}
		public int Length
		{
			get { return length; }
		}
		public bool IsSourceSideRelated
		{
			get { return positionInSource; }
		}
		public Segment Correction
		{
			get { return correction; }
		}

		#endregion

		public SegmentCheckInfo(ErrorWarningProviderID generatorId, int code, int categoryId, string problemName, 
			string shortText
			)
		{
			// The generator id and code are later written with WriteCompactNumber, so values
			// outside the compact range are rejected here rather than failing on save.
			if (!ByteBuffer.IsCompactNumber((int)generatorId))
				throw new ArgumentOutOfRangeException("generatorId");
			if (!ByteBuffer.IsCompactNumber(code))
				throw new ArgumentOutOfRangeException("code");

			this.generatorId = generatorId;
			this.code = code;
			this.categoryId = categoryId;
			this.problemName_NotLocalized = problemName;
			this.shortText_NotLocalized = shortText;
		}

		public SegmentCheckInfo(
			ErrorWarningProviderID generatorId,
			int code,
			int categoryId,
			string problemName,
			string shortText,
			string longText,
			string[] textLocalizedArgs,
			bool ignorable,
			bool posInSource,
			CharIndex positionStart,
			int positionLength,
			int segmentHash,
			Segment correction=null,
			bool dataSpecific=false
			)
			: this(generatorId, code, categoryId, problemName, shortText)
		{
			// positionInSource is set to a valid value if the error locator is in the source segment

			// positionStart is set to -1 if the problem info is associated with the whole segment
			// in that case, positionLength must be 0.
			// In that case, context can determine the position of highlight from the shortText itself
			//		(Example: for translation length in pixels, shortText specifies an atomic range,
			//		e.g. will be highlighted as a whole in the document)

			// if positionStart != -1, positionLength is valid >= 0.
			// in this case, the error locator indicates partial positioning of the problem.
			//		Example: spell checker errors
			// user can select the ".." range to highlight.
			if (categoryId != SegmentCheckCategories.NonQA && positionStart != -1 && !ByteBuffer.IsCompactNumber(positionStart.Value))
				throw new ArgumentOutOfRangeException("positionStart");
			// NonQA issues are never saved (CompactSave throws for them), so their positions do
			// not need to fit the compact encoding.
			if (categoryId != SegmentCheckCategories.NonQA && !ByteBuffer.IsCompactNumber(positionLength))
				throw new ArgumentOutOfRangeException("positionLength");
			this.longText_NotLocalized = longText;
			TextLocalizedArgs = textLocalizedArgs;
			this.ignorable = ignorable;
			this.correction = correction;
			this.dataSpecific = dataSpecific;
			this.startPosition = positionStart;
			this.length = positionLength;
			this.correction = correction;
			this.segmentHash = segmentHash;
			this.positionInSource = posInSource;
		}
		public override bool Equals(object o)
		{
			return (o != null && o.GetType() == this.GetType() && Equals((SegmentCheckInfo)o));
		}
		public bool Equals(SegmentCheckInfo i)
		{
			// segmentHash ties an issue to one source text. EqualsDisregardingHash compares the
			// same issue across edits of that text.
			bool r = (this.segmentHash == i.SegmentHash && EqualsDisregardingHash(i));
			return r;
		}
		public bool EqualsDisregardingHash(SegmentCheckInfo i)
		{
			// problemName, dataSpecific and TextLocalizedArgs are not part of equality.
			if (code != i.Code || generatorId != i.GeneratorId ||
				categoryId != i.CategoryId ||
				shortText_NotLocalized != i.ShortText_NotLocalized ||
				longText_NotLocalized != i.LongText_NotLocalized ||
				positionInSource != i.IsSourceSideRelated ||
				startPosition != i.StartPosition ||
				length != i.Length ||
				ignorable != i.Ignorable)
			{
				return false;
			}
			if (correction == null && i.Correction == null)
				return true;
			// If this correction is non-null and the other one is null, the result depends on how
			// Segment.Equals treats a null argument.
			if (correction == null && i.Correction != null)
				return false;
			return correction.Equals(i.Correction);
		}

		/// <summary>
		/// GetHashCode uses the fingerprint, which covers only generator, code, position, length
		/// and the two texts. Instances that are equal under Equals share those fields, so their
		/// hash codes match.
		/// </summary>
		public override int GetHashCode()
		{
			return Fingerprint;
		}

		// This is only used to double displayed results in the QA Results window
		public string GeneratorAndCode
		{
			get
			{
				// Zero-padded display form. For example, generator 3 with code 12 gives "03012".
				return ((int)generatorId).ToString("00") + code.ToString("000");
			}
		}

		public int GeneratorAndCodeInt
		{
			get
			{
				// For example, generator 3 with code 12 gives 3012. This is the value GetCategory
				// looks up in the category table.
				return (int)generatorId * 1000 + code;
			}
		}


		/// <summary>
		/// Computed once on first use. The inputs are readonly fields, so the cached value never
		/// goes stale.
		/// </summary>
		int? __fingerprint;
		public int Fingerprint
		{
			get
			{
				if (__fingerprint == null)
				{
					__fingerprint =SegmentCheckFingerprintProvider.Fingerprint(generatorId,code,startPosition.Value,length,shortText_NotLocalized,longText_NotLocalized);
				}
				return __fingerprint.Value;
			}
		}




		/// <summary>
		/// Returns true if either:
		///		-- the problems have the same text
		///		-- they are both missing tags (ie. they have the source side tags which are different)
		///	This is so that the checker won't show dupes that show "-><-" as the target side problem
		/// </summary>
		public bool IsRangeIdentical(SegmentCheckInfo other)
		{
			// Two whole-segment issues (length 0) count as the same range regardless of side,
			// start or segment hash.
			if (length == 0 && other.length == 0)
				return true;
			if (positionInSource != other.positionInSource ||
				startPosition != other.startPosition || length != other.length)
				return false;
			if (segmentHash != other.segmentHash)
				return false;
			return true;
		}

		public bool IsDataEquivalent(SegmentCheckInfo other)
		{
			// When neither issue is data-specific, their data is never compared.
			if (!dataSpecific && !other.dataSpecific)
				return true;
			if (dataSpecific != other.dataSpecific)
				return false;

			if (positionInSource != other.positionInSource)
				return false;
			if ((correction == null && other.Correction != null) ||
				(correction != null && !correction.Equals(other.Correction)))
				return false;
			if (shortText_NotLocalized != other.shortText_NotLocalized)
				return false;
			if (longText_NotLocalized != other.longText_NotLocalized)
				return false;
			return true;
		}

		#region ICompactSerializable Members
		/// <summary>
		/// Saves the instance to the specified ByteBuffer.
		/// </summary>
		/// <param name="buf">The ByteBuffer to which the instance should be saved.</param>
		public void CompactSave(ByteBuffer buf)
		{
			// The NonQA sentinel must never reach persisted data.
			if (CategoryId == SegmentCheckCategories.NonQA)
				throw new InvalidOperationException("SegmentCheckInfo with CategoryId NonQA cannot be saved.");
			CompactSerializationHelper helper=new CompactSerializationHelper(buf,true,false);
			// Flags are written before the body, and the loading constructor checks them to decide
			// which optional fields follow. The flag numbers must stay stable.
			if (ignorable)
				helper.SetFlag(COMPACT_FLAG_IGNORABLE);
			if (dataSpecific)
				helper.SetFlag(COMPACT_FLAG_DATASPECIFIC);
			if (positionInSource)
				helper.SetFlag(COMPACT_FLAG_POSITION_IN_SOURCE);
			if (correction != null)
				helper.SetFlag(COMPACT_FLAG_CORRECTION);
			if(startPosition != -1)
				helper.SetFlag(COMPACT_FLAG_START_POSITION);
			// HAS_TEXTARGS without TEXT_ARGS records a non-null empty array, which loads back as
			// an empty array rather than null.
			if (TextLocalizedArgs != null)
				helper.SetFlag(COMPACT_FLAG_HAS_TEXTARGS);

			if (TextLocalizedArgs != null && TextLocalizedArgs.Length > 0)
				helper.SetFlag(COMPACT_FLAG_TEXT_ARGS);

			// This flag is always set on save. Data saved without it gets its category recomputed
			// through GetCategory when loaded.
			helper.SetFlag(COMPACT_FLAG_HAS_CATEGORY);

			helper.SaveFlags();

			// The field order here must match the loading constructor exactly.
			buf.WriteCompactNumber((int)generatorId);
			buf.WriteCompactNumber(code);
			buf.WriteString(problemName_NotLocalized);
			buf.WriteString(shortText_NotLocalized);
			buf.WriteString(longText_NotLocalized);

			// For WHOLE-SEGMENT problems, these start and length values are set to -1 and 0,
			//	and are NOT saved here.
			// For PARTIAL PROBLEMS we have valid positions and length values.
			if (startPosition != -1)
			{
				buf.WriteCompactNumber(startPosition.Value);
				buf.WriteCompactNumber(length);
			}
			buf.WriteInt(segmentHash);
			if (Correction != null)
				Correction.CompactSave(buf);
			// The args and category sit inside a skippable region. A reader that does not know
			// these fields can jump past them, and newer fields can be appended here.
			helper.StartSkipBytesRegion();
			if (TextLocalizedArgs != null && TextLocalizedArgs.Length > 0)
				buf.CompactSaveArray(TextLocalizedArgs);
			buf.WriteInt(CategoryId);
			helper.EndSkipBytesRegion();
		}


		/// <summary>
		/// Initializes a new instance using the specified ByteBuffer.
		/// </summary>
		/// <param name="buf">The ByteBuffer containing the instance data.</param>
		public SegmentCheckInfo(ByteBuffer buf)
		{
			// Reading must follow the same order CompactSave uses for writing.
			CompactSerializationHelper helper=new CompactSerializationHelper(buf);
			this.ignorable = helper.IsFlagSet(COMPACT_FLAG_IGNORABLE);
			this.dataSpecific = helper.IsFlagSet(COMPACT_FLAG_DATASPECIFIC);
			this.positionInSource = helper.IsFlagSet(COMPACT_FLAG_POSITION_IN_SOURCE);

			this.generatorId = (ErrorWarningProviderID)buf.ReadCompactNumber();
			this.code = buf.ReadCompactNumber();
			this.problemName_NotLocalized = buf.ReadString();
			this.shortText_NotLocalized = buf.ReadString();
			this.longText_NotLocalized = buf.ReadString();
			if (helper.IsFlagSet(COMPACT_FLAG_START_POSITION))
			{
				this.startPosition.Value = buf.ReadCompactNumber();
				this.length = buf.ReadCompactNumber();
			}
			else
			{
				// A missing position flag means a whole-segment issue, restored as Invalid start
				// with length 0.
				startPosition = CharIndex.Invalid;
				length = 0;
			}
			this.segmentHash = buf.ReadInt();
			if (helper.IsFlagSet(COMPACT_FLAG_CORRECTION))
			{
				this.correction = new Segment(buf);
			}


			// Returns false when the data has no skip region. In that case TextLocalizedArgs stays
			// null and categoryId keeps its default of 0, which is QAUncategorized.
			if (helper.GetSkipBytes())
			{
				if (helper.IsFlagSet(COMPACT_FLAG_HAS_TEXTARGS))
				{
					if (helper.IsFlagSet(COMPACT_FLAG_TEXT_ARGS))
						TextLocalizedArgs = buf.CreateAndCompactLoadArrayString();
					else
						TextLocalizedArgs = new string[0];
				}


				if (helper.IsFlagSet(COMPACT_FLAG_HAS_CATEGORY))
				{
					categoryId = buf.ReadInt();

				}
				else
				{
					categoryId = SegmentCheckCategories.GetCategory(this.GeneratorId, this.GeneratorAndCodeInt);
				}

				// Moves past any bytes in the region that this reader does not understand.
				helper.SkipToEndOfSkipRegion();
			}

		}

		private const int COMPACT_FLAG_IGNORABLE = 1;
		private const int COMPACT_FLAG_DATASPECIFIC = 2;
		private const int COMPACT_FLAG_POSITION_IN_SOURCE = 3;
		private const int COMPACT_FLAG_CORRECTION = 4;
		private const int COMPACT_FLAG_START_POSITION = 5;
		private const int COMPACT_FLAG_HAS_TEXTARGS = 6;
		private const int COMPACT_FLAG_TEXT_ARGS = 7;
		private const int COMPACT_FLAG_HAS_CATEGORY = 8;


		#endregion
	}//end of class SegmentCheckInfo
}
