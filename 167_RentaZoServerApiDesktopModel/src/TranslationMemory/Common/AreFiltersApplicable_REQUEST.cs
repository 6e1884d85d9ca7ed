/*
 * Pairs a Guid with filter-list bytes; the parameterless constructor leaves both unset.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common
{
	public record AreFiltersApplicable_REQUEST(Guid guid, byte[] fList)
	{
		public AreFiltersApplicable_REQUEST() : this(default, null) { }
	}
}
