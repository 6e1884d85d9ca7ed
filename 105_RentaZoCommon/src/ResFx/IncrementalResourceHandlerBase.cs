/*
 * Abstract resource handler that adds incremental synchronisation to ResourceHandlerBase:
 * subclasses compute a change set against an earlier timestamp, apply a change set to current
 * data, and create an empty resource object.
 */
namespace RentaZo.Common.ResFx
{
    using System;

    public abstract class IncrementalResourceHandlerBase : ResourceHandlerBase
    {
        protected IncrementalResourceHandlerBase(ResourceTypeInfo resourceType) : base(resourceType)
        {
        }

        public abstract RentaZo.Common.IDataWithTimestamp GetChanges(System.DateTime timestampOfOriginal, RentaZo.Common.IDataWithTimestamp data);
        public abstract System.DateTime ApplyChanges(object changeSet, RentaZo.Common.IDataWithTimestamp currentData);
        public abstract object CreateEmptyResourceObject();
    }
}
