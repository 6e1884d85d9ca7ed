namespace RentaZo.Controls
{
  /// <summary>
  /// Names the UI areas that can be refreshed separately.
  /// </summary>
  public enum GUIRefreshCategories
  {
    CorpusDocument,
    TranslationDocumentList,
    TranslationControlNoGridUpdate,
    TranslationControlWithGridUpdate,
    ProjectControl,
    Dashboard,
    LightResources,
    Muse,
    TranslationMemory,
    TermBase,
    // The areas that 022's TranslationControl and 120's project document listen to and fire (one channel each).
    Document,
    Preferences,
    TranslationGrid,
    // Every category at once (120's dashboard, when the progress base changes): fired, not listened to.
    All,
    // 120's ProjectFinancesControl: the project's finance tab listens to it while selected (a channel of its own).
    ProjectDocument_Finances,
    // Other versions' names for the project's document list (runtime channel only, never saved).
    Documents = TranslationDocumentList,
    MainWindowUpdateDocumentsList = TranslationDocumentList,
    ProjectFiles = TranslationDocumentList,
    // 120's ReportsManager: the project's view after its reports changed.
    RefreshProjectDocument = ProjectControl,
    // 120's DocumentSyncJob: the project window's refreshes, held while a sync runs.
    Application = ProjectControl,
    // 209's TBResourceControl: the termbase list and its details box.
    TermbasesChanged = TermBase,
    RefreshCurrentItemDescription = TermBase,
    // 136's TMResourceControl: the TM list's channel (it listens and fires on it).
    TMsAndTBs = TranslationMemory,
    // 158's bilingual reference document: the corpus document's content changed.
    CorpusContent = CorpusDocument,
    // 134's Muse list.
    MUSES = Muse,
    // 120's DetailedProgressMigrater: the project's statistics, held while its progress data is converted.
    ProjectStatistics = ProjectControl
  }
}
