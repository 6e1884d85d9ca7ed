/*
 * Maps service names to IService objects in a dictionary, and reports a duplicate registration,
 * the removal of an unknown name and the lookup of an unknown name as ApplicationException.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.Interfaces;

namespace RentaZo.Common.Framework.Services
{
    public class ServiceContainer
    {

        Dictionary<string, IService> services = new Dictionary<string, IService>();

        public void RegisterService(string serviceName, IService service)
        {
            try
            {
                // Dictionary.Add throws ArgumentException on a duplicate key, which is rethrown
                // here as an ApplicationException naming the service.
                services.Add(serviceName, service);
            }
            catch (ArgumentException)
            {
                throw new ApplicationException("Service with name " + serviceName + " already exists.");
            }
        }

        public void UnregisterService(string serviceName)
        {
            if (!services.Remove(serviceName))
                throw new ApplicationException("Service with name " + serviceName + " does not exist.");
        }

        public IService this[string serviceName]
        {
            get
            {
                // Checked first so that a missing name raises ApplicationException instead of
                // KeyNotFoundException.
                if (!services.ContainsKey(serviceName))
                    throw new ApplicationException("The requested service with name " + serviceName + " was not found.");

                return services[serviceName];
            }
        }
    }

}
