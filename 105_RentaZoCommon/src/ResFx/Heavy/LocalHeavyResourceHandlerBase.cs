using System;

namespace RentaZo.Common.ResFx.Heavy
{
    /// <summary>
    /// Base for a handle to a resource under an exclusive lock. Disposing it raises
    /// ResourceReleased so the owner can release the lock.
    /// </summary>
    public class LocalHeavyResourceHandlerBase : IResourceExclusivelyLockedHandler, IDisposable
    {
        #region Constructor
        public LocalHeavyResourceHandlerBase(Guid guid)
        {
            this.guid = guid;
        }
        #endregion

        #region IResourceExclusivelyLockedHandler Members
        public Guid ResourceGuid { get { return guid; } }
        private readonly Guid guid;
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
            dispose(true);
        }
        #endregion

        #region Non-public methods
        protected virtual void dispose(bool disposing)
        {
            if (disposed)
                return;

            // Set before the event is raised, so a handler that disposes again returns at once and
            // fires no second event.
            disposed = true;

            if (disposing)
            {
                // ResourceReleased is raised only on explicit Dispose. A finalizer run never
                // raises it, so a handle that is never disposed never reports its release.
                GC.SuppressFinalize(this);

                // Notify wrapping object about resource release. It may, for
                // example trigger unlock of resource in parent resource pool.

                EventHandler resourceReleased = ResourceReleased;
                if (resourceReleased != null)
                    resourceReleased(this, null);
            }
        }
        #endregion

        #region Finalizer
        ~LocalHeavyResourceHandlerBase()
        {
            // Do not re-create Dispose clean-up code
            // Calling Dispose(false) is recommended for best maintainability

            dispose(false);
        }
        #endregion

        #region Events
        public event EventHandler ResourceReleased;
        #endregion

        #region Fields
        protected bool disposed;
        #endregion
    }
}
