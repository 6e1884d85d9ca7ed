using System;
using System.Runtime.Serialization;
using RentaZo.Addins.Common.Framework;

namespace RentaZo.TBInterfaces
{
	/// <summary>
	/// A termbase plug-in error: the message is shown localized, englishMessage goes to the log.
	/// </summary>
	[Serializable]
	public class TBAddinException : AddinLocalizedException
	{
		public TBAddinException(string message, string englishMessage, Exception innerException)
			: base(message, englishMessage, innerException)
		{
		}

		protected TBAddinException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
