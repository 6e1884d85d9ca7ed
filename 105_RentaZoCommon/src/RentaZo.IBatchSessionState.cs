/*
 * Disposable batch session state whose resource last-used time callers refresh.
 */
using System;

#nullable enable
namespace RentaZo.Common
{
  public interface IBatchSessionState : IDisposable
  {
    void UpdateResourceLastUsedTime();
  }
}
