/*
 * Serializable holder for a per-target-language progress collection, null until assigned.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class DashboardProjectProgressInfo
	{
		public LanguageProgressInfoCollection LanguageProgresses;
	}
}
