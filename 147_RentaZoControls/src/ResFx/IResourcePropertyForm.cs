using System;

namespace RentaZo.Controls.ResFx
{
    /// <summary>
    /// Covariant so a form for a derived info type can be used where a base one is expected.
    /// </summary>
    public interface IResourcePropertyForm<out TResourceInfo> : IDisposable
    {
        TResourceInfo ResourceInfo { get; }
        string ServerUrl { get; }

        /// <summary>
        /// Returns true when the user confirmed the dialog.
        /// </summary>
        bool ShowDialog();
        ShowModeEnum ShowMode { get; }
    }

    public enum ShowModeEnum
    {
        New,
        Update,
        Clone,
        Readonly,
        Import,
        // The Muse properties dialog's names (134): creating a resource, and its properties.
        Create = New,
        Properties = Update,
        // The filter configuration dialogs' names (064): viewing properties, read-only properties, importing,
        // creating in a wizard and saving a configuration as a new resource.
        View = Update,
        ReadOnlyView = Readonly,
        ReadOnlyProperties = Readonly,
        ImportNew = Import,
        InWizard = New,
        Save = New
    }
}
