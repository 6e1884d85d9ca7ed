/*
 * Marks a type as a handler that the compiler may build interpolated strings into.
 */
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    sealed class InterpolatedStringHandlerAttribute : Attribute
    {
    }
}
