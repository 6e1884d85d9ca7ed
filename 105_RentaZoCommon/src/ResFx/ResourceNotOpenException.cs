using System;

namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// Thrown when the data of a resource is asked for before the resource is opened.
	/// </summary>
	[Serializable]
	public class ResourceNotOpenException : UserException
	{
		public ResourceNotOpenException(ExceptionMessageSources messageSource, string stringID, params string[] arguments)
			: base(messageSource, stringID, arguments)
		{
		}
	}
}
