/*
 * Supplies the product name and version that are stamped onto measurements and senders.
 */
namespace RentaZo.Telemetry
{
    public interface IProductInformationProvider
    {
        string GetProductName();
        string GetProductVersion();
    }
}
