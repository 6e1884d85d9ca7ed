/*
 * Exception type that carries no message or data of its own, so catch sites can tell it apart only
 * by its type.
 */
using System;
using System.Runtime.Serialization;
namespace RentaZo.Translation.Storage;

[Serializable]
public class DBMigrationRequiredException : Exception
{
	public DBMigrationRequiredException()
	{
	}

	protected DBMigrationRequiredException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
