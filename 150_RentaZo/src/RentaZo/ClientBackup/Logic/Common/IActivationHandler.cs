/*
 * Supplies the main product's version as a RentaZoVersion.
 */
using RentaZo.Activator.Common;

namespace RentaZo.ClientBackup.Logic.Common
{
    public interface IActivationHandler
    {
        RentaZoVersion GetMainProductVersion();
    }
}
