using System;
using RentaZo.Common.ResFx;

namespace RentaZo.Controls.ResFx.Legacy
{
    /// <summary>
    /// The non-generic property form contract that the older ResourcePropertyFormBase
    /// (src/ResFx/ResourcePropertyFormBase.cs, built in this namespace) implements; written from its members
    /// (the generic IResourcePropertyForm&lt;TResourceInfo&gt; is its newer form).
    /// </summary>
    public interface IResourcePropertyForm : IDisposable
    {
        ResourceInfo ResourceInfo { get; }
        string ServerUrl { get; }
        bool ShowDialog();
    }

    /// <summary>
    /// The show modes the older ResourcePropertyFormBase tests (editing a resource's properties,
    /// the default; selecting a resource, where OK stays enabled; letting the user change the resource's location),
    /// written from its calls. The built RentaZo.Controls.ResFx.ShowModeEnum (New, Update, ...) is the newer set.
    /// </summary>
    public enum ShowModeEnum
    {
        Edit,
        SelectResource,
        UserCanChangeResourceLocation
    }
}
