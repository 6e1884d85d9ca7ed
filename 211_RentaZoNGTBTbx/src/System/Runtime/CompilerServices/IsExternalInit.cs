namespace System.Runtime.CompilerServices
{
    // Polyfill: lets the records' init accessors compile for net48.
    internal static class IsExternalInit
    {
    }
}
