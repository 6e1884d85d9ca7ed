/*
 * Keeps character-format ranges as a sorted list of separate opening and closing markers, and each
 * marker can render itself as a simple HTML tag. AddFormatPair turns one range into two markers.
 * It inserts each one at the index that BinarySearch finds under the shared static Comparer, so
 * the list stays ordered by position with properly nested tags.
 */
using System.Collections;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.HTML
{
    public class FormatListElement
    {
        public int Position;
        public int PairPosition;
        public ExCharFormatType Type;

        public FormatListElement(int position, int pairPosition, RentaZo.DocConverterFramework.Sdk.ExCharFormatType type)
        {
            Position = position;
            PairPosition = pairPosition;
            Type = type;
        }
        /// <summary>
        /// A marker is closing when its partner lies before it. The end marker of a pair always has
        /// PairPosition = start, which is less than Position = start + len.
        /// </summary>
        public bool IsClosing
        {
            get
            {
                return PairPosition < Position;
            }
        }
        public string Tag
        {
            get
            {
                // Bold, Italics and Underline map to b, i and u, and every other type renders as
                // the placeholder format. For example, the closing marker of an Italics range
                // yields </i>.
                return "<" + (IsClosing ? "/" : "") +
                     (Type == RentaZo.DocConverterFramework.Sdk.ExCharFormatType.Bold ? "b" :
                     (Type == RentaZo.DocConverterFramework.Sdk.ExCharFormatType.Italics ? "i" :
                     (Type == RentaZo.DocConverterFramework.Sdk.ExCharFormatType.Underline ? "u" : "format"))) + ">";
            }
        }
        public class Comparer : IComparer
        {
            /// <summary>
            /// At equal positions, closing markers sort before opening ones. Among openings, the
            /// one reaching further comes first; among closings, the one opened later comes first.
            /// Equal spans fall back to Type, descending for openings and ascending for closings,
            /// so tags never cross.
            /// </summary>
            public int Compare(object x, object y) 
            {
                FormatListElement xx = (FormatListElement)x;
                FormatListElement yy = (FormatListElement)y;
                if (xx.Position != yy.Position)
                {
                    return xx.Position - yy.Position;
                }

                if (xx.IsClosing != yy.IsClosing)
                {
                    return (xx.IsClosing ? -1 : 1);
                }
                if (xx.PairPosition != yy.PairPosition)
                {
                    return yy.PairPosition - xx.PairPosition;
                }
                return (xx.IsClosing ? 1 : -1) * ((int)xx.Type - (int)yy.Type);
            }
        }
    }

    public class FormatList : ArrayList
    {
        public new FormatListElement this[int value]
        {
            get
            {
                return (FormatListElement)base[value];
            }
        }
        static public FormatListElement.Comparer MyComparer = new FormatListElement.Comparer();
        public override int BinarySearch(object value)
        {
            return base.BinarySearch(value, MyComparer);
        }
        public void AddFormatPair(int start, int len, ExCharFormatType type)
        {
            // Example: start 3 and len 4 give an opening marker (3,7) and a closing marker (7,3).
            // A zero or negative length adds nothing.
            if (len <= 0) return;

            FormatListElement begin = new FormatListElement(start, start + len, type);
            FormatListElement end = new FormatListElement(start + len, start, type);

            int pos = BinarySearch(begin);
            // A negative result is the complement of the insertion point, which keeps the list
            // sorted. An equal element already present gets the new marker inserted at its index.
            if (pos < 0) pos = ~pos;
            this.Insert(pos, begin);
            pos = BinarySearch(end);
            if (pos < 0) pos = ~pos;
            this.Insert(pos, end);
        }
    }
}
