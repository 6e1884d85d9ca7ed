using System;
using System.Runtime.Serialization;

namespace RentaZo.Common
{
	/// <summary>
	/// Raised when no licence is free for the operation.
	/// </summary>
	[Serializable]
	public class NoLicenseIsAvailableException : Exception
	{
		public NoLicenseIsAvailableException(string message)
			: base(message)
		{
		}

		protected NoLicenseIsAvailableException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
