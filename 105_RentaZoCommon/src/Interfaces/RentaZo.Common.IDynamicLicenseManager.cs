/*
 * Receives the identifier of a user session that has expired.
 */
using System;

namespace RentaZo.Common.Interfaces
{
  public interface IDynamicLicenseManager
  {
    void OnUserSessionExpired(Guid sessionId);
  }
}
