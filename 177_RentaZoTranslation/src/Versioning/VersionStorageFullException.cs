/*
 * Signals that a version store hit its size limit; the versioning code catches it to delete the
 * store and reset version info.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Translation.Versioning;

[Serializable]
public class VersionStorageFullException : ApplicationException
{
	public VersionStorageFullException()
		: base("Version storage size limit exceeded.")
	{
	}

	protected VersionStorageFullException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
