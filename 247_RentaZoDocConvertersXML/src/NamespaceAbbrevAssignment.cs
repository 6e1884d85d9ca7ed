/*
 * Holds one namespace URI paired with its prefix abbreviation.
 */
namespace RentaZo.DocConverters.XML
{
    internal class NamespaceAbbrevAssignment
    {
        public string URI { get; set; }
        public string Abbrev { get; set; }
    }
}
