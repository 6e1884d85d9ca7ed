using System;
using RentaZo.Networking.Common.ChatForum;

namespace RentaZo.Networking.BLL.ChatForum
{
	/// <summary>
	/// In no part of the first commit: written from its caller ChatManager. One connected chat client: its session ID
	/// (0 once stopped), the client's callback controller, the chat room (the server project's Guid), the user's name
	/// and the time of its last activity, which the session time-out compares with.
	/// </summary>
	public class ChatSession
	{
		public UInt64 SessionID;
		public readonly ChatUserControler UC;
		public readonly Guid ChatRoomID;
		public readonly String Username;
		public DateTime lastActivity;

		public ChatSession(UInt64 sessionID, ChatUserControler uc, Guid chatRoomID, String username)
		{
			SessionID = sessionID;
			UC = uc;
			ChatRoomID = chatRoomID;
			Username = username;
			lastActivity = DateTime.Now;
		}

		public bool HasUserName(String userName)
		{
			return String.Equals(Username, userName, StringComparison.OrdinalIgnoreCase);
		}
	}
}
