/*
 * Packs the renderable character formats (bold, italic, underline, superscript, subscript) plus an
 * internal marker flag into one byte, one bit each, and each Is* property tests its bit. Values
 * are built from a raw flag byte or copied from a FormattedChar's formatting, and equality and
 * hashing use the byte alone.
 */
using System;

namespace RentaZo.Addins.Common.DataStructures
{
    /// <summary>
    ///     A struct that enumerates the basic (renderable) formattings that can be applied to a
    ///     single character in a <see cref="Segment" />.
    /// </summary>
    public struct CharFormat : IEquatable<CharFormat>
    {
        #region Internal bit masks

        internal const byte FMT_BIT_BOLD = 1;
        internal const byte FMT_BIT_ITALIC = 2;
        internal const byte FMT_BIT_UNDERLINE = 4;
        internal const byte FMT_BIT_SUPER = 8;
        internal const byte FMT_BIT_SUB = 16;
        internal const byte FMT_BIT_MARKER = 32;

        /// <summary>
        /// A combination of the FMT_BIT_* masks; for example 5 means bold and underline.
        /// </summary>
        internal readonly byte Flags;

        public CharFormat(FormattedChar c) : this(c.Formatting.Flags)
        {
        }

        internal CharFormat(byte flags)
        {
            Flags = flags;
        }

        #endregion

        #region Properties

        public bool IsBold
        {
            get { return (Flags & FMT_BIT_BOLD) != 0; }
        }

        public bool IsItalic
        {
            get { return (Flags & FMT_BIT_ITALIC) != 0; }
        }

        public bool IsUnderline
        {
            get { return (Flags & FMT_BIT_UNDERLINE) != 0; }
        }

        public bool IsSuper
        {
            get { return (Flags & FMT_BIT_SUPER) != 0; }
        }

        public bool IsSub
        {
            get { return (Flags & FMT_BIT_SUB) != 0; }
        }

        internal bool IsMarker
        {
            get { return (Flags & FMT_BIT_MARKER) != 0; }
        }

        #endregion

        /// <summary>
        /// The default value with no bits set, so every Is* property is false.
        /// </summary>
        public static readonly CharFormat None = new CharFormat();

        public bool Equals(CharFormat other)
        {
            return Flags == other.Flags;
        }

        public override int GetHashCode()
        {
            return (int) Flags;
        }
    }
}
