using System;
using System.Configuration;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.Threading;
using RentaZo.CP.Common.MgtInterface;

namespace RentaZo.CP.Client
{
	/// <summary>
	/// Calls the management service of the content connector service. Each call opens a channel
	/// to the endpoint the application's configuration file gives for IMgtService (its address and
	/// binding, with the binding's configuration if it names one), and closes it
	/// afterwards; faults and connection errors reach the caller, whose ExceptionHandler shows them.
	/// Written from its callers (controls and connector interface); no part holds it.
	/// </summary>
	static class MgtManager
	{
		private static readonly object factoryLock = new object();
		private static ChannelFactory<IMgtService> factory;

		private static ChannelFactory<IMgtService> Factory
		{
			get
			{
				lock (factoryLock)
				{
					// A faulted factory is replaced, so a later call can connect again.
					if (factory == null || factory.State == CommunicationState.Faulted)
						factory = create();
					return factory;
				}
			}
		}

		/// <summary>
		/// The factory of the configured endpoint, its binding and address given explicitly: Mono's factory made from an
		/// endpoint's name looks the configured contract up in the types of every loaded assembly, and fails on one whose
		/// types don't all load (the WPF controls' assembly).
		/// </summary>
		private static ChannelFactory<IMgtService> create()
		{
			var client = (ClientSection)ConfigurationManager.GetSection("system.serviceModel/client");
			ChannelEndpointElement endpoint = client.Endpoints.Cast<ChannelEndpointElement>().First(e => e.Contract == typeof(IMgtService).FullName);
			BindingCollectionElement bindings = ((BindingsSection)ConfigurationManager.GetSection("system.serviceModel/bindings"))[endpoint.Binding];
			var binding = (Binding)System.Activator.CreateInstance(bindings.BindingType);
			foreach (IBindingConfigurationElement configured in bindings.ConfiguredBindings)
				if (configured.Name == endpoint.BindingConfiguration)
					configured.ApplyConfiguration(binding);
			return new ChannelFactory<IMgtService>(binding, new EndpointAddress(endpoint.Address));
		}

		private static T call<T>(Func<IMgtService, T> action)
		{
			IMgtService channel = Factory.CreateChannel();
			ICommunicationObject comm = (ICommunicationObject)channel;
			bool success = false;
			// The call blocks its thread, the screens' UI thread mostly, until the answer comes; Mono's HTTP
			// client continues some of its awaits on the caller's synchronization context, which that blocked
			// thread never runs: the call is made without it.
			SynchronizationContext context = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(null);
			try
			{
				T result = action(channel);
				comm.Close();
				success = true;
				return result;
			}
			finally
			{
				// A channel that failed cannot be closed gracefully.
				if (!success)
					comm.Abort();
				SynchronizationContext.SetSynchronizationContext(context);
			}
		}

		private static void call(Action<IMgtService> action)
		{
			call<object>(svc => { action(svc); return null; });
		}

		public static string GetApiVersion()
		{
			return call(svc => svc.GetApiVersion());
		}

		public static string[] ListCallbackUrls()
		{
			return call(svc => svc.ListCallbackUrls());
		}

		public static void UpdateCallbackUrl(string oldUrl, string newUrl)
		{
			call(svc => svc.UpdateCallbackUrl(oldUrl, newUrl));
		}

		public static CPLogEntry[] GetLogHistory(CPLogEntryFilter filter, bool fillDetails)
		{
			return call(svc => svc.GetLogHistory(filter, fillDetails));
		}

		public static string GetLogEntryDetails(int entryId)
		{
			return call(svc => svc.GetLogEntryDetails(entryId));
		}

		public static string[] ListActivatedConnectorIds()
		{
			return call(svc => svc.ListActivatedConnectorIds());
		}

		public static ConnectionInfo[] ListConnections()
		{
			return call(svc => svc.ListConnections());
		}

		public static Guid CreateConnection(ConnectionInfo connectionInfo)
		{
			return call(svc => svc.CreateConnection(connectionInfo));
		}

		public static void UpdateConnection(ConnectionInfo connectionInfo)
		{
			call(svc => svc.UpdateConnection(connectionInfo));
		}

		public static void DeleteConnection(Guid connectionGuid)
		{
			call(svc => svc.DeleteConnection(connectionGuid));
		}

		public static string[] GetChildContainers(string fullPath, string connectorId, ConnectionParam[] connectionParams)
		{
			return call(svc => svc.GetChildContainers(fullPath, connectorId, connectionParams));
		}

		public static string[] GetChildObjects(string fullPath, string connectorId, ConnectionParam[] connectionParams)
		{
			return call(svc => svc.GetChildObjects(fullPath, connectorId, connectionParams));
		}
	}
}
