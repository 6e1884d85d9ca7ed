/*
 * Serializable pairing of a project activity with a daily amount.
 */
using System;
using RentaZo.Networking.Common.LanguageTerminal.UC3;

namespace RentaZo.Networking.Common.LanguageTerminal.Data
{
	[Serializable]
	public class LTDailyThroughput
	{
		public UC3ProjectActivities Activity;
		public int Amount;

		/// <summary>
		/// Leaves Activity at 0, which matches none of the enum's members because they start at
		/// 1000.
		/// </summary>
		public LTDailyThroughput() { }

		public LTDailyThroughput(UC3ProjectActivities activity, int amount)
		{
			Activity = activity;
			Amount = amount;
		}

		/// <summary>
		/// Builds a new array on each call: 2500 for Translator and 4000 for each reviewer.
		/// </summary>
		public static LTDailyThroughput[] GetDefaultSettings()
		{
			return new LTDailyThroughput[]
			{
				new LTDailyThroughput(UC3ProjectActivities.Translator, 2500),
				new LTDailyThroughput(UC3ProjectActivities.Reviewer1, 4000),
				new LTDailyThroughput(UC3ProjectActivities.Reviewer2, 4000)
			};
		}
	}
}
