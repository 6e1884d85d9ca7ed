using System;
using RentaZo.Termbase.Common;
using Segment = RentaZo.CoreStructures.Segment;
using TBHitEx = RentaZo.Termbase.Common.TBHit;

namespace RentaZo.Termbase.Legacy
{
	/// <summary>
	/// The older remote termbase manager ("ServerTermbaseManager" over remoting) that the older lookup handler (TBHandler.cs's
	/// RemoteHandler) and the older TBDirectAccessHelper talk to: entries by id, lookups on LookupServerInfo arrays (the older
	/// TBHit[][] form for servers before 3.0, with or without the per-termbase exceptions), and handler objects made from a
	/// termbase's global info. 032's current IServerTermbaseManager has none of these calls (it looks up by parameter objects
	/// and hands out sessions by Guid). Written from those callers' calls only.
	/// </summary>
	public interface IServerTermbaseManager
	{
		TBEntry GetEntryEx(int id, Guid tbGuid, SatelliteResourceTypes resourcesToLoad);
		ITBSatelliteResource GetSatelliteResource(Guid satelliteGuid, Guid tbGuid);
		void AddEntryEx(TBEntry entry, Guid tbGuid);
		void UpdateEntryEx(TBEntry entry, Guid tbGuid);
		TBHitEx[][] ManualLookupEx(ManualLookupServerInfo[] lookupInfos, string term);
		TBHitEx[][] LookupEx(LookupServerInfo[] lookupInfos, Segment segment, out Exception[] exceptions);
		TBHit[][] Lookup(LookupServerInfo[] lookupInfos, Segment segment);
		TBHit[][] Lookup(LookupServerInfo[] lookupInfos, Segment segment, out Exception[] exceptions);
		void CancelOperation();
		ITBDirectEditHandler CreateDirectEditHandler(TBGlobalInfo info);
		ITBExportHandler CreateExportHandler(TBGlobalInfo info);
		ITBImportHandler CreateImportHandler(TBGlobalInfo info);
	}
}
