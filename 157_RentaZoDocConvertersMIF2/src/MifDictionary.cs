/*
 * Declares an element type that adds no members to its base element.
 */
namespace RentaZo.DocConverters.MIF2
{
    public class MifDictionary : MifElement
    {}
}
