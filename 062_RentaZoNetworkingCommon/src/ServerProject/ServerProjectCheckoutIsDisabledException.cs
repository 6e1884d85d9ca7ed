using System;
using System.Runtime.Serialization;
using RentaZo.Common;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// The server project no longer allows checked-out copies, so a local copy cannot sync with it; a local copy's
	/// sync passes it on untouched. No part holds it: written from its caller (120's LocalCopySyncJob).
	/// </summary>
	[Serializable]
	public class ServerProjectCheckoutIsDisabledException : UserException
	{
		public ServerProjectCheckoutIsDisabledException()
			: base(ExceptionMessageSources.Server, "ServerProject.CheckoutIsDisabledException")
		{
		}

		/// <summary>
		/// Serialization constructor, for the exception to travel between server and client.
		/// </summary>
		protected ServerProjectCheckoutIsDisabledException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
