/*
 * Reads parsed entries one at a time and tells whether the mapping allows importing a named meta
 * at a given level.
 */
using System;
using RentaZo.Termbase.Common.Server.CsvImport;

namespace RentaZo.Termbase.CellBased.Import.Csv.Generic.Parsers
{
    public interface ITermbaseSimpleParser : IDisposable
    {
        ParsedTBEntry ReadNextEntry();

        bool MappingAllowsImportMeta(string metaName, TBMetaLevel level);
    }
}
