using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Bridarix.Utils
{
    /// <summary>
    /// A mutable string (a StringBuilder) that the filters pass around and copy.
    /// </summary>
    public class BridarixStringBuilder : IEnumerable<char>
    {
        private readonly StringBuilder sb;

        public BridarixStringBuilder()
        {
            sb = new StringBuilder();
        }

        /// <summary>
        /// A copy of <paramref name="value"/>'s content.
        /// </summary>
        public BridarixStringBuilder(BridarixStringBuilder value)
        {
            sb = new StringBuilder(value.ToString());
        }

        public BridarixStringBuilder(string value)
        {
            sb = new StringBuilder(value);
        }

        public int Length
        {
            get { return sb.Length; }
            set { sb.Length = value; }
        }

        public char this[int index]
        {
            get { return sb[index]; }
        }

        public BridarixStringBuilder Append(char value)
        {
            sb.Append(value);
            return this;
        }

        public BridarixStringBuilder Append(string value)
        {
            sb.Append(value);
            return this;
        }

        public BridarixStringBuilder Append(BridarixStringBuilder value)
        {
            sb.Append(value.ToString());
            return this;
        }

        /// <summary>
        /// The first <paramref name="count"/> characters of <paramref name="value"/> (what a stream read filled).
        /// </summary>
        public BridarixStringBuilder Append(char[] value, int count)
        {
            sb.Append(value, 0, count);
            return this;
        }

        public BridarixStringBuilder Clear()
        {
            sb.Length = 0;
            return this;
        }

        /// <summary>
        /// The last <paramref name="length"/> characters.
        /// </summary>
        public string End(int length)
        {
            return sb.ToString(sb.Length - length, length);
        }

        /// <summary>
        /// Takes the last <paramref name="length"/> characters off.
        /// </summary>
        public BridarixStringBuilder RemoveLast(int length)
        {
            sb.Length -= length;
            return this;
        }

        /// <summary>
        /// Cuts the content at <paramref name="index"/>: this keeps the head and the tail is returned; null when the
        /// tail would be empty.
        /// </summary>
        public BridarixStringBuilder Split(int index)
        {
            if (index >= sb.Length)
                return null;
            BridarixStringBuilder tail = new BridarixStringBuilder(sb.ToString(index, sb.Length - index));
            sb.Length = index;
            return tail;
        }

        /// <summary>
        /// How many characters at the end the last successful endsWith(pattern, ...) matched, the skipped
        /// characters among and after them included (what a caller takes off with RemoveLast).
        /// </summary>
        public int LastMatchLength { get; private set; }

        /// <summary>
        /// Whether the content ends with <paramref name="pattern"/>, compared from the end. With
        /// <paramref name="wildcards"/>, '#' in the pattern stands for one digit and '$' for any one character.
        /// With <paramref name="skip"/>, the characters of <paramref name="skipChars"/> (the reader's formatting
        /// and segment markers) in the content are passed over, not compared.
        /// </summary>
        public bool endsWith(string pattern, bool wildcards, bool skip, char[] skipChars)
        {
            int i = sb.Length - 1;
            for (int p = pattern.Length - 1; p >= 0; p--, i--)
            {
                while (skip && i >= 0 && System.Array.IndexOf(skipChars, sb[i]) != -1)
                    i--;
                if (i < 0)
                    return false;
                char pc = pattern[p];
                char c = sb[i];
                bool match = c == pc
                    || (wildcards && pc == '#' && char.IsDigit(c))
                    || (wildcards && pc == '$');
                if (!match)
                    return false;
            }
            LastMatchLength = sb.Length - 1 - i;
            return true;
        }

        public IEnumerator<char> GetEnumerator()
        {
            for (int i = 0; i < sb.Length; i++)
                yield return sb[i];
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public BridarixStringBuilder Insert(int index, string value)
        {
            sb.Insert(index, value);
            return this;
        }

        public BridarixStringBuilder Insert(int index, char value)
        {
            sb.Insert(index, value);
            return this;
        }

        public BridarixStringBuilder Remove(int startIndex, int length)
        {
            sb.Remove(startIndex, length);
            return this;
        }

        public int IndexOf(char value, int startIndex = 0)
        {
            return sb.ToString().IndexOf(value, startIndex);
        }

        public int IndexOf(string value, int startIndex = 0)
        {
            return sb.ToString().IndexOf(value, startIndex, System.StringComparison.Ordinal);
        }

        public int LastIndexOf(char value)
        {
            return sb.ToString().LastIndexOf(value);
        }

        /// <summary>
        /// The last place of value at or after startIndex; -1 when there is none.
        /// </summary>
        public int LastIndexOf(string value, int startIndex)
        {
            int index = sb.ToString().LastIndexOf(value, System.StringComparison.Ordinal);
            return index >= startIndex ? index : -1;
        }

        public bool endsWith(string value)
        {
            return sb.ToString().EndsWith(value, System.StringComparison.Ordinal);
        }

        public string ToString(int startIndex, int length)
        {
            return sb.ToString(startIndex, length);
        }

        public string ToString(int startIndex)
        {
            return sb.ToString(startIndex, sb.Length - startIndex);
        }

        public char[] ToCharArray()
        {
            return sb.ToString().ToCharArray();
        }

        public override string ToString()
        {
            return sb.ToString();
        }
    }
}
