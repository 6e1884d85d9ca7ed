using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using RentaZo.Common.Activation;

#nullable enable

namespace RentaZo.Common.Application {
	using RentaZo.Common.Application;

	/// <summary>
	/// thrown when bug identification is impossible; but the error was caused by a term base 
	/// </summary>
	[Serializable]
	public class TBIdentifiedException : IdentifiedException
	{
		override protected string srcName() { return "TB"; }

        public TBIdentifiedException(String? url, String? src, String? message, Exception? innerException)
            : base(url, src, message, innerException) { }

        public TBIdentifiedException(String? url, Guid tbGuid, String src, String? message, Exception? innerException)
            : base(url, tbGuid, src, message, innerException) { }

		protected TBIdentifiedException(SerializationInfo info, StreamingContext context) : base(info, context) {}

		public override void GetObjectData(SerializationInfo? info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}
		/// <summary>
		/// Creates a new TBException with url and message
		/// </summary>
		/// <param name="url"></param>
		/// <param name="message"></param>
		/// <param name="innerException"></param>
		/// <returns></returns>
		public static TBIdentifiedException CreateFromUrl(String url, String message, Exception innerException)
		{
			return new TBIdentifiedException(url, null, message, innerException);
		}
		/// <summary>
		/// Creates a new TBException with source TB name and message
		/// </summary>
		/// <param name="tb">Name of the TB</param>
		/// <param name="message"></param>
		/// <param name="innerException"></param>
		/// <returns></returns>
		public static TBIdentifiedException CreateFromTB(String tb, String message, Exception innerException)
		{
			return new TBIdentifiedException(null, tb, message, innerException);
		}
		/// <summary>
		/// Creates a new TBException with url, source TB name and message
		/// </summary>
		/// <param name="url"></param>
		/// <param name="tb"></param>
		/// <param name="message"></param>
		/// <param name="innerException"></param>
		/// <returns></returns>
		public static TBIdentifiedException CreateFromAll(String url, String tb, String message, Exception innerException)
		{
			return new TBIdentifiedException(url, tb, message, innerException);
		}
		/// <summary>
		/// Creates a TB exception from all information
		/// </summary>
		/// <param name="url"></param>
		/// <param name="tb"></param>
		/// <param name="message"></param>
		/// <param name="innerException"></param>
		/// <returns></returns>
		public static TBIdentifiedException CreateFromAll(String url, Guid tbGuid, String tb, String message, Exception innerException)
		{
			return new TBIdentifiedException(url, tbGuid, tb, message, innerException);
		}

	}

	/// <summary>
	/// The TB is requested by its guid from a soap method, however the requested tb is not on the server. Either never was,
	/// or it was, and is now deleted.
	/// </summary>
	[Serializable]
	public class TBNotRegisteredOnServerException : TBIdentifiedException
	{

		public TBNotRegisteredOnServerException(String url, Guid src, String message, Exception innerException) : 
			base(url, "Guid: " + src.ToString(), message, innerException)
		{
			// Set again explicitly because the base constructor used here has no guid parameter
			// and would leave it empty.
			Guid = src;
		}

		protected TBNotRegisteredOnServerException(SerializationInfo info, StreamingContext context) : base(info, context) { }

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

		/// <summary>
		/// Creates a TBNotRegisteredOnServerException with no url. 
		/// </summary>
		/// <param name="tb">Guid of the TBoInfo</param>
		/// <param name="message"></param>
		/// <param name="innerException"></param>
		/// <returns></returns>
		public static TBNotRegisteredOnServerException CreateFromTB(Guid tb, String message, Exception innerException)
		{
			return new TBNotRegisteredOnServerException(null, tb, message, innerException);
		}
		/// <summary>
		/// Creates a TBNotRegisteredOnServerException from all information
		/// </summary>
		/// <param name="url"></param>
		/// <param name="tb"></param>
		/// <param name="message"></param>
		/// <param name="innerException"></param>
		/// <returns></returns>
		public static TBNotRegisteredOnServerException CreateFromAll(String url, Guid tb, String message, Exception innerException)
		{
			return new TBNotRegisteredOnServerException(url, tb, message, innerException);
		}
	}


}

namespace RentaZo.Common.Application {
	/// <summary>
	/// thrown when bug identification is impossible; but the error was caused by a translation memory 
	/// </summary>
	[Serializable]
	public class TMIdentifiedException : IdentifiedException
	{
		override protected string srcName() { return "TM"; }

        public TMIdentifiedException(String url, Guid tmGuid, String tmName, String? message, Exception? innerException) 
			: base(url, tmGuid, tmName, message ?? "", innerException) {}

		protected TMIdentifiedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
		
		public override void GetObjectData(SerializationInfo? info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

		/// <summary>
		/// Creates a TM exception by the reason TMName and the optionalinnerexception. Creates an empty guid as this constructor has no information about the Guid of the hypothetical TM.
		/// </summary>
		/// <param name="tmName">the tm name as reason</param>
		/// <param name="innerException">the possible innerexception</param>
		/// <returns></returns>
		public static TMIdentifiedException CreateFromTM(String tmName, String message, Exception innerException)
		{
			return new TMIdentifiedException(null, Guid.Empty, tmName, message, innerException);
		}

		/// <summary>
		/// Creates a TM exception from all information
		/// </summary>
		/// <param name="url"></param>
		/// <param name="tmGuid"></param>
		/// <param name="tmName"></param>
		/// <param name="message"></param>
		/// <param name="innerException"></param>
		/// <returns></returns>
		public static TMIdentifiedException CreateFromAll(String url, Guid tmGuid, String tmName, String message, Exception innerException)
		{
			return new TMIdentifiedException(url, tmGuid, tmName, message, innerException);
		}

	}

	/// <summary>
	/// The TM is requested by its guid from a soap method, however the requested tm is not on the server. Either never was,
	/// or it was, and is now deleted.
	/// </summary>
	[Serializable]
	public class TMNotRegisteredOnServerException : TMIdentifiedException
	{
		public bool RegisteredButDeleted;

		public TMNotRegisteredOnServerException(String url, Guid src, bool registeredButDeleted, String message, Exception innerException) : 
			base(url, src, "Guid: " + src.ToString(), message, innerException)
		{
			Guid = src;
			RegisteredButDeleted = registeredButDeleted;
		}

		protected TMNotRegisteredOnServerException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Must match the key written in GetObjectData; older payloads without it would fail to
			// deserialize.
			RegisteredButDeleted = (bool)info.GetValue("RegisteredButDeleted", typeof(bool))!;
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Written before the base data, which adds url, source and guid.
			info.AddValue("RegisteredButDeleted", RegisteredButDeleted, RegisteredButDeleted.GetType());
			base.GetObjectData(info, context);
		}

		/// <summary>
        /// Creates a TMNotRegisteredOnServerException from all information
        /// </summary>
        /// <param name="url"></param>
        /// <param name="tb"></param>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        /// <returns></returns>
        public static TMNotRegisteredOnServerException CreateFromAll(String url, Guid tb, bool registeredButDeleted, String message, Exception innerException)
		{
			return new TMNotRegisteredOnServerException(url, tb, registeredButDeleted, message, innerException);
		}
	}
}
