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
    // Names the job log and UserException callers use for the same three sources.
    Strings = ManualDialogTexts,
    TrickyStrings = Tricky,
    Resources = ResFx,
    FromResources = ManualDialogTexts,
    FromResFxLocalization = ResFx,
  }
}
