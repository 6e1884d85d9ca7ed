using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.CoreStructures.Lookup;

namespace RentaZo.TranslationEnvironment.Common
{
    /// <summary>
    /// Represents an automatic translation hit.
    /// </summary>
    [Serializable]
    public class VeldeViklatableHit : ITextPairProvider, IHighlightSource, IPositionTransformableHit
    {
        /// <summary>
        /// The source text of the hit.
        /// </summary>
        public string S1;

        /// <summary>
        /// The target text of the hit.
        /// </summary>
        public string S2;

        /// <summary>
        /// The position of the automatic translation in the segment.
        /// </summary>
        public CharIndex StartPosInSegment;

        /// <summary>
        /// The length of the automatic translation in the segment.
        /// </summary>
        public int LengthInSegment;

        /// <summary>
        /// The resource Id of the automatic translation.
        /// </summary>
        [OptionalField]
        public Guid? ResourceId;

        /// <summary>
        /// This readonly name is the only value that ToString and Description show, whatever the
        /// source and target texts are.
        /// </summary>
        private readonly string sourceName = "VeldeViklation";

        /// <summary>
        /// Gets the name of the source.
        /// </summary>
        public string SourceName
        {
            get { return sourceName; }
        }

        /// <summary>
        /// Creates a new VeldeViklatableHit instance from the given segments, indexes and length.
        /// </summary>
        /// <param name="s1">Source text of the Hit.</param>
        /// <param name="s2">Target text of the Hit.</param>
        /// <param name="idx">Position of the automatic translation in the segment.</param>
        /// <param name="len">Length of the sutomatic translation.</param>
        public VeldeViklatableHit(string s1, string s2, CharIndex idx, int len)
        {
            this.S1 = s1;
            this.S2 = s2;
            this.StartPosInSegment = idx;
            this.LengthInSegment = len;
        }

        /// <summary>
        /// Creates a new VeldeViklatableHit instance from the given segments, indexes, length and resource id.
        /// </summary>
        /// <param name="s1">Source text of the Hit.</param>
        /// <param name="s2">Target text of the Hit.</param>
        /// <param name="idx">Position of the automatic translation in the segment.</param>
        /// <param name="len">Length of the sutomatic translation.</param>
        /// <param name="resourceId">Resource Id of the automatic translation.</param>
        public VeldeViklatableHit(string s1, string s2, CharIndex idx, int len, Guid? resourceId)
            : this(s1, s2, idx, len)
        {
            // ResourceId is marked optional for serialization, so a stream written without it
            // leaves it null when read back.
            this.ResourceId = resourceId;
        }

        /// <summary>
        /// Gives the representation of this instance.
        /// </summary>
        /// <returns>The string representation of the hit.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Source: ");
            sb.Append(sourceName);
            sb.Append("\r\n");
            return sb.ToString();
        }

        #region IHighLightSource Members

        /// <summary>
        /// Tooltip text for the highlighted text.
        /// </summary>
        /// <returns>the tooltip</returns>
        public string GetTooltip()
        {
            return S2;
        }
        #endregion

        #region ITextPairProvider Members

        /// <summary>
        /// Gets the first segment of the automatic translation pair.
        /// </summary>
        public Segment GetText1
        {
            // A new segment is built from S1 on every read, so callers get a fresh object each
            // time and changes to it do not flow back into S1.
            get { return SegmentBuilder.CreateFromString(S1); }
        }

        /// <summary>
        /// Gets the second segment of the automatic translation pair.
        /// </summary>
        public Segment GetText2
        {
            get { return SegmentBuilder.CreateFromString(S2); }
        }

        /// <summary>
        /// Gets the plain text view of the object.
        /// </summary>
        public string Description
        {
            get { return ToString(); }
        }

        public ITextPairProvider GetCreatorObject()
        {
            return this;
        }
        #endregion

        #region IPositionTransformableHit Members
        /// <summary>
        /// Built from S1 through GetText1, so each read parses the string again.
        /// </summary>
        FormattedString IPositionTransformableHit.SourceText
        {
            get { return GetText1.FinalText; }
        }

        CharIndex IPositionTransformableHit.StartPosInSegment
        {
            get { return StartPosInSegment; }
        }

        int IPositionTransformableHit.LengthInSegment
        {
            get { return LengthInSegment; }
        }

        /// <summary>
        /// S1 is replaced by the plain text of the corrected segment, so any markup in the given
        /// segment is dropped from this hit.
        /// </summary>
        void IPositionTransformableHit.CorrectPositionRelatedData(CharRange range, Segment sourceText)
        {
            this.StartPosInSegment = range.Start;
            this.LengthInSegment = range.Length;
            this.S1 = sourceText.Text.BuildPlainText();
        }

        /// <summary>
        /// Always false: positions here are not given in plain text coordinates.
        /// </summary>
        bool IPositionTransformableHit.CreatedInPlainTextPosition
        {
            get { return false; }
        }
        #endregion
    }
}
