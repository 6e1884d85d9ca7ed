/*
 * Exposes a settable integer permission together with a read-only Guid.
 */
using System;

namespace RentaZo.Common.Security
{
    public interface IPermissionSource
    {
        int Permission { get; set; }

        Guid Guid { get; }
    }
}
