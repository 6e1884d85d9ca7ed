/*
 * Hands out server job manager proxies for a server address by passing the call on to
 * RemotingObjectFactory. The duplex variant also passes a WCF InstanceContext built around
 * ClientJobManager.Instance, so the server can call back into that client-side object over the
 * same channel.
 */
using RentaZo.Common.Job;
using System.ServiceModel;
using RentaZo.Controls.Job;
using RentaZo.Common.Framework;
using RentaZo.Common.Remoting;
using RentaZo.Common;
using RentaZo.Common.Utils;
using RentaZo.Activator.Common;
// (a using of RentaZo.Common.ControlFramework.JobManagerProvider stood here: no part holds that namespace and nothing here uses it)
using Microsoft.Extensions.DependencyInjection;
using RentaZo.Common.Activation;

namespace RentaZo.Controls
{
	public static class ServerJobManagerFactory
	{
		public static IServerJobManager GetServerJobManager(string serverUrl, RemotingGuiBehavior guibehavior = RemotingGuiBehavior.None)
		{
			return RemotingObjectFactory.GetServerJobManager(serverUrl, guibehavior);
		}


		/// <summary>
		/// Each call builds a new InstanceContext, and guibehavior is passed on unchanged, as in
		/// the plain variant.
		/// </summary>
		public static IServerJobManager GetServerJobManagerDuplex(string serverUrl, RemotingGuiBehavior guibehavior = RemotingGuiBehavior.None)
		{
			return RemotingObjectFactory.GetServerJobManagerDuplex(
				serverUrl,
				new InstanceContext(ClientJobManager.Instance), 
				guibehavior);
		}
	}
}
