/*
 * Describes a formatted character range by start, length and format type, and writes it to
 * LegacyByteBuffer as two 2-byte values and one format byte. CompareTo orders instances by start,
 * then length, then format type, so sorting puts ranges in text order.
 */
using System;
using RentaZo.Migration.Document;

namespace RentaZo.Migration.Document
{
    [Serializable]
    internal struct LegacyCharFormat : IComparable<LegacyCharFormat>
    {
        public int Start;
        public int Length;
        public LegacyCharFormatType FormatType;
        /// <summary>
        /// Start and Length must each be within 0 to 65535, or Write2ByteUint throws. A format type
        /// must be below 128 to round-trip, because CompactLoad reads bit 128 as a skip-region flag
        /// and keeps only the low 7 bits.
        /// </summary>
        public void CompactSave(LegacyByteBuffer buf)
        {
            buf.Write2ByteUint(Start);
            buf.Write2ByteUint(Length);
            byte formatByte = (byte)this.FormatType;
            buf.WriteByte(formatByte);
        }
        public void CompactLoad(LegacyByteBuffer buf)
        {
            Start = buf.Read2ByteUint();
            Length = buf.Read2ByteUint();
            byte formatByte = buf.ReadByte();
            // When bit 128 is set, a skip region follows the format byte. Its length is read and
            // the cursor jumps past it before the type is taken from the remaining 7 bits; for
            // example, a byte of 131 yields type 3.
            if ((formatByte & 128) > 0)
            {
                int skipRegionEndPoz = buf.GetSkipRegionEndPosition();
                buf.SkipToEndOfSkipRegion(skipRegionEndPoz);
            }
            formatByte = (byte)(formatByte & 127);
            this.FormatType = (LegacyCharFormatType)formatByte;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="formatType">Format type</param>
        public LegacyCharFormat(LegacyCharFormatType formatType)
        {
            Start = 0;
            Length = 0;
            FormatType = formatType;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="formatType">Format type</param>
        /// <param name="start">Start</param>
        /// <param name="length">Length</param>
        public LegacyCharFormat(LegacyCharFormatType formatType, int start, int length)
        {
            Start = start;
            Length = length;
            FormatType = formatType;
        }
        /// <summary>
        /// Checks equality with the specified char format.
        /// </summary>
        /// <param name="cf">The char format object to compare with.</param>
        public bool Equals(LegacyCharFormat cf)
        {
            // This overload takes the struct directly. It does not replace object.Equals or
            // GetHashCode, which keep the default value-type behavior.
            return ((Start == cf.Start)
                && (Length == cf.Length)
                && (FormatType == cf.FormatType));
        }
        #region IComparable<CharFormat> Members
        /// <summary>
        /// For example, (start 2, length 5) sorts before (2, 7), which sorts before (3, 1). When
        /// start and length are equal, the format type's numeric value decides.
        /// </summary>
        public int CompareTo(LegacyCharFormat other)
        {
            if (Start < other.Start)
            {
                return -1;
            }
            else if (Start == other.Start)
            {
                if (Length < other.Length)
                {
                    return -1;
                }
                else if (Length == other.Length)
                {
                    if (FormatType < other.FormatType)
                    {
                        return -1;
                    }
                    else if (FormatType == other.FormatType)
                    {
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                return 1;
            }
        }
        #endregion
    }
}
