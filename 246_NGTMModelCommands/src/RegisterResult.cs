namespace NGTM.Model.Commands
{
    /// <summary>
    /// Answer to Register.
    /// </summary>
    public class RegisterResult
    {
    }
}
