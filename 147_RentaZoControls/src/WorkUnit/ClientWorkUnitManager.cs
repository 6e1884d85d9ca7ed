/*
 * Lazily created singleton that routes work-unit requests either to the in-process
 * LocalWorkUnitManager or to a remote IServerWorkUnitManager obtained from RemoteCachedObject for
 * a server URL. Local listing and queueing always go to the local manager. Deletion chooses local
 * or remote by whether the URL names this computer. The Asia Online listing works only against a
 * remote server.
 */
using RentaZo.Common.Remoting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RentaZo.Common;
using RentaZo.Common.Async;
using RentaZo.Common.AsyncWorkUnit;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.AsiaOnlineMT;

namespace RentaZo.Controls.WorkUnit
{
	public class ClientWorkUnitManager
	{
		#region Singleton

		private static readonly LazyEx<ClientWorkUnitManager> __lazyInstance =
			new LazyEx<ClientWorkUnitManager>(() => new ClientWorkUnitManager(),
				LazyThreadSafetyMode.ExecutionAndPublication);

		public static ClientWorkUnitManager Instance => __lazyInstance.Value;

		/// <summary>
		/// Lets callers run construction through LazyEx ahead of the first Instance access;
		/// construction also touches LocalWorkUnitManager.Instance through the field initializer
		/// below.
		/// </summary>
		public static Task EnsureCreatedAsync()
		{
			return __lazyInstance.EnsureCreatedSafeAsync();
		}

		#endregion

		/// <summary>
		/// Reading Instance here means the local job framework is built no later than this manager.
		/// </summary>
		private readonly LocalWorkUnitManager localServer = LocalWorkUnitManager.Instance;

		private readonly RemoteCachedObject<IServerWorkUnitManager> remoteServer =
			new RemoteCachedObject<IServerWorkUnitManager>("ServerWorkUnitManager");

		private ClientWorkUnitManager()
		{
		}

		public string StoragePath => AsyncJobStoragePath.StoragePath;

		public List<PersistentWorkUnitInfo> ListLocalWorkUnits(IListWorkUnitsFilter filter)
		{
			return localServer.ListWorkUnits(filter);
		}

		public List<AOPersistentWorkUnitInfo> ListAsiaOnlineWorkUnits(string serverUrl,
			IListWorkUnitsFilter filter)
		{
			// The local computer has no route for this listing, so only remote servers are
			// queried.
			if (Defines.IsMyComputerUrl(serverUrl))
			{
				throw new NotSupportedException();
			}

			// Cast throws InvalidCastException if the server returns an entry that is not an
			// AOPersistentWorkUnitInfo.
			return remoteServer.GetObject(serverUrl).ListWorkUnits(filter).Cast<AOPersistentWorkUnitInfo>().ToList();
		}

		public void DeleteWorkUnits(string serverUrl, List<Guid> toDelete)
		{
			if (Defines.IsMyComputerUrl(serverUrl))
			{
				localServer.DeleteWorkUnits(toDelete);
			}
			else
			{
				remoteServer.GetObject(serverUrl).DeleteWorkUnits(toDelete);
			}
		}

		/// <summary>
		/// Queueing only happens locally, unlike DeleteWorkUnits, which can also reach a remote
		/// server.
		/// </summary>
		public PersistentWorkUnitInfo QueueWorkUnit(PersistentWorkUnitInfo wuinfo)
		{
			return localServer.QueueWorkUnit(wuinfo);
		}
	}
}
