/*
 * Serializable pairing of a RentaZoUserSID with a ConflictingLTUser, both set by the constructor
 * and writable afterwards.
 */
using System;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Common.LanguageTerminal
{
	[Serializable]
	public class MergeUsersInfo
	{
		public Sid RentaZoUserSID;
		public ConflictingLTUser ConflictingLTUser;

		public MergeUsersInfo(Sid rentaZoUserSID, ConflictingLTUser conflictingLTUser)
		{
			RentaZoUserSID = rentaZoUserSID;
			ConflictingLTUser = conflictingLTUser;
		}
	}
}
