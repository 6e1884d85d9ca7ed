using System;
using System.Runtime.Serialization;

namespace RentaZo.Common
{
	/// <summary>
	/// Raised when an object is used exclusively elsewhere (or may not be used here) and cannot be opened or added.
	/// </summary>
	[Serializable]
	public class ExclusionException : Exception
	{
		public ExclusionException(string objectName)
			: base(objectName)
		{
		}

		protected ExclusionException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
