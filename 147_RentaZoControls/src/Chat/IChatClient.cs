/*
 * Declares delegate types for chat callbacks: incoming messages, room state changes for a user,
 * and send failures.
 */
using System;
using System.Net.Sockets;
using RentaZo.Common;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.Chat;

namespace RentaZo.Controls.Chat {
	public delegate void IncomingMessageHandler(ChatMessage msg);
	public delegate void RoomStateChangeHandler(ChatUser user);
	public delegate void SendErrorHandler(Exception e);
}
