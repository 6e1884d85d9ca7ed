/*
 * Marks a method that the compiler calls automatically at module load.
 */
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
