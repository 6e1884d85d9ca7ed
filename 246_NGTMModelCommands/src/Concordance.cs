namespace NGTM.Model.Commands
{
    /// <summary>
    /// Searches a translation memory for texts.
    /// Its members take the engine model's entry, property and settings types, which come in with
    /// the part that calls them.
    /// </summary>
    public class Concordance
    {
    }
}
