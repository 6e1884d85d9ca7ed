/*
 * Declares termbase request records, each pairing a Guid with a payload; every one also has a
 * parameterless constructor chaining to default values, so it can be built empty and then filled
 * through its init properties.
 */
using System;

#nullable enable
namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common
{
	#region api

	public record AddEntry_REQUEST(Guid guid, RentaZo.Termbase.Common.TBEntry? entry, Guid projectGuid)
	{
		public AddEntry_REQUEST() : this(default, null, default)
		{
		}
	}

	public record ApplyCsvImportMappingToFile_REQUEST(Guid fileUploadId, Guid mappingId, RentaZo.Termbase.Common.Server.CsvImport.ApplyCsvImportMappingToFileParams param)
	{
		/// <summary>
		/// The null! silences the nullable warning: param is declared non-nullable, yet an empty
		/// instance holds null until it is set.
		/// </summary>
		public ApplyCsvImportMappingToFile_REQUEST() : this(default, default, null!)
		{
		}
	}

	public record ApproveEntry_REQUEST(Guid guid, RentaZo.Termbase.Common.TBEntry? entry)
	{
		public ApproveEntry_REQUEST() : this(default, null)
		{
		}
	}

	public record BatchLookup_REQUEST(Guid sessionId, RentaZo.Termbase.Common.Server.BatchLookupRequest request)
	{
		public BatchLookup_REQUEST() : this(default, null!)
		{
		}
	}

	#endregion
}
