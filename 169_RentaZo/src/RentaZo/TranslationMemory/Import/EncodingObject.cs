/*
 * Pairs a .NET text encoding with a display name. ToString returns that name, so display lists and
 * the static Compare sorter both order entries by name alone.
 */
using System.Text;

namespace RentaZo.TranslationMemory.Import
{
    public class EncodingObject
    {
        public System.Text.Encoding Encoding;
        public string Name;

        public static int Compare(EncodingObject a, EncodingObject b)
        {
            return string.Compare(a.ToString(), b.ToString());
        }

        public EncodingObject(System.Text.Encoding encoding, string name)
        {
            this.Encoding = encoding;
            this.Name = name;
        }

        public override string ToString()
        {
            return this.Name;
        }
    }
}
