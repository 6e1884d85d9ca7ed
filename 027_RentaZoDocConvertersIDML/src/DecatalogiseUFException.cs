/*
 * Defines a message-less serializable exception whose second constructor restores instances from
 * serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.DocConverters.IDML
{
	[Serializable]
	class DecatalogiseUFException : Exception
	{
		public DecatalogiseUFException()
		{
		}

		public DecatalogiseUFException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
