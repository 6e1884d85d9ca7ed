namespace System.Runtime.CompilerServices
{
    // Polyfill: lets CorpusLookupException's init accessors compile for net48.
    internal static class IsExternalInit
    {
    }
}
