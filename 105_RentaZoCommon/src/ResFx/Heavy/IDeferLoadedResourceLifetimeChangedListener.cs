/*
 * Declares callbacks for when a resource, given by Guid and kind tag, is loaded or disposed.
 */
namespace RentaZo.Common.ResFx.Heavy
{
    using System;

    public interface IDeferLoadedResourceLifetimeChangedListener
    {
        void ResourceLoaded(Guid resourceGuid, LifecycleManagedResourceTag tag);
        void ResourceDisposed(Guid resourceGuid, LifecycleManagedResourceTag tag);
    }
}
