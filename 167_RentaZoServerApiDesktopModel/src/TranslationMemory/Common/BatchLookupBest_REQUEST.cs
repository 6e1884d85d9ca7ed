/*
 * Pairs a session Guid with batch-lookup parameter bytes; the parameterless constructor leaves
 * them default and null.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common
{
	public record BatchLookupBest_REQUEST(Guid sessionId, byte[] batchLookupParamsBytes)
	{
		public BatchLookupBest_REQUEST() : this(default, null) { }
	}
}
