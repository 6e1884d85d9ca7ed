/*
 * Serializable cost result for one assignment. It holds the assignment with its priced user, the
 * size and price in both the default and the actual unit and currency, an estimation flag, an
 * optional time calculation base and report details. Every value is set once by the constructor.
 * The nullable sizes, prices and time base let a value be absent, which is distinct from zero.
 */
using System;
using RentaZo.Networking.Common.LanguageTerminal.Data;
using RentaZo.Networking.Common.LanguageTerminal.UC3;

namespace RentaZo.Networking.Common.ServerProject.LanguageTerminal
{
	[Serializable]
	public class AssignmentSizeAndPrice
	{
		public readonly AssignmentWithUserPrice AssignmentUserPrice;
		/// <summary>
		/// Null means no size is available, so it does not stand for a size of 0.
		/// </summary>
		public readonly Int32? SizeInDefaultUnit;
		public readonly Decimal? PriceInDefaultCurrency;
		public readonly Int32? SizeInActualUnit;
		public readonly Decimal? PriceInActualCurrency;
		public readonly bool IsEstimation;
		/// <summary>
		/// The nullable enum lets the time calculation base be left unset.
		/// </summary>
		public readonly TimeCalculationBase? TimeCalculationBase;
		public readonly LTReportCostCalculationInfo ReportInfo;

		public AssignmentSizeAndPrice(
			AssignmentWithUserPrice assignmentUserPrice,
			Int32? sizeInDefaultUnit,
			Decimal? priceInDefaultCurrency,
			Int32? sizeInActualUnit,
			Decimal? priceInActualCurrency,
			bool isEstimation,
			TimeCalculationBase? timeCalculationBase,
			LTReportCostCalculationInfo reportInfo)
		{
			this.AssignmentUserPrice = assignmentUserPrice;
			this.SizeInDefaultUnit = sizeInDefaultUnit;
			this.PriceInDefaultCurrency = priceInDefaultCurrency;
			this.SizeInActualUnit = sizeInActualUnit;
			this.PriceInActualCurrency = priceInActualCurrency;
			this.IsEstimation = isEstimation;
			this.TimeCalculationBase = timeCalculationBase;
			this.ReportInfo = reportInfo;
		}
	}
}
