/*
 * Pairs a namespace URI with its abbreviation as two settable strings.
 */
namespace RentaZo.DocConverters.MuLiXML.ConfigPopulation
{
  class NamespaceAbbrevAssignment
  {
    public string URI { get; set; }
    public string Abbrev { get; set; }
  }
}
