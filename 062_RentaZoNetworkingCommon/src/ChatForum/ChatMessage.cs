using System;

using System.Drawing;

namespace RentaZo.Networking.Common.ChatForum
{
	/// <summary>
	/// A single message sent through the chat. This is a serializable value class.
	/// </summary>
	[Serializable]
	public class ChatMessage
	{
		public string Message;
		public Color Color;
        public ChatUser Sender;
		public bool IsPrivate;

		public ChatMessage(string text, Color color, ChatUser sender)
		{
			Message = text;
			Color = color;
            Sender = sender;
			IsPrivate = false;
		}
	}
}
