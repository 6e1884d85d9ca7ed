/*
 * Exposes one shared TaskTrackerLogic instance. The static constructor builds it with file
 * persistence and an adapter over ClientJobManager.Instance. Window display and result viewing are
 * forwarded to the view and the result-handler registry.
 */
using System;
using RentaZo.Common.Job;
using RentaZo.Controls;
using RentaZo.Controls.Job;

namespace RentaZo.Controls.Job
{
	public class TaskTrackerManager : TaskTrackerLogic
	{
		private static readonly TaskTrackerManager _instance;

		static TaskTrackerManager()
		{
			_instance = new TaskTrackerManager();
		}

		/// <summary>
		/// Constructing the instance also starts the base class's maintenance timer.
		/// </summary>
		private TaskTrackerManager()
			: base(new TaskTrackerPersistenceHelper(), new ClientJobManagerAdapter(ClientJobManager.Instance))
		{
		}

		public static TaskTrackerManager Instance
		{
			get { return _instance; }
		}

		public void ShowTaskTrackerWindow(Guid jobIdToSelect)
		{
			TaskTrackerView.ShowTaskTrackerWindow(jobIdToSelect);
		}

		public bool ViewResultOfFinishedJob(JobItemViewModel selectedJob)
		{
			return JobResultHandlerRegistry.HandleResult(selectedJob);
		}
	}
}
