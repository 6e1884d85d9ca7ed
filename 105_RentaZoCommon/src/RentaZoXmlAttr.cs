/*
 * Name and value of one markup attribute; Clone copies both strings into a new instance.
 */
namespace RentaZo.Common
{
    public sealed class RentaZoXmlAttr
    {
        public string Name;

        public string Value;

        public RentaZoXmlAttr Clone()
        {
            RentaZoXmlAttr result = new RentaZoXmlAttr();
            result.Value = this.Value;
            result.Name = this.Name;
            return result;
        }
    }
}
