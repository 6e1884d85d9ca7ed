/*
 * Pairs a session Guid with batch-add parameter bytes; the parameterless constructor leaves them
 * default and null.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common
{
	public record BatchAddEntry_REQUEST(Guid sessionId, byte[] batchAddEntryParamsBytes)
	{
		public BatchAddEntry_REQUEST() : this(default, null) { }
	}
}
