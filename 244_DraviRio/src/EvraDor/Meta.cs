namespace EvraDor
{
    /// <summary>
    /// The "meta" part of a list the service returns (TortaliaLanguageList.Meta); nothing reads its fields.
    /// </summary>
    public class Meta
    {
    }
}
