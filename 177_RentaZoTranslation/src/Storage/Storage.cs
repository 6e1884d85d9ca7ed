/*
 * Declares two serializable exception types that carry no message or data of their own; each
 * offers a parameterless constructor and a protected serialization constructor.
 */
using System;
using System.Data.SqlServerCe;
using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace RentaZo.Translation.Storage
{
	[Serializable]
	public class FutureDatabaseException : Exception
	{
		public FutureDatabaseException()
		{
		}

		/// <summary>
		/// Lets the runtime rebuild this exception from serialized data, handing the stored state
		/// to Exception.
		/// </summary>
		protected FutureDatabaseException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}

	[Serializable]
	public class DBMigrationRequiredException : Exception
	{
		public DBMigrationRequiredException()
		{
		}

		protected DBMigrationRequiredException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
