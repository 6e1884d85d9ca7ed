/*
 * Immutable serializable message holding an id, text, an exit-display flag and a server address.
 * The constructor takes displayOnExit before serverAddress.
 */
using System;

namespace RentaZo.Common {
	[Serializable]
	public class BroadcastMessage {
		public readonly int MessageId;
		public readonly string Text;
        /// <summary>
        /// Empty if there is no server.
        /// </summary>
        public readonly string ServerAddress;
        public readonly bool DisplayOnExit;
		public BroadcastMessage(int messageId, string text, bool displayOnExit, string serverAddress) { 
			MessageId = messageId; 
			Text = text; 
			DisplayOnExit = displayOnExit; 
			ServerAddress = serverAddress;
		}
	}
}
