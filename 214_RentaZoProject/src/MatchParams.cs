/*
 * Pairs an optional source resource Guid with a match rate, defaulting to null and 0.
 */
using System;
using RentaZo.CoreStructures;

namespace RentaZo.Project {
	internal struct MatchParams {
		public Guid? SourceResourceGuid;
		public int MatchRate;

		public MatchParams( Guid? sourceResourceGuid = null, int matchRate = 0 ) {
			this.SourceResourceGuid = sourceResourceGuid;
			this.MatchRate = matchRate;
		}
	}
}
