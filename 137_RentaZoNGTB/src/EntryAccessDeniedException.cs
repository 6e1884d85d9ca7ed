/*
 * Message-only exception; derives from InvalidOperationException, so handlers for that type catch
 * it.
 */
using System;

namespace RentaZo.NGTB;

public sealed class EntryAccessDeniedException : InvalidOperationException
{
	public EntryAccessDeniedException(string message) : base(message)
	{
	}
}
