/*
 * Minimal view of a resource for display: its location, its path or URL, and its name.
 */
namespace RentaZo.Controls.ResFx
{
    public interface IResourceInfoGui
    {
        LocationState Location { get; }
        string PathURL { get; }
        string Name { get; }
    }
}
