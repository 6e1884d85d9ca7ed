#if !NETCOREAPP3_0_OR_GREATER && !NETSTANDARD2_1_OR_GREATER
using System.Diagnostics.CodeAnalysis;

namespace System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
sealed class ConstantExpectedAttribute : Attribute
{
    public object Min { get; set; } = default!;

    public object Max { get; set; } = default!;
}
#endif
