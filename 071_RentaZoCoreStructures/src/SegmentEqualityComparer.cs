using System.Collections.Generic;
using System.Linq;

using RentaZo.Languages;

namespace RentaZo.CoreStructures
{
    #region Comparer options class

    /// <summary>
    /// Comparer options for <see cref="SegmentEqualityComparer"/>
    /// </summary>
    public class SegmentEqualityComparerOptions
    {
        /// <summary>Only the final view of segments are compared</summary>
        public bool CompareOnlyFinalView;
        /// <summary>Case sensitive comparison or not</summary>
        public bool IsCaseSensitive = true;
        /// <summary>With formatting comparison or not</summary>
        public bool WithFormatting = true;
        /// <summary>With Itags comparison or not</summary>
        public bool WithITags = true;
        /// <summary>Skip tag formatting</summary>
        public bool SkipTagFormatting;
        /// <summary>Inline tag attribute comparison level</summary>
        public InlineTag.AttributeComparisonLevel AttributeComparisonLevel = InlineTag.AttributeComparisonLevel.NameValueLocationComparison;
        /// <summary>Track changes comparison mode</summary>
        public ChangeTrackRangeComparer.EqualityMode ChangeTrackRangeEqualityMode;
        /// <summary>Language code: use language specific comparison</summary>
        public string LanguageCode;
    }

    #endregion

    #region SegmentEqualityComparer class

    /// <summary>
    /// Equality comparer for <see cref="Segment"/> type
    /// </summary>
    public class SegmentEqualityComparer : EqualityComparer<Segment>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SegmentEqualityComparer(SegmentEqualityComparerOptions options)
        {
            _finalView = options.CompareOnlyFinalView;
            _caseSensitive = options.IsCaseSensitive;
            _withFormatting = options.WithFormatting;
            _withITags = options.WithITags;
            _langCode = options.LanguageCode;
            _SkipTagFormatting = options.SkipTagFormatting;
            _attributeComparisonLevel = options.AttributeComparisonLevel;
            // The options are copied at construction, so later changes to the options object do
            // not affect this comparer.
            _changeTrackRangeComparer = ChangeTrackRangeComparer.GetForEqualityMode(options.ChangeTrackRangeEqualityMode);
        }

        /// <summary>
        /// Get hash code of the specified segment according to the comparer options
        /// </summary>
        public override int GetHashCode(Segment seg)
        {
            // The segment's own hash is used only when these options compare everything it covers;
            // otherwise the hash is built from the parts the options keep, so equal segments still
            // hash alike.
            if (this.canUseFullSegmentHash())
                return seg.GetHashCode();

            // Lower-casing the text keeps the hash equal for segments that differ only in case.
            string storedText = _caseSensitive ? getStoredText(seg) : getStoredText(seg).ToLowerInvariant();
            InlineTag[] iTags = _withITags ? getInlineTags(seg) : null;
            // Track changes feed into the hash only when the full view is compared and the segment
            // has insertions or deletions.
            ChangeTrackRange[] changesInsert = _finalView ? null : seg.HasInsertionsOrDeletions ? seg.Insertions : null;
            ChangeTrackRange[] changesDelete = _finalView ? null : seg.HasInsertionsOrDeletions ? seg.Deletions : null;

            var hashRequest = new SegmentHashRequest
            {
                Text = storedText,
                ITags = iTags,
                Insertions = changesInsert,
                Deletions = changesDelete,
                ChangeTrackRangeEqualityMode = _changeTrackRangeComparer.Mode,
                AttrComparisonLevel = _attributeComparisonLevel,
            };

            return SegmentHashCalculator.GetHashCode(hashRequest);
        }

        /// <summary>
        /// Determines whether the specified segments are equal according to the comparer options
        /// </summary>
        public override bool Equals(Segment x, Segment y)
        {
            // If both x and y are the same reference (or both null), then they are equal
            if (ReferenceEquals(x, y))
                return true;
            // If only one of them is null, they are not equal
            if (x == null || y == null)
                return false;
            // In full-hash mode, differing hashes prove inequality early, before the costlier
            // comparisons.
            if (this.canUseFullSegmentHash() && x.GetHashCode() != y.GetHashCode())
                return false;

            // If all flags are ok, use the fast storedtext + itags comparison (don't compare tags attributes)
			if (!_finalView && _withITags && _caseSensitive && string.IsNullOrEmpty(_langCode) && _attributeComparisonLevel == InlineTag.AttributeComparisonLevel.NameValueLocationComparison 
                && _changeTrackRangeComparer.Mode == ChangeTrackRangeComparer.EqualityMode.FullContent
                && _withFormatting && !_SkipTagFormatting )
				return Segment.Equals(x, y);

            // Compare text
            if (!compareText(x, y))
                return false;

            // Compare track changes
            if( !_finalView )
                if( !_changeTrackRangeComparer.SequenceEqual( x.Deletions, y.Deletions ))
                    return false;
            // Insertions and deletions belong to the full view only, so both are skipped when only
            // the final view is compared.
            if (!_finalView)
                if( !_changeTrackRangeComparer.SequenceEqual( x.Insertions, y.Insertions ))
                    return false;

            // Compare inline tags
            if (_withITags && !iTagsEquals(getInlineTags(x), getInlineTags(y)))
                return false;

            // Segments are equal
            return true;
        }

        private bool canUseFullSegmentHash()
        {
            // The full hash is allowed only with FullContent track mode and a nonzero attribute
            // level; formatting and language options are not checked here.
            return !_finalView && _withITags && _caseSensitive && _attributeComparisonLevel != InlineTag.AttributeComparisonLevel.NoComparison
                    && _changeTrackRangeComparer.Mode == ChangeTrackRangeComparer.EqualityMode.FullContent;
        }

        /// <summary>
        /// Compares the specified segment's text according to the comparer options
        /// </summary>
        private bool compareText(Segment x, Segment y)
        {
            var xTextFormatted = getFormattedText(x);
            var yTextFormatted = getFormattedText(y);

            // skipping robust but slow comparison - speeding up this way 2-3x
            if (_withFormatting && !_SkipTagFormatting && string.IsNullOrEmpty(_langCode) && _caseSensitive)
            {
                // With default formatting and culture-free, case-sensitive settings, the formatted
                // texts are compared as whole objects.
                if (!object.Equals(xTextFormatted, yTextFormatted))
                    return false;
            }
            else
            {
                // Compare plain text
                if (!storedTextEquals(getPlainText(x), getPlainText(y)))
                    return false;

                // Compare formatting
                if (_withFormatting)
                {
                    // With inline tags included, the tag markers stay in the sequences, so tag
                    // formatting counts unless formattingEquals skips it.
                    if (_withITags)
                    {
                        // Must be same length, then compare each tag
                        if (xTextFormatted.Count() != yTextFormatted.Count())
                            return false;
                        // Counts are checked first because formattingEquals does not detect y
                        // being longer than x.
                        if (!formattingEquals(xTextFormatted, yTextFormatted))
                            return false;
                    }
                    else
                    {
                        // Compare text without itags
                        if (!formattingEquals(getStoredTextWithoutMarkers(x), getStoredTextWithoutMarkers(y)))
                            return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Compares the specified segments stored text according to the comparer options
        /// </summary>
        private bool storedTextEquals(string xText, string yText)
        {
            if (!string.IsNullOrEmpty(_langCode))
            {
                // The three-letter code is turned into a locale so that culture rules apply,
                // including culture-specific case folding.
                var lang = System.Globalization.CultureInfo.GetCultureInfo(LanguageData.GetLocaleCodeFromIsoCode3Letter(_langCode));
                return (string.Compare(xText, yText, !_caseSensitive, lang) == 0);
            }
            else
            {
                return (string.Compare(xText, yText, !_caseSensitive) == 0);
            }
        }

        /// <summary>
        /// Determines whether the specified inline tag collections are equal according to the comparer options
        /// </summary>
        private bool iTagsEquals(InlineTag[] xTags, InlineTag[] yTags)
        {
            // A null tag array equals only another null array.
            if (xTags == null && yTags != null || xTags != null && yTags == null)
                return false;

            if (xTags != null)
            {
                // same length
                if (xTags.Length != yTags.Length)
                    return false;

                // compare every tag
                for (int i = 0; i != xTags.Length; ++i)
                    if (!InlineTag.Equals(xTags[i], yTags[i], _attributeComparisonLevel))
                        return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether the specified tag formatting collections are equal
        /// </summary>
        private bool formattingEquals(IEnumerable<FormattedChar> x, IEnumerable<FormattedChar> y)
        {
            // Only x's length bounds the loop; extra trailing characters in y are not detected
            // here.
            var _yEnumerator = y.GetEnumerator();
            foreach (var ch in x)
            {
                if (!_yEnumerator.MoveNext())
                    return false;

                var yCh = _yEnumerator.Current;
                // When tag formatting is skipped, tag markers still take up a position but their
                // formatting flags are ignored.
                if (ch.IsInlineTag && _SkipTagFormatting)
                    continue;

                // Only bold, italic, underline, superscript and subscript are compared; any other
                // flags are ignored.
                if (ch.IsFmtBold != yCh.IsFmtBold
                    || ch.IsFmtItalic != yCh.IsFmtItalic
                    || ch.IsFmtUnderline != yCh.IsFmtUnderline
                    || ch.IsFmtSuper != yCh.IsFmtSuper
                    || ch.IsFmtSub != yCh.IsFmtSub)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Gets formatted segment text according to the comparer options
        /// </summary>
        private IEnumerable<FormattedChar> getFormattedText(Segment seg)
        {
            // The final view is the text after tracked changes are applied, and the full text is
            // used otherwise.
            return _finalView ? (IEnumerable<FormattedChar>)seg.FinalText : seg.Text;
        }

        /// <summary>
        /// Gets stored segment text according to the comparer options
        /// </summary>
        private string getStoredText(Segment seg)
        {
            return _finalView ? seg.FinalText.StoredText : seg.Text.StoredText;
        }

        /// <summary>
        /// Gets plain segment text according to the comparer options
        /// </summary>
        private string getPlainText(Segment seg)
        {
            return _finalView ? seg.FinalPlainText : seg.Text.BuildPlainText();
        }

        /// <summary>
        /// Gets inline tags of the specified segment according to the comparer options
        /// </summary>
        private InlineTag[] getInlineTags(Segment seg)
        {
            return _finalView ? seg.FinalITags : seg.ITags;
        }

        /// <summary>
        /// Gets formatted segment text without inline tags according to the comparer options
        /// </summary>
        private IEnumerable<FormattedChar> getStoredTextWithoutMarkers(Segment seg)
        {
            return formattedStringWithoutITags(getFormattedText(seg));
        }

        /// <summary>
        /// Gets formatted string without inline tag markers
        /// </summary>
        private IEnumerable<FormattedChar> formattedStringWithoutITags(IEnumerable<FormattedChar> text)
        {
            // The iterator is lazy, so the text is read only as formattingEquals advances through
            // it.
            foreach (var ch in text)
            {
                if (!ch.IsInlineTag)
                    yield return ch;
            }
        }

        /// <summary>Compare only the final view of segments</summary>
        private readonly bool _finalView;
        /// <summary>Is case sensitive comparison</summary>
        private readonly bool _caseSensitive;
        /// <summary>With formatting comparison</summary>
        private readonly bool _withFormatting;
        /// <summary>With Itags comparison</summary>
        private readonly bool _withITags;
        /// <summary>Skip tag formatting</summary>
        private readonly bool _SkipTagFormatting;
        /// <summary>Inline tag attribute comparison level</summary>
        private readonly InlineTag.AttributeComparisonLevel _attributeComparisonLevel;
        /// <summary>Language code: use language specific comparison</summary>
        private readonly string _langCode;
        /// <summary>Track changes comparer</summary>
        private readonly ChangeTrackRangeComparer _changeTrackRangeComparer;
    }

    #endregion
}
