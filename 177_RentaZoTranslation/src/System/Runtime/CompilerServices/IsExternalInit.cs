namespace System.Runtime.CompilerServices
{
    // Polyfill: lets init-only setters compile for net48.
    internal static class IsExternalInit
    {
    }
}
