using System;
using System.Text.RegularExpressions;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverters.RegexTagger
{
    /// <summary>
    /// Represents a data structure containing tagging rules.
    /// </summary>
    [Serializable]
    public class TaggerRule
    {
        /// <summary>
        /// Regular expression to search for.
        /// </summary>
        private Regex expression;
        /// <summary>
        /// Tag type of the tag to insert.
        /// </summary>
        private InlineTagTypes tagType;
        /// <summary>
        /// Required setting of the tag to insert.
        /// </summary>
        private bool required;
        /// <summary>
        /// Displayed content of the tag to insert.
        /// </summary>
        private string displayText;

        /// <summary>
        /// Regex whose matches become tags. The display text may hold $0, $1 and so on, which are
        /// replaced by group values. When required is true the tag is written as "mq:rxt-req",
        /// otherwise as "mq:rxt".
        /// </summary>
        public TaggerRule(Regex expression, InlineTagTypes tagType, bool required, string displayText)
        {
            this.expression = expression;
            this.tagType = tagType;
            this.required = required;
            this.displayText = displayText;
        }

        public Regex Expression
        {
            get { return expression; }
        }

        public InlineTagTypes TagType
        {
            get { return tagType; }
        }

        public bool Required
        {
            get { return required; }
        }

        public string DisplayedText
        {
            get { return displayText; }
        }

        public override string ToString()
        {
            // Gives a readable "pattern -> display text" form.
            return expression.ToString() + " -> " + displayText;
        }

    }
}
