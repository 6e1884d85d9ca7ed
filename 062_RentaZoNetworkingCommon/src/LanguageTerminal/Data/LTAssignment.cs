/*
 * Serializable data holder that pairs a document GUID and an activity with a count, unit, unit
 * price, total price and report info.
 */
using System;

namespace RentaZo.Networking.Common.LanguageTerminal.Data
{
	[Serializable]
	public class LTAssignment
	{
		public LTProjectActivities Activity;
		public decimal Count;
		public Guid DocumentGuid;
		public LTPrice Price;
		public LTReportCostCalculationInfo ReportInfo;
		public LTAssignmentUnits Unit;
		public LTPrice UnitPrice;
	}
}
