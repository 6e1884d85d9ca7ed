/*
 * Represents a fixed text found in a segment that stays unchanged in translation, so its source
 * and target text start out identical and the hit records where it lies in the segment; it serves
 * as highlight source, text pair and position-transformable hit at once.
 */
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.Lookup;
using RentaZo.CoreStructures.RowDecorations;

using System;
using System.Text;

namespace RentaZo.TranslationEnvironment.Common
{
    [Serializable]
    public class NonTranslatableHit : ITextPairProvider, IHighlightSource, IPositionTransformableHit
    {
        public string S1;

        public readonly string S2;

        private readonly string sourceName = "NonTranslation";

        public CharIndex StartPosInSegment;
        public int LengthInSegment;

        /// <summary>
        /// OptionalField lets serialized data that lacks this field still deserialize, leaving
        /// ResourceId null.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        public Guid? ResourceId;

        /// <summary>
        /// The text is trimmed first, so "  ABC " gives S1 and S2 "ABC" and LengthInSegment 3,
        /// while startPos is stored as given and is not moved past the removed leading spaces.
        /// </summary>
        public NonTranslatableHit( string text, CharIndex startPos )
        {
            text = text.Trim();
            S1 = text;
            S2 = text;
            this.StartPosInSegment = startPos;
            this.LengthInSegment = text.Length;
        }

        public NonTranslatableHit( string text, CharIndex startPos, Guid? resourceId )
            : this( text, startPos )
        {
            this.ResourceId = resourceId;
        }

        public override string ToString()
        {
            var description = new StringBuilder();
            description.Append( "Source: " );
            description.Append( sourceName );
            description.Append( "\r\n" );

            return description.ToString();
        }

        public string GetTooltip()
        {
            return S2;
        }

        public string SourceName
        {
            get { return sourceName; }
        }

        public Segment GetText1
        {
            // Builds a new Segment from the string on each access rather than caching one.
            get { return SegmentBuilder.CreateFromString( S1 ); }
        }

        public Segment GetText2
        {
            get { return SegmentBuilder.CreateFromString( S2 ); }
        }

        public string Description
        {
            get { return this.ToString(); }
        }

        public ITextPairProvider GetCreatorObject()
        {
            return this;
        }

        #region IPositionTransformableHit Members

        FormattedString IPositionTransformableHit.SourceText
        {
            get { return this.GetText1.FinalText; }
        }

        CharIndex IPositionTransformableHit.StartPosInSegment
        {
            get { return this.StartPosInSegment; }
        }

        int IPositionTransformableHit.LengthInSegment
        {
            get { return this.LengthInSegment; }
        }

        /// <summary>
        /// Only the source side follows the correction: S1 becomes the plain text of the new
        /// segment, while S2, and with it the tooltip and GetText2, keep the text from
        /// construction.
        /// </summary>
        void IPositionTransformableHit.CorrectPositionRelatedData(
            CharRange range,
            Segment sourceText )
        {
            this.StartPosInSegment = range.Start;
            this.LengthInSegment = range.Length;
            this.S1 = sourceText.Text.BuildPlainText();
        }

        bool IPositionTransformableHit.CreatedInPlainTextPosition { get { return false; } }

        #endregion
    }
}
