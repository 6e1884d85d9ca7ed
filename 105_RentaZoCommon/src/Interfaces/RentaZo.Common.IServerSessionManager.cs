/*
 * Sets the session context from a session key, optionally throwing when no session is found and
 * refreshing expiration by default. Components can register to be told when a user session is
 * removed.
 */
using System;

namespace RentaZo.Common.Interfaces
{
  public interface IServerSessionManager
  {
    ISession SetSessionContext(
      ISessionKey sessionKey,
      bool throwIfNoSessionFound,
      bool updateSessionExpiration = true);

    ISession GetCurrentSession();

    void SetConnectedProjectGuidForCurrentThread(Guid projectGuid);

    void RegisterForUserSessionRemoved(string registeringComponentName, Action<Guid> onSessionRemoved);
  }
}
