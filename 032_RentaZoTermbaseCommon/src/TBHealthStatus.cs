/*
 * Termbase health: intact, corrupt, or failed offline download.
 */
namespace RentaZo.Termbase.Common;

public enum TBHealthStatus
{
	Intact,
	Corrupt,
	OfflineDownloadFailed,
}
