/*
 * Runs a restore job for the given settings and mirrors its progress and estimated time remaining
 * into bound properties. When the job ends it navigates to the failed page, the
 * successful-with-warnings page or the successful page. The main view model's busy flag is raised
 * for the whole run and is dropped in every outcome.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using RentaZo.ClientBackup.Logic.Common;
using RentaZo.ClientBackup.Logic.Common.Models;
using RentaZo.ClientBackup.Logic.Common.Registries;
using RentaZo.ClientBackup.Logic.Restore;
using RentaZo.ClientBackup.Wizard.Common;
using RentaZo.ClientBackup.Wizard.Navigation;
using RentaZo.Controls.WPF.Common;
using RentaZo.Common;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.Common.Telemetry.Events;
using Microsoft.Extensions.DependencyInjection;

namespace RentaZo.ClientBackup.Wizard.Restore
{
	internal class RestoreProgressViewModel : ViewModelBase, IPageViewModel, INavigationLifecycle
	{
		private double progress;

		private TimeSpan? remainingTime;

		private readonly RestoreSettings settings;

		public double Progress
		{
			get
			{
				return progress;
			}
			set
			{
				Set(ref progress, value, "Progress");
			}
		}

		public TimeSpan? RemainingTime
		{
			get
			{
				return remainingTime;
			}
			set
			{
				Set(ref remainingTime, value, "RemainingTime");
			}
		}

		public PageCategory PageCategory
		{
			get
			{
				return PageCategory.Restore;
			}
		}

		public RestoreProgressViewModel(RestoreSettings settings)
		{
			this.settings = settings;
		}

		public async Task DoRestore()
		{
			// Each run gets new registry instances, plus the shared history store and the
			// telemetry logger taken from the service container.
			RestoreJob restoreJob = new RestoreJob(settings, new ProjectRegistry(), new TranslationMemoryRegistry(), new TermBaseRegistry(), new CorpusRegistry(), new MuseRegistry(), new LightResourceRegistry(), MainViewModel.Instance.HistoryStore, global::RentaZo.Common.MSDependencyContainer.Instance.ServiceProvider.GetService<IRentazoTelemetryLogger>());
			JobResult jobResult;
			try
			{
				MainViewModel.Instance.IsBusy = true;
				// The observer forwards each progress update into Progress and RemainingTime;
				// disposing it at the end of the using block stops the forwarding once the job
				// ends.
				using (ProgressObserver.Observe(restoreJob, delegate(double progressPercent, TimeSpan? estimatedTimeRemaining)
				{
					Progress = progressPercent;
					RemainingTime = estimatedTimeRemaining;
				}))
				{
					JobResult jobResult2 = await restoreJob.ExecuteAsync(CancellationToken.None);
					jobResult = jobResult2;
				}
				if (jobResult.IsCancelled)
				{
					// A cancelled result is turned into an exception here, so the catch below
					// sends it to the failure page.
					throw new NotImplementedException();
				}
			}
			catch (Exception ex)
			{
				HandleFailure(ex);
				// Returning here means jobResult is only read below once the job has run without
				// throwing.
				return;
			}
			finally
			{
				MainViewModel.Instance.IsBusy = false;
			}
			// Errors take priority over warnings, so a result that has both goes to the failure
			// page.
			if (jobResult.HasError)
			{
				HandleFailure(jobResult.ErrorException);
			}
			else if (jobResult.HasWarnings)
			{
				RestoreSuccessfulWithWarningsViewModel viewModel = new RestoreSuccessfulWithWarningsViewModel();
				NavigationService.Instance.NavigateTo(viewModel);
			}
			else
			{
				RestoreSuccessfulViewModel viewModel2 = new RestoreSuccessfulViewModel();
				NavigationService.Instance.NavigateTo(viewModel2);
			}
		}

		private void HandleFailure(Exception ex)
		{
			RestoreFailedViewModel viewModel = new RestoreFailedViewModel(settings, ex);
			NavigationService.Instance.NavigateTo(viewModel);
		}

		public void NavigatedTo()
		{
		}

		public void NavigatedFrom()
		{
		}
	}
}
