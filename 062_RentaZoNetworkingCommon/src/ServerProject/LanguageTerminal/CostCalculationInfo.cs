using System;
using RentaZo.Networking.Common.LanguageTerminal.UC3;

namespace RentaZo.Networking.Common.ServerProject.LanguageTerminal
{
	/// <summary>Contains price calculation information for an assignment.</summary>
	[Serializable]
	public class CostCalculationInfo
	{
		/// <summary>Assignment size and price array.</summary>
		public readonly AssignmentSizeAndPrice[] AssignmentSizesAndPrices;
		/// <summary>Array of overriden time calculations.
		/// Guids, and if set, TimeCalculationBase would be overriden.
		/// How work with this information is in the caller's discretion.</summary>
		public readonly LTTimeOverride[] TimeOverrides;
		/// <summary>If not None, a calculation issue that was encountered.</summary>
		public readonly CostCalculationIssue Issue;

		/// <summary>
		/// The arrays are stored without copying or null checks.
		/// </summary>
		public CostCalculationInfo(
			AssignmentSizeAndPrice[] assignmentSizesAndPrices,
			LTTimeOverride[] timeOverrides,
			CostCalculationIssue issue)
		{
			this.AssignmentSizesAndPrices = assignmentSizesAndPrices;
			this.TimeOverrides = timeOverrides;
			this.Issue = issue;
		}
	}
}
