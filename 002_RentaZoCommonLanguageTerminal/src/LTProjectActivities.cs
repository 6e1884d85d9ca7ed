namespace RentaZo.Common.LanguageTerminal
{
    /// <summary>
    /// Values are fixed explicitly, so stored numbers keep their meaning.
    /// </summary>
    public enum LTProjectActivities
    {
        Review1 = 0,
        Review2 = 1,
        Translation = 2,
        TRACK = 3,
        // 120's local finances model: the activity of a project with no Language Terminal connection.
        None = -1,
    }
}
