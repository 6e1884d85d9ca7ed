namespace RentaZo.Networking.Common.Chat
{
	/// <summary>
	/// A token that proves that the user has successfully logged in.
	/// </summary>
	[System.Serializable]
	public class StartChatSessionResult
	{
		public readonly System.Guid SessionId;
		
		public readonly string UserName;

		public readonly string RoomName;

		/// <summary>
		/// All fields are readonly, so the token keeps exactly the values it was built with.
		/// </summary>
		public StartChatSessionResult(System.Guid sessionId, string userName, string roomName)
		{
			UserName = userName;
			this.SessionId = sessionId;
			RoomName = roomName;
		}
	}
}
