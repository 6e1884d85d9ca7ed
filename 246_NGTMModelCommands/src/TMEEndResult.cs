namespace NGTM.Model.Commands
{
    /// <summary>
    /// Answer to TMEEnd.
    /// </summary>
    public class TMEEndResult
    {
    }
}
