using RentaZo.Common.AsyncWorkUnit;

namespace RentaZo.Controls.Legacy
{
	// Written from the older ClientWorkUnitStorage's call (src/ClientWorkUnitStorage.cs, which writes
	// each work unit's StorageDirectory element): the current PersistentWorkUnitInfo (105) carries no storage directory, so the
	// element is written empty, as the older code writes it for a work unit without one.
	internal static class LegacyPersistentWorkUnitInfo
	{
		public static string StorageDirectory(PersistentWorkUnitInfo info)
		{
			return null;
		}
	}
}
