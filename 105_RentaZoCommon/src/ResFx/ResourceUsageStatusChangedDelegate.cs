/*
 * Callback signature that reports a resource's Guid and whether it is now being used.
 */
using System;
namespace RentaZo.Common.ResFx
{
    public delegate void ResourceUsageStatusChangedDelegate(Guid resourceId, bool beingUsed);
}
