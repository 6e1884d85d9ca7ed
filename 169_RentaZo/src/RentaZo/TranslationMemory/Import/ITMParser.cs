/*
 * Declares a parser that reads translation-memory entries for import and reports its progress
 * through events. The events cover the start and finish of the import, each parsed entry, section
 * progress and named phases. A parser is set up either with Init or from a TMParserState, and
 * CreateParserState produces such a state.
 */
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using System;

namespace RentaZo.TranslationMemory.Import
{
    public delegate void ParseStartedEventHandler(object sender, TMStorageBehavior storageBehavior);
    public delegate void ParseFinishedEventHandler(object sender);

    /// <summary>
    /// positionInSourceFile tells where in the source the parsed entry came from.
    /// </summary>
    public delegate void EntryParsedEventHandler(object sender, TMEntry entry, int positionInSourceFile);

    public delegate void SectionProcessedEventHandler(object sender, int percent);

    public delegate void PhaseStartedEventHandler(object sender, string name, bool reset);
    public delegate void PhaseFinishedEventHandler(object sender, bool step);

    public interface ITMParser
    {
        int Phases { get; }
        bool PreProcessingFinished { get; }

        bool Init();
        void Import();

        event ParseStartedEventHandler ImportStarted;
        event ParseFinishedEventHandler ImportFinished;
        event EntryParsedEventHandler EntryImported;
        event SectionProcessedEventHandler SectionProcessed;
        event PhaseStartedEventHandler PhaseStarted;
        event PhaseFinishedEventHandler PhaseFinished;

        string GetFinalMessage(bool success, Exception ex);
        
        string LogFilePath { get; }
        void SetProgressContext(IProgressContext progressContext);

        TMImportResult ImportResult { get; set; }

        void InitFromState(TMParserState config);
        TMParserState CreateParserState();

        bool FastBulkMethodNeeded { get; }
    }
}
