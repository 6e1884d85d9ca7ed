/*
 * Carries the tmGuid and a TMRepoQueryUpdateOptions for starting an export; the parameterless
 * constructor gives a default Guid and null options.
 */
using System;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Common.TMRepository;

namespace RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common
{
	public record BeginExportTMAndUpdateRepoQuery_REQUEST(Guid tmGuid, TMRepoQueryUpdateOptions options)
	{
		public BeginExportTMAndUpdateRepoQuery_REQUEST() : this(default, null) { }
	}
}
