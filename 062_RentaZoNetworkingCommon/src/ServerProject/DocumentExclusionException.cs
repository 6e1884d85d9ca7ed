/*
 * Serializable exception that takes only a message.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class DocumentExclusionException : Exception
	{
		/// <summary>
		/// NonSerialized, so the project guid is not written with the exception and comes back with
		/// its default value.
		/// </summary>
		[NonSerialized]
		public Guid ServerProjectGuid;

		public DocumentExclusionException(string message)
			: base(message)
		{
		}

		protected DocumentExclusionException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
