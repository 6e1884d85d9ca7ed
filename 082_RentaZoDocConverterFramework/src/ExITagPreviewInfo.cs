using System;
using Bridarix.Utils.Serialization;

using RentaZo.DocConverterFramework.Sdk; // the framework's types this older class names are 148's (Sdk) now
namespace RentaZo.DocConverterFramework.Legacy.Older
{
    /// <summary>
    /// Export To TM dialog uses this class not to depend on the inline tag editor's ExitForList type
    /// 
    /// Encapsulates an ExITag element and if its content is visible or not.
    /// 
    /// Using this class moves the difficulty of html creation here,
    /// so the inline tag client can use this very easily without any need
    /// to know the xml-document structure that an ExITag holds. 
    /// </summary>
    public class ExITagPreviewInfo
    {
        // Ref to the tag
        private ExITag tag;

        // Whether its content is visible
        private bool formating;

        // HTML-text if its content is visible
        string value;

        /// <summary>
        /// This tag is used to describe the startting and the ending of a tag, whose content should not be
        /// shown.
        /// </summary>
        public const string DelimiterStart = "MMQITP";
        /// <summary>
        /// With a counter, the wrapped content is marked by DelimiterStart + counter + "|" and "|"
        /// + counter + DelimiterEnd. For counter 3 these are "MMQITP3|" and "|3PTIQMM".
        /// </summary>
        public const string DelimiterEnd = "PTIQMM";
        private string replacementStringStart;
        private string replacementStringEnd;

        /// <summary>
        /// Gets a clone of the tag
        /// </summary>
        public ExITag Tag
        {
            get
            {
                // Returns a fresh copy each time, so callers cannot change the stored tag.
                return tag.Clone();
            }
        }

        /// <summary>
        /// Gets the tag key - i.e. its html representation
        /// </summary>
        public string TagKeyValue
        {
            get { return tagKeyValue; }
        }

        public bool Formating
        {
            get { return formating; }
        }

        public string HTMLValue
        {
            get { return this.value; }
            set
            {
                // The stored HTML always has its runs of whitespace collapsed.
                this.value = cleanNewLinesForHTML(value);
            }
        }

        private string cleanNewLinesForHTML(string s)
        {
            // Turns every space, CR or LF into a space and drops any that follow another space.
            // Example: "a\r\n  b" becomes "a b". One leading whitespace character is kept because
            // prevC starts as a non-space.
            System.Text.StringBuilder bld = new System.Text.StringBuilder();

            char prevC = '_';
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];


                if (c == ' ' || c == '\n' || c == '\r')
                {
                    if (prevC == ' ')
                    {
                        continue;
                    }
                    else
                    {
                        prevC = ' ';
                    }
                }
                else
                {
                    prevC = c;
                }

                bld.Append(prevC);
            }

            return bld.ToString();
        }

        /// <summary>
        /// If the value part is empty, it contains these two strings respectively.
        /// 
        /// When the inline tag is constructed, it sees these tags and glues the exit for's together,
        /// but cuts off all exif's in between.
        /// </summary>
        public string StartDelimiter
        {
            get
            {
                return replacementStringStart;
            }
        }

        public string EndDelimiter
        {
            get
            {
                return replacementStringEnd;
            }
        }

        private string tagKeyValue = string.Empty;


        #region construction, serialization
        /// <summary>
        /// create a new encapsulation
        /// The html part is set separately.
        /// </summary>
        public ExITagPreviewInfo(ExITag tag, bool formating, int tagcounter)
        {
            // The tag is cloned on the way in, so later changes to the caller's tag do not affect
            // this preview.
            this.tag = tag.Clone();
            this.tagKeyValue = GetPreviewKeyForInlineTag(tag);
            this.formating = formating;

            replacementStringStart = ExITagPreviewInfo.DelimiterStart + tagcounter.ToString() + "|";
            replacementStringEnd = "|" + tagcounter.ToString() + ExITagPreviewInfo.DelimiterEnd;

        }

        /// <summary>
        /// Save class data.
        /// </summary>
        /// <param name="buf"></param>
        public void CompactSave(Bridarix.Utils.Serialization.ByteBuffer buf)
        {
            // Writes the key first, then the HTML, and a reader must take them in this order. Null
            // HTML is written as an empty string. "class=MsoFootnoteReference" is removed only
            // from the saved copy.
            buf.WriteString(this.tagKeyValue);
            buf.WriteString(HTMLValue != null ? HTMLValue.Replace("class=MsoFootnoteReference", "") : "");
        }

        #endregion
        #region private

        private static string GetPreviewKeyForInlineTag(ExITag iTag)
        {
            // Lists attributes whose TextHolderSegment is -1 or below, escaping quotes as &quot;,
            // and leaves out all others. A space always precedes the closing bracket. Example: an
            // open tag b with id 1 gives <b id="1" >, its close tag gives </b >, and an open-close
            // tag gives <b id="1" />.
            System.Text.StringBuilder strBld = new System.Text.StringBuilder();
            strBld.Append("<");

            if (iTag.Type == ExITagType.Close)
                strBld.Append("/");

            strBld.Append(iTag.Name);

            foreach (ExAttr attr in iTag.Attributes)
            {
                if (attr.TextHolderSegment <= -1)
                {
                    strBld.Append(" " + attr.Name);
                    strBld.Append("=\"" + attr.Value.Replace("\"", "&quot;") + "\"");
                }
            }

            strBld.Append(" ");
            if (iTag.Type == ExITagType.OpenClose)
                strBld.Append("/");

            strBld.Append(">");

            return strBld.ToString();
        }
        #endregion
    }
}
