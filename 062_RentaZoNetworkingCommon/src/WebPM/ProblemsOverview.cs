using System;

namespace RentaZo.Networking.Common.WebPM
{
	/// <summary>
	/// How many projects need attention (the per-project list waits for its item type).
	/// </summary>
	[Serializable]
	public class ProblemsOverview
	{
		public int TotalCountOfProjectsWithProblems;
	}
}
