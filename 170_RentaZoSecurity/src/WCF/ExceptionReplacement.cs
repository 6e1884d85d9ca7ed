/*
 * Serializable wrapper carrying an exception as an opaque byte array; the constructor rejects a
 * null array.
 */
using System;

namespace RentaZo.Security.WCF
{
	[Serializable]
	public class ExceptionReplacement
	{
		public readonly byte[] SerializedException;

		public ExceptionReplacement(byte[] serializedException)
		{
			if (serializedException == null)
				throw new ArgumentNullException("serializedException");

			this.SerializedException = serializedException;
		}
	}
}
