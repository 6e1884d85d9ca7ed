using System;

namespace RentaZo.Networking.Common.ServerProject.LanguageTerminal
{
	[Serializable]
	public class RecalculateBestPricingStrategiesRequest
	{
		/// <summary>
		/// Identifiers of the assignments to reprice; they are compared with UserWithPrice.Id
		/// values.
		/// </summary>
		public int[] PeopleAndPricesIds;
		public Guid ServerProjectGuid;
		public string Keywords;

		/// <summary>
		/// Recalculate
		/// </summary>
		/// <param name="keywords">If not empty, ignoring originally chosen pricing strategy, using keywords string</param>
		public RecalculateBestPricingStrategiesRequest(int[] peopleAndPricesIds, Guid serverProjectGuid, string keywords)
		{
			this.PeopleAndPricesIds = peopleAndPricesIds;
			this.ServerProjectGuid = serverProjectGuid;
			this.Keywords = keywords;
		}
	}
}
