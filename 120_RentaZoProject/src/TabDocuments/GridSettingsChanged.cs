using RentaZo.Activator.Common;

namespace RentaZo.Project.TabDocuments
{
    /// <summary>
    /// Gets fired when the grid layout of either language has been changed.
    /// </summary>
    public delegate void GridSettingsChangedEventHandler(LanguageMode languageMode);

    /// <summary>
    /// Gets fired when the display version of the grid has been changed.
    /// </summary>
    public delegate void GridSettingsVersionChangedEventHandler(RentaZoVersion newVersion);
}
