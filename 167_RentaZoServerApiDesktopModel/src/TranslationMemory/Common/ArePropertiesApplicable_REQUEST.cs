/*
 * Pairs a Guid with metadata bytes; the parameterless constructor gives a default Guid and null
 * bytes.
 */
using System;

namespace RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common
{
	public record ArePropertiesApplicable_REQUEST(Guid guid, byte[] metadata)
	{
		public ArePropertiesApplicable_REQUEST() : this(default, null) { }
	}
}
