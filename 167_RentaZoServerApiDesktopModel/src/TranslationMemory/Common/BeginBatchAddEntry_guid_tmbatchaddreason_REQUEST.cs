/*
 * Carries the tmGuid and a TMBatchAddReason for starting a batch add; the parameterless
 * constructor sets both to their default values.
 */
using System;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common
{
	public record BeginBatchAddEntry_guid_tmbatchaddreason_REQUEST(Guid tmGuid, TMBatchAddReason reason)
	{
		public BeginBatchAddEntry_guid_tmbatchaddreason_REQUEST() : this(default, default) { }
	}
}
