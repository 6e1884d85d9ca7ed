/*
 * Stores services in a dictionary keyed by name and lets callers register, unregister and look
 * them up. Each failure is raised as an ApplicationException that names the service.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.Interfaces;

namespace RentaZo.Common.Framework.Services
{
  public class ServiceContainer
  {
    /// <summary>
    /// Uses the default string comparer, so names are case-sensitive.
    /// </summary>
    private readonly Dictionary<string, IService> services = new Dictionary<string, IService>();

    public void RegisterService(string serviceName, IService service)
    {
      try
      {
        // Dictionary.Add throws on a duplicate key, and that error is rethrown here with the
        // service name.
        services.Add(serviceName, service);
      }
      catch (ArgumentException)
      {
        throw new ApplicationException("Service with name " + serviceName + " already exists.");
      }
    }

    public void UnregisterService(string serviceName)
    {
      // Remove returns false for an unknown name, which leads to the throw.
      if (services.Remove(serviceName)) return;
      throw new ApplicationException("Service with name " + serviceName + " does not exist.");
    }

    public IService this[string serviceName]
    {
      get
      {
        // This check makes a missing name give the named message rather than KeyNotFoundException.
        if (!services.ContainsKey(serviceName))
        {
          throw new ApplicationException("The requested service with name " + serviceName + " was not found.");
        }

        return services[serviceName];
      }
    }
  }
}
