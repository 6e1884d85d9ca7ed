/*
 * Message-only exception; handlers for InvalidOperationException also catch it.
 */
using System;

namespace RentaZo.NGTB;

public sealed class ReadOnlyException : InvalidOperationException
{
	public ReadOnlyException(string message) : base(message)
	{
	}
}
