namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Lets the init accessors of DiscoveryResultDto compile for .NET Framework, which lacks the type.
    /// </summary>
    internal static class IsExternalInit
    {
    }
}
