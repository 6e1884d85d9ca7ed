using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.WebPM
{
	/// <summary>
	/// The projects that need attention, and how many there are.
	/// </summary>
	[Serializable]
	public class ProblemsOverview
	{
		public List<ProjectAttentionInfo> Problems;
		public int TotalCountOfProjectsWithProblems;
	}
}
