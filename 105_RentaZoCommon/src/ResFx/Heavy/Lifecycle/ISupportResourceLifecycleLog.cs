namespace RentaZo.Common.ResFx.Heavy.Lifecycle
{
    using System;

    /// <summary>
    /// Enum represents possible base resource object types that should be managed
    /// </summary>
    public enum ResourceLifecycleLogResType
    {
        /// <summary>
        /// Tells the lifecycle log which base object type an entry belongs to.
        /// </summary>
        TM,
        TB,
        LiveDocs,
        Muse,
    }

    /// <summary>
    /// Event types of the lifetime log of resources
    /// </summary>
    public enum ResourceLifecycleLogEvent
    {
        Loaded,
        Disposed,
    }

    /// <summary>
    /// Implemented by resources whose load and dispose events are written to the lifecycle log.
    /// </summary>
    public interface ISupportResourceLifecycleLog
    {
        Guid Guid { get; }
        string Name { get; }
        ResourceLifecycleLogResType ResourceType { get; }
    }
}
