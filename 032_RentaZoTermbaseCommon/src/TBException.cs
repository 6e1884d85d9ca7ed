using System;


using System.Runtime.Serialization;

namespace RentaZo.Termbase.Common
{
	#region Exceptions

	/// <summary>
	/// Describes a general, termbase-related exception
	/// </summary>
	[Serializable()]
	public class TBException: ApplicationException {
		/// <summary>
		/// Reason code
		/// </summary>
		public readonly int Code;
		/// <summary>
		/// Creates a new instance of the TBException class.
		/// The code for this constructor overload is fixed at -1; should you be unable to infer the reason for the error, use the other one. 
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public TBException(string message) : base(message) 
		{
			// -1 marks a reason that could not be determined.
			Code = -1;
		}
		/// <summary>
		/// Creates a new instance of the TBException class. 
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="code">Code that describes the error.</param>
		public TBException(string message, int code) : base(message) 
		{
			Code = code;		
		} 
		/// <summary>
		/// Constructor that implements ISerializable. Used by .NET framework to call when the actual object is needed.  
		/// </summary>
		/// <param name="info">The serialization information stored in a SerializationInfo object.</param>
		/// <param name="context">The source and the destination for the serialized object.</param>
		protected TBException(SerializationInfo info, StreamingContext context) : base(info, context) { 
			// The key must match the one written in GetObjectData. A stream without it throws
			// SerializationException.
			Code = info.GetInt32("Code");
		}

		/// <summary>
		/// Method that implements ISerializable. Used by .NET framework to call when the actual object is needed.  
		/// </summary>
		/// <param name="info">The serialization information stored in a SerializationInfo object.</param>
		/// <param name="context">The source and the destination for the serialized object.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Subclasses that override this must call the base so Code is stored, as
			// TBVersionException does.
			info.AddValue("Code", Code);
			// The base writes the message and the rest of the standard exception state.
			base.GetObjectData(info, context);
		}
	}

	#endregion Exceptions

}
