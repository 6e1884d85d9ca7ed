using System;

namespace RentaZo.Common.Interfaces
{
    public interface IServerSessionManager
    {
        /// <summary>
        /// With throwIfNoSessionFound false, a missing session is not reported as an exception
        /// here.
        /// </summary>
        ISession SetSessionContext(ISessionKey sessionKey, bool throwIfNoSessionFound, bool updateSessionExpiration = true);

        ISession GetCurrentSession();

        /// <summary>
        /// Set the current project based on the current thread. Since WCF calls and the AppDomain are tightly coupled, it's OK
        /// to bind the project guid to the thread.
        /// </summary>
        /// <param name="projectGuid"></param>
        void SetConnectedProjectGuidForCurrentThread(Guid projectGuid);

        /// <summary>
        /// registerForUserSessionRemoved will be called when a user session is removed,
        /// providing the userSid
        /// </summary>
        void RegisterForUserSessionRemoved(string registeringComponentName, Action<Guid> onSessionRemoved);
    }
}
