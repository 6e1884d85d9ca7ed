using RentaZo.Controls;
using RentaZo.TEX.Data;

// This is a row data property source. It can be used for the visual and
//  the non-visual grids alike. It just contains the possible row level properties

namespace RentaZo.TEX
{
	public class OccurrenceRowData
	{
		public CandidateOccurrenceItem item;
		public CandidateOccurrence? co;
		public TBOccurrence? tbo;

		public string ResourceName
		{
			// Exactly one of tbo or co is filled, chosen by IsTBMatch, so the other is null and
			// must not be read.
			get => IsTBMatch ? tbo!.ResourceName : co!.ResourceName;
		}

		public bool IsTBMatch
		{
			get => item.IsTBMatch;
		}

		/// <summary>
		/// Termbase hits sort before other resources; within each group rows order by ascending
		/// Offset, and equal offsets compare as 0.
		/// </summary>
		internal static int cmpResultItems(OccurrenceRowData a, OccurrenceRowData b)
		{
			var tma = a.IsTBMatch;
			var tmb = b.IsTBMatch;
			if (tma && !tmb)
			{
				return -1;
			}
			else if (!tma && tmb)
			{
				return 1;
			}
			else if (a.item.Offset < b.item.Offset)
			{
				return -1;
			}
			else if (a.item.Offset > b.item.Offset)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
	}
}
