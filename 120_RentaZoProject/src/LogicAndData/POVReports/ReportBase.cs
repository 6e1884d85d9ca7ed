/*
 * Base for serializable reports: a flag for whether any calculation filled the report and a
 * creation time this class never sets.
 */
using System;

namespace RentaZo.Project.LogicAndData.POVReports
{
	[Serializable()]
	public abstract class ReportBase
	{
		public bool IsAnyCalculationPerformed = false;
		public DateTime Created;

		public ReportBase()
		{
			IsAnyCalculationPerformed = false;
		}
	}
}
