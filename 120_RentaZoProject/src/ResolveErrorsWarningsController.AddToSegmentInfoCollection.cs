using System;
using RentaZo.Common;

namespace RentaZo.Project
{
	public partial class ResolveErrorsWarningsController
	{
		/// <summary>
		/// Adds a notice of a TM check to a resolve list as an error or a warning: its display row is the TM entry's key,
		/// read back from the notice's segment id (SegmentInfoProviderService.CheckTMEntry puts the entry index in the first
		/// Guid field and the key's high and low 16 bits in the next two). Written from the older ResolveErrorWarningDocument's
		/// calls (RentaZo.Project.Legacy, RecheckTMEntry).
		/// </summary>
		public static void AddToSegmentInfoCollection(SegmentInfo si, bool isError, SegmentInfoCollection collection)
		{
			byte[] idBytes = si.SegmentId.ToByteArray();
			int key = (BitConverter.ToInt16(idBytes, 4) << 16) | BitConverter.ToUInt16(idBytes, 6);
			si.DisplayData = new SegmentInfo.SegmentInfoDisplayData(key,
				isError ? SegmentInfo.SegmentInfoType.Error : SegmentInfo.SegmentInfoType.Warning);
			collection.Add(si);
		}
	}
}
