/*
 * Defines immutable request records, each holding the parameters of one call as positional
 * properties. Every record also has a parameterless constructor that passes each parameter its
 * type's default, so an instance made without arguments starts empty.
 */
using System;
using ProtoBuf;
using RentaZo.Common.Model;


namespace RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common
{
	public record DESetQueryWindowBeginIndex_REQUEST (System.Guid editSessionId, int value)
	{
		/// <summary>
		/// Passes an empty Guid and zero, the same values default(int) and default(Guid) give.
		/// </summary>
		public DESetQueryWindowBeginIndex_REQUEST() : this(default(System.Guid), 0) { }
	}

	public record DESwitchToQuerySession_REQUEST (System.Guid editSessionId, UInt64 roleMaskNPenalties)
	{
		/// <summary>
		/// The 0ul literal matches the UInt64 parameter, so the call resolves to the primary
		/// constructor.
		/// </summary>
		public DESwitchToQuerySession_REQUEST() : this(default(System.Guid), 0ul) { }
	}

	public record EnableOfflineModeEx_REQUEST (Guid[] resourceGuids, bool enable)
	{
		/// <summary>
		/// Leaves the array null, not empty, so code reading resourceGuids from a default instance
		/// must handle null.
		/// </summary>
		public EnableOfflineModeEx_REQUEST() : this((Guid[])null, false) { }
	}

	public record EnableOfflineMode_REQUEST (System.Guid guid, bool enable)
	{
		public EnableOfflineMode_REQUEST() : this(default(System.Guid), false) { }
	}

	public record GetEntry_REQUEST (System.Guid tmGuid, int key)
	{
		public GetEntry_REQUEST() : this(default(System.Guid), 0) { }
	}

	public record GetTMInfos_guidii_boolean_boolean_REQUEST (System.Guid[] tmGuids, bool publishedOnly, bool updateFromEngine)
	{
		public GetTMInfos_guidii_boolean_boolean_REQUEST() : this((System.Guid[])null, false, false) { }
	}

	public record GetTMInfos_guidii_boolean_REQUEST (System.Guid[] tmGuids, bool publishedOnly)
	{
		public GetTMInfos_guidii_boolean_REQUEST() : this((System.Guid[])null, false) { }
	}

	public record GetTMInfo_guid_boolean_REQUEST (System.Guid tmGuid, bool updateFromEngine)
	{
		public GetTMInfo_guid_boolean_REQUEST() : this(default(System.Guid), false) { }
	}

	public record ListTMsForProject_REQUEST (System.Guid projectGuid, RentaZo.Common.ResFx.HeavyResourceFilterInfo filter)
	{
		public ListTMsForProject_REQUEST() : this(default(System.Guid), (RentaZo.Common.ResFx.HeavyResourceFilterInfo)null) { }
	}
}
