using System;
using Bridarix.Utils;
using RentaZo.Termbase.Common.Server.CsvImport;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.CSV
{
    /// <summary>
    /// Reads all TB entries from a TB parser, and logs all the conflicts found using a TBImportReport object.
    /// </summary>
    public class ExtendingTBImporter: DummyTBImporter
    {
        /// <summary>
        /// Entries are really added to the import handler; duplicate IDs within the file are
        /// skipped.
        /// </summary>
        public ExtendingTBImporter(ITBParser parser, TBImportReport report, ITBImportHandler importHandler)
            : base(parser, report, importHandler) { }

        protected override void importEntry(TBEntry entry)
        {
            // Unlike the base class, -1 is not excluded here, but -1 is never added to
            // usedEntryIds, so an entry with no ID is never treated as a duplicate.
            if (usedEntryIds.Contains(entry.ID)) // the entry with the given id already exitsts
            {
                report.CollectLogEntry(TBImportErrorCode.EntryIdAlreadyExists,
                    "EntryID", entry.ID.ToString(), TBImportLogLevel.Warning);
                return;
            }
            importHandler.AddEntry(entry);
        }
    }
}
