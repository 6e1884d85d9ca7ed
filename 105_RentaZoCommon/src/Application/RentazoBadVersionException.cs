using System;

namespace RentaZo.Common.Application
{
	/// <summary>
	/// Thrown when the client and the server does not accord on what version they speak.
	/// </summary>
	public class RentazoBadVersionException: RentazoAppException
	{
		
		/// <summary>
		/// standard constructor of the exception
		/// </summary>
		/// <param name="message">message to be displayed ont he UI</param>
		public RentazoBadVersionException (string message): base (message) {}

		/// <summary>
		/// standard constructor of the exception
		/// </summary>
		/// <param name="message">message to be displayed on the UI</param>
		/// <param name="internalexception">the internal exception</param>
		public RentazoBadVersionException (string message, Exception internalexception) : base (message, internalexception ) {}
	}
}
