namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar
{
    /// <summary>
    /// (In no part of the first commit; written from its implementer, UserAvailabilityDataContext.)
    /// A calendar row that tells the height it needs at a given width before it is laid out.
    /// </summary>
    public interface IHeightMeasurer
    {
        double GetEstimatedHeight(double availableWidth);
    }
}
