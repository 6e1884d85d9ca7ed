/*
 * Shared read-only values: the integer 4 and a TimeSpan of 31 days.
 */
using System;

namespace RentaZo.Networking.Common.ELMAdmin
{
	public static class ELMDefines
	{
		public static readonly int DaysELMLicenceIsGranted = 4;
		
		public static readonly TimeSpan LookBackWhenListingProjectPerms = new TimeSpan(31, 0, 0, 0);
	}
}
