/*
 * Serializable readonly flag telling whether user synchronization is on, fixed at construction.
 */
using System;

namespace RentaZo.Networking.Common.LanguageTerminal
{
	[Serializable]
	public class LTUserSynchronization
	{
		public readonly bool UserSynchronizationTurnedOn;

		public LTUserSynchronization(bool usersync)
		{
			UserSynchronizationTurnedOn = usersync;
		}
	}
}
