/*
 * Serializable settings holding one day count, default 90; Clone returns an independent copy.
 */
using System;

namespace RentaZo.Licensing.Common
{
	[Serializable]
	public class CALConfiguration
	{
		public int KeepHistoryForDays = 90;

		public CALConfiguration Clone()
		{
			return new CALConfiguration() { KeepHistoryForDays = KeepHistoryForDays };
		}
	}
}
