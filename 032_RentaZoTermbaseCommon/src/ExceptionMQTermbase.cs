using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

using RentaZo.Activator.Common;
using RentaZo.Common;

namespace RentaZo.Termbase.Common 
{
	#region Exceptions

	/// <summary>
	/// A TB-FILTER-cannot-be-deleted exception.  
	/// </summary>
	[Serializable()]
	public class DefaultTBFilterCanNotBeDeletedException : UserException
	{
		/// <summary>
		/// Creates a new instance of the DefaultTBFilterCanNotBeDeletedException class. 
		/// </summary>
		public DefaultTBFilterCanNotBeDeletedException()
			: base(ExceptionMessageSources.RentaZoResourceManager, "ServerTermbaseManager.QTerm.DefaultTBFilterCanNotBeDeletedException")
		{
		}		

		/// <summary>
		/// Constructor that implements ISerializable. Used by .NET framework to call when the actual object is needed.  
		/// </summary>
		/// <param name="info">The serialization information stored in a SerializationInfo object.</param>
		/// <param name="context">The source and the destination for the serialized object.</param>
		protected DefaultTBFilterCanNotBeDeletedException(SerializationInfo info, StreamingContext context) : base(info, context) { } 
	}

	/// <summary>
	/// Invalid filter exception.
	/// </summary>
	[Serializable()]
	public class InvalidTBFilterException : UserException
	{
		/// <summary>
		/// Creates a new instance of the InvalidTBFilterException class. 
		/// </summary>
		public InvalidTBFilterException()
			: base(ExceptionMessageSources.RentaZoResourceManager, "ServerTermbaseManager.QTerm.InvalidFilterException")
		{
		}

		/// <summary>
		/// Constructor that implements ISerializable. Used by .NET framework to call when the actual object is needed.  
		/// </summary>
		/// <param name="info">The serialization information stored in a SerializationInfo object.</param>
		/// <param name="context">The source and the destination for the serialized object.</param>
		protected InvalidTBFilterException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}


	/// <summary>
	/// This exception applies when user tries to save termbase entry that was changed in the DB 
	/// in the meantime (e.g. by another user)
	/// </summary>
	[Serializable()]
	public class TBConcurrencyException: TBException
	{
		/// <summary>
		/// Creates a new instance of the TBConcurrencyException class. 
		/// </summary>
		/// <param name="message">short description about error</param>		
		/// <param name="code">internal termbase error code.</param>
		public TBConcurrencyException(string message, int code) : base(message, code) { }
		/// <summary>
		/// Constructor that implements ISerializable. Used by .NET framework to call when the actual object is needed.  
		/// </summary>
		/// <param name="info">The serialization information stored in a SerializationInfo object.</param>
		/// <param name="context">The source and the destination for the serialized object.</param>
		protected TBConcurrencyException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	} // class TBConcurrencyException

	/// <summary>
	/// This exception applies when user tries to add a not null meta value of key-value pair to the readOnly Termbase
	/// </summary>
	[Serializable()]
	public class TBReadOnlyException : TBException
	{
		/// <summary>
		/// Creates a new instance of the TBReadOnlyException class. 
		/// </summary>
		/// <param name="message">short description about error</param>		
		/// <param name="code">internal termbase error code.</param>
		public TBReadOnlyException(string message, int code) : base(message, code) { }
		// 044's TBOperationsHelper throws it with the message only (code -1, as TBExclusionException).
		public TBReadOnlyException(string message) : base(message) { }
		/// <summary>
		/// Constructor that implements ISerializable. Used by .NET framework to call when the actual object is needed.  
		/// </summary>
		/// <param name="info">The serialization information stored in a SerializationInfo object.</param>
		/// <param name="context">The source and the destination for the serialized object.</param>
		protected TBReadOnlyException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	} // class TBReadOnlyException

	/// <summary>
	/// This exception applies when user tries to read entry that is exluded from the Termbase
	/// </summary>
	[Serializable()]
	public class TBExclusionException : TBException
	{
		/// <summary>
		/// Creates a new instance of the TBExclusionException class.
		/// The code for this constructor overload is fixed at -1; should you be unable to infer the reason for the error, use the other one. 
		/// </summary>
		/// <param name="message">short description about error</param>		
		public TBExclusionException(string message) : base(message) { }
		/// <summary>
		/// Creates a new instance of the TBExclusionException class. 
		/// </summary>
		/// <param name="message">short description about error</param>		
		/// <param name="code">internal termbase error code.</param>
		public TBExclusionException(string message, int code) : base(message, code) { }
		/// <summary>
		/// Constructor that implements ISerializable. Used by .NET framework to call when the actual object is needed.  
		/// </summary>
		/// <param name="info">The serialization information stored in a SerializationInfo object.</param>
		/// <param name="context">The source and the destination for the serialized object.</param>
		protected TBExclusionException(SerializationInfo info, StreamingContext context) : base(info, context) { }		
	}


	/// <summary>
	/// This exception applies when TB engine found that index has been corrupted
	/// </summary>
	[Serializable()]
	public class TBCorruptIndexException: TBException
	{
		/// <summary>
		/// Creates a new instance of the TBCorruptIndexException class. 
		/// </summary>
		/// <param name="message">short description about error</param>		
		/// <param name="code">internal termbase error code.</param>
		public TBCorruptIndexException(string message, int code) : base(message, code) { }
		public TBCorruptIndexException(string message) : base(message) { }
		/// <summary>
		/// Constructor that implements ISerializable. Used by .NET framework to call when the actual object is needed.  
		/// </summary>
		/// <param name="info">The serialization information stored in a SerializationInfo object.</param>
		/// <param name="context">The source and the destination for the serialized object.</param>
		protected TBCorruptIndexException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	} // class TBCorruptIndexException

	/// <summary>
	/// This exception applies when version problem is detected
	/// </summary>
	[Serializable()]
	public class TBVersionException: TBException
	{
		/// <summary>
		/// If set to true, the termbase version is older than the supported, so in this case
		/// you can call a conversion method to upgrade the termbase to the current version
		/// </summary>
		public readonly bool Legacy;

		/// <summary>
		/// Creates a new instance of the TBVersionException class. 
		/// </summary>
		/// <param name="message">short description about error</param>		
		/// <param name="code">internal termbase error code.</param>	
		/// <param name="legacy">success status flag</param>
		public TBVersionException(string message, int code, bool legacy) : base(message, code) 
		{ 
			// Legacy is readonly. It is set only here and in the deserializing constructor.
			Legacy =  legacy;
		}
		/// <summary>
		/// Constructor that implements ISerializable. Used by .NET framework to call when the actual object is needed.  
		/// </summary>
		/// <param name="info">The serialization information stored in a SerializationInfo object.</param>
		/// <param name="context">The source and the destination for the serialized object.</param>
		protected TBVersionException(SerializationInfo info, StreamingContext context) : base(info, context) 
		{ 
			// The key must match the one written in GetObjectData. A stream lacking it makes
			// GetBoolean throw SerializationException.
			Legacy = info.GetBoolean("Legacy");
		} 

		/// <summary>
		/// Method that implements ISerializable. Used by .NET framework to call when the actual object is needed.  
		/// </summary>
		/// <param name="info">The serialization information stored in a SerializationInfo object.</param>
		/// <param name="context">The source and the destination for the serialized object.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Without this override Legacy would not be written, and the deserializing constructor
			// above would fail to find it.
			info.AddValue("Legacy", Legacy);
			// The base call stores Code and the standard exception state. Omitting it would lose
			// the message and the reason code when the exception crosses a serialization boundary.
			base.GetObjectData(info, context);
		}
	} // class TBVersionException

	#endregion Exceptions
}
