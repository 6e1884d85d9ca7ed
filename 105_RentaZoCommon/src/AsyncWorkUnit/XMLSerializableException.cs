namespace RentaZo.Common.AsyncWorkUnit
{
	using System;
	using System.Xml.Schema;
	using System.Xml.Serialization;

	using Bridarix.Utils;
	/// <summary>
	/// A maximum compatibility exception that extracts all exception properties that are needed to build
	/// a serializable, XML transferable error object.
	/// </summary>
	[Serializable]
	public class XMLSerializableException
	{
		public DateTime TimeStamp { get; set; }
		public string Message { get; set; }
		public string StackTrace { get; set; }
		/// <summary>
		/// Only message, stack trace and inner exceptions are kept, so the object can be
		/// transferred as XML.
		/// </summary>
		public XMLSerializableException InnerException { get; set; }

		/// <summary>
		/// Used by the framework to serialize when class is marked as [Serializable].
		/// </summary>
		public XMLSerializableException()
		{
			// TimeStamp is the local time at which this object was created, not the time the
			// exception was thrown.
			TimeStamp = DateTime.Now;
		}

		public XMLSerializableException(string Message)
			: this()
		{
			this.Message = Message;
		}

		public XMLSerializableException(Exception ex)
			: this(ex.Message)
		{
			StackTrace = ex.StackTrace;
			if (ex.InnerException != null)
				InnerException = new XMLSerializableException(ex.InnerException, false);
		}

		public XMLSerializableException(Exception ex, bool addInnerException)
			: this(ex.Message)
		{
			StackTrace = ex.StackTrace;
			// With true, the whole inner exception chain is copied recursively.
			if (addInnerException && ex.InnerException != null)
				InnerException = new XMLSerializableException(ex.InnerException, true);
		}

		public override string ToString()
		{
			return Message + StackTrace;
		}
	}
}
