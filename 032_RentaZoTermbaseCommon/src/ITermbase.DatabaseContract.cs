using System;
using RentaZo.Common;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;


namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Interface to a terminology database.
	/// </summary>
	public interface ITermbase : IDisposable
	{
		/// <summary>
		/// Only the satellite resources named in resourcesToLoad are loaded with the entry.
		/// </summary>
		TBEntry GetEntry(int id, SatelliteResourceTypes resourcesToLoad, string userName);
		TBEntry[] GetEntries(int[] ids, SatelliteResourceTypes resourcesToLoad);
		ITBSatelliteResource GetSatelliteResource(Guid guid);

		/// <summary>
		/// Adds the entry and returns with its assigned id.
		/// </summary>
		/// <param name="enty">term entry to add to termbase</param>
		/// <returns>id of the new entry in termbase</returns>
		int AddEntry(TBEntry enty, bool isModerator);
		/// <summary>
		/// A null timeStamp is allowed, so callers may delete without supplying a time.
		/// </summary>
		void DeleteEntry(int id, string user, bool ismoderator, DateTime? timeStamp);
		/// <summary>
		/// The returned time is the one the update was stored with.
		/// </summary>
		DateTime UpdateEntry(TBEntry entry, bool isModerator);
		IViewSession GetViewSession(string username, bool userIsModerator, LifecycleManagedResourceTag tag);
		void CancelLookup();
		TBHit[] Lookup(Segment segment, TBQueryInfo queryInfo, string user);
		TBHit[] ManualLookup(string term, ManualTBLookupSettings querySettings, string user);
		void UpdateInfoEx(TBUpdateInfo tbInfo);
		/// <summary>
		/// Returns false when the text cannot be parsed; cleanText and prefixBoundaries are only
		/// meaningful on true.
		/// </summary>
		bool TryParseCPMWildCards(string wildText, string langCode, ref string cleanText, ref int[] prefixBoundaries);
		bool IsCustomPrefixAvailable(string langCode);

		/// <summary>
		/// Returns an adder for batch building, tied to the lifecycle of the given tag.
		/// </summary>
		IBatchTermAdder GetBuildSession(LifecycleManagedResourceTag tag);
	}
}
