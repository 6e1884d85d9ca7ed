/*
 * Serializable bundle of the default unit, a WeightConfig and per-activity linguist throughput
 * entries.
 */
using System;
using RentaZo.Common;
using RentaZo.Networking.Common.LanguageTerminal.UC3;

namespace RentaZo.Networking.Common.LanguageTerminal.Data
{
	[Serializable]
	public class LTDefaultUnitSettings
	{
		public UC3DefaultUnit DefaultUnit;
		public WeightConfig WeightConfig;
		public LTDailyThroughput[] LinguistThroughput;
	}
}
