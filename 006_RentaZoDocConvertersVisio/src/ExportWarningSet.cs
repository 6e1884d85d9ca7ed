/*
 * Gathers warnings during export and reports them together through a progress context. It keeps a
 * flag for formatting or tags found in plain-text places and the latest extension change.
 * DisplayWarnings emits one localized warning for each of these that is present.
 */
namespace RentaZo.DocConverters.Visio
{
  using RentaZo.Common;

  internal class ExportWarningSet : IWarningSet
  {

    private bool formattingOrTagFoundInPlaintextLocation = false;

    /// <summary>
    /// Each LogExtensionChangeWarning call replaces the previous value, so only the last extension
    /// change is shown.
    /// </summary>
    private ExtensionChangeWarning extensionChangeWarning = null;
    
    void IWarningSet.DisplayWarnings(IProgressContext progressListener)
    {
      if (formattingOrTagFoundInPlaintextLocation)
      {
        progressListener.LogWarningLocalized(ExceptionMessageSources.DocumentReading, "VisioConverter.Export.FormattingsAndTagsIgnored");
      }
      if(extensionChangeWarning != null)
      {
        // The arguments are passed with the new format first and the old format second.
        progressListener.LogWarningLocalized(ExceptionMessageSources.DocumentReading, "VisioConverter.Export.OldVisioFormatsSavedAsNewExport", extensionChangeWarning.NewFormat, extensionChangeWarning.OldFormat);
      }
    }

    void IWarningSet.LogExtensionChangeWarning(string oldFormat, string newFormat)
    {
      extensionChangeWarning = new ExtensionChangeWarning(oldFormat, newFormat);
    }

    internal void LogFormattingOrTagsFoundInPlaintextLocation()
    {
      this.formattingOrTagFoundInPlaintextLocation = true;
    }
  }

  internal class ExtensionChangeWarning
  {
    public string OldFormat { get; private set; }
    public string NewFormat { get; private set; }

    public ExtensionChangeWarning(string oldFormat, string newFormat)
    {
      OldFormat = oldFormat;
      NewFormat = newFormat;
    }
  }
}
