/*
 * Declares a disposable manager that opens, refreshes and closes the resources a project registry
 * lists for an object id, and reacts to the registry's change events.
 */
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx._Reconsider_;
using System;

namespace RentaZo.Controls
{
  public interface IResourceInProjectManager: IDisposable
  {              
    void OpenAllResources(IProjectResourceRegistry resourceRegistry, string objectId);
    void RefreshResources();
    void CloseAllResources();
    void OnProjectResourcesChanged(IProjectResourceRegistry sender, string objectId, ResourceRef changedResource, 
      ProjectResourceRegistry.ResourceChangeEvent changeEvent);
  }
}
