/*
 * Declares callbacks for when a resource, given by Guid and kind tag, is registered or disposed.
 */
namespace RentaZo.Common.ResFx.Heavy
{
    using System;

    public interface ISimpleStateResourceLifetimeChangedListener
    {
        void ResourceRegistered(Guid resourceGuid, LifecycleManagedResourceTag tag);
        void ResourceDisposed(Guid resourceGuid, LifecycleManagedResourceTag tag);
    }
}
