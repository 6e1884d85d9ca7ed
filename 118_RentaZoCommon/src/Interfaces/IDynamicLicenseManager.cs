/*
 * Contract that is notified when a user session, identified by its GUID, expires.
 */
using System;

namespace RentaZo.Common.Interfaces
{
  public interface IDynamicLicenseManager
  {
    void OnUserSessionExpired(Guid sessionId);
  }
}
