/*
 * Sets out the contract for termbase import parsers: Init and Import, with progress, log output
 * and results reported through events rather than return values. A parser can write its settings
 * into a job state and be set up again from such a state. The delegates fix each event's
 * arguments, and the enum names the source formats.
 */
using RentaZo.Termbase.CellBased.Import.Csv.Generic.Parsers;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server.CsvImport;

namespace RentaZo.Termbase.General.Import
{
    public enum TermbaseImportType
    {
        TMX,
        CSV,
        Excel,
        Multiterm,
        TBX,
        // The name 209's TBImporter uses.
        Tmx = TMX
    }

    public interface ITermbaseParser
    {
        bool Init();
        void Import();

        event ImportStartedEventHandler ImportStarted;
        event ImportFinishedEventHandler ImportFinished;
        event EntryImportedEventHandler EntryImported;
        event SectionProcessedEventHandler SectionProcessed;
        event PhaseStartedEventHandler PhaseStarted;
        event PhaseFinishedEventHandler PhaseFinished;
        event FinalMessageEventHandler FinalMessage;
        event LogMessageEventHandler LogMessage;
        event LogWarningEventHandler LogWarning;

        void SetProgressContext(RentaZo.Common.IProgressContext progressContext);

        int Phases { get; }

        bool PreProcessingFinished { get; }

        /// <summary>
        /// Write-only, so the parser receives a handler that callers cannot read back through this
        /// interface.
        /// </summary>
        ITBImportHandler TBImportHandler { set; }

        /// <summary>
        /// InitForResume takes the same state type that FillState writes, so one parser's filled
        /// state can set up another.
        /// </summary>
        void FillState(ITermbaseImporterJobState state);

        void InitForResume(ITermbaseImporterJobState config);
    }

    public interface ITermbaseImporterJobState
    {
        string DefaultSubject { get; set; }
        string DefaultDomain { get; set; }

        int TMXRecordLimit { get; set; }
        bool TMXUseTMXProperties { get; set; }
        System.Collections.Generic.Dictionary<string, string> TMXLanguageMap { get; set; }

        /// <summary>
        /// The CSV settings travel as one TBImportConfiguration object rather than separate
        /// properties.
        /// </summary>
        TBImportConfiguration CSVImportConfig { get; set; }
    }

    public delegate void ImportStartedEventHandler(object sender);
    public delegate void ImportFinishedEventHandler(object sender);
    public delegate void EntryImportedEventHandler(object sender, RentaZo.Termbase.Common.TBEntry entry);
    public delegate void SectionProcessedEventHandler(object sender, int percent);
    public delegate void PhaseStartedEventHandler(object sender, string name, bool reset);
    public delegate void PhaseFinishedEventHandler(object sender, bool step);
    public delegate void FinalMessageEventHandler(object sender, string message);
    public delegate void LogMessageEventHandler(object sender, string message);
    public delegate void LogWarningEventHandler(object sender, string message);
}
