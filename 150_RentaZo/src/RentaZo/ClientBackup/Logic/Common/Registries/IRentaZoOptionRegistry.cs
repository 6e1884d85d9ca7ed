/*
 * Supplies the full list of RentaZoOption entries.
 */
using RentaZo.ClientBackup.Logic.Common.Models;
using System.Collections.Generic;

namespace RentaZo.ClientBackup.Logic.Common.Registries
{
    public interface IRentaZoOptionRegistry
    {
        IEnumerable<RentaZoOption> GetAllRentaZoOptions();
    }
}
