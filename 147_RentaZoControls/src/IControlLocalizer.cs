namespace RentaZo.Controls
{
    /// <summary>
    /// The control localizer as 120's RentaZoApp registers it in the dependency collector (no member is called).
    /// </summary>
    public interface IControlLocalizer
    {
    }
}
