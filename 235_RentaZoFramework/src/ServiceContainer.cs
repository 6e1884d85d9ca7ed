/*
 * Name-keyed registry of IService instances, used as the base of both service manager singletons.
 * Duplicate registration, removing an unknown name and looking up a missing name all throw
 * ApplicationException rather than returning a flag or null.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.Interfaces;

namespace RentaZo.Framework
{
	/// <summary>
	/// This class is the service manager for rentaZo. It can be used to register and unregister services. 
	/// </summary>
	public class ServiceContainer
	{
		/** data members */
        private Dictionary<string, IService> services = new Dictionary<string, IService>();

		/// <summary>
		/// A null name reaches the same catch, since ArgumentNullException derives from
		/// ArgumentException.
		/// </summary>
		public void RegisterService(string serviceName, IService service)
		{
			try
			{
                services.Add(serviceName, service);
			}
			catch (System.ArgumentException )
			{
				throw new System.ApplicationException("Service with name " + serviceName + " already exists.") ;
			}
			
		}

		public void UnregisterService(string serviceName)
		{
            if (!services.Remove(serviceName))
            {
                throw new System.ApplicationException("Service with name " + serviceName + " does not exist.");
            }
		}

		public IService this[string serviceName]
		{
			get 
			{
                // The explicit check replaces the dictionary's own lookup exception with one that
                // names the missing service.
                if (!services.ContainsKey(serviceName))
                    throw new System.ApplicationException("The requested service with name " + serviceName + " was not found.");

                return services[serviceName];
			}
		}

	}
}
