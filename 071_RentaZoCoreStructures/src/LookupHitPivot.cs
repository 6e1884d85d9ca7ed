/*
 * Defines a lookup hit and an option set for such hits. The hit ties a character range of a
 * looked-up segment to a target string, a confidence and a hit count. It gives the source slice
 * and the target as a segment pair for comparison and tooltips, and its range can be moved through
 * the position-transform interface. Both types write bit flags first and then the values, and a
 * hit writes only the values its flags mark, so the reader knows what follows before reading it.
 * CompactSave does not write the source segment, so LookupSegment must be set after loading before
 * any source text is available.
 */
using System;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Languages;
using RentaZo.CoreStructures.Lookup;

namespace RentaZo.CoreStructures
{
    /// <summary>
    /// The debugger shows the source slice and the target through the private ddt property.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{ddt,nq}")]
    public class LSCHit : ITextPairProvider, ICompactSerializable, IHighlightSource, IPositionTransformableHit
	{
        public CharRange RangeInSource;
        public string Target;
		public double TargetConfidence;
        public int HitCount;

		[NonSerialized]
		public Segment LookupSegment;

		public string SourceTM; //is not serialized

        #region ICompactSerializable
        /// <summary>
        /// Flag 1 marks a target, flag 2 a nonzero confidence and flag 3 a positive hit count; the
        /// range is always written, then only the flagged values, in that order.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            var h = new CompactSerializationHelper(buf, false);

            if (Target != null) h.SetFlag(1);
            if (TargetConfidence != 0) h.SetFlag(2);
            if (HitCount > 0) h.SetFlag(3);

            h.SaveFlags();

            var r = new RangeInfo(RangeInSource.Start.Value,RangeInSource.Length);
            r.CompactSave(buf);

            if (Target != null) buf.WriteString(Target);
            // Confidence is narrowed to float, so a loaded hit can differ slightly from the saved
            // double.
            if (TargetConfidence != 0) buf.WriteFloat((float)TargetConfidence);
            if (HitCount > 0) buf.WriteCompactNumber(HitCount);
        }

        public LSCHit(ByteBuffer buf)
        {
            var h = new CompactSerializationHelper(buf);
            var r = new RangeInfo(buf);
            // Values are read in the same order; an unset flag leaves the value at null or zero,
            // so a negative hit count reads back as 0.
            RangeInSource = CharRange.CreateFromStartLength((CharIndex)r.Start,r.Length);
           
            if (h.IsFlagSet(1))
                Target = buf.ReadString();
            else
                Target = null;
            if (h.IsFlagSet(2))
                TargetConfidence = buf.ReadFloat();
            else
                TargetConfidence = 0;
            if (h.IsFlagSet(3))
                HitCount = buf.ReadCompactNumber();
            else
                HitCount = 0;

            LookupSegment = null; //Lookupsegment not serialized

            SourceTM = null; //SourceTM is not serialized

            // When the helper reports a skip region, the read position moves to its end.
            if (h.GetSkipBytes())
                h.SkipToEndOfSkipRegion();
        }
        #endregion
        public LSCHit(CharIndex start, int length, int hitCount)
        {
            RangeInSource = CharRange.CreateFromStartLength(start, length);
            HitCount = hitCount;
        }

        /// <summary>
        /// Cuts the source range out of LookupSegment; without that segment, as after loading, the
        /// result is Segment.Empty.
        /// </summary>
        public Segment GetText1
        {
            get { return LookupSegment != null ? LookupSegment.Subsegment(RangeInSource.Start, RangeInSource.Length) : Segment.Empty; }
        }

        public Segment GetText2
        {
            get { return Target != null ? SegmentBuilder.CreateFromString(Target) : Segment.Empty; }
        }

        public string Description
        {
            // Plain text of the same slice through its final view, or an empty string when no
            // lookup segment is set; GetTooltip returns this.
            get { return LookupSegment != null ? SegmentBuilder.Subsegment(LookupSegment, RangeInSource.Start, RangeInSource.Length).FinalView.PlainText : ""; }
        }

		// ITextPairProvider Members

		public ITextPairProvider GetCreatorObject()
		{
			return this;
		}

		/// <summary>True when the hit's source range overlaps the given range of the lookup segment.</summary>
		public bool IsInRange(CharIndex start, int length)
		{
			return RangeInSource.Intersect(CharRange.CreateFromStartLength(start, length));
		}

        #region IPositionTransformableHit
        CharIndex IPositionTransformableHit.StartPosInSegment
        {
            get { return RangeInSource.Start; }
        }

        int IPositionTransformableHit.LengthInSegment
        {
            get { return RangeInSource.Length; }
        }

        FormattedString IPositionTransformableHit.SourceText
        {
            get { return GetText1.Text; }
        }

        /// <summary>
        /// Only the range is replaced; the segment passed in is not used.
        /// </summary>
        void IPositionTransformableHit.CorrectPositionRelatedData(CharRange newPos, Segment sourceText)
        {
            RangeInSource = newPos;
        }

        bool IPositionTransformableHit.CreatedInPlainTextPosition
        {
	        get { return true; }
        }
        #endregion

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string ddt { get { return string.Format("{0} ⟺ {1}", GetText1, GetText2); } }

        public string GetTooltip()
        {
	        return Description;
        }
    }

	[Serializable]
	public class LSCOptions : ICompactSerializable
	{
		/// <summary>
		/// These are the defaults. The fields can be set directly and skip the range checks in the
		/// properties below; loading also assigns them without checks.
		/// </summary>
		public int minLengthInWords = 3;
		public int minLengthAlfaChars = 16;
		public int minLengthAsianChars = 6;
		public int minHitCount = 2;
        public bool ShowShortFragments = true;
        public bool ShowRareFragments = true;

        // XmlSerializer won't serialize the non-nullable int 'type' properties
        // with a custom 'set' accessor. So it has to implement the public 'range'
        // properties as read-only (and possibly for good design), and needs
        // "Xxx = SomeExpression" lines in constructors for initial values.
        [System.Xml.Serialization.XmlIgnore]
        public int MinLengthWords { get { return minLengthInWords; } set { if (value < 2) throw new ArgumentException("Value out of range"); minLengthInWords = value; } }
        /// <summary>
        /// Like MinLengthWords, each setter throws ArgumentException below its floor: 10 here, 2
        /// for Asian characters and 1 for the hit count. Setting 9 here leaves the field unchanged.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int MinLengthAlfaChars { get { return minLengthAlfaChars; } set { if (value < 10) throw new ArgumentException("Value out of range"); minLengthAlfaChars = value; } }
        [System.Xml.Serialization.XmlIgnore]
        public int MinLengthAsianChars { get { return minLengthAsianChars; } set { if (value < 2) throw new ArgumentException("Value out of range"); minLengthAsianChars = value; } }
        [System.Xml.Serialization.XmlIgnore]
        public int MinHitCount { get { return minHitCount; } set { if (value < 1) throw new ArgumentException("Value out of range"); minHitCount = value; } }

        public LSCOptions()
        {
        }

        /// <summary>
        /// The two booleans are stored as flags 1 and 2, and the four minimums follow in a fixed
        /// order that the reading constructor must match.
        /// </summary>
        public void CompactSave(ByteBuffer buf)
        {
            var h = new CompactSerializationHelper(buf, false);

            if (ShowShortFragments) h.SetFlag(1);
            if (ShowRareFragments) h.SetFlag(2);

            h.SaveFlags();
            
            buf.WriteCompactNumber(minLengthInWords);
            buf.WriteCompactNumber(minLengthAlfaChars);
            buf.WriteCompactNumber(minLengthAsianChars);
            buf.WriteCompactNumber(minHitCount);
        }

        public LSCOptions(ByteBuffer buf)
        {
            var h = new CompactSerializationHelper(buf);

            // A cleared flag loads as false, so both booleans come back exactly as they were
            // saved.
            ShowShortFragments = h.IsFlagSet(1);
            ShowRareFragments = h.IsFlagSet(2);

            minLengthInWords = buf.ReadCompactNumber();
            minLengthAlfaChars = buf.ReadCompactNumber();
            minLengthAsianChars = buf.ReadCompactNumber();
            minHitCount = buf.ReadCompactNumber();

            if (h.GetSkipBytes())
                h.SkipToEndOfSkipRegion();
        }
	}
}
