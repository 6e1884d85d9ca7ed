/*
 * Eagerly created singleton that owns the client's AsyncJobFramework and passes listing, deletion,
 * queueing and shutdown straight to it. The constructor sets the configuration: finished jobs are
 * discarded after 14 days, job files go to the WorkUnitStorage folder under application data,
 * records are kept by ClientWorkUnitStorage, and the affinity provider gets twice the
 * worker-thread count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using RentaZo.Common;
using RentaZo.Common.AsyncWorkUnit;

namespace RentaZo.Controls.WorkUnit
{
	public class LocalWorkUnitManager
	{
		#region Singleton

		/// <summary>
		/// A static initializer, so the framework is built the first time the type is used, for
		/// example through ClientWorkUnitManager's field.
		/// </summary>
		private static readonly LocalWorkUnitManager __instance = new LocalWorkUnitManager();

		public static LocalWorkUnitManager Instance => __instance;

		#endregion

		private readonly AsyncJobFramework Service;

		public static string StoragePath =>
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
				Path.Combine(AppDefines.ClientAppDirName, "WorkUnitStorage"));

		private LocalWorkUnitManager()
		{
			var serviceConfig = WorkUnitServiceConfig.CreateDefault();
			serviceConfig.DiscardFinishedJobsAfter = TimeSpan.FromDays(14);

			// Sets the global path before the framework exists; ClientWorkUnitManager.StoragePath
			// reads this value back.
			AsyncJobStoragePath.StoragePath = StoragePath;
			Service = new AsyncJobFramework(
					new ClientWorkUnitStorage(),
					serviceConfig,
					StoragePath,
					new BasicWorkUnitAffinityProvider(serviceConfig.NumberOfWorkerThreads * 2),
					new RentaZo.Common.AsyncWorkUnit.ThreadBasedExecuter());
		}

		public void Shutdown(CancellationToken cancellationToken)
		{
			Service.Shutdown(cancellationToken);
		}

		public void DeleteWorkUnits(List<Guid> ids)
		{
			Service.DeleteWorkUnits(ids);
		}

		public List<PersistentWorkUnitInfo> ListWorkUnits()
		{
			return Service.ListWorkUnits(true);
		}

		public List<PersistentWorkUnitInfo> ListWorkUnits(IListWorkUnitsFilter filter)
		{
			return Service.ListWorkUnits(true, filter);
		}

		public PersistentWorkUnitInfo QueueWorkUnit(PersistentWorkUnitInfo wuinfo)
		{
			if (wuinfo == null)
			{
				throw new ArgumentNullException("wuinfo");
			}

			// Wraps the info in a WorkUnitTask and returns the WorkUnitInfo of the task the
			// framework hands back.
			return QueueWorkUnit(new WorkUnitTask(wuinfo));
		}

		public PersistentWorkUnitInfo QueueWorkUnit(WorkUnitTask task)
		{
			if (task == null)
			{
				throw new ArgumentNullException("task");
			}

			return Service.QueueWorkUnit(task).WorkUnitInfo;
		}
	}
}
