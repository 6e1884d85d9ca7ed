using System;
using System.Collections.Generic;
using RentaZo.Project.POVReports;

namespace RentaZo.Project.LogicAndData.POVReports
{
	/// <summary>
	/// The older progress report's rows by user (in no part; written from the calls of the older CalculateReportJobBase,
	/// which fills Items with 214's ProgressByUserReportItem and removes the rows of roles no user is assigned to).
	/// </summary>
	[Serializable]
	public class ProgressByUserReport
	{
		public List<ProgressByUserReportItem> Items = new List<ProgressByUserReportItem>();
	}
}
