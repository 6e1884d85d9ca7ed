/*
 * Forwards resource registration and disposal notices to at most one subscribed listener, usually
 * reached through the static Instance. Each forwarding call copies the listener field to a local
 * before testing it. Any exception the listener raises is logged rather than rethrown, so it does
 * not reach the code that reported the event.
 */
using System;
using Bridarix.Utils;

namespace RentaZo.Common.ResFx.Heavy
{
    public class SimpleStateResourceLifetimeEventSource:ISimpleStateResourceLifetimeChangedListener
    {
        #region Singleton
        public static readonly SimpleStateResourceLifetimeEventSource Instance = new SimpleStateResourceLifetimeEventSource();

        /// <summary>
        /// The constructor is public, so instances other than Instance can exist, each with its own
        /// listener.
        /// </summary>
        public SimpleStateResourceLifetimeEventSource()
        {}
        #endregion

        #region Fields
        private ISimpleStateResourceLifetimeChangedListener listener;
        #endregion

        #region Public methods
        public void Subscribe(ISimpleStateResourceLifetimeChangedListener listener)
        {
            // A second subscription throws only once a non-null listener is stored, so subscribing
            // null leaves the slot open; no method removes a subscriber.
            if (this.listener != null)
                throw new Exception("Only one subscriber is supported.");

            this.listener = listener;
        }
        #endregion

        #region ISimpleStateResourceLifetimeChangedListener Members
        public void ResourceRegistered(Guid resourceGuid, LifecycleManagedResourceTag tag)
        {
            try
            {
                var listener = this.listener;
                // ReSharper disable PossibleNullReferenceException
                if ( listener != null ) listener.ResourceRegistered(resourceGuid, tag);
                // ReSharper restore PossibleNullReferenceException
            }
            catch (Exception ex)
            {
                Log.WriteError(ex.ToString());
            }
        }

        public void ResourceDisposed(Guid resourceGuid, LifecycleManagedResourceTag tag)
        {
            try
            {
                var listener = this.listener;
                // ReSharper disable PossibleNullReferenceException
                if ( listener != null ) listener.ResourceDisposed(resourceGuid, tag);
                // ReSharper restore PossibleNullReferenceException
            }
            catch (Exception ex)
            {
                Log.WriteError(ex.ToString());
            }
        }
        #endregion
    }
}
