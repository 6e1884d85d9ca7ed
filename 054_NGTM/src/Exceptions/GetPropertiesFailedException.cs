namespace NGTM.Exceptions
{
    /// <summary>The engine holds no memory of that name.</summary>
    public class GetPropertiesFailedException : NGTMWrapperException
    {
        public GetPropertiesFailedException(string tmName, string errMsg) : base(tmName, errMsg)
        {
        }
    }
}
