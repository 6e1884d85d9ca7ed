namespace RentaZo.DocConverterConfiguration
{
  /// <summary>
  /// State of an import option relative to the files in the selection. This is used to
  /// properly update UI elements such as dropdowns and checkboxes.
  /// </summary>
  public enum ImportOptionState {
    /// <summary>
    /// Everything is OK with the selection, no error or warning is to be flagged.
    /// </summary>
    Ok,
    /// <summary>
    /// The state is unexpected but it's possible to continue.
    /// </summary>
    Warning,
    /// <summary>
    /// The selection of files contains an issue with this option that would
    /// lead the import to fail.
    /// </summary>
    Error
  };
}
