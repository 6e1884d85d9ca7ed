/*
 * Supplies the shared converter configuration through one method, GetCommonConfig.
 */
namespace RentaZo.DocConverters.WorldServer.Common
{
    public interface ICommonWorldServerConfigProvider
    {
        CommonWorldServerConverterConfiguration GetCommonConfig();
    }
}
