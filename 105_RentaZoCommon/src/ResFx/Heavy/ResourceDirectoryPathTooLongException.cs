using System;
using System.Runtime.Serialization;

namespace RentaZo.Common.ResFx.Heavy
{
	/// <summary>
	/// Raised when a resource directory path leaves no room for the resource's internal files.
	/// </summary>
	[Serializable]
	public class ResourceDirectoryPathTooLongException : UserException
	{
		public ResourceDirectoryPathTooLongException(ExceptionMessageSources messageSource, string stringID, params string[] arguments)
			: base(messageSource, stringID, arguments)
		{
		}

		protected ResourceDirectoryPathTooLongException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
