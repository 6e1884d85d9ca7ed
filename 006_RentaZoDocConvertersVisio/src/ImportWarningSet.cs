/*
 * Keeps at most one extension-change warning during import and reports it through the progress
 * context, with the old format first.
 */
namespace RentaZo.DocConverters.Visio
{
  using RentaZo.Common;
  using System;

  internal class ImportWarningSet : IWarningSet
  {
    private ExtensionChangeWarning extensionChangeWarning = null;
    
    void IWarningSet.DisplayWarnings(IProgressContext progressListener)
    {
      if (extensionChangeWarning != null)
      {
        progressListener.LogWarningLocalized(ExceptionMessageSources.DocumentReading, "VisioConverter.Export.OldVisioFormatsSavedAsNewImport", extensionChangeWarning.OldFormat, extensionChangeWarning.NewFormat);
      }
    }

    void IWarningSet.LogExtensionChangeWarning(string oldFormat, string newFormat)
    {
      // A second call throws rather than replacing the first warning.
      if (extensionChangeWarning != null) throw new Exception("Warning can be logged only once.");
      this.extensionChangeWarning = new ExtensionChangeWarning(oldFormat, newFormat);
    }
  }
}
