namespace RentaZo.CoreStructures
{
    public interface IPreviewSpanStrings
    {
        string SegIndexSpanOpen { get; }
        /// <summary>
        /// Variants of the opening span carrying index or label data; all of them are closed by
        /// SegIndexSpanEnd.
        /// </summary>
        string SegIndexSpanOpenWithSIndex { get; }
        string SegIndexSpanOpenWithLabIdx { get; }
        string SegIndexSpanOpenWithLabIdxAndQuote { get; }
        string SegIndexSpanEnd { get; }
        /// <summary>
        /// It might be implemented using other than an html 'span' tag but still conforming to the above structure.
        /// </summary>
        string SpanTagName { get; }
        string BoldOpen { get; }
        string BoldClose { get; }
        string ItalicOpen { get; }
        string ItalicClose { get; }
        string UnderlineOpen { get; }
        string UnderlineClose { get; }
        string SuperscriptOpen { get; }
        string SuperscriptClose { get; }
        string SubscriptOpen { get; }
        string SubscriptClose { get; }

        /// <summary>
        /// When this is true, SegpartAdditionPlaceholder marks where new segment parts can be
        /// inserted.
        /// </summary>
        bool AllowsDynamicSegpartAddition { get; }

        string SegpartAdditionPlaceholder { get; }
        string TextPieceWrapperOpen { get; }
        string TextPieceWrapperClose { get; }

    }
}
