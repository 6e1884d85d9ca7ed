/*
 * An exception that carries, besides its message, a type-name string, and keeps it through binary
 * serialization.
 */
using RentaZo.Muse.Common;
using System;
using System.Runtime.Serialization;

namespace RentaZo.Muse.GUI
{
	[Serializable]
	public class MuseLookupException : Exception
	{
		public string OriginalType { get; init; }

		public MuseLookupException(string message, string originalType)
			: base(message)
		{
			OriginalType = originalType;
		}

		/// <summary>
		/// Serialization
		/// </summary>
		protected MuseLookupException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The key must match the one written in GetObjectData, or deserialization fails to
			// find the value.
			OriginalType = info.GetString("OriginalType");
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Written before the base data, under the same key the serialization constructor reads
			// back.
			info.AddValue("OriginalType", OriginalType);
			base.GetObjectData(info, context);
		}
	}
}
