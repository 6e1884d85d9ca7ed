/*
 * Declares four nullable-analysis attributes in the framework's own namespace, where the C#
 * compiler matches them by full name for compile-time warnings. The two that take a bool record
 * which return value of the annotated method the parameter's null state applies to.
 */
namespace System.Diagnostics.CodeAnalysis
{
    using System;

    // Attribute definitions used to detect implicit nullable violations at compile time.
    // See https://learn.microsoft.com/dotnet/csharp/language-reference/attributes/nullable-analysis

    [AttributeUsageAttribute(AttributeTargets.Parameter, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    sealed class NotNullWhenAttribute : Attribute
    {
        public NotNullWhenAttribute(bool returnValue) => ReturnValue = returnValue;

        public bool ReturnValue { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    sealed class MaybeNullWhenAttribute : Attribute
    {
        public MaybeNullWhenAttribute(bool returnValue) => ReturnValue = returnValue;

        public bool ReturnValue { get; }
    }

    /// <summary>
    /// Marks a method that never returns normally, so flow analysis treats code after a call to it
    /// as unreachable.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    sealed class DoesNotReturnAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    sealed class AllowNullAttribute : Attribute
    {
    }
}
