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
