/*
 * Declares the server-side WCF contract of the chat service, whose operations are all
 * request-reply because none sets IsOneWay. Every operation except StartSession takes a session
 * Guid that identifies the session the call belongs to.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace RentaZo.Networking.Common.Chat
{
	/// <summary>
	/// The server side operations of the chat subservice.
	/// </summary>
	[ServiceContract(Namespace = "http://service.example/v1")]
	public interface IChatServer
	{
		[OperationContract]
		StartChatSessionResult StartSession(StartSessionRequest request);

		[OperationContract]
		void KeepMeAlive(Guid sessionId);

		[OperationContract]
		void StopSession(Guid sessionId);

		[OperationContract]
		List<ChatUser> GetUserStates(Guid sessionId);

		[OperationContract]
		void SendMessage(Guid sessionId, ChatMessage msg, string destUser);

		[OperationContract]
		void SetUserState(Guid sessionId, ChatUser user);
	}
}
