/*
 * Refers to a resource by its Guid and a Url string.
 */
using System;
namespace RentaZo.Common.ResFx
{
    public interface IResourceRef
    {
        Guid Guid { get; }
        string Url { get; }
    }
}
