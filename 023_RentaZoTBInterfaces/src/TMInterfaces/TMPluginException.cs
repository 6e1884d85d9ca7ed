using System;
using System.Runtime.Serialization;
using RentaZo.Addins.Common.Framework;

namespace RentaZo.TMInterfaces
{
	/// <summary>A TM plug-in error: the message is shown localized, englishMessage goes to the log.</summary>
	[Serializable]
	public class TMPluginException : AddinLocalizedException
	{
		public TMPluginException(string message, string englishMessage, Exception innerException)
			: base(message, englishMessage, innerException)
		{
		}

		protected TMPluginException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
