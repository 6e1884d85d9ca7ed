/*
 * Serializable pair of an Id and an IsPTA flag, both set by the constructor.
 */
using System;

namespace RentaZo.Networking.Common.LanguageTerminal.Data
{
	[Serializable]
	public class LTReportCostCalculationInfo
	{
		public bool IsPTA;
		public Guid Id;

		public LTReportCostCalculationInfo(Guid id, bool isPTA)
		{
			this.Id = id;
			this.IsPTA = isPTA;
		}
	}
}
