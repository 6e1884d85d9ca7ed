/*
 * Serializable exception that passes a localized message, an English message and an optional inner
 * exception to its base, with a serialization constructor for deserializing.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Addins.Common.Framework;

namespace RentaZo.MTInterfaces
{
	[Serializable]
    public class MTException : AddinLocalizedException
	{
		public MTException(string message, string englishMessage, Exception innerException = null)
			: base(message, englishMessage, innerException)
		{
		}

		public MTException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
