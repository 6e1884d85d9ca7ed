namespace NGTM.Model
{
    /// <summary>
    /// Role of the user who stored an entry (the "__role" metadata field).
    /// </summary>
    public enum Roles : byte
    {
        Unknown,
        Translator,
        MT_Reviewer1,
        MT_Reviewer2
    }
}
