/*
 * Exception type for a cell location that cannot be found, with the four usual constructors,
 * including the serialization constructor that the Serializable attribute pairs with.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.DocConverters.MuLiDelimited
{
	[Serializable]
	internal class CellLocationNotFoundException : Exception
	{
		public CellLocationNotFoundException()
		{
		}

		public CellLocationNotFoundException(string message) : base(message)
		{
		}

		public CellLocationNotFoundException(string message, Exception innerException) : base(message, innerException)
		{
		}

		public CellLocationNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
