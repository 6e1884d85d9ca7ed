namespace RentaZo.Common
{
  /// <summary>
  /// Which string source a localized log message ID is looked up in.
  /// </summary>
  public enum ExceptionMessageSources
  {
    ManualDialogTexts,
    Tricky,
    ResFx,
  }
}
