/*
 * Holds one character-to-replacement mapping that XML serialization can round-trip: the serializer
 * skips the char field and writes it through the one-character string property instead, next to
 * the left and right replacement strings.
 */
using System;
using System.Xml.Serialization;

namespace RentaZo.TranslationEnvironment.AutoCorrect
{
    [Serializable()]
    public class CharReplacement
    {
        [XmlIgnore]
        public char original;
        public String straight
        {
            get
            {
                return original.ToString();
            }
            set
            {
                // Only the first character of the assigned string is kept; an empty string throws
                // IndexOutOfRangeException and null throws NullReferenceException.
                original = value[0];
            }
        }
        public String leftReplacer;
        public String rightReplacer;

        public CharReplacement()
        {
        }

        public CharReplacement(char c, String left, String right)
        {
            straight = c.ToString();
            leftReplacer = left;
            rightReplacer = right;
        }


    }
}
