using System;
using RentaZo.CoreStructures;

namespace RentaZo.Translation.GUI.QA
{
	/// <summary>
	/// One source/target pair handed to the providers (SegmentInfoProviderService.CheckableUnit
	/// implements it). Written from that implementation (no part holds it).
	/// </summary>
	public interface ISegmentInfoCheckableUnit
	{
		Segment Source { get; }

		Segment Target { get; }

		string Comment { get; }

		/// <summary>-1 where no maximum length applies.</summary>
		int MaxLength { get; }

		/// <summary>The row's Id, or for a TM entry its index and key.</summary>
		Guid RowId { get; }
	}
}
