/*
 * Phases of a termbase repair: initializing, backing up, rebuilding, then success or failure.
 */
namespace RentaZo.Termbase.Common.Repair;

public enum TBRepairPhase
{
	Initializing,
	Backuping,
	Rebuilding,
	FinishedSuccess,
	FinishedFailure
}
