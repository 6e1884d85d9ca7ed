/*
 * Defines a serializable ApplicationException that may carry a message, with a third constructor
 * that restores an instance from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.DocConverters.IDML
{
	[Serializable]
	class UnknownIDRelatedExportException : ApplicationException
	{
		public UnknownIDRelatedExportException()
		{
		}
		public UnknownIDRelatedExportException(string message) : base(message)
		{
		}
		public UnknownIDRelatedExportException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
