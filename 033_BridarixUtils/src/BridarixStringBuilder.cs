using System.Text;

namespace Bridarix.Utils
{
    /// <summary>
    /// A mutable string (a StringBuilder) that the filters pass around and copy.
    /// </summary>
    public class BridarixStringBuilder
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
