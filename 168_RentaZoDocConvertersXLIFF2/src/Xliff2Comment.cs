namespace RentaZo.DocConverters.XLIFF2
{
    /// <summary>
    /// Represents an XLIFF 2.0 comment according to the standard one.
    /// </summary>
    /// <remarks>
    /// Comments require additional properties (applies-to and category), so we define
    /// this class.
    /// </remarks>
    class Xliff2Comment
    {
        /// <summary>
        /// The text of the comment.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// the identifier to the source scope associated with the comment
        /// </summary>
        public string AppliesTo { get; private set; }

        /// <summary>
        /// A string that specifies the category of the comment using an IRI reference.
        /// </summary>
        public string Category { get; private set; }

        /// <summary>
        /// Values are stored as given, nulls included; there is no setter outside the constructor,
        /// so equality stays stable after creation.
        /// </summary>
        public Xliff2Comment(string text, string appliesTo, string category)
        {
            Text = text;
            AppliesTo = appliesTo;
            Category = category;
        }

        /// <summary>
        /// All three properties must match, with ordinal equality where two nulls count as equal.
        /// GetHashCode is not overridden, so hash-based collections still use reference hashing.
        /// </summary>
        public override bool Equals(object obj)
        {
            Xliff2Comment other = obj as Xliff2Comment;
            return (other != null) &&
                (Text == other.Text) && 
                (AppliesTo == other.AppliesTo) && 
                (Category == other.Category);
        }
    }
}
