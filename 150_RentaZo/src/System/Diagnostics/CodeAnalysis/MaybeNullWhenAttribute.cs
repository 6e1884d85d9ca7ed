/*
 * Declares MaybeNullWhenAttribute: the marked parameter may be null when the method returns
 * ReturnValue.
 */
using System.Diagnostics.CodeAnalysis;

namespace System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
[AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
sealed class MaybeNullWhenAttribute(bool returnValue) : Attribute
{
    public bool ReturnValue { get; } = returnValue;
}
