/*
 * Pairs the tmguid with parameter bytes; the parameterless constructor leaves both unset.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common
{
	public record AddEntry_REQUEST(Guid tmguid, byte[] addEntryParamsBytes)
	{
		public AddEntry_REQUEST() : this(default, null) { }
	}
}
