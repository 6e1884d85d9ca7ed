/*
 * Carries an uploaded file id, a mapping id and the parameters for applying that mapping to the
 * file.
 */
using RentaZo.Common.Model;
using RentaZo.Termbase.Common.Server.CsvImport;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

public record BeginApplyCsvImportMappingToFile_REQUEST(Guid fileUploadId, Guid mappingId, ApplyCsvImportMappingToFileParams param)
{
    /// <summary>
    /// Gives Guid.Empty for both ids and a null param.
    /// </summary>
    public BeginApplyCsvImportMappingToFile_REQUEST() : this(default, default, null)
    {
    }
}
