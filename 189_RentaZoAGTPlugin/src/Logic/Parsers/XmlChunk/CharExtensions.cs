/*
 * Character-class tests for the XML chunk parser. They decide which ASCII characters may start or
 * continue a tag or attribute name, and which may appear between '&' and ';' of an entity
 * reference.
 */
namespace RentaZo.AGTPlugin.Logic.Parsers.XmlChunk
{
    internal static class CharExtensions
    {
        /// <summary>
        /// Accepts ASCII digits, ASCII letters, ':' and '_'. Any non-ASCII letter fails every range
        /// test and is rejected.
        /// </summary>
        public static bool IsNameFirst(this char character)
        {
            return '0' <= character && character <= '9' 
                || 'a' <= character && character <= 'z' 
                || 'A' <= character && character <= 'Z' 
                || character == ':'
                || character == '_';
        }

        /// <summary>
        /// Adds '-' and '.' to the first-character set. IsAttributeNameInner accepts exactly the
        /// same characters.
        /// </summary>
        public static bool IsTagNameInner(this char character)
        {
            return IsNameFirst(character) || character == '-' || character == '.';
        }

        public static bool IsAttributeNameInner(this char character)
        {
            return IsNameFirst(character) || character == '.' || character == '-';
        }

        /// <summary>
        /// Letters, digits and '#' are enough to spell amp, #65 or #x41. Neither '&amp;' nor ';' is
        /// accepted.
        /// </summary>
        public static bool CanBeEntityText(this char character)
        {
            return 'a' <= character && character <= 'z' 
                || 'A' <= character && character <= 'Z' 
                || '0' <= character && character <= '9' 
                || character == '#';
        }
    }
}
