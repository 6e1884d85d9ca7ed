/*
 * Exposes an object's read-only name and Guid as a pair.
 */
using System;
namespace RentaZo.Common.ResFx
{
    public interface INameGuidProvider
    {
        string Name { get; }

        Guid Guid { get; }
    }
}
