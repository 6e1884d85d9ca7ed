/*
 * Pairs a mappingName with a tbId; the parameterless constructor sets null and Guid.Empty.
 */
namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common;

using System;

public record CsvImportMappingNameExists_REQUEST(
    string mappingName,
    Guid tbId)
{
    public CsvImportMappingNameExists_REQUEST() : this(null, default)
    {
    }
}
