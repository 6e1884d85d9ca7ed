/*
 * Declares the operations a TM wrapper offers, most taking a Command typed by its operation and
 * returning either a matching result type or nothing. They cover TM setup and housekeeping, entry
 * editing and lookup, properties and config, progress, concordance search, and four TME calls.
 */
using NGTM.Model.Commands;

namespace NGTM {

    public interface INGTMWrapper {

        /// <summary>
        /// Unlike the other members, takes a plain InitCommand rather than a Command of an
        /// operation type.
        /// </summary>
        void Initialize(InitCommand cmd);

        void Create(Command<Create> cmd);

        void Open(Command<Open> cmd);

        MigrateResult Migrate(Command<Migrate> cmd);

        BackupTMResult BackupTM(Command<BackupTM> cmd);

        void RestoreTM(Command<RestoreTM> cmd);

        AddEntryResult AddEntry(Command<AddEntry> cmd);

        GetEntriesResult GetEntries(Command<GetEntries> cmd);

        GetEntryResult GetEntry(Command<GetEntry> cmd);

        void UpdateEntry(Command<UpdateEntry> cmd);

        LookupResult Lookup(Command<Lookup> cmd);

        void DeleteTM(Command<DeleteTM> cmd);

        void Detach(Command<Detach> cmd);

        DeleteEntryResult DeleteEntry(Command<DeleteEntry> cmd);

        void Rename(Command<Rename> cmd);

        GetTMPropertiesResult GetProperties(Command<GetProperties> cmd);

        void SetProperties(Command<SetProperties> cmd);

        void LegacyImport(Command<LegacyTMImport> cmd);

        RegisterResult Register(Command<Register> cmd);

        ListResult List(Command<List> listCommand);

        /// <summary>
        /// Returns a bare int rather than a result object.
        /// </summary>
        int GetProgress(Command<GetProgress> cmd);

        void SetConfig(Command<SetConfig> cmd);

        TMEStartResult TMEStart(Command<TMEStart> cmd);

        TMEWindowResult TMEWindow(Command<TMEWindow> cmd);

        TMECommitResult TMECommit(Command<TMECommit> cmd);

        TMEEndResult TMEEnd(Command<TMEEnd> cmd);

        ConcordanceResult Concordance(Command<Concordance> cmd);
    }
}
