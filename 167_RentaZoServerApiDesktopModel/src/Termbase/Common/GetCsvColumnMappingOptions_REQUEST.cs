/*
 * Combines a termbase Guid with column-mapping parameters; the parameterless constructor leaves
 * the parameters null, and they can be set afterward through the init-only property, for example
 * in a with expression.
 */
using RentaZo.Termbase.Common.Server.CsvImport;
using System;

namespace RentaZo.Server.Api.Desktop.Model.Termbase.Common
{
    public record GetCsvColumnMappingOptions_REQUEST(System.Guid tbGuid, RentaZo.Termbase.Common.Server.CsvImport.GetCsvColumnMappingOptionsParams param)
    {
        public GetCsvColumnMappingOptions_REQUEST() : this(default(System.Guid), null)
        {
        }
    }
}
