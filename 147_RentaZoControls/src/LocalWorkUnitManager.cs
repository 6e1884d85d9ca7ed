/*
 * Wraps one shared AsyncJobFramework that stores and runs work units in a folder under the user's
 * application data directory. A static initializer builds the single instance, and callers reach
 * it through Instance. Listing, deleting and queuing all go straight to the framework. Queuing
 * first stamps the current session user as owner.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common.AsyncWorkUnit;
using System.IO;
using RentaZo.Common;
using RentaZo.Security.Server;
using RentaZo.Controls.WorkUnit;

namespace RentaZo.Controls
{
	public class LocalWorkUnitManager : IDisposable
	{
		public static LocalWorkUnitManager Instance
		{
			get { return __instance; }
		}

		public static String StoragePath
		{
			get
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Path.Combine(AppDefines.ClientAppDirName, @"WorkUnitStorage"));
			}
		}

		private readonly AsyncJobFramework WUService;

		private LocalWorkUnitManager()
		{
			WorkUnitServiceConfig cfg = WorkUnitServiceConfig.CreateDefault();
			// Finished jobs are kept for fourteen days before the framework discards them.
			cfg.DiscardFinishedJobsAfter = TimeSpan.FromDays(14);

			// The affinity provider is sized at twice the worker thread count, so four threads
			// give eight.
			WUService = new AsyncJobFramework(new ClientWorkUnitStorage(),
				cfg, StoragePath, new BasicWorkUnitAffinityProvider(cfg.NumberOfWorkerThreads * 2), new ThreadBasedExecuter());
		}

		~LocalWorkUnitManager()
		{
			// The finalizer path leaves WUService alone, because another finalizer may already
			// have run on it.
			Dispose(false);
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!__disposed)
			{
				if (disposing)
				{
					if (WUService != null)
					{
						WUService.Dispose();
					}
				}
			}
			// The flag is set on both paths, so any later Dispose call skips WUService.Dispose.
			__disposed = true;
		}

		#endregion
		private bool __disposed;

		static private readonly LocalWorkUnitManager __instance = new LocalWorkUnitManager();

		private bool checkActivation()
		{
			return true;
		}

		public void DeleteWorkUnits(List<Guid> ids)
		{
			WUService.DeleteWorkUnits(ids);
		}

		public List<PersistentWorkUnitInfo> ListWorkUnits()
		{
			return WUService.ListWorkUnits(true);
		}

		public List<PersistentWorkUnitInfo> ListWorkUnits(IListWorkUnitsFilter filter)
		{
			return WUService.ListWorkUnits(true, filter);
		}

		public PersistentWorkUnitInfo QueueWorkUnit(PersistentWorkUnitInfo wuinfo)
		{
			if (wuinfo == null)
			{
				throw new ArgumentNullException("wuinfo");
			}
			// Any owner the caller set is overwritten here.
			wuinfo.OwnerUser = Session.CurrentUserNameOrWSAPI;
			return WUService.QueueWorkUnit(new WorkUnitTask(wuinfo)).WorkUnitInfo;
		}
	}
}
