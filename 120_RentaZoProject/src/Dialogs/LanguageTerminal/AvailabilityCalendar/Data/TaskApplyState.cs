namespace RentaZo.Project.Dialogs.LanguageTerminal.AvailabilityCalendar.Data
{
    /// <summary>
    /// State of a user's task in the availability calendar: applied (stored on the server), pending
    /// (edited here, not applied yet) or tentative (proposed by the automatic assignment).
    /// </summary>
    public enum TaskApplyState
    {
        Applied,
        Pending,
        Tentative,
        // The names the project data provider uses for the same states.
        AlreadyApplied = Applied,
        NotApplied = Pending
    }
}
