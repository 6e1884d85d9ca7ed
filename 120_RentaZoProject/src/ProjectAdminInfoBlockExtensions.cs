using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.Project
{
	public static class ProjectAdminInfoBlockExtensions
	{
		/// <summary>Sums the weighted counts of the projects (the dashboard's status bar totals).</summary>
		public static WeightedCountsAccumulator SumWeightedCounts(this IEnumerable<ProjectAdminInfoBlock> projects)
		{
			var acc = new WeightedCountsAccumulator();
			foreach (ProjectAdminInfoBlock p in projects)
				acc += p.WeightedCounts;
			return acc;
		}
	}
}
