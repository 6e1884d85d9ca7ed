/*
 * A resource's Guid, path and read-only flag, with cloning and a validity check.
 */
using System;

namespace RentaZo.Common.ResFx
{
    public interface IResourceInfo
    {
        IResourceInfo Clone();
        bool IsValid();
        Guid Guid { get; }
        bool IsReadonly { get; }
        string Path { get; }
    }
}
