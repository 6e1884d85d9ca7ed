/*
 * Holds one name/value pair of a MIF element. The name is fixed at construction, while the value
 * stays writable.
 */
namespace RentaZo.DocConverters.MIF2
{
    public class MifAttribute
    {
        public string Value
        { get; set; }
        public string Name
        { get; private set; }

        public MifAttribute(string name, string value)
        {
            Name = name;
            Value = value;
        }
        public override string ToString()
        {
            // Inserts the value verbatim between the quotes, so a value holding a quote yields
            // text that is not a well-formed attribute.
            return Name + "=\"" + Value + "\"";
        }
    }
}
