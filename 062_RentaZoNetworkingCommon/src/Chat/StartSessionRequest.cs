using System;

namespace RentaZo.Networking.Common.Chat
{
	/// <summary>
	/// Request to start a chat session with the given initial user state.
	/// </summary>
	[Serializable]
	public class StartSessionRequest
	{
		public readonly UserState InitalUserState;

		/// <summary>
		/// The initial state is fixed once the request is built.
		/// </summary>
		public StartSessionRequest(UserState initalUserState)
		{
			InitalUserState = initalUserState;
		}
	}
}
