/*
 * Serializable snapshot of a connection state and its last error message, plus the result, error
 * message and optional time of the last user synchronization, and a UUID string.
 */
using System;
using RentaZo.Security.LT;

namespace RentaZo.Networking.Common.LanguageTerminal
{
	[Serializable]
	public class LTState
	{
		public RentaZo.Common.LanguageTerminal.LTConnectionState ConnectionState;
		public string LastErrorMessage = "";

		public SynchLTUsersResult LastSynchUsersResult;
		public string LastSynchUsersErrorMessage = "";
		public DateTime? LastSynchUsersTime;

		/// <summary>
		/// OptionalField lets older serialized data without this field still deserialize. In that
		/// case the field stays null rather than taking the empty-string initializer, because
		/// formatter deserialization runs no field initializers.
		/// </summary>
		[System.Runtime.Serialization.OptionalField]
		public string MQSUuid = "";

		public LTState(RentaZo.Common.LanguageTerminal.LTConnectionState state, string lastErrorMessage,
			SynchLTUsersResult lastSynchUsersResult, string lastSynchUsersErrorMessage, DateTime? lastSynchUsersTime,
			string mqsUuid)
		{
			ConnectionState = state;
			LastErrorMessage = lastErrorMessage;

			LastSynchUsersResult = lastSynchUsersResult;
			LastSynchUsersErrorMessage = lastSynchUsersErrorMessage;
			LastSynchUsersTime = lastSynchUsersTime;

			MQSUuid = mqsUuid;
		}
	}
}
