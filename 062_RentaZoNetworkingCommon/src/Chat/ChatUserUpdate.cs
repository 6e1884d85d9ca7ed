/*
 * Serializable carrier for one user's new UserState, fixed at construction.
 */
using System;

namespace RentaZo.Networking.Common.Chat
{
	[Serializable]
	public class ChatUserUpdate
	{
		public readonly UserState State;

		public ChatUserUpdate(UserState state)
		{
			State = state;
		}
	}
}
