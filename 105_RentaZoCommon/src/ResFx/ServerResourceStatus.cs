/*
 * A serializable resource status, with Ok, NotPublished and NotFound numbered 0 to 2 implicitly.
 */
using System;
namespace RentaZo.Common.ResFx
{
    [Serializable]
    public enum ServerResourceStatus
    {
        Ok,
        NotPublished,
        NotFound,
    }
}
