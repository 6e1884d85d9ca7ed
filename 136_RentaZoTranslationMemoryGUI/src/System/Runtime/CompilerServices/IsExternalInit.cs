namespace System.Runtime.CompilerServices
{
    // Polyfill: lets init accessors (Management/Testability) compile on net48, which lacks the type.
    internal static class IsExternalInit
    {
    }
}
