using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.Dialogs.Reports
{
  /// <summary>
  /// Base class for the report settings control data types
  /// </summary>
  public abstract class ReportSettingsControlDataBase
  {
    /// <summary>
    /// Tag word weight
    /// </summary>
    public double TagWordWeight { get; set; }

    /// <summary>
    /// Tag char weight
    /// </summary>
    public double TagCharWeight { get; set; }

    /// <summary>
    /// Include spaces in char counts
    /// </summary>
    public bool IncludeSpacesInCharCounts { get; set; }

    /// <summary>
    /// Word count mode
    /// </summary>
    public short WordCountMode { get; set; }

    /// <summary>
    /// Comment text
    /// </summary>
    public string Comment { get; set; }

    /// <summary>
    /// Copies the properties of the given settings to this control data.
    /// </summary>
    /// <param name="settings">The settings</param>
    protected void CopyDataFrom(ReportSettingsBase settings)
    {
        // The weights are copied as they are, with no clamping to the 0–9.99 range applied on text
        // input.
        this.TagWordWeight = settings.TagWordWeight;
        this.TagCharWeight = settings.TagCharWeight;
        this.IncludeSpacesInCharCounts = settings.IncludeSpacesInCharCounts;
        this.WordCountMode = settings.WordCountMode;
        this.Comment = settings.Comment;
    }

    /// <summary>
    /// Copies the properties of this control data to the given report settings.
    /// </summary>
    /// <param name="settings">The report settings</param>
    protected void CopyDataTo(ReportSettingsBase settings)
    {
        // The order of the copies does not matter; each property is written independently, and the
        // comment is copied including null.
        settings.TagCharWeight = this.TagCharWeight;
        settings.TagWordWeight = this.TagWordWeight;
        settings.IncludeSpacesInCharCounts = this.IncludeSpacesInCharCounts;
        settings.WordCountMode = this.WordCountMode;
        settings.Comment = this.Comment;
    }
  }
}
