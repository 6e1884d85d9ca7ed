/*
 * Serializable bundle of an assignments array, a cost calculation issue and per-document time
 * overrides, all publicly writable fields.
 */
using System;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Networking.Common.ServerProject.LanguageTerminal;

namespace RentaZo.Networking.Common.LanguageTerminal.Data
{
	[Serializable]
	public class LTAssignmentDetails
	{
		public LTAssignment[] Assignments;
		public CostCalculationIssue Issue;
		public LTTimeOverride[] TimeOverrides;
	}
}
