/*
 * Immutable, serializable message carrying an ID, text, a server address and a flag saying whether
 * to show it on exit.
 */
using System;

namespace RentaZo.Common
{
	[Serializable]
	public class BroadcastMessage
	{
		public readonly int MessageId;
		public readonly string Text;
		public readonly string ServerAddress;
		public readonly bool DisplayOnExit;

		public BroadcastMessage(int messageId, string text, bool displayOnExit, string serverAddress)
		{
			MessageId = messageId;
			Text = text;
			DisplayOnExit = displayOnExit;
			ServerAddress = serverAddress;
		}
	}
}
