/*
 * Carries a chat failure reason through .NET runtime serialization by saving the reason enum under
 * the "reason" key alongside the base exception data.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.Chat
{
	[Serializable]
	public class ChatException : Exception
	{
		public enum ReasonEnum
		{
			NotConnectedToServerProject,
		};
		public readonly ReasonEnum Reason;

		public ChatException(ReasonEnum reason)
		{
			Reason = reason;
		}

		/// <summary>
		/// Reads Reason back from the same "reason" key that GetObjectData writes, so renaming one
		/// key without the other breaks deserialization.
		/// </summary>
		protected ChatException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			Reason = (ReasonEnum)info.GetValue("reason", typeof(ReasonEnum));
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("reason", Reason);
			base.GetObjectData(info, context);
		}
	}
}
