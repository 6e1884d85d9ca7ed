/*
 * A SecurityException for callers the server has not authenticated; the parameterless form uses a
 * fixed access-denied message.
 */
using System;
using System.Runtime.Serialization;
using System.Security;


namespace RentaZo.Security
{
	[Serializable]
	public class NotAuthenticatedSecurityException : SecurityException
	{
		public NotAuthenticatedSecurityException(string msg) : base(msg)
		{
		}

		public NotAuthenticatedSecurityException() : base("You are not authenticated by the server, access denied.")
		{
		}

		protected NotAuthenticatedSecurityException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
