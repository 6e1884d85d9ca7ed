using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework
{
    /// <summary>
    /// Class that represents a character unit in a ContentSection. There can be an inline tag. 
    /// An instance of this will tell about the the formatting of the character as well
    /// </summary>
    public class ContentUnit
    {
        /// <summary>
        /// Formatting character
        /// </summary>
        public readonly bool b;
        /// <summary>
        /// Formatting character
        /// </summary>
        public readonly bool u;
        /// <summary>
        /// Formatting character
        /// </summary>
        public readonly bool i;

        /// <summary>
        /// These three flags carry extra formatting like b, u and i; the constructors copy them
        /// unchanged and never check them against each other.
        /// </summary>
        public readonly bool rtl;
        public readonly bool superscript;
        public readonly bool subscript;

        /// <summary>
        /// Null if this unit contains an inline tag
        /// </summary>
        public readonly char? c;

        /// <summary>
        /// Null if this unit contains a character
        /// </summary>
        public readonly InlineTag tag;

        /// <summary>
        /// Shared by both public constructors, so every unit carries the same six formatting flags
        /// whether it holds a character or a tag.
        /// </summary>
        private ContentUnit(bool b, bool i, bool u, bool rtl, bool superscript, bool subscript)
        {
            this.b = b;
            this.i = i;
            this.u = u;
            this.rtl = rtl;
            this.superscript = superscript;
            this.subscript = subscript;
        }
        /// <summary>
        /// Constructor for units containing inline tag
        /// </summary>
        /// <param name="tag">Inline tag</param>
        /// <param name="b">Bold formatting</param>
        /// <param name="i">Italic formatting</param>
        /// <param name="u">Underline formatting</param>
        /// <param name="rtl">right-to-left</param>
        public ContentUnit(InlineTag tag, bool b, bool i, bool u, bool rtl, bool superscript, bool subscript)
            :this(b, i, u, rtl, superscript, subscript)
        {
            // Exactly one of c and tag is set; readers test c.HasValue or c != null to decide
            // which one applies.
            this.c = null;
            this.tag = tag;
        }
        /// <summary>
        /// Constructor for units containing a character
        /// </summary>
        /// <param name="c">Character</param>
        /// <param name="b">Bold formatting</param>
        /// <param name="i">Italic formatting</param>
        /// <param name="u">Underline formatting</param>
        /// <param name="rtl">right-to-left</param>
        public ContentUnit(char c, bool b, bool i, bool u, bool rtl, bool superscript, bool subscript)
            :this(b, i, u, rtl, superscript, subscript)
        {
            // A character unit never holds a tag, so tag stays null even when the character itself
            // is a control or whitespace character.
            this.c = c;
            this.tag = null;
        }
    }
}
