/*
 * Server session: principal, key, user identity, client version and UI culture. Normal and batch
 * expiration are kept separately; callers refresh them through the Update methods and test them
 * through IsExpired and IsBatchExpired.
 */
using RentaZo.Activator.Common;
using System;
using System.Globalization;
using System.Security.Principal;

#nullable enable
namespace RentaZo.Common.Interfaces
{
  public interface ISession
  {
    IPrincipal Principal { get; }

    ISessionKey SessionKey { get; }

    string UserName { get; }

    Guid UserSid { get; }

    void UpdateTimeOfExpiration();

    void UpdateTimeOfBatchExpiration();

    void UpdateThreadPrincipal();

    bool IsExpired();

    bool IsBatchExpired();

    bool IsUserSession { get; }

    RentaZoVersion? ClientVersion { get; }

    string WebNextSignalRConnectionId { get; }

    bool IsChildServerConnectionSession { get; }

    CultureInfo CurrentUICulture { get; }

    void UpdateUICulture(string uiCultureName);
  }
}
