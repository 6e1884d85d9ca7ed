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
    TermBase
  }
}
