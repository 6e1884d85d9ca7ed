/*
 * Serializable chat message with text, colour and sender; the constructor always sets IsPrivate to
 * false, so callers set it afterwards.
 */
using System;
using System.Drawing;

namespace RentaZo.Networking.Common.Chat
{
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
