/*
 * Exposes when a resource was last accessed; disposal conditions receive it.
 */
namespace RentaZo.Common.ResFx.Heavy
{
    using System;

    public interface IResourceAccessInfo
    {
        DateTime TimeOfLastAccess { get; }
    }
}
