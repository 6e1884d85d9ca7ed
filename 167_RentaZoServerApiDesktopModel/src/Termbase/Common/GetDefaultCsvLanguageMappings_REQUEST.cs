/*
 * Groups an upload Guid, a termbase Guid and mapping parameters; since both Guids share a type,
 * swapping them in the positional constructor still compiles.
 */
using RentaZo.Termbase.Common.Server.CsvImport;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common
{
    public record GetDefaultCsvLanguageMappings_REQUEST(
        System.Guid fileUploadId,
        System.Guid tbId,
        RentaZo.Termbase.Common.Server.CsvImport.GetDefaultCsvLanguageMappingsParams param)
    {
        public GetDefaultCsvLanguageMappings_REQUEST() : this(default(System.Guid), default(System.Guid), null)
        {
        }
    }
}
