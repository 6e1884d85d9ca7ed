using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Linq;
using Bridarix.Utils;

namespace RentaZo.Addins.Common.DataStructures
{
	#region SegmentBuilder class

	/// <summary>
	/// Interface providing <see cref="RentaZo.Addins.Common.DataStructures.Segment"/> and <see cref="RentaZo.Addins.Common.DataStructures.FormattedChar"/> 
    /// manipulation and functionality.
	/// </summary>
	[DebuggerDisplay("{ddt}")]
	public class SegmentBuilder 	
	{
        /// <summary>
        /// One builder element: a character, its flag byte, and for inline-tag markers the tag
        /// itself; ITag is null for every other element.
        /// </summary>
        struct DecoratedChar
        {
            public char CharValue;
            public byte Flags;
            public InlineTag ITag;
        }

		List<DecoratedChar> elements;

        /// <summary>
        /// Method creates a Segment object from a string object.
        /// </summary>
        /// <param name="text">A string we want to tranfer into a Segment object.</param>
        /// <returns>New Segment object containing the string.</returns>
		public static Segment CreateFromString(string text)
		{
            // The first appended string has no element to inherit from, so it starts with zero
            // flags.
            SegmentBuilder sb = new SegmentBuilder();
            sb.AppendString(text);
            return sb.ToSegment();
		}

        /// <summary>
        /// Debug display text
        /// </summary>
        /// <value>A string</value>
        string ddt
        {
            get
            {
                // Used only by DebuggerDisplay; the string is built one character at a time.
                string res = "";
                foreach (DecoratedChar ch in elements)
                {
                    res += ch.CharValue;
                }
                    return res;
            }
        }

		/// <summary>
		/// Initializes a <see cref="SegmentBuilder"/> object with nothing in its <see cref="SegmentBuilder.Length"/> member.
		/// </summary>
		public SegmentBuilder() 
		{
            // The builder starts empty; the Append methods only ever add at the end.
            this.elements = new List<DecoratedChar>();
		}

		/// <summary>
		/// Returns the number of characters in the new <see cref="RentaZo.Addins.Common.DataStructures.Segment"/> instance (numer of <see cref="RentaZo.Addins.Common.DataStructures.FormattedChar"/>)
        /// (<b>with</b> tags).
		/// </summary>
		/// <value>The number of characters in the new <see cref="RentaZo.Addins.Common.DataStructures.Segment"/> instance (numer of <see cref="RentaZo.Addins.Common.DataStructures.FormattedChar"/>)</value>
        /// <seealso cref="RentaZo.Addins.Common.DataStructures.Segment.Length"/>
        public int Length
		{
			get { return this.elements.Count; }
		}

        /// <summary>
        /// Evalutas how many chars in the <see cref="RentaZo.Addins.Common.DataStructures.Segment"/> are "real" text
        /// (ignoring Marker's flag).
        /// </summary>
        public int PlainTextLength
        {
            // Counts only elements without the marker bit, matching how Segment.PlainText filters
            // characters.
            get { return elements.Count(element => (element.Flags & 32) == 0); }
        }

		/// <summary>
		/// Returns an instantiated <see cref="RentaZo.Addins.Common.DataStructures.Segment"/> from the whole content of the builder.
		/// </summary>
		/// <returns>An instantiated <see cref="RentaZo.Addins.Common.DataStructures.Segment"/></returns>
        public Segment ToSegment()
		{
			return this.ToSegment(0, elements.Count);
		}

        /// <summary>
        /// Returns an instantiated <see cref="RentaZo.Addins.Common.DataStructures.Segment"/> from a part of the builder's content.
        /// It provides the ability to limit the insertion of a specified amount of characters from a specific position.
        /// </summary>
        /// <param name="start">Starting position to insert a string of letters.</param>
        /// <param name="len">Length of the inserted string.</param>
        /// <returns>An instantiated <see cref="RentaZo.Addins.Common.DataStructures.Segment"/></returns>
        /// <exception cref="System.ArgumentException">Thrown when the 
        /// value <paramref name="start"/>+<paramref name="len"/> exceeds 
        /// the total lenght of the builder's content.</exception>
        /// <seealso cref="RentaZo.Addins.Common.DataStructures.SegmentBuilder.Length"/>
        /// <seealso cref="RentaZo.Addins.Common.DataStructures.SegmentBuilder.PlainTextLength"/>
        public Segment ToSegment(int start, int len)
        {
            // Inline tags are collected in the same order their markers appear, which is the order
            // Segment.GetInlineTagAtPos relies on when it counts markers before a position.
            StringBuilder text = new StringBuilder();
            List<InlineTag> itags = new List<InlineTag>();
            // flags is sized to len up front, so each element fills exactly one slot by index.
            byte[] flags = new byte[len];

            for (int i = 0; i < len; i++)
            {
                int sourcePos = i + start;
                // A negative start is not checked here and fails inside the list indexer instead
                // of with this message.
                if (sourcePos >= this.elements.Count)
                    throw new ArgumentException("Invalid range.");

                text.Append(this.elements[sourcePos].CharValue);
                if (this.elements[sourcePos].ITag != null)
                    itags.Add(this.elements[sourcePos].ITag);

                flags[i] = this.elements[sourcePos].Flags;
            }

            // Normalization can shorten the text, so the flags are replaced together with the text
            // to keep the FormattedString lengths equal.
            doHangulJamoNormalization(ref text, ref flags);

            return new Segment(new FormattedString(text.ToString(), flags), itags.ToArray());
        }

		/// <summary>
		/// Recomposes Hangul jamo sequences into syllables, rebuilding the flag array so it stays
		/// one byte per character of the recomposed text. Text without jamo is returned untouched.
		/// </summary>
		private static void doHangulJamoNormalization(ref StringBuilder sb, ref byte[] flags)
		{
			string text = sb.ToString();
			if (!Hangul.HasJamo(text))
				return;

			List<int> composeMatches = new List<int>();
			string composedText = Hangul.Compose(text, composeMatches);

			Dictionary<int, int> dictionary;
            dictionary = new Dictionary<int, int>();
            // Maps each composed-text index to the first source index that produced it, so a
            // syllable built from several jamo takes the flags of its first jamo.
            for (int i = 0; i < composeMatches.Count; i++)
                if (!dictionary.ContainsKey(composeMatches[i]))
                    dictionary.Add(composeMatches[i], i);

			byte[] composedFlags = new byte[composedText.Length];
			for (int i = 0; i < composedText.Length; i++)
			{
				// Relies on every composed index appearing in composeMatches; a missing index
				// throws KeyNotFoundException.
				composedFlags[i] = flags[dictionary[i]];
			}

			flags = composedFlags;
			sb = new StringBuilder(composedText);
		}

		#region Trimming
		/// <summary>
        /// Removes the whitespace from the beginning and the end of the builder's content, stopping at markers.
		/// </summary>
		public void TrimWhitespace()
		{
			// Both scans stop at the first marker, so whitespace on the far side of a tag is kept.
			int start = 0, end = 0;

            for (int i = 0; i != this.elements.Count; i++)
            {
                DecoratedChar ch = this.elements[i];
                if ((ch.Flags & 32) != 0)
                    break;
                if (!char.IsWhiteSpace(ch.CharValue))
                    break;
                start++;
            }

            // When everything is whitespace, start already covers all elements and the backward
            // scan is skipped so the same characters are not counted twice.
            if (start != this.elements.Count)
            {
                for (int i = this.elements.Count - 1; i >= 0; i--)
                {
                    DecoratedChar ch = this.elements[i];
                    if ((ch.Flags & 32) != 0)
                        break;
                    if (!char.IsWhiteSpace(ch.CharValue))
                        break;
                    end++;
                }
            }

            // The tail is removed first so the count taken from the end is still valid before the
            // head removal shifts indexes.
            if (end > 0)
                this.elements.RemoveRange(this.elements.Count - end, end);
            if (start > 0)
                this.elements.RemoveRange(0, start);
		}
		#endregion

		#region append structural tag
        /// <summary>
        /// Appends a structural tag at the end of a <see cref="RentaZo.Addins.Common.DataStructures.Segment"/>.
        /// 
        /// Method doesn't create a <c>Segment</c>, but modifies the one it works on.
        /// </summary>
		public void AppendStructuralTag()
		{
			// A new structural tag copies the last element's formatting; if that element is a
			// marker the marker bit comes along, which the private overload sets anyway.
			if (this.elements.Count > 0) 
				AppendStructuralTag(this.elements[this.elements.Count - 1].Flags); // ensure that the same tags are kept...
			else
				AppendStructuralTag((byte) 0);
        }

		/// <summary>
		/// Appends a structural tag at the end of the segment with the 
		/// corresponding formatting <paramref name="bold"/>, <paramref name="italic"/>, <paramref name="underline"/>,
		/// <paramref name="subscript"/> or 
		/// <paramref name="superscript"/>.
        /// <para>Method doesn't create a <c>Segment</c>, but modifies the one it works on.</para>
		/// </summary>
		/// <param name="bold"></param>
		/// <param name="italic"></param>
		/// <param name="underline"></param>
		/// <param name="superscript"></param>
		/// <param name="subscript"></param>
		public void AppendStructuralTag(bool bold, bool italic, bool underline, bool superscript, bool subscript)
        {
            AppendStructuralTag(getFlagByte(bold, italic, underline, superscript, subscript));
        }

        /// <summary>
        /// Appends a structural tag at the end of the segment with the 
        /// corresponding formatting based on the values specified in the <see cref="RentaZo.Addins.Common.DataStructures.CharFormat"/>.
        /// 
        /// Method doesn't create a <c>Segment</c>, but modifies the one it works on.
        /// </summary>
        /// <param name="charFormat"></param>
        public void AppendStructuralTag(CharFormat charFormat)
        {
            AppendStructuralTag(charFormat.Flags);
        }

		/// <summary>
		/// Every overload for structural tags ends here; the marker bit is forced on whatever flags
		/// the caller passes.
		/// </summary>
		private void AppendStructuralTag(byte flags)
        {
            DecoratedChar ch;
            ch.CharValue = Marker.STAG;
            ch.ITag = null;
            // Bit 32 is the marker flag; every structural or inline tag element must carry it and
            // no text character may.
            flags |= 32;
            ch.Flags = flags;
            this.elements.Add(ch);
		}
		#endregion

		#region Append string
		/// <summary>
		/// Appends a string at the end of the segment.
        /// <para>The method does not create a <see cref="RentaZo.Addins.Common.DataStructures.Segment"/>, 
        /// but it modifies the one it works on.</para>
		/// </summary>
		/// <param name="str">Text that we want to append at the end of the segment.</param>
		public void AppendString(string str)
		{
            // New text inherits the last element's formatting with the marker bit cleared, so text
            // after a tag is not rejected as a marker.
            if (this.elements.Count > 0)
                AppendString(str, clearMarkerFlag(this.elements[this.elements.Count - 1].Flags));
            else
                AppendString(str, (byte) 0);

        }

		/// <summary>
		/// Appends a character at the end of the segment.
		/// </summary>
		/// <param name="c">Character that we want to append at the end of the segment.</param>
		public void AppendChar(char c)
        {
            if (this.elements.Count > 0)
                AppendChar(c, clearMarkerFlag(this.elements[this.elements.Count - 1].Flags));
            else
                AppendChar(c, (byte) 0);
		}

        /// <summary>
        /// Only the character values are copied; the formatting in fString is dropped and the last
        /// element's formatting is used instead.
        /// </summary>
        internal void Append(FormattedString fString)
        {
            for (int i = 0; i < fString.Length; i++)
            {
                AppendChar(fString[i].CharValue);
            }
        }

        /// <summary>
        /// Each kind of element goes through its own append path so inline tags keep their
        /// InlineTag and markers keep bit 32.
        /// </summary>
        public void AppendSegment(Segment seg)
        {
            for (int i = 0; i < seg.Text.Length; i++)
            {
                if (seg[i].IsStructuralTag)
                    this.AppendStructuralTag(seg[i].Formatting);
                else if (seg[i].IsInlineTag)
                    this.AppendInlineTag(seg.GetInlineTagAtPos(i), seg[i].Formatting);
                else
                    this.AppendFormattedChar(seg[i]);
            }
        }

		/// <summary>
		/// Appends a string at the end of the segment, together with the corresponding formatting of each character
        /// using <see cref="RentaZo.Addins.Common.DataStructures.CharFormat"/>.
		/// </summary>
		/// <param name="str">Text that we want to append at the end of the segment.</param>
		/// <param name="charFormat">Object <see cref="RentaZo.Addins.Common.DataStructures.CharFormat"/> with 
        /// the corresponding formatating of each character of the string.</param>
		/// <exception cref="System.ArgumentException">Thrown when the provided format 
        /// contains the marker flag.</exception>
		public void AppendString(string str, CharFormat charFormat)
        {
            AppendString(str, charFormat.Flags);
		}

		/// <summary>
		/// Appends a string to the end of the segment, together with the corresponding byte flags.
		/// Throws an exception when the flags contain the marker flag.
		/// </summary>
		/// <param name="str">Text (string) that we want to append.</param>
		/// <param name="flags">Formatting flags applied to each character.</param>
		/// <exception cref="System.ArgumentException">Thrown when the provided flags 
        /// contain the marker flag.</exception>
		public void AppendString(string str, byte flags)
        {
            // Text may not carry the marker bit; otherwise it would be counted as a tag and
            // removed from the plain text.
            if ((flags & 32) != 0)
                throw new ArgumentException("FMT_BIT_MARKER is not permitted on text");

            string plainText = str;

            for (int i = 0; i < plainText.Length; i++)
            {
                char c = plainText[i];
                this.AppendChar(c, flags);
            }
		}
		#endregion

		#region Append InlineTag
		/// <summary>
		/// Appends at the end of the segment a reserved marker character indicating the position of the 
		/// <see cref="RentaZo.Addins.Common.DataStructures.InlineTag"/>.
		/// The format of the inline tag would be defined as the format of the last existing character, or 
		/// an empty one if there are no characters in the existing string.
		/// Attaches the <see cref="RentaZo.Addins.Common.DataStructures.InlineTag"/>
		/// to the segment. When the segment is hashed or compared, the inline tag is also
		/// evaluated.
		/// </summary>
		/// <param name="it">Parameter of the class <see cref="RentaZo.Addins.Common.DataStructures.InlineTag"/>.</param>
		public void AppendInlineTag(InlineTag it)
        {
            // The inline tag takes the last element's formatting without the marker bit, or zero
            // flags when the builder is empty.
            if (this.elements.Count > 0)
                AppendInlineTag(it, clearMarkerFlag(this.elements[this.elements.Count - 1].Flags));
            else
                AppendInlineTag(it, (byte) 0);
        }

		/// <summary>
		/// Appends at the end of the segment a reserved marker character
		/// indicating the position of the <see cref="RentaZo.Addins.Common.DataStructures.InlineTag"/> 
		/// and adds the corresponding <paramref name="bold"/>, <paramref name="italic"/>, 
		/// <paramref name="underline"/>, <paramref name="subscript"/> or <paramref name="superscript"/> 
        /// formatting option to the <see cref="RentaZo.Addins.Common.DataStructures.InlineTag"/>.
		/// </summary>
		/// <param name="it">Parameter of the class <see cref="RentaZo.Addins.Common.DataStructures.InlineTag"/>.</param>
		/// <param name="bold">If True character will be formated as bold.</param>
		/// <param name="italic">If True character will be formated as italic.</param>
		/// <param name="underline">If True character will be formated as underline.</param>
		/// <param name="superscript">If True character will be formated as superscripted.</param>
		/// <param name="subscript">If True character will be formated as subscripted.</param>
		public void AppendInlineTag(InlineTag it, bool bold, bool italic, bool underline, bool superscript, bool subscript)
        {
            AppendInlineTag(it, getFlagByte(bold, italic, underline, superscript, subscript));
        }

        /// <summary>
        /// Appends a character to the end of the <see cref="RentaZo.Addins.Common.DataStructures.Segment"/> with 
        /// formatting attributes of a character as <paramref name="bold"/>,
        /// <paramref name="italic"/>, <paramref name="underline"/>, <paramref name="subscript"/> or <paramref name="superscript"/>.
        /// </summary>
        /// <param name="c">A character that we appended to the segment.</param>
        /// <param name="bold">If value is True character will be formatted as bold.</param>
        /// <param name="italic">If value is True character will be formatted as italic.</param>
        /// <param name="underline">If value is True character will be formatted as underline.</param>
        /// <param name="superscript">If value is True character will be formatted as superscripted.</param>
        /// <param name="subscript">If value is True character will be formatted as subscripted.</param>
        public void AppendChar(char c, bool bold, bool italic, bool underline, bool superscript, bool subscript)
        {
            AppendChar(c, getFlagByte(bold, italic, underline, superscript, subscript));
        }

        /// <summary>
        /// Appends a string to the end of the segment with formatting attributes of a character 
        /// as <paramref name="bold"/>, 
        /// <paramref name="italic"/>, <paramref name="underline"/>, <paramref name="subscript"/> or <paramref name="superscript"/>.
        /// </summary>
        /// <param name="str">The string we appended to the <see cref="RentaZo.Addins.Common.DataStructures.Segment"/>.</param>
        /// <param name="bold">If the value is True the character will be formatted as bold.</param>
        /// <param name="italic">If the value is True the character will be formatted as italic.</param>
        /// <param name="underline">If the value is True the character will be formatted as underline.</param>
        /// <param name="superscript">If the value is True the character will be formatted as superscripted.</param>
        /// <param name="subscript">If the value is True the character will be formatted as subscripted.</param>
        public void AppendString(string str, bool bold, bool italic, bool underline, bool superscript, bool subscript)
        {
            AppendString(str, getFlagByte(bold, italic, underline, superscript, subscript));
        }

        private static byte clearMarkerFlag(byte flag)
        {
            // 0xFF ^ 32 is 0xDF, which keeps every bit except the marker bit; for example 0x23
            // becomes 0x03.
            const byte clearMarkerFlagMask = 0xFF ^ 32;
            return (byte)(flag & clearMarkerFlagMask);
        }

        /// <summary>
        /// Bit layout: 1 is bold, 2 italic, 4 underline, 8 superscript and 16 subscript; bit 32 is
        /// reserved for markers. For example, bold with underline gives 5.
        /// </summary>
        private static byte getFlagByte(bool bold, bool italic, bool underline, bool superscript, bool subscript)
        {
            byte flags = 0;
            if (bold)
                flags |= 1;
            if (italic)
                flags |= 2;
            if (underline)
                flags |= 4;
            if (superscript)
                flags |= 8;
            if (subscript)
                flags |= 16;

            return flags;
        }

        /// <summary>
        /// Rebuilds only the five formatting bits from a character, dropping the marker bit and any
        /// other bits of its CharFormat.
        /// </summary>
        private static byte getFlagByte(FormattedChar ch)
        {
            byte flags = 0;
            if (ch.IsFmtBold)
                flags |= 1;
            if (ch.IsFmtItalic)
                flags |= 2;
            if (ch.IsFmtUnderline)
                flags |= 4;
            if (ch.IsFmtSuper)
                flags |= 8;
            if (ch.IsFmtSub)
                flags |= 16;
            return flags;
        }

        /// <summary>
        /// Appends a character to the end of the <see cref="RentaZo.Addins.Common.DataStructures.Segment"/>, 
        /// together with existing or created formatting attributes of <see cref="RentaZo.Addins.Common.DataStructures.CharFormat"/>.
        /// </summary>
        /// <param name="c">A character that we appended to the segment.</param>
        /// <param name="charFormat">An object <see cref="RentaZo.Addins.Common.DataStructures.CharFormat"/> determining the character's formatting.</param>
        public void AppendChar(char c, CharFormat charFormat)
        {
            AppendChar(c, charFormat.Flags);
        }

        /// <summary>
        /// The marker check is repeated here because the bool, CharFormat and FormattedString paths
        /// all reach this overload directly.
        /// </summary>
        internal void AppendChar(char c, byte flags)
        {
            if ((flags & 32) != 0)
                throw new ArgumentException("FMT_BIT_MARKER is not permitted on text");

            DecoratedChar ch;
            ch.CharValue = c;
            ch.ITag = null;
            ch.Flags = flags;
            this.elements.Add(ch);
        }

        /// <summary>
        /// Appends an <see cref="RentaZo.Addins.Common.DataStructures.InlineTag"/> to the end of the <see cref="RentaZo.Addins.Common.DataStructures.Segment"/>, 
        /// together with existing or created formatting attributes of <see cref="RentaZo.Addins.Common.DataStructures.CharFormat"/>.
        /// </summary>
        /// <param name="it">An <see cref="RentaZo.Addins.Common.DataStructures.InlineTag"/> that we appended to the segment.</param>
        /// <param name="charFormat">An object <see cref="RentaZo.Addins.Common.DataStructures.CharFormat"/> determining the character's formatting.</param>
        public void AppendInlineTag(InlineTag it, CharFormat charFormat)
        {
            AppendInlineTag(it, charFormat.Flags);
        }

        /// <summary>
        /// A null tag is rejected because Segment refuses null entries in its ITags array.
        /// </summary>
        private void AppendInlineTag(InlineTag it, byte flags)
        {
            if (it == null)
                throw new ArgumentNullException("it");
            DecoratedChar ch;
            ch.CharValue = Marker.ITAG;
            ch.ITag = it;
            flags |= 32;
            ch.Flags = flags;
            this.elements.Add(ch);
        }
        #endregion Append InlineTag

		/// <summary>
        /// Appends an instance of <see cref="RentaZo.Addins.Common.DataStructures.FormattedChar"/> 
        /// struct to the end of the <see cref="RentaZo.Addins.Common.DataStructures.Segment"/>.
		/// </summary>
		/// <remarks>InlineTags cannot be appended with this methode, use <see cref="RentaZo.Addins.Common.DataStructures.SegmentBuilder.AppendInlineTag(RentaZo.Addins.Common.DataStructures.InlineTag)">SegmentBuilder.AppendInlineTag()</see> 
        /// for that purpose.</remarks>
		/// <param name="c">Object of type <see cref="RentaZo.Addins.Common.DataStructures.FormattedChar"/>.</param>
		public void AppendFormattedChar(FormattedChar c)
        {
            // Inline tags are rejected because a FormattedChar carries no InlineTag to attach.
            if (c.IsInlineTag)
                throw new ArgumentException("Inline tags cannot be added as formatted characters; use proper Append function.");

            if (c.IsStructuralTag)
                AppendStructuralTag(getFlagByte(c));
            else
                AppendChar(c.CharValue, getFlagByte(c));
        }

		/// <summary>
        ///  Inserts an instance of <see cref="RentaZo.Addins.Common.DataStructures.FormattedChar">FormattedChar</see> 
        ///  struct to the position of the <see cref="RentaZo.Addins.Common.DataStructures.Segment"/>.
		/// </summary>
		/// <param name="pos">An integer value describing the position</param>
		/// <param name="c">An instance of <see cref="RentaZo.Addins.Common.DataStructures.FormattedChar"/> struct.</param>
		public void InsertFormattedChar(int pos, FormattedChar c)
        {
            // pos equal to Count is allowed and appends to the end.
            if (pos < 0 || pos > this.elements.Count)
                throw new ArgumentOutOfRangeException("pos");

            if (c.IsInlineTag)
                throw new ArgumentException("Inline tags cannot be inserted as formatted characters; use proper Insert function.");

            if (c.IsStructuralTag)
            {
                DecoratedChar sh;
                sh.CharValue = Marker.STAG;
                sh.ITag = null;
                // An inserted structural tag gets the marker bit added to the formatting taken
                // from c.
                sh.Flags = (byte)(getFlagByte(c) | 32);
                this.elements.Insert(pos, sh);
            }
            else
            {
                DecoratedChar ch;
                ch.CharValue = c.CharValue;
                ch.ITag = null;
                ch.Flags = getFlagByte(c);
                this.elements.Insert(pos, ch);
            }
        }

		/// <summary>
        /// Replaces a character of the <see cref="RentaZo.Addins.Common.DataStructures.Segment"/> <paramref name="pos"/> with the provided <paramref name="c"/> character.
		/// </summary>
		/// <param name="pos">An integer value describing the position in the segment to be replaced with the character.</param>
		/// <param name="c">The character that would replace the existing one.</param>
		/// <exception cref="System.ArgumentException">Thrown when the character we are replacing is a marker.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">Thrown when the value of <paramref name="pos"/> 
        /// is smaller then 0 or not smaller then the length of the content.</exception>
		public void ReplaceCharacterAt(int pos, char c)
        {
            // Both checks reject markers: the first covers structural and inline tags by their
            // flag, the second covers any element holding an inline tag.
            if (pos < 0 || pos >= this.elements.Count)
                throw new ArgumentOutOfRangeException("pos");

            if ((elements[pos].Flags & 32) != 0)
                throw new ArgumentException("Cannot replace a marker with a character.");
            if (elements[pos].ITag != null)
                throw new ArgumentException("Cannot replace a marker with a character.");

            DecoratedChar ch = elements[pos];
            ch.CharValue = c;
            elements[pos] = ch;
        }

		/// <summary>
		/// Unlike InsertFormattedChar, pos equal to Count is rejected, so an inline tag cannot be
		/// inserted at the end. c supplies only the formatting.
		/// </summary>
		public void InsertInlineTag(int pos, InlineTag it, FormattedChar c)
        {
            if (pos < 0 || pos >= this.elements.Count)
                throw new ArgumentOutOfRangeException("pos");

            DecoratedChar ch;
            ch.CharValue = Marker.ITAG;
            ch.ITag = it;
            ch.Flags = getFlagByte(c);
            ch.Flags |= 32;

            this.elements.Insert(pos, ch);
        }

		/// <summary>
		/// Each non-null argument sets or clears just that flag over the range; a null argument
		/// leaves it as it is.
		/// </summary>
		public void SetFormatting(int start, int length, bool? bold = null, bool? italic = null, bool? underline = null, bool? superscript = null, bool? subscript = null)
        {
            if (bold != null)
                this.SetFormatting(start, length, (byte)1, (bool)bold);
            if (italic != null)
                this.SetFormatting(start, length, (byte)2, (bool)italic);
            if (underline != null)
                this.SetFormatting(start, length, (byte)4, (bool)underline);
            if (superscript != null)
                this.SetFormatting(start, length, (byte)8, (bool)superscript);
            if (subscript != null)
                this.SetFormatting(start, length, (byte)16, (bool)subscript);
        }

        /// <summary>
        /// The range is walked with != and not range-checked, so start and length must lie within
        /// the elements.
        /// </summary>
        private void SetFormatting(int start, int length, byte flags, bool value)
        {
            // first clear off existing flags
            byte complement = (byte)(0xFF ^ flags);
            // The bits are cleared first and then set only when value is true, so setting and
            // clearing share one path.
            for (int i = start; i != start + length; i++)
            {
                DecoratedChar ch = this.elements[i];
                ch.Flags &= complement;
                this.elements[i] = ch;
            }

            if (!value)
                return;

            for (int i = start; i != start + length; i++)
            {
                DecoratedChar ch = this.elements[i];
                ch.Flags |= flags;
                this.elements[i] = ch;
            }
        }

		/// <summary>
        /// Removes a character at the specified position <paramref name="pos"/> and returns the removed character.
		/// </summary>
		/// <param name="pos">Position of the <see cref="RentaZo.Addins.Common.DataStructures.Segment"/> element that should be removed.</param>
		/// <returns>Returns <see cref="RentaZo.Addins.Common.DataStructures.FormattedChar"/> structure with the removed character.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown when <paramref name="pos"/> is smaller then 0, or not smaller then the length of the string.</exception>
        /// <exception cref="System.InvalidOperationException">Thrown when we try to remove an inline tag.</exception>
        public FormattedChar RemoveAt(int pos)
        {
            // Structural tags can be removed here; inline tags cannot, because each one carries an
            // InlineTag.
            if (pos < 0 || pos >= this.elements.Count)
                throw new ArgumentOutOfRangeException("pos");

            // An element holding an inline tag cannot be removed, so the tag list cannot fall out
            // of step with the markers.
            DecoratedChar ch = this.elements[pos];
            if (ch.ITag != null)
                throw new InvalidOperationException("Function cannot be used to remove an inline tag.");

            this.elements.RemoveAt(pos);
            return new FormattedChar(ch.CharValue, ch.Flags);
        }

        /// <summary>
        /// Returns the <see cref="RentaZo.Addins.Common.DataStructures.Segment"/> element at a specified position.
        /// </summary>
        /// <param name="pos">Element's position in the <see cref="RentaZo.Addins.Common.DataStructures.Segment"/>.</param>
        /// <returns>An element or character <see cref="RentaZo.Addins.Common.DataStructures.FormattedChar"/>.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown when a parameter value is out of the range of the string's length.</exception>
        public FormattedChar GetElementAt(int pos)
        {
            if (pos < 0 || pos >= this.elements.Count)
                throw new ArgumentOutOfRangeException("pos");

            DecoratedChar ch = this.elements[pos];
            return new FormattedChar(ch.CharValue, ch.Flags);
        }

        /// <summary>
        /// Returns an <see cref="RentaZo.Addins.Common.DataStructures.InlineTag"/> element at a specified position.
        /// </summary>
        /// <param name="pos">Element's position in the <see cref="RentaZo.Addins.Common.DataStructures.Segment"/>.</param>
        /// <returns>An element or an etity <see cref="RentaZo.Addins.Common.DataStructures.InlineTag"/>.</returns>
        /// <exception cref="System.ArgumentException">Thrown when the element is not an inline tag.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException">Thrown when a parameter value 
        /// is out of the range of the string's length.</exception>
        public InlineTag GetInlineTagAt(int pos)
        {
            if (pos < 0 || pos >= this.elements.Count)
                throw new ArgumentOutOfRangeException("pos");

            DecoratedChar ch = this.elements[pos];
            // Identified by the ITAG character alone, without checking the marker bit.
            if (ch.CharValue != Marker.ITAG)
                throw new ArgumentException("not an Inline Tag");

            return ch.ITag;
        }

		public void RemoveAllCharFormats()
        {
            for (int i = 0; i < this.elements.Count; i++)
            {
                DecoratedChar ch = this.elements[i];
                // Formatting is cleared but the marker bit is kept, so tags stay tags.
                byte flag = (0);
                if ((ch.Flags & 32) != 0)
                    flag |= 32;
                this.elements[i] = new DecoratedChar() { CharValue = ch.CharValue, ITag = ch.ITag, Flags = flag };
            }
        }

		/// <summary>
        /// Creates a <see cref="RentaZo.Addins.Common.DataStructures.Segment"/> from a given part of the Segment.
		/// </summary>
		/// <param name="seg">The <see cref="RentaZo.Addins.Common.DataStructures.Segment"/> from which the parts are taken.</param>
		/// <param name="start">An integer value indicating the <see cref="RentaZo.Addins.Common.DataStructures.Segment"/>'s start.</param>
		/// <param name="length">An integer value for the length of the part.</param>
		/// <returns>Part of the <paramref name="seg"/> as a <see cref="RentaZo.Addins.Common.DataStructures.Segment"/>.</returns>
		public static Segment Subsegment(Segment seg, int start, int length)
        {
            SegmentBuilder sb = new SegmentBuilder();
            // Indexes are not checked beyond what the Segment indexer throws.
            for (int i = start; i < start + length; i++)
            {
                if (seg[i].IsStructuralTag)
                    sb.AppendStructuralTag(seg[i].Formatting);
                else if (seg[i].IsInlineTag)
                    sb.AppendInlineTag(seg.GetInlineTagAtPos(i), seg[i].Formatting);
                else
                    sb.AppendFormattedChar(seg[i]);
            }
            return sb.ToSegment();
        }
		
		/// <summary>
		/// Inserts a string into a <see cref="RentaZo.Addins.Common.DataStructures.Segment"/> at a specific position with the specified formatting.
		/// </summary>
		/// <param name="segm">Object of type <see cref="RentaZo.Addins.Common.DataStructures.Segment"/> object into which we insert the string.</param>
		/// <param name="stringToBeInserted">Object of type <c>string</c>that will be inserted.</param>
		/// <param name="position">An integer value indicating the position in <see cref="RentaZo.Addins.Common.DataStructures.Segment"/> where the string will be inserted.</param>
		/// <param name="bold"></param>
		/// <param name="italic"></param>
		/// <param name="underline"></param>
		/// <param name="superscript"></param>
		/// <param name="subscript"></param>
		/// <returns><paramref name="segm"/> as a <see cref="RentaZo.Addins.Common.DataStructures.Segment"/> object with inserted string 
        /// <paramref name="stringToBeInserted"/>.</returns>
		public static Segment InsertString(Segment segm, string stringToBeInserted, int position, bool bold, bool italic, bool underline, bool superscript, bool subscript)
        {
            SegmentBuilder sb = new SegmentBuilder();
            // position counts formatted characters, tags included, not plain-text characters.
            for (int i = 0; i < position; i++)
            {
                if (segm[i].IsStructuralTag)
                    sb.AppendStructuralTag(segm[i].Formatting);
                else if (segm[i].IsInlineTag)
                    sb.AppendInlineTag(segm.GetInlineTagAtPos(i), segm[i].Formatting);
                else
                    sb.AppendFormattedChar(segm[i]);
            }

            for (int i = 0; i < stringToBeInserted.Length; i++)
                sb.AppendChar(stringToBeInserted[i], bold, italic, underline, superscript, subscript);

            for (int i = position; i < segm.Text.Length; i++)
            {
                if (segm[i].IsStructuralTag)
                    sb.AppendStructuralTag(segm[i].Formatting);
                else if (segm[i].IsInlineTag)
                    sb.AppendInlineTag(segm.GetInlineTagAtPos(i), segm[i].Formatting);
                else
                    sb.AppendFormattedChar(segm[i]);
            }

            return sb.ToSegment();
        }

		/// <summary>
        /// Creates a <see cref="RentaZo.Addins.Common.DataStructures.Segment"/> from a <c>string</c> removing 
        /// any whitespace from begining or end of the  string.
		/// </summary>
		/// <param name="text">A <c>string</c> to be trimmed. </param>
		/// <returns>A trimmed <see cref="RentaZo.Addins.Common.DataStructures.Segment"/>.</returns>
		public static Segment CreateFromTrimmedString(string text)
		{
            SegmentBuilder sb = new SegmentBuilder();
            sb.AppendString(text.Trim());
            return sb.ToSegment();
        }

		/// <summary>
		/// Creates a <see cref="RentaZo.Addins.Common.DataStructures.Segment"/> from a <c>string</c> removing 
		/// any whitespace from begining or end of the string (Trim), and appends the inline tags at its end.
		/// </summary>
		/// <param name="text">A <c>string</c>from which we create a <see cref="RentaZo.Addins.Common.DataStructures.Segment"/>.</param>
		/// <param name="itags">Collection of all the <see cref="RentaZo.Addins.Common.DataStructures.InlineTag"/>s.</param>
		/// <returns>A trimmed <see cref="RentaZo.Addins.Common.DataStructures.Segment"/>.</returns>
		public static Segment CreateFromTrimmedStringAndITags(string text, IEnumerable<InlineTag> itags)
        {
            SegmentBuilder sb = new SegmentBuilder();
            sb.AppendString(text.Trim());
            // All tags go after the trimmed text, each taking the formatting of the element before
            // it.
            foreach (InlineTag it in itags) sb.AppendInlineTag(it);
            return sb.ToSegment();
		}
    }
	#endregion // SegmentBuilder class
}
