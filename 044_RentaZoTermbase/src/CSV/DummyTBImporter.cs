/*
 * Drives an import: pulls entries from an ITBParser until it returns null or the token is
 * cancelled, passes each error-free entry to importEntry, and counts imported, failed and
 * erroneous entries in the report. An exception from a single entry is logged and the loop goes
 * on. The base importEntry only warns about repeated entry IDs; subclasses override it to hand
 * entries to the import handler, which is committed or cancelled when Import ends.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server.CsvImport;

namespace RentaZo.Termbase.CSV
{
    /// <summary>
    /// <para>Reads all <see cref="ParsedTBEntry">TB entries</see> from a <see cref="ITBParser">TB parser</see>, and logs all the 
    /// conflicts found using a <see cref="TBImportReport">TBImportReport object</see>.</para>
    /// <para>But doesn't <see cref="ITBImportHandler.AddEntry(TBEntry)">add the entries</see> to a <see cref="ITBImportHandler">import handler</see></para>
    /// </summary>
    public class DummyTBImporter
    {
        protected readonly ITBParser tbParser;
        protected readonly ITBImportHandler importHandler;
        protected readonly TBImportReport report;
        /// <summary>
        /// IDs of entries already imported; -1 marks an entry without an ID and is never stored.
        /// </summary>
        protected readonly HashSet<int> usedEntryIds = new HashSet<int>();

        private static readonly string logSource = "TB Importer";

        public DummyTBImporter(ITBParser tbParser, TBImportReport report, ITBImportHandler importHandler)
        {
            this.tbParser = tbParser;
            this.report = report;
            this.importHandler = importHandler;
            report.ImportedEntryNum = report.FailedToImportEntryNum = 0;
        }

        protected virtual void importEntry(TBEntry entry)
        {
            // Runs before the current ID is added in Import, so only earlier entries are compared.
            if (entry.ID != -1 && usedEntryIds.Contains(entry.ID))
            {
                report.CollectLogEntry(TBImportErrorCode.DuplicateIds, "EntryID", entry.ID.ToString(), TBImportLogLevel.Warning);
            }
        }

        public TBImportReport Import(CancellationToken cancelToken)
        {
            try
            {
                // Disposing the parser at the end closes its file however the loop exits.
                using (tbParser)
                {   //Reading TB Entries
                    ParsedTBEntry parsedEntry;
                    // Cancellation is checked after the next entry is read, so the entry read when
                    // the flag is set is dropped. An exception thrown by ReadNextEntry is outside
                    // the inner try and leaves Import after the finally block has run.
                    while (((parsedEntry = tbParser.ReadNextEntry()) != null) && !cancelToken.Cancel)
                    {
                        try
                        {
                            if (parsedEntry.NoParsingError)
                            {
                                importEntry(parsedEntry.Entry);
                                if (parsedEntry.Entry.ID != -1)
                                    usedEntryIds.Add(parsedEntry.Entry.ID);
                                report.ImportedEntryNum++;
                            }
                            else
                            {
                                // Entries flagged by the parser count both as having errors and as
                                // failed.
                                report.EntryWithErrorNum++;
                                report.FailedToImportEntryNum++;
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.WriteError("TB Entry could not be imported: " + ex.Message, ex, logSource);

                            // A throwing importEntry leaves the ID out of usedEntryIds and does
                            // not count as imported.
                            report.FailedToImportEntryNum++;

                            report.WriteLogEntry(TBImportErrorCode.TBEntryCouldNotBeImported, "", "", TBImportLogLevel.Error,
                                String.Format("{0}: {1}", ex.GetType(), ex.Message),
                                parsedEntry.Entry.ID);
                        }

                    }
                    return report;
                }
            }
            finally
            {
                if (importHandler != null)
                {
                    // The handler is committed on every exit that is not a cancellation, including
                    // one caused by an exception.
                    if (cancelToken.Cancel)
                    {
                        importHandler.Cancel();
                    }
                    else
                    {
                        importHandler.Commit();
                    }
                }
            }
        }

    }

    /// <summary>
    /// A flag polled by Import between entries; other code sets Cancel to stop the loop.
    /// </summary>
    public class CancellationToken
    {
        public bool Cancel { get; set; }

        public CancellationToken()
        {
            Cancel = false;
        }
    }
}
