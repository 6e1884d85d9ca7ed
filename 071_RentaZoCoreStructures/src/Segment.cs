/*
 * Holds a segment as stored formatted text that keeps both inserted and deleted characters, plus
 * its inline tags and optional change-track ranges. Three position systems meet here:
 * change-tracked positions (CharIndex into the stored text), final or original positions
 * (deletions or insertions removed) and plain-text positions (final text without markers), and the
 * private converters translate between them. Final and original markup are built lazily and cached
 * on the ChangeTrackData. The explicit SegmentFinalView members expose the final view, and compact
 * serialization writes that final markup first, with change-track data following in a skip region.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures;

[Serializable]
public class Segment : ICompactSerializable, ISerializable, SegmentFinalView
{
	internal static readonly InlineTag[] EmptyITagArray = new InlineTag[0];

	internal static readonly ChangeTrackRange[] EmptyTrackChangeRangeArray = new ChangeTrackRange[0];

	public const byte FMT_BIT_BOLD = FormattedChar.FMT_BIT_BOLD;
	public const byte FMT_BIT_ITALIC = FormattedChar.FMT_BIT_ITALIC;
	public const byte FMT_BIT_UNDERLINE = FormattedChar.FMT_BIT_UNDERLINE;
	public const byte FMT_BIT_SUPERSCRIPT = FormattedChar.FMT_BIT_SUPER;
	public const byte FMT_BIT_SUBSCRIPT = FormattedChar.FMT_BIT_SUB;
	public const byte FMT_BIT_STRIKE = FormattedChar.FMT_BIT_MARKER;
	public const char INLINETAG_CHAR = '\uFFFD';
	public const char STRUCTURALTAG_CHAR = FormattedChar.STRUCTURAL_TAG_CHAR;

	private readonly FormattedString text;

	private readonly InlineTag[] iTags;

	private readonly ChangeTrackData changeTrackData;

	/// <summary>
	/// Declared after EmptyITagArray because static initializers run in textual order; the
	/// constructor therefore stores the shared empty tag array here rather than null.
	/// </summary>
	private static readonly Segment empty = new Segment(FormattedString.Empty, null, null);

	private int hash;

	private bool hashCalculated;

	private string finalPlainText;

	public static Segment Empty => empty;

	public FormattedString Text => text;

	public SegmentText ChangeTrackedText => Text;

	public InlineTag[] ITags => iTags;

	/// <summary>
	/// Rejects any null tag with ArgumentException; a null or empty array becomes the shared
	/// EmptyITagArray, and a non-empty one is stored without copying.
	/// </summary>
	internal Segment(FormattedString text, InlineTag[] itags, ChangeTrackData tci = null)
	{
		this.text = text;
		if (itags != null && itags.Length != 0)
		{
			InlineTag[] array = itags;
			foreach (InlineTag inlineTag in array)
			{
				if (inlineTag == null)
				{
					throw new ArgumentException("InlineTag cannot be null.");
				}
			}
			iTags = itags;
		}
		else
		{
			iTags = EmptyITagArray;
		}
		changeTrackData = tci;
	}

	public override string ToString()
	{
		return text.StoredText;
	}

	public bool HasInsertionsOrDeletions
	{
		get
		{
			if (changeTrackData == null)
			{
				return false;
			}
			if (changeTrackData.Insertions.Length == 0)
			{
				return changeTrackData.Deletions.Length != 0;
			}
			return true;
		}
	}

	/// <summary>
	/// When an insertion and a deletion both cover the index, the insertion's info is returned with
	/// the deletion's info nested inside it; with neither, the result is null.
	/// </summary>
	public SegmentBuilder.ChangeTrackInfo GetChangeTrackInfoAtPosition(CharIndex index)
	{
		ChangeTrackRange deletionAtPosition = GetDeletionAtPosition(index);
		ChangeTrackRange insertionAtPosition = GetInsertionAtPosition(index);
		if (deletionAtPosition == null)
		{
			if (insertionAtPosition == null)
			{
				return null;
			}
			return new SegmentBuilder.ChangeTrackInfo(insertionAtPosition.Author, insertionAtPosition.TimeStamp, false, null);
		}
		if (insertionAtPosition == null)
		{
			return new SegmentBuilder.ChangeTrackInfo(deletionAtPosition.Author, deletionAtPosition.TimeStamp, true, null);
		}
		return new SegmentBuilder.ChangeTrackInfo(insertionAtPosition.Author, insertionAtPosition.TimeStamp, false, new SegmentBuilder.ChangeTrackInfo(deletionAtPosition.Author, deletionAtPosition.TimeStamp, true, null));
	}

	/// <summary>
	/// Linear scan in which the first insertion range containing the index wins; with no
	/// change-track data the result is null.
	/// </summary>
	public ChangeTrackRange GetInsertionAtPosition(CharIndex index)
	{
		if (changeTrackData == null)
		{
			return null;
		}
		ChangeTrackRange[] insertions = changeTrackData.Insertions;
		foreach (ChangeTrackRange changeTrackRange in insertions)
		{
			if (changeTrackRange.Range.Contains(index))
			{
				return changeTrackRange;
			}
		}
		return null;
	}

	public ChangeTrackRange GetDeletionAtPosition(CharIndex index)
	{
		if (changeTrackData == null)
		{
			return null;
		}
		ChangeTrackRange[] deletions = changeTrackData.Deletions;
		foreach (ChangeTrackRange changeTrackRange in deletions)
		{
			if (changeTrackRange.Range.Contains(index))
			{
				return changeTrackRange;
			}
		}
		return null;
	}

	/// <summary>
	/// Two nulls are equal; otherwise the lengths must match and elements are compared in order
	/// using the first array's Equals.
	/// </summary>
	public static bool ObjectArrayEquals(object[] a1, object[] a2)
	{
		if (a1 == null && a2 != null || a1 != null && a2 == null)
		{
			return false;
		}
		if (a1 != null)
		{
			if (a1.Length != a2.Length)
			{
				return false;
			}
			for (int i = 0; i != a1.Length; i++)
			{
				if (!a1[i].Equals(a2[i]))
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Cheap checks run first, reference identity and then the cached hashes, before change-track
	/// data, text and tags are compared in full.
	/// </summary>
	public static bool Equals(Segment s1, Segment s2)
	{
		if ((object)s1 == s2)
		{
			return true;
		}
		if (s1 == null || s2 == null)
		{
			return false;
		}
		if (s1.GetHashCode() != s2.GetHashCode())
		{
			return false;
		}
		if (!ChangeTrackData.Equals(s1.changeTrackData, s2.changeTrackData))
		{
			return false;
		}
		if (!FormattedString.Equals(s1.text, s2.text))
		{
			return false;
		}
		// iTags is passed as object[] through array covariance, so each tag is compared with
		// InlineTag.Equals at the full level.
		object[] objectA = s1.iTags;
		object[] objectA2 = objectA;
		objectA = s2.iTags;
		if (!ObjectArrayEquals(objectA2, objectA))
		{
			return false;
		}
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj != null && obj is Segment && Equals(this, obj as Segment))
		{
			return true;
		}
		return false;
	}

	public SegmentFinalView FinalView => this;

	FormattedString SegmentFinalView.Text => FinalText;

	InlineTag[] SegmentFinalView.ITags => FinalITags;

	string SegmentFinalView.PlainText => FinalPlainText;

	/// <summary>
	/// IsEmptyText ignores markers while IsEmpty counts them, so a final text holding only tags is
	/// empty text but not empty.
	/// </summary>
	bool SegmentFinalView.IsEmptyText => FinalPlainText.Length == 0;

	bool SegmentFinalView.IsEmpty => FinalText.Length == 0;

	int SegmentFinalView.Length => FinalText.Length;

	int SegmentFinalView.NumberOfStructuralTags => FinalText.Count((FormattedChar x) => x.IsStructuralTag);

	int SegmentFinalView.NumberOfInlineTags => FinalITags.Length;

	int SegmentFinalView.NumberOfTags => FinalView.NumberOfInlineTags + FinalView.NumberOfStructuralTags;

	FormattedChar SegmentFinalView.this[int pos] => FinalText[pos];

	int SegmentFinalView.PlainTextPosFromFormatted(int formattedTextPos)
	{
		return FinalPos2FinalPlainTextPos(formattedTextPos);
	}

	int SegmentFinalView.FormattedTextPosFromPlain(int plainTextPos, bool addTagsAtTheEnd)
	{
		// addTagsAtTheEnd selects Largest, which places the position after any markers next to the
		// plain character.
		return FinalPlainTextPos2FinalPos(plainTextPos, (!addTagsAtTheEnd) ? PositionSelectionPolicy.Smallest : PositionSelectionPolicy.Largest);
	}

	InlineTag SegmentFinalView.GetInlineTagAtPos(int pos)
	{
		int inlineTagIndex = FinalText.GetInlineTagIndex(pos);
		return FinalITags[inlineTagIndex];
	}

	IEnumerable<FormattedCharWithIndex<int>> SegmentFinalView.GetEnumerator()
	{
		int i = 0;
		while (i < FinalText.Length)
		{
			yield return new FormattedCharWithIndex<int>(FinalText[i], i);
			int num = i + 1;
			i = num;
		}
	}

	/// <summary>
	/// Hashed once from the stored text string, the tags and both range lists with full-content
	/// range equality, then cached.
	/// </summary>
	public override int GetHashCode()
	{
		if (hashCalculated)
		{
			return hash;
		}
		SegmentHashRequest request = new SegmentHashRequest
		{
			Text = text.StoredText,
			ITags = iTags,
			Insertions = changeTrackData?.Insertions,
			Deletions = changeTrackData?.Deletions,
			ChangeTrackRangeEqualityMode = ChangeTrackRangeComparer.EqualityMode.FullContent
		};
		hash = SegmentHashCalculator.GetHashCode(request);
		hashCalculated = true;
		return hash;
	}

	public int FinalPos2FinalPlainTextPos(int pos)
	{
		return getPlainPosFromFormatted(pos);
	}

	public int ChangeTrackedPos2FinalPlainTextPos(CharIndex ctPos)
	{
		int pos = ChangeTrackedPos2FinalPos(ctPos);
		return getPlainPosFromFormatted(pos);
	}

	/// <summary>
	/// Counts the non-marker characters before pos in the final text. Example: for final text a,
	/// marker, b and pos 3 the result is 2, because the marker at index 1 is not counted.
	/// </summary>
	private int getPlainPosFromFormatted(int pos)
	{
		FormattedString formattedString = FinalText;
		if (pos < 0 || pos > formattedString.Length)
		{
			throw new ArgumentException("Value must be non-negative and <= the length of the segment's final formatted text", "pos");
		}
		int num = 0;
		for (int i = 0; i != pos; i++)
		{
			if (i >= formattedString.Length || !formattedString[i].IsMarker)
			{
				num++;
			}
		}
		return num;
	}

	public CharIndex FinalPlainTextPos2ChangeTrackedPos(int pos, PositionSelectionPolicy positionSelectionPolicy = PositionSelectionPolicy.Largest)
	{
		int pos2 = getFormattedTextPosFromPlain(pos, positionSelectionPolicy);
		return FinalPos2ChangeTrackedPos(pos2, positionSelectionPolicy);
	}

	public int FinalPlainTextPos2FinalPos(int pos, PositionSelectionPolicy positionSelectionPolicy = PositionSelectionPolicy.Largest)
	{
		return getFormattedTextPosFromPlain(pos, positionSelectionPolicy);
	}

	/// <summary>
	/// Advances one plain character at a time, skipping markers in front of each. Example: for
	/// final text marker, a, marker, b and plain position 1, Smallest gives 2 (just before the
	/// second marker) and Largest gives 3, since it also skips markers at the stop point; plain
	/// position 0 gives 0 or 1.
	/// </summary>
	private int getFormattedTextPosFromPlain(int plainTextPos, PositionSelectionPolicy positionSelectionPolicy)
	{
		if (plainTextPos < 0 || plainTextPos > FinalView.PlainText.Length)
		{
			throw new ArgumentException("Value must be non-negative and <= the length of the segment's plain text", "plainTextPos");
		}
		int num = 0;
		int num2 = 0;
		while (num2 != plainTextPos)
		{
			while (num < FinalText.Length && FinalText[num].IsMarker)
			{
				num++;
			}
			num++;
			num2++;
		}
		if (positionSelectionPolicy == PositionSelectionPolicy.Largest)
		{
			while (num < FinalText.Length && FinalText[num].IsMarker)
			{
				num++;
			}
		}
		return num;
	}

	public CharIndex FinalPos2ChangeTrackedPos(int pos, PositionSelectionPolicy positionSelectionPolicy = PositionSelectionPolicy.Smallest)
	{
		return convertToChangeTrackedPos(pos, fromOriginal: false, positionSelectionPolicy);
	}

	public CharIndex OriginalPos2ChangeTrackedPos(int pos, PositionSelectionPolicy positionSelectionPolicy = PositionSelectionPolicy.Smallest)
	{
		return convertToChangeTrackedPos(pos, fromOriginal: true, positionSelectionPolicy);
	}

	public int ChangeTrackedPos2OriginalPos(CharIndex ctPos)
	{
		return convertFromChangeTrackedPos(ctPos, toOriginal: true);
	}

	public int ChangeTrackedPos2FinalPos(CharIndex ctPos)
	{
		return convertFromChangeTrackedPos(ctPos, toOriginal: false);
	}

	/// <summary>
	/// Builds a mask over the stored text of the characters hidden in the source view (insertions
	/// from original, deletions from final), then walks until pos+1 visible characters are passed.
	/// Example: length 5 with 1 and 2 deleted and final pos 1, the walk settles on index 3; Largest
	/// returns 3, after the deleted run, and Smallest steps back over the hidden run to 1.
	/// </summary>
	private CharIndex convertToChangeTrackedPos(int pos, bool fromOriginal, PositionSelectionPolicy positionSelectionPolicy = PositionSelectionPolicy.Smallest)
	{
		if (!isPositionValid(pos, fromOriginal ? OriginalText.Length : FinalText.Length))
		{
			throw new ArgumentOutOfRangeException("pos");
		}
		if (changeTrackData == null)
		{
			return (CharIndex)pos;
		}
		bool[] array = ChangeTrackData.BuildBoolArrayFromRanges(text.Length, fromOriginal ? changeTrackData.Insertions : changeTrackData.Deletions);
		int i = 0;
		while (pos >= 0)
		{
			// Past the end, i is bumped once more so the decrement below leaves it at text.Length,
			// which yields positions at the very end of the text.
			if (i > text.Length - 1)
			{
				i++;
				break;
			}
			if (!array[i++])
			{
				pos--;
			}
		}
		i--;
		if (positionSelectionPolicy == PositionSelectionPolicy.Largest)
		{
			return (CharIndex)i;
		}
		if (positionSelectionPolicy == PositionSelectionPolicy.Smallest)
		{
			do
			{
				i--;
			}
			while (i != -1 && array[i]);
			return (CharIndex)i + 1;
		}
		throw new Exception("Invalid position selection policy.");
	}

	/// <summary>
	/// Counts the target view's visible characters before ctPos, so a run of hidden characters
	/// collapses onto one position. Example: length 5 with 1 and 2 deleted, change-tracked position
	/// 3 maps to final position 1.
	/// </summary>
	private int convertFromChangeTrackedPos(CharIndex ctPos, bool toOriginal)
	{
		if (!isPositionValid(ctPos.Value, ChangeTrackedText.Length))
		{
			throw new ArgumentOutOfRangeException("pos");
		}
		if (changeTrackData == null)
		{
			return ctPos.Value;
		}
		bool[] array = ChangeTrackData.BuildBoolArrayFromRanges(text.Length, toOriginal ? changeTrackData.Insertions : changeTrackData.Deletions);
		int num = 0;
		for (int i = 0; i < ctPos.Value; i++)
		{
			if (!array[i])
			{
				num++;
			}
		}
		return num;
	}

	private bool isPositionValid(int pos, int length)
	{
		if (pos >= 0)
		{
			return pos <= length;
		}
		return false;
	}

	public CharRange FinalRange2ChangeTrackedRange(IntRange finalRange)
	{
		return toChangeTrackedRangeConverter((int x, PositionSelectionPolicy y) => FinalPos2ChangeTrackedPos(x, y), finalRange);
	}

	public CharRange OriginalRange2ChangeTrackedRange(IntRange originalRange)
	{
		return toChangeTrackedRangeConverter((int x, PositionSelectionPolicy y) => OriginalPos2ChangeTrackedPos(x, y), originalRange);
	}

	public IntRange ChangeTrackedRange2FinalRange(CharRange ctRange)
	{
		return fromChangeTrackedRangeConverter((CharIndex x) => ChangeTrackedPos2FinalPos(x), CharRange.CreateFromStartLength(ctRange.Start, ctRange.Length));
	}

	public IntRange ChangeTrackedRange2OriginalRange(CharRange ctRange)
	{
		return fromChangeTrackedRangeConverter((CharIndex x) => ChangeTrackedPos2OriginalPos(x), CharRange.CreateFromStartLength(ctRange.Start, ctRange.Length));
	}

	/// <summary>
	/// Start takes the Largest candidate and end the Smallest, so hidden runs at both edges fall
	/// outside the range; if end then precedes start, the range collapses to empty at start.
	/// Example: final range 1 to 1 over deleted 1 and 2 gives start 3 and end 1, so the result is 3
	/// to 3.
	/// </summary>
	private CharRange toChangeTrackedRangeConverter(Func<int, PositionSelectionPolicy, CharIndex> converter, IntRange fromRange)
	{
		CharIndex start = converter(fromRange.Start, PositionSelectionPolicy.Largest);
		CharIndex charIndex = converter(fromRange.End, PositionSelectionPolicy.Smallest);
		return CharRange.CreateFromStartEnd(start, (charIndex < start) ? start : charIndex);
	}

	private IntRange fromChangeTrackedRangeConverter(Func<CharIndex, int> converter, CharRange fromRange)
	{
		int start = converter(fromRange.Start);
		int end = converter(fromRange.End);
		return IntRange.CreateFromStartEnd(start, end);
	}

	public FormattedChar this[CharIndex pos] => text[pos];

	/// <summary>
	/// Yields each stored character with its CharIndex, including those hidden in the final or
	/// original view.
	/// </summary>
	public IEnumerable<FormattedCharWithIndex<CharIndex>> GetEnumerator()
	{
		for (CharIndex i = CharIndex.Zero; i.Value < ChangeTrackedText.Length; i = (CharIndex)(i.Value + 1))
		{
			yield return new FormattedCharWithIndex<CharIndex>(ChangeTrackedText[i], i);
		}
	}

	public int Length => text.Length;

	public bool IsEmpty => text.Length == 0;

	/// <summary>
	/// Recounted on every access by scanning the stored text.
	/// </summary>
	public int NumberOfStructuralTags => text.Count((FormattedChar x) => x.IsStructuralTag);

	public int NumberOfInlineTags => ITags.Length;

	public int NumberOfTags => NumberOfInlineTags + NumberOfStructuralTags;

	public ChangeTrackRange[] Insertions
	{
		get
		{
			if (changeTrackData != null)
			{
				return changeTrackData.Insertions;
			}
			return EmptyTrackChangeRangeArray;
		}
	}

	public ChangeTrackRange[] Deletions
	{
		get
		{
			if (changeTrackData != null)
			{
				return changeTrackData.Deletions;
			}
			return EmptyTrackChangeRangeArray;
		}
	}

	/// <summary>
	/// The character position maps to an index into iTags; the SegmentFinalView version does the
	/// same with final text and final tags, which must be used together.
	/// </summary>
	public InlineTag GetInlineTagAtPos(CharIndex pos)
	{
		int inlineTagIndex = text.GetInlineTagIndex(pos);
		return iTags[inlineTagIndex];
	}

	/// <summary>
	/// With change tracking, the final markup is built on first use and kept on the
	/// ChangeTrackData, so later calls reuse it.
	/// </summary>
	public FormattedString FinalText
	{
		get
		{
			if (changeTrackData == null)
			{
				return text;
			}
			if (changeTrackData.FinalText == null)
			{
				changeTrackData.BuildFinalMarkup(text, iTags);
			}
			return changeTrackData.FinalText;
		}
	}

	/// <summary>
	/// Built once from FinalText and cached on the segment.
	/// </summary>
	public string FinalPlainText
	{
		get
		{
			if (finalPlainText == null)
			{
				finalPlainText = FinalText.BuildPlainText();
			}
			return finalPlainText;
		}
	}

	public InlineTag[] FinalITags
	{
		get
		{
			if (changeTrackData == null)
			{
				return iTags;
			}
			if (changeTrackData.FinalITags == null)
			{
				changeTrackData.BuildFinalMarkup(text, iTags);
			}
			return changeTrackData.FinalITags;
		}
	}

	public FormattedString OriginalText
	{
		get
		{
			if (changeTrackData == null)
			{
				return text;
			}
			if (changeTrackData.OriginalText == null)
			{
				changeTrackData.BuildOriginalMarkup(text, iTags);
			}
			return changeTrackData.OriginalText;
		}
	}

	public InlineTag[] OriginalITags
	{
		get
		{
			if (changeTrackData == null)
			{
				return iTags;
			}
			if (changeTrackData.OriginalITags == null)
			{
				changeTrackData.BuildOriginalMarkup(text, iTags);
			}
			return changeTrackData.OriginalITags;
		}
	}

	/// <summary>
	/// Without change tracking the segment itself is returned; otherwise a new untracked segment
	/// holds the final text and tags.
	/// </summary>
	public Segment GetFinalSegmentMarkup()
	{
		if (changeTrackData == null)
		{
			return this;
		}
		return new Segment(FinalText, FinalITags, null);
	}

	public Segment GetOriginalSegmentMarkup()
	{
		if (changeTrackData == null)
		{
			return this;
		}
		return new Segment(OriginalText, OriginalITags, null);
	}

	/// <summary>
	/// Texts over 28 characters are cut to 25 plus three dots, so a 30-character text logs as 28
	/// characters.
	/// </summary>
	public string ShortTextForLog
	{
		get
		{
			string finalPlainText = FinalView.PlainText;
			if (finalPlainText.Length > 28)
			{
				finalPlainText = finalPlainText.Substring(0, 25) + "...";
			}
			return finalPlainText;
		}
	}

	/// <summary>
	/// Flags are saved before any data, and the reader expects the same order: final text, final
	/// tags under flag 1, then the change-track block inside the skip region under flag 2.
	/// </summary>
	public void CompactSave(ByteBuffer buf)
	{
		CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf, true, false);
		if (FinalITags != null && FinalITags.Length != 0)
		{
			compactSerializationHelper.SetFlag(1);
		}
		if (changeTrackData != null && (changeTrackData.Deletions.Length != 0 || changeTrackData.Insertions.Length != 0))
		{
			compactSerializationHelper.SetFlag(2);
		}
		compactSerializationHelper.SaveFlags();
		// The final markup, not the stored text, is written first, so the stream holds the final
		// view even apart from the tracked block.
		FinalText.CompactSave(buf);
		if (compactSerializationHelper.IsFlagSet(1))
		{
			buf.CompactSaveArray(FinalITags, false);
		}
		compactSerializationHelper.StartSkipBytesRegion();
		if (compactSerializationHelper.IsFlagSet(2))
		{
			if (changeTrackData.FinalText == null)
			{
				changeTrackData.BuildFinalMarkup(text, iTags);
			}
			changeTrackData.CompactSave(buf, text, iTags);
		}
		compactSerializationHelper.EndSkipBytesRegion();
	}

	public Segment(ByteBuffer buf)
	{
		CompactSerializationHelper compactSerializationHelper = new CompactSerializationHelper(buf);
		text = new FormattedString(buf);
		if (compactSerializationHelper.IsFlagSet(1))
		{
			iTags = buf.CreateAndCompactLoadArray(false, (ByteBuffer b) => new InlineTag(b));
		}
		else
		{
			iTags = EmptyITagArray;
		}
		if (compactSerializationHelper.GetSkipBytes())
		{
			if (compactSerializationHelper.IsFlagSet(2))
			{
				// text and iTags are passed by reference so that the ChangeTrackData constructor
				// can reassign them.
				changeTrackData = new ChangeTrackData(buf, ref text, ref iTags);
			}
			compactSerializationHelper.SkipToEndOfSkipRegion();
		}
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("compactbytes", ByteBuffer.CompactSaveAndGetBytes(this));
	}

	public Segment(SerializationInfo info, StreamingContext context)
		: this(new ByteBuffer((byte[])info.GetValue("compactbytes", typeof(byte[]))))
	{
	}
}
