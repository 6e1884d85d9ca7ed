using System;
using System.Runtime.Serialization;

namespace RentaZo.Common
{
	/// <summary>
	/// Raised by the server when a Language Terminal customer to add has a name that is already
	/// taken (in no part of the first commit; written from its caller, 120's AddNewCustomerForm).
	/// </summary>
	[Serializable]
	public class LTCustomerNameExistsException : Exception
	{
		public LTCustomerNameExistsException()
		{
		}

		protected LTCustomerNameExistsException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
