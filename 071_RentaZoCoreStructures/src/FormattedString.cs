/*
 * Stores a text together with a parallel array of per-character flag bytes, where the byte at
 * index i describes the character at index i, and hands out FormattedChar values that pair one
 * character with its flag byte. The lowest five flag bits are formatting bits, and the marker bit
 * combined with a specific placeholder character identifies inline and structural tags.
 * Concatenation, substring, search and plain-text extraction all rebuild or walk the text and the
 * flag array together so they stay aligned by index. Serialization writes the string and then its
 * flag bytes, and reading takes exactly as many bytes as the string has characters.
 */
using Bridarix.Utils.Serialization;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;

namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Equality compares the character and the whole flag byte, so the marker bit and any bits
    /// above it count as a difference.
    /// </summary>
    public class FormattedChar : IEquatable<FormattedChar>
    {
        public const byte FMT_BIT_BOLD = 1;
        public const byte FMT_BIT_ITALIC = 2;
        public const byte FMT_BIT_UNDERLINE = 4;
        public const byte FMT_BIT_SUPER = 8;
        public const byte FMT_BIT_SUB = 16;
        /// <summary>
        /// The marker bit is left out of InterpretedFormattingFlagMask; it flags tag placeholder
        /// characters rather than visible formatting.
        /// </summary>
        public const byte FMT_BIT_MARKER = 32;

        public const char STRUCTURAL_TAG_CHAR = '\uFFFC';

        public static class CharFormat { public static readonly byte Bold = FMT_BIT_BOLD, Italics = FMT_BIT_ITALIC, Underlined = FMT_BIT_UNDERLINE, Superscript = FMT_BIT_SUPER, Subscript = FMT_BIT_SUB; }
        public enum EnumFlags : byte { Bold = FMT_BIT_BOLD, Italics = FMT_BIT_ITALIC, Underline = FMT_BIT_UNDERLINE, SupScript = FMT_BIT_SUPER, SubScript = FMT_BIT_SUB }

        /// <summary>
        /// 1|2|4|8|16 gives 31, the lowest five bits; the marker bit (32) is excluded.
        /// </summary>
        public const byte InterpretedFormattingFlagMask = FMT_BIT_BOLD | FMT_BIT_ITALIC | FMT_BIT_UNDERLINE | FMT_BIT_SUPER | FMT_BIT_SUB;

        public static readonly IReadOnlyList<byte> InterpretedFormattingFlags = new List<byte> { FMT_BIT_BOLD, FMT_BIT_ITALIC, FMT_BIT_UNDERLINE, FMT_BIT_SUPER, FMT_BIT_SUB };

        public readonly char CharValue;
        /// <summary>
        /// Stored exactly as passed in, with no masking, so every bit takes part in equality and
        /// hashing.
        /// </summary>
        byte flags;

        /// <summary>
        /// 8 bit flags exposing the lowest 5 bits as interpreted formatting flags 
        /// used by this (RentaZo) particular application, the 6th flag is reserved by rentaZo
        /// for markers. On low-level, all these flags are accessible with their logical
        /// values stripped from all other flags set in other bits.
        /// </summary>
        public byte Flags { get { return flags; } }

        public FormattedChar(char value, byte flagByte)
        {
            CharValue = value;
            flags = flagByte;
        }

        /// <summary>
        /// Don't use it. Use .CharValue instead.
        /// </summary>
        public override string ToString()
        {
            // Throwing makes accidental string concatenation or interpolation of a FormattedChar
            // fail at once instead of silently producing the type name.
            throw new NotImplementedException("Do not use FormattedChar.ToString() either implicitly or explicitly. Always refer to CharValue member.");
        }

        public bool IsFmtBold { get { return (flags & FMT_BIT_BOLD) != 0; } }
        public bool IsFmtItalic { get { return (flags & FMT_BIT_ITALIC) != 0; } }
        public bool IsFmtUnderline { get { return (flags & FMT_BIT_UNDERLINE) != 0; } }
        public bool IsFmtSuper { get { return (flags & FMT_BIT_SUPER) != 0; } }
        public bool IsFmtSub { get { return (flags & FMT_BIT_SUB) != 0; } }
        public bool IsMarker { get { return (flags & FMT_BIT_MARKER) != 0; } }

        /// <summary>
        /// Only the five formatting bits are checked; a character whose only flag is the marker bit
        /// (flags 32) is not formatted.
        /// </summary>
        public bool IsFormatted { get { return IsFmtBold || IsFmtItalic || IsFmtSub || IsFmtSuper || IsFmtUnderline; } }

        /// <summary>
        /// Both conditions are required: the placeholder character without the marker bit is
        /// ordinary text.
        /// </summary>
        public bool IsInlineTag { get { return IsMarker && CharValue == '\uFFFD'; } }

        public bool IsStructuralTag { get { return IsMarker && CharValue == '\uFFFC'; } }

        public static bool operator ==(FormattedChar c1, FormattedChar c2)
        {
            // The static object.Equals treats two nulls as equal and one null as unequal, and
            // otherwise calls the virtual Equals, so these operators are null-tolerant.
            return Equals(c1, c2);
        }

        public static bool operator !=(FormattedChar c1, FormattedChar c2)
        {
            return !Equals(c1, c2);
        }

        public bool Equals(FormattedChar other)
        {
            return !ReferenceEquals(other, null) && CharValue == other.CharValue && Flags == other.Flags;
        }

        public override bool Equals(object other)
        {
            return Equals(other as FormattedChar);
        }

        public override int GetHashCode()
        {
            // Joins the character with the decimal flag value, e.g. 'a' with flags 3 hashes "a3";
            // equal character and flags give the same string, matching Equals.
            return (CharValue.ToString() + flags).GetHashCode();
        }

    }

    public class FormattedCharWithIndex<TIndex>
    {
        public readonly FormattedChar Value;
        public readonly TIndex Index;

        public FormattedCharWithIndex(FormattedChar value, TIndex index)
        {
            Value = value;
            Index = index;
        }
    }

    public class FormattedString : Bridarix.Utils.Serialization.ICompactSerializable, IEnumerable<FormattedChar>, SegmentText
    {
        /// <summary>
        /// Shared instance that Substring returns for every zero-length request.
        /// </summary>
        public static readonly FormattedString Empty = new FormattedString("", new byte[0]);

        readonly string storedText;
        /// <summary>
        /// Invariant: stateBytes.Length equals storedText.Length; Equals, concatenation and the
        /// indexers rely on it.
        /// </summary>
        byte[] stateBytes;

        public int Length { get { return StoredText.Length; } }

        public string StoredText
        {
            get { return storedText; }
        }

        internal FormattedString(string text, byte[] statebytes)
        {
            // Enforces the alignment invariant for callers that supply their own flag array.
            if (text.Length != statebytes.Length)
                throw new ArgumentException("The length of the text and that of the formatting descriptor array must be the same.");

            storedText = text;
            stateBytes = statebytes;
        }

        /// <summary>
        /// Every character gets the same flag byte, e.g. "ab" with 1 makes both characters bold.
        /// </summary>
        internal FormattedString(string text, byte statebyte)
        {
            storedText = text;
            stateBytes = new byte[text.Length];
            for (int i = 0; i < text.Length; i++)
                stateBytes[i] = statebyte;
        }

        public int StructuralTagCount
        {
            get
            {
                int result = 0;

                // Scans the whole text on each call, so the cost grows with Length.
                for (int i = 0; i != StoredText.Length; ++i)
                    if (this[i].IsStructuralTag)
                        ++result;

                return result;
            }
        }

        public int GetInlineTagIndex(CharIndex pos)
        {
            return GetInlineTagIndex(pos.Value);
        }

        /// <summary>
        /// Returns the zero-based ordinal of the inline tag at pos among all inline tags, found by
        /// counting earlier ones; e.g. tags at 2 and 5 with pos 5 give 1. A position without an
        /// inline tag throws.
        /// </summary>
        public int GetInlineTagIndex(int pos)
        {
            if (!this[pos].IsInlineTag)
                throw new ArgumentException("No inline tag found at the specified position.");

            int tagCount = 0;
            for (int i = 0; i < pos; ++i)
                if (this[i].IsInlineTag)
                    ++tagCount;

            return tagCount;
        }

        public override string ToString()
        {
            return StoredText;
        }

        public override int GetHashCode()
        {
            // Mixes the text hash with each flag byte using a multiplier of 31, so equal strings
            // with equal flags hash alike.
            int h = StoredText.GetHashCode();

            foreach (var f in stateBytes)
                h = h * 31 + f;

            return h;
        }

        public static unsafe bool Equals(FormattedString s1, FormattedString s2)
        {
            // Check for null values and compare run-time types.
            if (ReferenceEquals(s1, null) && ReferenceEquals(s2, null))
                return true;
            if (ReferenceEquals(s1, null) != ReferenceEquals(s2, null))
                return false;
            if (s1 == (FormattedString)null)
            {
                if (s2 == (FormattedString)null)
                    return true;

                return false;
            }
            if (s2 == (FormattedString)null)
                return false;

            // Equal texts have equal lengths, so by the alignment invariant both flag arrays are
            // as long as the loop below expects while it compares them byte by byte.
            if (s1.StoredText != s2.StoredText)
                return false;

            fixed (byte* s1a = s1.stateBytes, s2a = s2.stateBytes)
            {
                byte* sp1 = s1a;
                byte* sp2 = s2a;

                for (int i = 0; i != s1.stateBytes.Length; ++i)
                {
                    if (*sp1 != *sp2)
                        return false;

                    sp1++;
                    sp2++;
                }
            }

            return true;
        }

        public static FormattedString operator +(FormattedString s1, FormattedString s2)
        {
            // The result's flags are s1's bytes at 0..s1.Length-1 followed by s2's, e.g. "ab" +
            // "c" gives flags for a, b, c in that order.
            var stateBytes = new byte[s1.Length + s2.Length];

            int p1 = 0;

            for (; p1 < s1.Length; p1++)
                stateBytes[p1] = s1.stateBytes[p1];

            int p2 = 0;
            while (p2 < s2.Length)
            {
                stateBytes[p1] = s2.stateBytes[p2];
                p2++;
                p1++;
            }

            return new FormattedString(s1.StoredText + s2.StoredText, stateBytes);
        }

        public static bool operator ==(FormattedString s1, FormattedString s2)
        {
            return Equals(s1, s2);
        }

        public static bool operator !=(FormattedString s1, FormattedString s2)
        {
            return !Equals(s1, s2);
        }

        public override bool Equals(object obj)
        {
            var s2 = obj as FormattedString;

            // A non-FormattedString or null argument becomes null here and compares unequal.
            if (s2 == (FormattedString)null)
                return false;

            return Equals(this, s2);
        }

        public string BuildPlainText()
        {
            var sb = new StringBuilder();
            for (int i = 0; i < stateBytes.Length; i++)
            {
                // Drops every character with the marker bit set, i.e. tag placeholders; formatting
                // bits do not affect what is kept.
                if ((stateBytes[i] & FormattedChar.FMT_BIT_MARKER) == 0)
                    sb.Append(StoredText[i]);
            }

            return sb.ToString();
        }

        public FormattedChar this[int pos]
        {
            get
            {
                // Each access builds a new FormattedChar, and the flag array itself is never
                // exposed, so callers cannot change a string's formatting through it.
                return new FormattedChar(StoredText[pos], stateBytes[pos]);
            }
        }

        public FormattedChar this[CharIndex pos]
        {
            get
            {
                return new FormattedChar(StoredText[pos.Value], stateBytes[pos.Value]);
            }
        }

        public IEnumerator<FormattedChar> GetEnumerator()
        {
            for (int i = 0; i < StoredText.Length; i++)
                yield return this[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public SegmentText Substring(CharIndex startIndex, int length = -1)
        {
            return Substring(startIndex.Value, length);
        }

        public FormattedString Substring(int startIndex, int length = -1)
        {
            // -1 means "to the end", e.g. Length 5 and startIndex 2 give length 3.
            if (length == -1)
                length = Length - startIndex;

            // Checked before the range test, so Substring(Length) returns Empty rather than
            // throwing; a startIndex past Length with the default makes length negative and throws
            // below.
            if (length == 0)
                return Empty;

            if (startIndex < 0 || startIndex >= Length || startIndex + length > Length || length < 0)
                throw new System.ArgumentOutOfRangeException();

            var sub = new byte[length];

            // Flags are copied through the indexer into a fresh array, so the substring shares no
            // flag storage with this string.
            for (int i = 0; i < length; i++)
                sub[i] = this[startIndex + i].Flags;

            return new FormattedString(StoredText.Substring(startIndex, length), sub);
        }

        public CharIndex IndexOf(SegmentText segmentText, CharIndex startFrom, bool disregardFormatting = true)
        {
            // The explicit cast throws InvalidCastException when segmentText is a different
            // SegmentText implementation.
            return (CharIndex)IndexOf((FormattedString)segmentText, startFrom.Value, disregardFormatting);
        }

        public int IndexOf(FormattedString fs, int startfrom = 0, bool disregardFormatting = true)
        {
            int fsl = fs.Length;

            // An empty text or an empty search string yields -1, so an empty needle is never
            // reported as found.
            if (Length < 1)
                return -1;

            if (fsl < 1)
                return -1;

            // Straightforward scan that stops once fewer than fs.Length characters remain; with
            // disregardFormatting only characters are compared, otherwise flags (marker bit
            // included) must match too.
            for (int pos = startfrom; pos + fsl <= Length; pos++)
            {
                if (disregardFormatting ?
                    (this[pos].CharValue == fs[0].CharValue) :
                    (this[pos].Equals(fs[0])))
                {

                    int i = 1;

                    do
                    {
                        // i reaches fs.Length only after every character matched, e.g. "ab" in
                        // "xab": pos 1, i=1 matches 'b', i=2 returns 1.
                        if (i == fs.Length)
                            return pos;

                        if (disregardFormatting ?
                            (this[pos + i].CharValue != fs[i].CharValue) :
                            (!this[pos + i].Equals(fs[i])))
                            break;

                        i++;
                    }
                    while (i <= fs.Length);
                }
            }

            return -1;
        }

        public static bool HasAnyCharFormatsOfType(SegmentText str, byte flags)
        {
            foreach (var c in str)
            {
                // True as soon as any character has any of the given bits set; a flags argument of
                // 0 always yields false.
                if ((c.Flags & flags) != 0)
                    return true;
            }
            return false;
        }

        public static bool HasUniformNonDefaultFormatting(FormattedString str)
        {
            if (str.Length == 0)
                return false;

            // OR-ing in the marker bit makes marker differences irrelevant; if the first character
            // carries no other bit the result equals the marker bit alone, meaning default
            // formatting, so the method returns false.
            var prevState = (byte)(str[0].Flags | FormattedChar.FMT_BIT_MARKER);
            if (prevState == FormattedChar.FMT_BIT_MARKER)
                return false;

            for (int i = 1; i < str.Length; i++)
                if (!str[i].IsMarker && (byte)(str[i].Flags | FormattedChar.FMT_BIT_MARKER) != prevState)
                    return false;

            return true;
        }

        #region serialization

        public FormattedString(ByteBuffer buf)
        {
            storedText = buf.ReadString();
            // The read order must mirror CompactSave: the string first, then exactly one flag byte
            // per character, which restores the alignment invariant.
            stateBytes = buf.ReadBytes(StoredText.Length);
        }

        public void CompactSave(ByteBuffer buf)
        {
            buf.WriteString(storedText);
            buf.Write(stateBytes);
        }

        #endregion
    }
}
