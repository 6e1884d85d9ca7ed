using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common.ResFx.Heavy;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationMemory
{
	/// <summary>
	/// The role-mask lookups of the current ILocalTM, which LocalTM's file (of an older interface) lacks: the
	/// role mask and penalties go to the query session the lookup opens.
	/// </summary>
	public partial class LocalTM
	{
		/// <summary>Every role, no penalties: the mask 078's engine gives a query session when none is asked.</summary>
		private const ulong DefaultRoleMask = 0x7F00000000000000UL;

		/// <summary>The iterators ServerTMXImportExportHandler asks for (its export to the server): over every entry, or a filtered, sorted window.</summary>
		public TMIterator CreateIterator(bool forLongQuery)
		{
			return this.CreateIterator(forLongQuery, LifecycleManagedResourceTag.None);
		}

		public TMIterator CreateIterator(bool forLongQuery, int preferredWindowSize, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortOrder, QueryFilter queryFilter)
		{
			return new TMIterator(TMEngineType.OldTMEngine, this.translationMemory.Info.Guid, this.translationMemory.Name, this.translationMemory, forLongQuery, LifecycleManagedResourceTag.None, preferredWindowSize, sortDimension, sortOrder, queryFilter);
		}

		public TMHit[] Lookup(Segment segment, string context, TMQueryInfo queryInfo, bool lookupBest, Segment precedingSegment, Segment followingSegment, ulong roleMaskNPenalties)
		{
			LookupSourceInfo sourceInfoDummy;
			return this.Lookup(segment, context, queryInfo, lookupBest, precedingSegment, followingSegment, null, roleMaskNPenalties, out sourceInfoDummy);
		}

		public TMHit[] Lookup(Segment segment, string context, TMQueryInfo queryInfo, bool lookupBest, Segment precedingSegment, Segment followingSegment, LSCOptions lscOptions, ulong roleMaskNPenalties, out LookupSourceInfo sourceInfo)
		{
			return Lookup(translationMemory, segment, context, queryInfo, lookupBest, precedingSegment, followingSegment, lscOptions, roleMaskNPenalties, out sourceInfo);
		}
	}
}
