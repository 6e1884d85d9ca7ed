/*
 * Keeps a set of status observers and forwards device name changes and dictation state changes to
 * each of them. Registration and deregistration are idempotent, because the set holds each
 * observer only once. The lock object is static, so every instance of the manager shares one lock,
 * and signals are delivered while that lock is held.
 */
using System.Collections.Generic;
using RentaZo.Controls.Dictation.Entities;

namespace RentaZo.Controls.Dictation
{
  internal class StatusChangeObserverManager
  {
    private static readonly object syncRoot = new object();

    private readonly HashSet<IStatusChangeObserver> observers = new HashSet<IStatusChangeObserver>();

    public void DeregisterStatusChangeObserver(IStatusChangeObserver observer)
    {
      lock (syncRoot)
      {
        if (observers.Contains(observer))
          observers.Remove(observer);
      }
    }

    public void SignalDeviceNameChange(string newName)
    {
      lock (syncRoot)
      {
        foreach (var observer in observers)
          observer.HandleDeviceNameChange(newName);
      }
    }

    public void SignalStatusChange(HeyRentaZoDictationState dictationStatusChangedParams)
    {
      lock (syncRoot)
      {
        foreach (var observer in observers)
          observer.HandleStatusChange(dictationStatusChangedParams);
      }
    }

    public void RegisterStatusChangeObserver(IStatusChangeObserver observer)
    {
      lock (syncRoot)
      {
        if (!observers.Contains(observer))
          observers.Add(observer);
      }
    }
  }
}
