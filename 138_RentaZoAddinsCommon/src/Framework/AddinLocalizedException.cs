/*
 * Exception that carries a second, English message next to the main message and stores it during
 * serialization under the key "MessageEnglish". When IsCritical reports the inner exception as
 * critical, a new Exception holding only its ToString text is kept in its place, and the English
 * message gets a prefix saying so.
 */
using System;
using System.Runtime.Serialization;
using Bridarix.Utils.Application.ErrorHandling;

namespace RentaZo.Addins.Common.Framework
{
	[Serializable]
	public class AddinLocalizedException : Exception
	{
		public readonly string MessageEnglish;

		protected AddinLocalizedException(string message, string messageEnglish, Exception innerException)
			: base(message, innerException.IsCritical() ? new Exception(innerException.ToString())
				: innerException)
		{
			this.MessageEnglish = messageEnglish;
			if (innerException.IsCritical())
			{
				this.MessageEnglish = "Occrued exception is considerd critical.\n" + this.MessageEnglish;
			}
		}

		protected AddinLocalizedException(
			System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
			this.MessageEnglish = info.GetString("MessageEnglish");
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
				throw new ArgumentNullException("info");

			info.AddValue("MessageEnglish", this.MessageEnglish);

			base.GetObjectData(info, context);
		}
	}
}
