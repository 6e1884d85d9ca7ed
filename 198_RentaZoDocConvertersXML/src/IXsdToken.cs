/*
 * Contract for tokens that receive attribute names and attribute group names.
 */
namespace RentaZo.DocConverters.XML
{
    interface IXsdToken
    {
        void AddAttribute(string attname);
        void AddAttributeGroup(string p);
    }
}
