/*
 * Serializable, read-only holder for a major version and two minor version numbers, stored as
 * given with no range or ordering check.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class CustomVersionsToCompare
	{
		public readonly int MajorVersion;
		public readonly int FirstMinorVersion;
		public readonly int SecondMinorVersion;

		public CustomVersionsToCompare( int majorVersion, int firstMinorVersion, int secondMinorVersion )
		{
			MajorVersion = majorVersion;
			FirstMinorVersion = firstMinorVersion;
			SecondMinorVersion = secondMinorVersion;
		}
	}
}
