namespace NGTM.Model.Commands
{
    /// <summary>
    /// Sets the properties of a translation memory.
    /// Its members take the engine model's entry, property and settings types, which come in with
    /// the part that calls them.
    /// </summary>
    public class SetProperties
    {
    }
}
