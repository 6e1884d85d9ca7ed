/*
 * Carries an array of LookupServerInfo and a TMBatchLookupReason for starting a batch lookup; the
 * parameterless constructor leaves the array null and the reason at its default.
 */
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common
{
	public record BeginBatchLookupBest_lookupserverinfoii_tmbatchlookupreason_REQUEST(LookupServerInfo[] lookupServerInfos, TMBatchLookupReason reason)
	{
		public BeginBatchLookupBest_lookupserverinfoii_tmbatchlookupreason_REQUEST() : this(null, default) { }
	}
}
