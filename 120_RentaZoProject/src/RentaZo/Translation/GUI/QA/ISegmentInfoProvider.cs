using System;
using System.Collections.Generic;
using RentaZo.Common;

namespace RentaZo.Translation.GUI.QA
{
	/// <summary>
	/// A checker that SegmentInfoProviderService runs over a changed segment (or a TM entry) and
	/// that writes the errors and warnings it finds. Written from SegmentInfoProviderService, its
	/// only caller (no part holds it): the members it calls.
	/// </summary>
	public interface ISegmentInfoProvider
	{
		/// <summary>False: the provider is skipped and its findings are kept as they were.</summary>
		bool TurnedOn { get; }

		/// <summary>True: the provider is quick enough to run while the user types.</summary>
		bool FastProvider { get; }

		/// <summary>The generator ids of the findings this provider writes.</summary>
		IEnumerable<int> ProviderIDs { get; }

		/// <summary>False: the provider counts as run (its old findings are dropped) but checks nothing.</summary>
		bool Enabled { get; }

		void ProcessSegment(ISegmentInfoCheckableUnit unit, string trDocName, Guid documentId, IInfoProviderEnvironment ie,
			SegmentInfoCollection errors, SegmentInfoCollection warnings, bool onlyFastProviders, bool onlyErrors);
	}
}
