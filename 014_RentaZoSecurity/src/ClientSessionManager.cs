/*
 * Holds one process-wide ClientSessionManager built on ClientSessionManagerLogic. Init must run
 * first because it creates the instance, and Instance then returns it; reading Instance before
 * Init throws InvalidOperationException.
 */
using RentaZo.Common.WCFCommunication;
using System;

namespace RentaZo.Security
{
	public class ClientSessionManager : RentaZo.Security.ClientSessionManagerLogic
	{
		/// <summary>
		/// Protected, so outside callers create the manager only through Init.
		/// </summary>
		protected ClientSessionManager(bool useWcf, IUIHandlerForClientSessionManager loginUIForClientSessionManager, RentaZo.Security.Client.Login.ILoginClientFactory loginClientFactory, RentaZo.Security.Client.ClientSessionStore clientSessionStore) : base(useWcf, loginUIForClientSessionManager, loginClientFactory, clientSessionStore)
		{
		}

		public static ClientSessionManager Instance
		{
			get
			{
				if (theClientSessionManager == null)
				{
					throw new InvalidOperationException("Call Init() first.");
				}
				return theClientSessionManager;
			}
		}

		public static void Init(bool useWcf, IUIHandlerForClientSessionManager loginUIForClientSessionManager, RentaZo.Security.Client.Login.ILoginClientFactory loginClientFactory, RentaZo.Security.Client.ClientSessionStore clientSessionStore = null)
		{
			// Each call replaces any earlier instance; a null store falls back to
			// ClientSessionStoreInstance.TheInstance.
			theClientSessionManager = new ClientSessionManager(useWcf, loginUIForClientSessionManager, loginClientFactory, clientSessionStore ?? RentaZo.Security.Client.ClientSessionStoreInstance.TheInstance);
		}

		private static ClientSessionManager theClientSessionManager;
	}
}
