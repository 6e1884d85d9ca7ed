/*
 * Base exception for project filesystem errors. It carries a message source and a string id
 * instead of literal text. Its constructors forward to UserException, one with an inner exception
 * and one for deserialization.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject.OnlineProjectFilesystem
{
	[Serializable]
	public class ProjectFilesystemIOException : UserException
	{
		public ProjectFilesystemIOException(ExceptionMessageSources messageSource, string stringID)
			: base(messageSource, stringID)
		{
		}

		public ProjectFilesystemIOException(ExceptionMessageSources messageSource, string stringID, Exception inner)
			: base(messageSource, stringID, inner)
		{
		}

		protected ProjectFilesystemIOException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
