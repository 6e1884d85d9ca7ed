/*
 * An exception carrying, beside its message, another type's name as a string, which survives
 * runtime serialization by being stored under the "OriginalType" key.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.Exceptions
{
	[Serializable]
	public class DocumentSyncException : Exception
	{
		public string OriginalType { get; set; }

		public DocumentSyncException(string message, string originalType) : base(message)
		{
			OriginalType = originalType;
		}

		protected DocumentSyncException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			OriginalType = info.GetString("OriginalType");
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// This key must match the one the protected constructor reads, or deserialized
			// instances lose OriginalType.
			info.AddValue("OriginalType", OriginalType);
			base.GetObjectData(info, context);
		}
	}
}
