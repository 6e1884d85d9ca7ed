using System;
using System.Text;
using Bridarix.Utils;

namespace RentaZo.Addins.Common.DataStructures
{
	#region Segment class

	/// <summary>
	/// Segment is the basic structure containing text and additional information that is used by rentaZo.
	/// Examples are character formatting and inline tags (+ attribute-value pairs).
	/// In case of tagged files (HTML, XLIFF, etc.), a segment would also use structural tags.
	/// </summary>
	/// <seealso cref="SegmentBuilder"/>
	public class Segment
	{
		internal readonly FormattedString Text;
		public readonly InlineTag[] ITags;

		/// <summary>
        /// Initializes a <see cref="Segment"/> object with a specified <b>formatted</b> text and with a specified
        /// array of inline tag descriptors.
		/// </summary>
		/// <param name="text">The <b>formatted</b> text content.</param>
		/// <param name="itags">An array of inline tag descriptors.</param>
		internal Segment(FormattedString text, InlineTag[] itags)
		{
			this.Text = text;
			// A null or empty tag list shares one empty array, so ITags is never null.
			if (itags == null || itags.Length == 0)
			{
				this.ITags = emptyITagArr;
			}
			else
			{
				// A null tag is rejected here so that hashing and comparison can call members on
				// every tag.
				foreach (InlineTag it in itags)
				{
					if (it == null)
						throw new ArgumentException("InlineTag cannot be null.");
				}
				this.ITags = itags;
			}
		}

		/// <summary>
		/// An instance of an empty <see cref="Segment"/>. This is a shared object that can be used when
		/// a segment is needed, but it is not known what segment it is to contain.
		/// </summary>
		public static Segment Empty
		{
			get { return empty; }
		}

        #region ToString, PlainText, EmptyText
        /// <summary>
        /// Method returns the stored text of the segment, including the marker characters.
        /// </summary>
        /// <returns>String that is inside segment.</returns>
        public override string ToString()
        {
            return Text.StoredText;
        }

        /// <summary>
        /// Segments can contain formatted text. This property agregates all characters of the string, ignoring
        /// its logical structure and formatting.
        /// </summary>
        /// <value>Plain text as string.</value>
        public string PlainText
        {
            get
            {
                // Computed on first use and then cached; the text never changes after
                // construction.
                if (plainText == null)
                    plainText = Text.BuildPlainText();
                return plainText;
            }
        }

        /// <summary>
        /// Returns plain text with replaced tags.
        /// </summary>
        /// <value>Plain text in <c>string</c> format.</value>
        public string PlainTextWithSpacesForTags
        {
            get
            {
                // Each marker becomes one space, so positions here match formatted positions.
                StringBuilder sb = new StringBuilder(this.Length);
                for (int i = 0; i < this.Length; i++)
                    sb.Append(this[i].IsMarker ? ' ' : this[i].CharValue);

                return sb.ToString();
            }
        }

        /// <summary>
        /// Determines whether text part of the segment is empty.
        /// </summary>
        public bool IsEmptyText
        {
            get { return this.PlainText.Length == 0; }
        }

        /// <summary>
        /// Determines whether segment is empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return this.Text.Length == 0; }
        }

        /// <summary>
        /// Method determines the number of structural tags in segment.
        /// </summary>
        /// <value>Number of structural tags in segment.</value>
        public int NumberOfStructuralTags
        {
            get
            {
                // Counted on every call, not cached.
                return System.Linq.Enumerable.Count(Text, x => x.IsStructuralTag);
            }   
        }
        #endregion

        #region length, NumberOfITags, NumberOfTags
        /// <summary>
        /// Evaluates the number of <c>InlineTag</c> in a <c>Segment</c>.
        /// </summary>
        ///<value>Returns the number of <c>InlineTag</c> in a <c>Segment</c></value>
        public int NumberOfInlineTags 
        { 
            get { return ITags.Length; } 
        }

        /// <summary>
        /// Evaluates the number of characters in a <c>Segment</c> WITH formatting tags.
        /// </summary>
        /// <value>Returns the number of <c>FormattedChar</c> in a <c>Segment</c></value>
        public int Length { get { return Text.Length; } }

        /// <summary>
        /// Tags includes inline and structural tags.
        /// </summary>
        /// <value>Number of tags in text.</value>
        public int NumberOfTags 
        {
            get { return this.NumberOfInlineTags + this.NumberOfStructuralTags; }
        }
        #endregion length, NumberOfITags, NumberOfTags

        #region Plain Text And Formatted Text Positions
        /// <summary>
		/// Converts the formatted-text position measured in a number of <see cref="RentaZo.Addins.Common.DataStructures.FormattedChar"/>s
        /// into a plain-text position measured in a number of code points.
		/// </summary>
		/// <param name="formattedTextPos">Position in a formatted-text</param>
		/// <returns>The position in a plain-text.</returns>
		public int PlainTextPosFromFormatted(int formattedTextPos)
		{
			// pos may equal Length, which counts every character, giving the plain length.
			if (formattedTextPos < 0 || formattedTextPos > Text.Length)
				throw new ArgumentException("Value must be non-negative and <= the length of the segment's formatted text", "formattedTextPos");

			int plainTextPos = 0;

			// Each non-marker character before the position adds one; for example, in "a" [tag]
			// "b", formatted position 2 gives plain position 1.
			for (int i = 0; i != formattedTextPos; i++)
			{
				if (i >= Text.Length || !Text[i].IsMarker)
					plainTextPos++;
			}

			return plainTextPos;
		}


		/// <summary>
        /// Converts the plain-text position measured in a number of the code points specified in the parameter
		/// into a formatted-text position measured in a number of <see cref="RentaZo.Addins.Common.DataStructures.FormattedChar"/>s.
		/// </summary>
		/// <param name="plainTextPos">Number of code points in the plain text.</param>
		/// <param name="addTagsAtTheEnd">A boolean value to evaluate if the tags should be included in the 
        /// evaluation of a formatted-text position.</param>
		/// <returns>The position in a formatted-text.</returns>
		public int FormattedTextPosFromPlain(int plainTextPos, bool addTagsAtTheEnd = true)
		{
			// Checking against PlainText.Length keeps the loop below from walking past the end of
			// the text.
			if (plainTextPos < 0 || plainTextPos > PlainText.Length)
				throw new ArgumentException("Value must be non-negative and <= the length of the segment's plain text", "plainTextPos");

			int formattedTextPos = 0;
			int plainTextPosCounter = 0;

			// Markers are skipped first, then one real character is stepped over for each plain
			// position.
			while (plainTextPosCounter != plainTextPos)
			{
				while (formattedTextPos < Text.Length && Text[formattedTextPos].IsMarker)
				{
					formattedTextPos++;
				}
				formattedTextPos++;
				plainTextPosCounter++;
			}

			// With addTagsAtTheEnd, markers right after the position are skipped too, so the
			// result lands after the tags rather than before them.
			if (addTagsAtTheEnd)
			{
				while (formattedTextPos < Text.Length && Text[formattedTextPos].IsMarker)
				{
					formattedTextPos++;
				}
			}

			return formattedTextPos;
		}
		#endregion
		

		/// <summary>
		/// Gets the formatting for the character on a specified position.
		/// </summary>
		/// <param name="pos">Position of the character</param>
		/// <returns></returns>
		public FormattedChar this[int pos]
		{
			get
			{
				return Text[pos];
			}
		}
        #region ITag methodes
        /// <summary>
        /// The method returns the specified inline tag.
        /// </summary>
        /// <param name="pos">The position of the inline tag we are evaluating</param>
        /// <returns>Returns the <see cref="RentaZo.Addins.Common.DataStructures.InlineTag"/> at a specified position.</returns>
		public InlineTag GetInlineTagAtPos(int pos)
        {
            // The inline tag is found by counting the inline markers before pos; this relies on
            // ITags being in marker order.
            if (!Text[pos].IsInlineTag)
                throw new ArgumentException("No inline tag found at the specified position.");

            int inlineno = 0;
            for (int i = 0; i < pos; i++)
                if (Text[i].IsInlineTag) inlineno++;

            return this.ITags[inlineno];
        }
        #endregion

        #region Overrides of Object
        /// <summary>
        /// Method evaluates the hashcode of the provided segment object.
        /// </summary>
        /// <returns>Hashcode of the segment object.</returns>
        public override int GetHashCode()
        {
            if (hashCalculated)
                return hash;

            // The hash is cached because the segment never changes after it is built; stateBytes
            // formatting is not part of this hash.
            int result = StringHasher.GetHash(Text.StoredText);

            if (ITags != null)
            {
                foreach (InlineTag it in ITags)
                {
                    result = (result * 31) + it.GetHashCode();
                }
            }

            hash = result;
            hashCalculated = true;

            return result;
        }

        /// <summary>
        /// Static method used to compare the content of two objects of Segments.
        /// </summary>
        /// <param name="s1">First Segment</param>
        /// <param name="s2">Second Segment</param>
        /// <returns>True if both objects are the exact same, false if not.</returns>
        public static bool Equals(Segment s1, Segment s2)
        {
            if (object.ReferenceEquals(s1, s2))
                return true;

            else if (s1 == null || s2 == null)
                return false;

            // Equal segments have equal hashes, so a hash mismatch can return false early.
            if (s1.GetHashCode() != s2.GetHashCode())
                return false;

            if (!FormattedString.Equals(s1.Text, s2.Text))
                return false;

            if ((s1.ITags == null && s2.ITags != null) || (s1.ITags != null && s2.ITags == null))
                return false;

            if (s1.ITags != null)
            {
                if (s1.ITags.Length != s2.ITags.Length)
                    return false;

                for (int i = 0; i != s1.ITags.Length; i++)
                {
                    if (!InlineTag.Equals(s1.ITags[i], s2.ITags[i], InlineTag.AttributeComparisonLevel.NameValueComparison))
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Method to be used to compare two objects of the class Segment.
        /// </summary>
        /// <param name="obj">Another Segment object.</param>
        /// <returns>True if the objects are same, otherwise false</returns>
		public override bool Equals(object obj)
        {
            return 
                obj != null && obj is Segment && Equals(this, (Segment)obj);
        }

		#endregion

        #region TextWithTags
		/// <summary>
		/// Returns a text, in which the inline tags are replaced with placeholders.
		/// It does not return formatting information.
		/// </summary>
		/// <param name="seg">Object of segment that we want to convert into plain text with tags replaced by placeholders.</param>
		/// <returns>Returns a string with replaced tags and no formatting.</returns>
		public static string TextWithTags(Segment seg)
		{
			// Each inline tag lookup rescans the text from the start, so this is quadratic in the
			// number of tags.
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < seg.Text.Length; i++)
			{
				char c;
				if (seg[i].IsInlineTag)
					c = getInlineTagReplacementChar(seg.GetInlineTagAtPos(i).TagType);
				else
					c = getNonInlineTagReplacementChar(seg[i]);
				sb.Append(c);
			}
			return sb.ToString();
		}

		#region Private methodes for creating text with tags
        /// <summary>
        /// Returns a placeholder for inline tags in a TextWithTags segment.
        /// </summary>
        /// <remarks> a placeholder is a character used for in place of the actual tag 
        /// to declare its position in the text.
        /// </remarks>
        /// <param name="it">The type of the inline tag.</param>
        /// <returns>Placeholder as a character.</returns>
        private static char getInlineTagReplacementChar(InlineTagTypes it)
        {
            switch (it)
            {
                case InlineTagTypes.Open:
                    return '▸';

                case InlineTagTypes.Close:
                    return '◂';

                case InlineTagTypes.Empty:
                    return '◆';

                default:
                    throw new ApplicationException("Invalid ITag type.");
            }
        }

        /// <summary>
        /// Returns a placeholder in case the character is a structural tag, or the character itself otherwise.
        /// </summary>
        /// <param name="ch">FormattedChar</param>
        /// <returns>A char value of the providede object.</returns>
        private static char getNonInlineTagReplacementChar(FormattedChar ch)
        {
            if (ch.IsStructuralTag)
                return '◉';
            return ch.CharValue;
        }
		#endregion
		#endregion

		#region Local Fields

		private static readonly InlineTag[] emptyITagArr = new InlineTag[0];

		private static readonly Segment empty = new Segment(FormattedString.Empty, null);

		#endregion

		#region Caching fields

		private string plainText;
		
		private int hash; // only to be used if hashCalculated is true.
		private bool hashCalculated;

		#endregion

	}
    #endregion // Segment class
}
