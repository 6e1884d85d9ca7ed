using System;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.Legacy
{
	/// <summary>
	/// The older lookup settings' and project infos' members that the older lookup handlers (TBHandler.cs) read, on 032's current
	/// classes: written from those calls.
	/// </summary>
	internal static class OlderLookupSettings
	{
		/// <summary>
		/// The one termbase the older settings looked up in (TBid), Guid.Empty for all of them: the current settings keep a list
		/// (TBIDs, null for all; its single-termbase constructor makes a list of one).
		/// </summary>
		public static Guid TBid(this TBLookupSettings settings)
		{
			return settings.TBIDs == null || settings.TBIDs.Length == 0 ? Guid.Empty : settings.TBIDs[0];
		}

		/// <summary>
		/// Whether the termbase is one of the project's (the older PartOfProject): a termbase that is not has a rank from
		/// TBProjectInfo.NotInProjectRankTEX upward.
		/// </summary>
		public static bool PartOfProject(this TBProjectInfo info)
		{
			return info.Rank < TBProjectInfo.NotInProjectRankTEX;
		}
	}
}
