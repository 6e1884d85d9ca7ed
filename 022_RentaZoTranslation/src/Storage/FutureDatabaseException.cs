/*
 * Exception with no message or data of its own, recognized only by its type and deserialized
 * through the base constructor.
 */
using System;
using System.Runtime.Serialization;
namespace RentaZo.Translation.Storage;

[Serializable]
public class FutureDatabaseException : Exception
{
	public FutureDatabaseException()
	{
	}

	protected FutureDatabaseException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
