/*
 * Enumerations naming the stages of a termbase repair, ending in success or failure, and the
 * outcomes of a synchronization.
 */
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.TBEngineWrapper;
using RentaZo.Termbase.Common;

using FinishedEventHandler = RentaZo.Common.Job.FinishedEventHandler;

namespace RentaZo.Termbase
{
	public enum TBRepairPhase
	{
		Initializing,
		Backuping,
		Rebuilding,
		FinishedSuccess,
		FinishedFailure
	};

	public enum TBSynchroResult
	{
		Success,
		FailedUpload,
		FailedDownload
	}
}
