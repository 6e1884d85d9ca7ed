using System;
using System.Runtime.Serialization;

namespace RentaZo.Common
{
	/// <summary>
	/// Raised when a resource to create or register already exists.
	/// </summary>
	[Serializable]
	public class ResouceAlreadyExistsException : UserException
	{
		public ResouceAlreadyExistsException(ExceptionMessageSources messageSource, string stringID, params string[] arguments)
			: base(messageSource, stringID, arguments)
		{
		}

		protected ResouceAlreadyExistsException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
