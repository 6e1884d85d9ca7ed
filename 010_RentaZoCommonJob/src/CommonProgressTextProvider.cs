/*
 * Maps each CommonProgressTexts value to a display string. Most values resolve to a resource key
 * under the "Common." prefix, and the shared RentaZoResourceManager instance turns that key into
 * text. Suspended and Resuming use keys under "JobManagement.JobDescription." instead. DotEllipsis
 * returns a fixed literal without any lookup. Any value without a case here throws instead of
 * returning a default.
 */
using System;

namespace RentaZo.Common.Job
{
	public static class CommonProgressTextProvider
	{
		public static string GetText(CommonProgressTexts t)
		{
			string resourceKey;
			switch (t)
			{
				case CommonProgressTexts.InProgress:
					resourceKey = "Common.InProgress";
					break;
				case CommonProgressTexts.Done:
					resourceKey = "Common.Done";
					break;
				case CommonProgressTexts.Cancelling:
					resourceKey = "Common.Cancelling";
					break;
				case CommonProgressTexts.Cancelled:
					resourceKey = "Common.Cancelled";
					break;
				case CommonProgressTexts.Suspended:
					// Suspended and Resuming are the only values whose keys sit outside the
					// "Common." prefix.
					resourceKey = "JobManagement.JobDescription.Suspended";
					break;
				case CommonProgressTexts.Failed:
					resourceKey = "Common.Failed";
					break;
				case CommonProgressTexts.Resuming:
					resourceKey = "JobManagement.JobDescription.Resuming";
					break;
				case CommonProgressTexts.RetrievingDataFromServer:
					resourceKey = "Common.RetrievingDataFromServer";
					break;
				// The only value that skips the resource lookup and returns a fixed string.
				case CommonProgressTexts.DotEllipsis:
					return "...";
				case CommonProgressTexts.Converting:
					resourceKey = "Common.Converting";
					break;
				case CommonProgressTexts.DoneConverting:
					resourceKey = "Common.DoneConverting";
					break;
				case CommonProgressTexts.TaskStarted:
				case CommonProgressTexts.PhaseStart:
				case CommonProgressTexts.PhaseEnd:
				case CommonProgressTexts.ConfirmedZero:
				case CommonProgressTexts.Start:
				case CommonProgressTexts.Finished:
				case CommonProgressTexts.Begin:
				case CommonProgressTexts.None:
				case CommonProgressTexts.MigrationFinished:
				case CommonProgressTexts.BeginningChartCalc:
				case CommonProgressTexts.FinalizingChartCalc:
				case CommonProgressTexts.COMPLETED:
				case CommonProgressTexts.AllFinished:
				case CommonProgressTexts.MigrationFailed:
				case CommonProgressTexts.StartingTask:
				case CommonProgressTexts.Starting:
				case CommonProgressTexts.Started:
				case CommonProgressTexts.FinishedOk:
				case CommonProgressTexts.Processing:
				case CommonProgressTexts.Ok:
				case CommonProgressTexts.Ready:
				case CommonProgressTexts.HadError:
				case CommonProgressTexts.TaskFinished:
				case CommonProgressTexts.Preparing:
				case CommonProgressTexts.Numbering:
				case CommonProgressTexts.Working:
				case CommonProgressTexts.Indent0:
				case CommonProgressTexts.Outdent0:
				case CommonProgressTexts.MigrationStarted:
				case CommonProgressTexts.Completed:
				case CommonProgressTexts.Aborted:
				case CommonProgressTexts.UploadFile:
				case CommonProgressTexts.FileTransferComplete:
				case CommonProgressTexts.CanBeCancelled:
				case CommonProgressTexts.CanNotBeCancelled:
					// The key is built from the enum member's name, so Ready gives "Common.Ready";
					// renaming one of these members changes its key, and the resource entry must
					// be renamed to match.
					resourceKey = "Common." + t;
					break;
				default:
					// Reached by any enum value not listed above, including a new member added
					// without a case here or an integer cast to the enum.
					throw new ArgumentException("This enum value is not resolved here.");
			}
			return RentaZoResourceManager.Instance.GetString(resourceKey);
		}
	}
}
