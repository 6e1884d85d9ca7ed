namespace NGTM.Exceptions
{
    /// <summary>A memory of that name already exists.</summary>
    public class TMAlreadyExistsException : NGTMWrapperException
    {
        public TMAlreadyExistsException(string tmName, string errMsg) : base(tmName, errMsg)
        {
        }
    }
}
