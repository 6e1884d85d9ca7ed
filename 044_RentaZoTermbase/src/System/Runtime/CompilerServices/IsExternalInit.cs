// Polyfill: lets init-only setters compile for net48.
namespace System.Runtime.CompilerServices
{
    internal static class IsExternalInit { }
}
