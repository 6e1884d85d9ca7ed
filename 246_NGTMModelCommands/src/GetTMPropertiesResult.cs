namespace NGTM.Model.Commands
{
    /// <summary>
    /// Answer to GetProperties.
    /// Its members take the engine model's entry, property and settings types, which come in with
    /// the part that calls them.
    /// </summary>
    public class GetTMPropertiesResult
    {
    }
}
