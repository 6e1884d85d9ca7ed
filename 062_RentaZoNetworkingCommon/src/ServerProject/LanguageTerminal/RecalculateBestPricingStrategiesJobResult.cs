/*
 * Serializable job result, marked with JobResultType, that holds an array of users with prices in
 * a private field set only by the constructor.
 */
using System;
using RentaZo.Common.Job;

namespace RentaZo.Networking.Common.ServerProject.LanguageTerminal 
{
	[Serializable, JobResultType]
	public class RecalculateBestPricingStrategiesJobResult 
	{
		private UserWithPrice[] UsersWithPrices;

		public RecalculateBestPricingStrategiesJobResult(UserWithPrice[] usersWithPrices) 
		{
			UsersWithPrices = usersWithPrices;
		}
	}
}
